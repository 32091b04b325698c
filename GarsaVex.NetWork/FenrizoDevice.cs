/*
 * Queries and changes a device's record on the server. Both public methods send a form-encoded
 * body through the private Request helper. Request posts through XmlRequest and parses the reply
 * as JSON, returning null for a failed request or for text that is not JSON. Callers then count
 * only a reply whose result equals 1 as success.
 */
using System;
using Newtonsoft.Json.Linq;

namespace GarsaVex.NetWork
{
    /// <summary>
    /// GALNOTEC 设备在服务器上的信息与绑定
    /// </summary>
    public class FenrizoDevice : DeviceInfo
    {
        /// <summary>
        /// 按设备的序列号、版本与激活码向服务器查询设备；未能识别时返回null
        /// </summary>
        public static FenrizoDevice GALNOTEC_CheckDevice(string url, string name, string sn, string ver, string asn, string devOSVer, string spVer, string cameraVer)
        {
            try
            {
                // Null arguments are sent as empty values, and each value is URI-escaped so an &
                // or = inside a serial number cannot split the form fields.
                string body = "name=" + Uri.EscapeDataString(name ?? "") + "&sn=" + Uri.EscapeDataString(sn ?? "") + "&ver=" + Uri.EscapeDataString(ver ?? "")
                    + "&asn=" + Uri.EscapeDataString(asn ?? "") + "&devosver=" + Uri.EscapeDataString(devOSVer ?? "")
                    + "&spver=" + Uri.EscapeDataString(spVer ?? "") + "&cameraver=" + Uri.EscapeDataString(cameraVer ?? "");
                JObject reply = Request(url, body);
                // A missing or non-integer result makes the cast throw, and the catch below turns
                // that into null, the same as a rejected query.
                if (reply == null || (int)reply["result"] != 1 || !(reply["data"] is JObject))
                    return null;
                JObject data = (JObject)reply["data"];
                FenrizoDevice device = new FenrizoDevice();
                device.id = (int)data["id"];
                device.name = (string)data["name"];
                device.version = (string)data["version"];
                device.ASN = (string)data["asn"];
                device.isGALNOTEC = true;
                // The binding and new-version fields may be absent from the reply; a missing token
                // converts to null and is stored as empty.
                device.binduid = (string)data["binduid"] ?? "";
                device.bindusername = (string)data["bindusername"] ?? "";
                device.newversion = (string)data["newversion"] ?? "";
                device.newversionname = (string)data["newversionname"] ?? "";
                device.newversionurl = (string)data["newversionurl"] ?? "";
                return device;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 把设备绑定到（bind 为 false 时解除）登录用户
        /// </summary>
        public static bool Bind_navigator(string urlHead, string key, string deviceId, bool bind)
        {
            JObject reply = Request(urlHead + "?mod=cldpnd&ctrl=api&ac=bind-navigator&key=" + key, "deviceId=" + Uri.EscapeDataString(deviceId) + "&bind=" + (bind ? "1" : "0"));
            return reply != null && (int)reply["result"] == 1;
        }

        private static JObject Request(string url, string body)
        {
            // RequestWeb gives Result 1 on success and -1 on failure, so a failure returns null
            // here before any parsing is tried.
            ResultInfo ri = new XmlRequest { Url = url }.RequestWeb(body);
            if (ri.Result < 1)
                return null;
            try
            {
                return JObject.Parse(ri.Message);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
