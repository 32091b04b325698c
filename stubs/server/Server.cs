// Stand-in for the product's web servers (update, api and file hosts). The programs reach it
// through the standard http_proxy variable, so every URL in their code stays as written: each
// request comes with its full URL, and the answer is chosen by host, path and the ac query,
// from the data folder given on the command line:
//   <data>/<host>/<path>                 files, served as they are (with byte ranges); a
//                                        missing <path>.torrent is made from <path>: a
//                                        single-file torrent with its pieces' SHA-1s
//   <data>/<host>/webseed.txt            present: the torrents made here name their file's own
//                                        URL as web seed (url-list)
//   <data>/<host>/speed.txt              bytes a second at which the host sends (none: at once)
//   <data>/<host>/getclient/<App>.xml    a client's /root/NewVersion; its Files list is made
//                                        here from the release folder that DownFileUrl names,
//                                        with the MD5 of each file
//   <data>/<host>/pc_api/users.xml       <users><user uid name password ukey uimagehead/></users>:
//                                        sign-in accepts these users (a plain stand-in)
//   <data>/<host>/pc_api/devices.xml     the users' devices, kept as adddevice sends them (also
//                                        cldpnd get-navigator-info by SN and bind-navigator)
//   <data>/<host>/pc_api/versions.xml    <versions><version name resolution verno vername verlink
//                                        maxcapacity upgradesize …/></versions>: the map versions
//   <data>/<host>/pc_api/messages.xml    <messages><message uid typename count/></messages>
//   <data>/<host>/pc_api/freetime.xml    <machines><machine ukey name count time/></machines>
//   <data>/<host>/pc_api/kept/<ac>.xml   what the reports (speeds, card sizes, logs) sent, kept
//   <data>/<host>/<ac>/<key>.json        the data of nav/api getmodel (tno) and getnavionefiles (ver)
//   <data>/<host>/upgrade/<tno>.json     the download service of a device's paid order (nav
//                                        ctrl=upgrade cmd=buy); none: the order is not paid
//   <data>/<host>/upgrade/<tno>.html     the upgrade page of a GALNOTEC device's paid order
//                                        (cldpnd ctrl=upgrade, each CMD also kept as a report)
//   <data>/<host>/pc_upgrade/<DeviceId>.html  the upgrade page of a card's paid order, with its
//                                        activation code (mod=pc_upgrade, each CMD also kept as
//                                        a report in kept/pc_upgrade.txt); none: the order is
//                                        not paid, and <mod>.html is the page
//   <data>/<host>/getmapconfig/<id>/     a map config's files, listed with their sizes and MD5s
//   <data>/<host>/favourites/<uid>-<deviceid>-<list>.xml  the favourites kept (cldpnd upload-X)
//   <data>/<host>/<mod>.html             the page of index.php?mod=<mod> (pc_hot …)
//   <data>/<host>/kept/<mod>.txt         the statistics (mod=pc_count) and the installs reported
//                                        (mod=cldpnd, no ac) sent, a query a line
//   <data>/<host>/pc_api/sps.xml         <sps><sp version type name spbturl spsize spver/></sps>:
//                                        the packs (spike, cameraver) of each map version
//   <data>/<host>/gethead.txt            the HTTP seed head that pc_api gethead and getHead.php
//                                        give, packed as the clients unpack it
// Usage: server.exe <data folder> <port>   (listens on 127.0.0.1)
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;

namespace Stubs.Server
{
    public class Request
    {
        public string Method, Host, Path, Range;
        public NameValueCollection Query;
        public byte[] Body;
    }

    public class Response
    {
        public int Status = 200;
        public string ContentType = "text/xml; charset=utf-8";
        public byte[] Body = new byte[0];
        public string Headers = "";
        public int Speed;

        public static Response Text(int status, string text)
        {
            return new Response { Status = status, Body = Encoding.UTF8.GetBytes(text) };
        }
    }

    public static class Program
    {
        static string data;
        static readonly Dictionary<string, Func<Request, Response>> actions = new Dictionary<string, Func<Request, Response>>
        {
            { "nav/getclient", GetClient },
            { "pc_api/login", Login },
            { "pc_api/deviceinfo", DeviceList },
            { "pc_api/adddevice", AddDevice },
            { "nav/getmodel", r => JsonData(r, "getmodel", r.Query["tno"]) },
            { "nav/getnavionefiles", r => JsonData(r, "getnavionefiles", r.Query["ver"]) },
            { "nav/getmapconfig", MapConfig },
            { "nav/", Upgrade },
            { "nav/updateorder", r => Json("{\"result\":1,\"msg\":\"\",\"data\":[]}") },
            { "pc_api/getuserinfo", UserScore },
            { "pc_api/messagetype", Messages },
            { "pc_api/getfreetip", FreeTime },
            { "pc_api/getupinfo", UpInfo },
            { "pc_api/checkstate", r => DeviceFields(r, "/root/machineid", "state=upstatus") },
            { "pc_api/getmachineinfo", r => DeviceFields(r, "/root/deviceid", "resolution", "gpsport", "baudrate", "encryptid", "volumetype") },
            { "pc_api/newverinfo", r => VersionFields(r, Body(r).SelectSingleNode("/root/version").InnerText, "verno", "vername", "verlink", "subversionname", "subverurl", "subdownurl", "subnum") },
            { "pc_api/getmaxcapacity", r => VersionFields(r, Body(r).SelectSingleNode("/root/version").InnerText, "maxcapacity") },
            { "pc_api/getupfilesize", UpgradeSize },
            { "pc_api/downmethod", DownMethod },
            { "pc_api/updatedevice", UpdateDevice },
            { "pc_api/newcardsize", Keep },
            { "pc_api/downloadspeed", Keep },
            { "pc_api/downloadspeeddetail", Keep },
            { "pc_api/savelog", Keep },
            { "pc_api/gethead", Head },
            { "pc_count/", Count },
            { "cldpnd/", Count },
            { "pc_upgrade/", CardUpgrade },
            { "pc_api/getspversion", SpVersions },
            { "cldpnd/get-navigator-info", NavigatorInfo },
            { "cldpnd/bind-navigator", BindNavigator },
            { "cldpnd/upload-address-book", Favourites },
            { "cldpnd/download-address-book", Favourites },
            { "cldpnd/upload-history-tracks", Favourites },
            { "cldpnd/download-history-tracks", Favourites },
            { "cldpnd/upload-rutes", Favourites },
            { "cldpnd/download-rutes", Favourites },
            { "cldpnd/upload-custom-cameras", Favourites },
            { "cldpnd/download-custom-cameras", Favourites },
        };

        public static void Main(string[] args)
        {
            data = Path.GetFullPath(args[0]);
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[1]));
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + args[1]);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        static void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                Response response;
                Request request = null;
                try
                {
                    request = Read(stream);
                    response = Answer(request);
                }
                catch (Exception ex)
                {
                    response = Response.Text(500, ex.Message);
                }
                // A client through a proxy (as the programs reach this server) reads Proxy-Connection, not Connection.
                string head = "HTTP/1.1 " + response.Status + " " + (response.Status / 100 == 2 ? "OK" : "Error") + "\r\n"
                    + "Content-Type: " + response.ContentType + "\r\nContent-Length: " + response.Body.Length
                    + "\r\n" + response.Headers + "Connection: close\r\nProxy-Connection: close\r\n\r\n";
                byte[] h = Encoding.ASCII.GetBytes(head);
                try
                {
                    stream.Write(h, 0, h.Length);
                    int chunk = response.Speed > 0 ? Math.Max(response.Speed / 10, 1) : Math.Max(response.Body.Length, 1);
                    for (int at = 0; (request == null || request.Method != "HEAD") && at < response.Body.Length; at += chunk)
                    {
                        stream.Write(response.Body, at, Math.Min(chunk, response.Body.Length - at));
                        if (response.Speed > 0) Thread.Sleep(100);
                    }
                }
                catch (IOException)
                {
                    // The client went away before the answer.
                }
            }
        }

        static string ReadLine(Stream stream)
        {
            List<byte> line = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
                if (b != '\r') line.Add((byte)b);
            return Encoding.UTF8.GetString(line.ToArray());
        }

        static Request Read(Stream stream)
        {
            string[] first = ReadLine(stream).Split(' ');
            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (string line = ReadLine(stream); line != ""; line = ReadLine(stream))
            {
                int colon = line.IndexOf(':');
                if (colon > 0) headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            string length;
            byte[] body = new byte[headers.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
            for (int read = 0; read < body.Length; )
            {
                int n = stream.Read(body, read, body.Length - read);
                if (n <= 0) break;
                read += n;
            }
            // A proxy request names the whole URL; a direct one names its host in a header.
            string target = first[1].Replace("%5C", "/").Replace("%5c", "/").Replace('\\', '/');
            Uri url = target.StartsWith("http") ? new Uri(target) : new Uri("http://" + headers["Host"] + target);
            return new Request
            {
                Method = first[0],
                Range = headers.TryGetValue("Range", out length) ? length : null,
                Host = url.Host,
                Path = Uri.UnescapeDataString(url.AbsolutePath),
                Query = HttpUtility.ParseQueryString(url.Query),
                Body = body,
            };
        }

        static Response Answer(Request request)
        {
            Func<Request, Response> action;
            Response answer;
            if (actions.TryGetValue(Last(request.Query, "mod") + "/" + request.Query["ac"], out action) && (answer = action(request)) != null)
                return answer;
            if (request.Path.EndsWith("/getHead.php"))
                return Head(request);
            string page = request.Query["mod"] == null ? null : HostFile(request.Host, Last(request.Query, "mod") + ".html");
            if (page != null && File.Exists(page))
                return new Response { ContentType = "text/html; charset=utf-8", Body = File.ReadAllBytes(page) };
            string file = HostFile(request.Host, request.Path);
            byte[] body;
            if (file != null && File.Exists(file))
                body = File.ReadAllBytes(file);
            else if (file != null && file.EndsWith(".torrent") && File.Exists(file.Substring(0, file.Length - 8)))
                body = Torrent(file.Substring(0, file.Length - 8), File.Exists(HostFile(request.Host, "webseed.txt")) ? "http://" + request.Host + request.Path.Substring(0, request.Path.Length - 8) : null);
            else
                return Response.Text(404, "没有找到文件：" + request.Path);
            Response response = new Response { ContentType = "application/octet-stream", Body = body, Headers = "Accept-Ranges: bytes\r\n" };
            string speed = HostFile(request.Host, "speed.txt");
            if (File.Exists(speed)) response.Speed = int.Parse(File.ReadAllText(speed).Trim());
            if (request.Range != null && request.Range.StartsWith("bytes="))
            {
                string[] range = request.Range.Substring(6).Split('-');
                long from = long.Parse(range[0]), to = range[1] == "" ? body.Length - 1 : Math.Min(long.Parse(range[1]), body.Length - 1);
                response.Status = 206;
                response.Headers += "Content-Range: bytes " + from + "-" + to + "/" + body.Length + "\r\n";
                response.Body = body.Skip((int)from).Take((int)(to - from + 1)).ToArray();
            }
            return response;
        }

        /// <summary>A query key's value, the last when it is repeated, as PHP takes it.</summary>
        static string Last(NameValueCollection query, string key)
        {
            string[] values = query.GetValues(key);
            return values == null ? null : values.Last();
        }

        /// <summary>A single-file torrent of the file: its name, length and pieces' SHA-1s, and the web seed when one is given.</summary>
        static byte[] Torrent(string file, string webSeed)
        {
            const int pieceLength = 1 << 18;
            byte[] data = File.ReadAllBytes(file), name = Encoding.UTF8.GetBytes(Path.GetFileName(file));
            MemoryStream torrent = new MemoryStream();
            Action<string> put = text => torrent.Write(Encoding.ASCII.GetBytes(text), 0, text.Length);
            put("d4:infod6:lengthi" + data.Length + "e4:name" + name.Length + ":");
            torrent.Write(name, 0, name.Length);
            int pieces = (data.Length + pieceLength - 1) / pieceLength;
            put("12:piece lengthi" + pieceLength + "e6:pieces" + pieces * 20 + ":");
            using (SHA1 sha1 = SHA1.Create())
                for (int i = 0; i < pieces; i++)
                    torrent.Write(sha1.ComputeHash(data, i * pieceLength, Math.Min(pieceLength, data.Length - i * pieceLength)), 0, 20);
            put("e");
            if (webSeed != null) put("8:url-list" + webSeed.Length + ":" + webSeed);
            put("e");
            return torrent.ToArray();
        }

        /// <summary>The data file of a host and path; null when the path leaves the host's folder.</summary>
        public static string HostFile(string host, string path)
        {
            string root = Path.Combine(data, host.ToLowerInvariant());
            string file = Path.GetFullPath(Path.Combine(root, path.TrimStart('/')));
            return file.StartsWith(root + Path.DirectorySeparatorChar) ? file : null;
        }

        public static string Md5(string file)
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream stream = File.OpenRead(file))
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
        }

        static readonly object store = new object();

        static XmlDocument Body(Request request)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Encoding.UTF8.GetString(request.Body));
            return doc;
        }

        static XmlDocument Load(Request request, string path, string root)
        {
            XmlDocument doc = new XmlDocument();
            string file = HostFile(request.Host, path);
            if (File.Exists(file)) doc.Load(file);
            else doc.AppendChild(doc.CreateElement(root));
            return doc;
        }

        static Response Xml(string xml)
        {
            return new Response { Body = Encoding.UTF8.GetBytes("<?xml version='1.0' encoding='utf-8' ?><root>" + xml + "</root>") };
        }

        static string Text(string text)
        {
            return SecurityElement.Escape(text ?? "");
        }

        /// <summary>pc_api ac=login: the user whose name and password match.</summary>
        static Response Login(Request request)
        {
            XmlDocument body = Body(request);
            string name = body.SelectSingleNode("/root/login/id").InnerText, password = body.SelectSingleNode("/root/login/password").InnerText;
            XmlElement user = Load(request, "pc_api/users.xml", "users").SelectNodes("/users/user").OfType<XmlElement>()
                .FirstOrDefault(u => u.GetAttribute("name") == name && Password(u.GetAttribute("password"), password));
            if (user == null)
                return Xml("<result><status>1</status><msg></msg></result><login><status>0</status><msg>用户名或密码错误</msg></login>");
            return Xml("<result><status>1</status><msg></msg></result><login><status>1</status><msg>登录成功</msg><userinfo>"
                + "<uid>" + Text(user.GetAttribute("uid")) + "</uid><uname>" + Text(name) + "</uname><ukey>" + Text(user.GetAttribute("ukey"))
                + "</ukey><uimagehead>" + Text(user.GetAttribute("uimagehead")) + "</uimagehead></userinfo></login>");
        }

        /// <summary>
        /// Whether a sign-in's password is the user's: sent as it is, as its MD5 (hex), or as the MD5
        /// with "AA" put in at the place that its two leading digits give.
        /// </summary>
        static bool Password(string kept, string sent)
        {
            string md5;
            using (MD5 hash = MD5.Create())
                md5 = BitConverter.ToString(hash.ComputeHash(Encoding.UTF8.GetBytes(kept))).Replace("-", "").ToLower();
            int at;
            if (sent.Length == 36 && int.TryParse(sent.Substring(0, 2), out at) && at >= 1 && at <= 33 && sent.Substring(at + 1, 2) == "AA")
                sent = sent.Substring(2).Remove(at - 1, 2);
            return sent == kept || sent == md5;
        }

        /// <summary>pc_api ac=deviceinfo: the devices of a user.</summary>
        static Response DeviceList(Request request)
        {
            string uid = Body(request).SelectSingleNode("/root/uid").InnerText;
            return Ok("<devices>" + Devices(request, d => string.Concat(d.SelectNodes("/devices/device").OfType<XmlElement>()
                .Where(device => device.GetAttribute("uid") == uid).Select(device => device.OuterXml))) + "</devices>");
        }

        /// <summary>pc_api ac=adddevice: keeps each device sent for the user, with a new id.</summary>
        static Response AddDevice(Request request)
        {
            XmlDocument body = Body(request);
            string uid = body.SelectSingleNode("/root/uid").InnerText;
            Devices(request, devices =>
            {
                foreach (XmlElement sent in body.SelectNodes("/root/device"))
                {
                    XmlElement device = (XmlElement)devices.ImportNode(sent, true);
                    device.SetAttribute("uid", uid);
                    device.PrependChild(devices.CreateElement("id")).InnerText = (devices.DocumentElement.ChildNodes.Count + 1).ToString();
                    Set(device, "upstatus", "0");
                    devices.DocumentElement.AppendChild(device);
                }
                return true;
            });
            return Xml("<results><status>1</status><msg>新增成功</msg></results>");
        }

        static Response Json(string json)
        {
            return new Response { ContentType = "application/json; charset=utf-8", Body = Encoding.UTF8.GetBytes(json) };
        }

        /// <summary>nav/api data kept by key (a model's tno, a version): {result, msg, data}.</summary>
        static Response JsonData(Request request, string ac, string key)
        {
            string file = HostFile(request.Host, ac + "/" + Path.GetFileName(key ?? "") + ".json");
            return Json(File.Exists(file)
                ? "{\"result\":1,\"msg\":\"\",\"data\":" + File.ReadAllText(file) + "}"
                : "{\"result\":0,\"msg\":\"没有数据\",\"data\":null}");
        }

        /// <summary>nav ctrl=upgrade&amp;cmd=buy&amp;tno=: the download service of the device's order, as kept (other nav pages: null, served as pages).</summary>
        static Response Upgrade(Request request)
        {
            string file = HostFile(request.Host, "upgrade/" + Path.GetFileName(request.Query["tno"] ?? "") + ".json");
            if (request.Query["ctrl"] != "upgrade" || request.Query["cmd"] != "buy")
                return null;
            if (!File.Exists(file))
                return Response.Text(404, "订单未支付");
            return Json(File.ReadAllText(file));
        }

        /// <summary>nav ac=getmapconfig&amp;mapconfigid=: the files of a map config, with sizes and MD5s.</summary>
        static Response MapConfig(Request request)
        {
            string folder = HostFile(request.Host, "getmapconfig/" + Path.GetFileName(request.Query["mapconfigid"] ?? ""));
            if (!Directory.Exists(folder))
                return Json("{\"result\":0,\"msg\":\"没有该配置\",\"data\":null}");
            IEnumerable<string> files = Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal).Select(f =>
                "{\"FileName\":\"" + Path.GetFileName(f) + "\",\"FileSize\":\"" + new FileInfo(f).Length + "\",\"FileMd5\":\"" + Md5(f) + "\"}");
            return Json("{\"result\":1,\"msg\":\"\",\"data\":[" + string.Join(",", files) + "]}");
        }

        static Response Ok(string xml)
        {
            return Xml("<results><status>1</status><msg></msg></results>" + xml);
        }

        static Response Refuse(string msg)
        {
            return Xml("<results><status>0</status><msg>" + Text(msg) + "</msg></results>");
        }

        static XmlElement User(Request request, Func<XmlElement, bool> match)
        {
            return Load(request, "pc_api/users.xml", "users").SelectNodes("/users/user").OfType<XmlElement>().FirstOrDefault(match);
        }

        /// <summary>pc_api ac=getuserinfo: a user's group, score, prestige, money and contribution.</summary>
        static Response UserScore(Request request)
        {
            string uid = Body(request).SelectSingleNode("/root/uid").InnerText;
            XmlElement user = User(request, u => u.GetAttribute("uid") == uid);
            if (user == null) return Refuse("没有该用户");
            return Ok("<userinfos>" + string.Concat(new[] { "group", "score", "prestige", "kmoney", "gongxian" }
                .Select(n => "<" + n + ">" + Text(user.GetAttribute(n)) + "</" + n + ">")) + "</userinfos>");
        }

        /// <summary>pc_api ac=messagetype: a user's message counts by type.</summary>
        static Response Messages(Request request)
        {
            string uid = Body(request).SelectSingleNode("/root/getmsglist/id").InnerText;
            return Ok("<messages>" + string.Concat(Load(request, "pc_api/messages.xml", "messages").SelectNodes("/messages/message").OfType<XmlElement>()
                .Where(m => m.GetAttribute("uid") == uid)
                .Select(m => "<message><typename>" + Text(m.GetAttribute("typename")) + "</typename><count>" + Text(m.GetAttribute("count")) + "</count></message>")) + "</messages>");
        }

        /// <summary>pc_api ac=getfreetip&amp;key=: the free upgrade terms of the user with that key.</summary>
        static Response FreeTime(Request request)
        {
            string key = request.Query["key"];
            return Ok("<machines>" + string.Concat(Load(request, "pc_api/freetime.xml", "machines").SelectNodes("/machines/machine").OfType<XmlElement>()
                .Where(m => m.GetAttribute("ukey") == key)
                .Select(m => "<machine><name>" + Text(m.GetAttribute("name")) + "</name><count>" + Text(m.GetAttribute("count")) + "</count><time>" + Text(m.GetAttribute("time")) + "</time></machine>")) + "</machines>");
        }

        /// <summary>Runs change against the kept devices (under the store lock) and saves them.</summary>
        static T Devices<T>(Request request, Func<XmlDocument, T> change)
        {
            lock (store)
            {
                XmlDocument devices = Load(request, "pc_api/devices.xml", "devices");
                T result = change(devices);
                string file = HostFile(request.Host, "pc_api/devices.xml");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                devices.Save(file);
                return result;
            }
        }

        static XmlElement Device(XmlDocument devices, string child, string value)
        {
            return devices.SelectNodes("/devices/device").OfType<XmlElement>().FirstOrDefault(d => d[child] != null && d[child].InnerText == value);
        }

        /// <summary>pc_api ac=getupinfo: the SN and update state of the device with that activation id.</summary>
        static Response UpInfo(Request request)
        {
            string asn = Body(request).SelectSingleNode("/root/activatid").InnerText;
            XmlElement device = Devices(request, d => Device(d, "activatid", asn));
            if (device == null) return Refuse("没有找到该设备");
            return Ok("<feature>" + Text(device["feature"].InnerText) + "</feature><upstatus>" + Text(device["upstatus"].InnerText)
                + "</upstatus><version>" + Text(device["version"].InnerText) + "</version><subupstatus>0</subupstatus>");
        }

        /// <summary>Fields of the device that the body's idPath names; "a=b" answers a with the device's b.</summary>
        static Response DeviceFields(Request request, string idPath, params string[] fields)
        {
            string id = Body(request).SelectSingleNode(idPath).InnerText;
            XmlElement device = Devices(request, d => Device(d, "id", id));
            if (device == null) return Refuse("没有找到该设备");
            return Ok(string.Concat(fields.Select(f =>
            {
                string name = f.Split('=')[0], from = f.Split('=').Last();
                return "<" + name + ">" + Text(device[from] == null ? "" : device[from].InnerText) + "</" + name + ">";
            })));
        }

        /// <summary>Fields of a map version from versions.xml.</summary>
        static Response VersionFields(Request request, string version, params string[] fields)
        {
            XmlElement found = Load(request, "pc_api/versions.xml", "versions").SelectNodes("/versions/version").OfType<XmlElement>()
                .FirstOrDefault(v => v.GetAttribute("name") == version);
            if (found == null) return Refuse("没有该版本");
            return Ok(string.Concat(fields.Select(f => "<" + f + ">" + Text(found.GetAttribute(f)) + "</" + f + ">")));
        }

        /// <summary>pc_api ac=getupfilesize: the upgrade size of the device's version.</summary>
        static Response UpgradeSize(Request request)
        {
            string id = Body(request).SelectSingleNode("/root/deviceid").InnerText;
            XmlElement device = Devices(request, d => Device(d, "id", id));
            if (device == null) return Refuse("没有找到该设备");
            return VersionFields(request, device["version"].InnerText, "upgradesize");
        }

        static void Set(XmlElement device, string name, string value)
        {
            XmlElement field = device[name] ?? (XmlElement)device.AppendChild(device.OwnerDocument.CreateElement(name));
            field.InnerText = value;
        }

        /// <summary>pc_api ac=downmethod: keeps the device's download method.</summary>
        static Response DownMethod(Request request)
        {
            XmlDocument body = Body(request);
            string id = body.SelectSingleNode("/root/machineid").InnerText;
            bool found = Devices(request, d =>
            {
                XmlElement device = Device(d, "id", id);
                if (device != null) Set(device, "method", body.SelectSingleNode("/root/method").InnerText);
                return device != null;
            });
            return found ? Ok("") : Refuse("没有找到该设备");
        }

        /// <summary>pc_api ac=updatedevice: keeps what the device reports (SN, versions, ASN).</summary>
        static Response UpdateDevice(Request request)
        {
            XmlElement sent = (XmlElement)Body(request).SelectSingleNode("/root/device");
            bool found = Devices(request, d =>
            {
                XmlElement device = Device(d, "id", sent["id"].InnerText);
                if (device != null)
                    foreach (XmlElement field in sent.ChildNodes.OfType<XmlElement>().Where(f => f.Name != "id"))
                        Set(device, field.Name, field.InnerText);
                return device != null;
            });
            return found ? Ok("") : Refuse("没有找到该设备");
        }

        /// <summary>
        /// The HTTP seed head: its Base64 with two digits giving the length of the first part, and
        /// the head's MD5 (32 hex digits) between that part and the rest.
        /// </summary>
        static Response Head(Request request)
        {
            string file = HostFile(request.Host, "gethead.txt");
            if (!File.Exists(file)) return Response.Text(404, "没有找到文件：" + request.Path);
            string head = File.ReadAllText(file).Trim();
            string packed = Convert.ToBase64String(Encoding.UTF8.GetBytes(head));
            int first = Math.Min(packed.Length / 2, 99);
            string md5;
            using (MD5 hash = MD5.Create())
                md5 = BitConverter.ToString(hash.ComputeHash(Encoding.UTF8.GetBytes(head))).Replace("-", "").ToLower();
            return new Response { ContentType = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes(first.ToString("00") + packed.Substring(0, first) + md5 + packed.Substring(first)) };
        }

        static NameValueCollection Form(Request request)
        {
            return HttpUtility.ParseQueryString(Encoding.UTF8.GetString(request.Body));
        }

        static string Field(XmlElement device, string name)
        {
            return device[name] == null ? "" : device[name].InnerText;
        }

        /// <summary>cldpnd ac=get-navigator-info (a form with sn …): the kept device with that SN, as JSON.</summary>
        static Response NavigatorInfo(Request request)
        {
            string sn = Form(request)["sn"];
            XmlElement device = Devices(request, d => Device(d, "feature", sn));
            if (device == null) return Json("{\"result\":0,\"msg\":\"没有找到该设备\",\"data\":null}");
            XmlElement user = User(request, u => u.GetAttribute("uid") == Field(device, "binduid"));
            return Json("{\"result\":1,\"msg\":\"\",\"data\":{\"id\":" + Field(device, "id") + string.Concat(new[] { "name", "version", "newversion", "newversionname", "newversionurl", "binduid" }
                .Select(n => ",\"" + n + "\":\"" + HttpUtility.JavaScriptStringEncode(Field(device, n)) + "\""))
                + ",\"asn\":\"" + HttpUtility.JavaScriptStringEncode(Field(device, "activatid")) + "\",\"bindusername\":\""
                + HttpUtility.JavaScriptStringEncode(user == null ? "" : user.GetAttribute("name")) + "\"}}");
        }

        /// <summary>cldpnd ac=bind-navigator&amp;key= (a form with deviceId, bind): binds the device to the key's user, or unbinds it.</summary>
        static Response BindNavigator(Request request)
        {
            NameValueCollection form = Form(request);
            XmlElement user = User(request, u => u.GetAttribute("ukey") == request.Query["key"]);
            bool found = user != null && Devices(request, d =>
            {
                XmlElement device = Device(d, "id", form["deviceId"]);
                if (device != null) Set(device, "binduid", form["bind"] == "1" ? user.GetAttribute("uid") : "");
                return device != null;
            });
            return Json(found ? "{\"result\":1,\"msg\":\"\"}" : "{\"result\":0,\"msg\":\"绑定失败\"}");
        }

        /// <summary>pc_api ac=getspversion: the version's packs newer than those the device has.</summary>
        static Response SpVersions(Request request)
        {
            XmlDocument body = Body(request);
            string version = body.SelectSingleNode("/root/version").InnerText;
            Func<string, double> number = text => { double value; return double.TryParse(text, out value) ? value : 0; };
            double spike = number(body.SelectSingleNode("/root/spver").InnerText), camera = number(body.SelectSingleNode("/root/cameraver").InnerText);
            return Ok("<sps>" + string.Concat(Load(request, "pc_api/sps.xml", "sps").SelectNodes("/sps/sp").OfType<XmlElement>()
                .Where(sp => sp.GetAttribute("version") == version && number(sp.GetAttribute("spver")) > (sp.GetAttribute("type") == "spike" ? spike : camera))
                .Select(sp => "<sp>" + string.Concat(new[] { "type", "name", "spbturl", "spsize", "spver" }.Select(f => "<" + f + ">" + Text(sp.GetAttribute(f)) + "</" + f + ">")) + "</sp>")) + "</sps>");
        }

        /// <summary>
        /// cldpnd ac=upload-X / download-X: a list of favourites (address book, tracks, routes,
        /// cameras) kept per user and device: an upload keeps what the body holds beside its uid,
        /// deviceid and devicemark, a download answers it.
        /// </summary>
        static Response Favourites(Request request)
        {
            XmlDocument body = Body(request);
            string[] ac = request.Query["ac"].Split(new[] { '-' }, 2);
            string file = HostFile(request.Host, "favourites/" + Path.GetFileName(body.SelectSingleNode("/root/uid").InnerText) + "-"
                + Path.GetFileName(body.SelectSingleNode("/root/deviceid").InnerText) + "-" + ac[1] + ".xml");
            lock (store)
            {
                if (ac[0] == "download")
                    return Ok(File.Exists(file) ? File.ReadAllText(file) : "");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, string.Concat(body.DocumentElement.ChildNodes.OfType<XmlElement>()
                    .Where(e => e.Name != "uid" && e.Name != "deviceid" && e.Name != "devicemark").Select(e => e.OuterXml)));
            }
            return Ok("");
        }

        /// <summary>pc_count and cldpnd's reports: each query is kept, a line each, in kept/&lt;mod&gt;.txt; cldpnd ctrl=upgrade answers the order's page.</summary>
        static Response Count(Request request)
        {
            lock (store)
            {
                string file = HostFile(request.Host, "kept/" + Last(request.Query, "mod") + ".txt");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.AppendAllText(file, HttpUtility.UrlDecode(request.Query.ToString()) + "\n");
            }
            string page = HostFile(request.Host, "upgrade/" + Path.GetFileName(request.Query["tno"] ?? "") + ".html");
            if (request.Query["ctrl"] == "upgrade" && File.Exists(page))
                return new Response { ContentType = "text/html; charset=utf-8", Body = File.ReadAllBytes(page) };
            return Response.Text(200, "1");
        }

        /// <summary>pc_upgrade, a card's upgrade pages: each query kept as a report; a paid order's page of the device.</summary>
        static Response CardUpgrade(Request request)
        {
            Count(request);
            string page = HostFile(request.Host, "pc_upgrade/" + Path.GetFileName(Last(request.Query, "DeviceId") ?? "") + ".html");
            return File.Exists(page) ? new Response { ContentType = "text/html; charset=utf-8", Body = File.ReadAllBytes(page) } : null;
        }

        /// <summary>Reports (speeds, card sizes, logs): each body is kept under kept/&lt;ac&gt;.xml.</summary>
        static Response Keep(Request request)
        {
            lock (store)
            {
                XmlDocument kept = Load(request, "pc_api/kept/" + request.Query["ac"] + ".xml", "kept");
                XmlElement item = kept.CreateElement("sent");
                item.InnerText = Encoding.UTF8.GetString(request.Body);
                kept.DocumentElement.AppendChild(item);
                string file = HostFile(request.Host, "pc_api/kept/" + request.Query["ac"] + ".xml");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                kept.Save(file);
            }
            return Ok("");
        }

        /// <summary>ac=getclient&amp;entrypoint=App.exe: the client's version, with its release files and their MD5s.</summary>
        static Response GetClient(Request request)
        {
            string entry = request.Query["entrypoint"] ?? "";
            string template = HostFile(request.Host, "getclient/" + Path.GetFileNameWithoutExtension(entry) + ".xml");
            if (template == null || !File.Exists(template))
                return Response.Text(404, "没有找到程序【" + entry + "】的版本信息");
            XmlDocument doc = new XmlDocument();
            doc.Load(template);
            XmlElement version = (XmlElement)doc.SelectSingleNode("/root/NewVersion");
            XmlElement files = (XmlElement)version.SelectSingleNode("Files") ?? (XmlElement)version.AppendChild(doc.CreateElement("Files"));
            Uri downUrl = new Uri(version.SelectSingleNode("DownFileUrl").InnerText);
            string release = HostFile(downUrl.Host, downUrl.AbsolutePath);
            HashSet<string> listed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (XmlElement file in files.ChildNodes.OfType<XmlElement>())
                listed.Add(Path.Combine(file.GetAttribute("FolderName").Replace('\\', '/'), file.GetAttribute("FileName")));
            if (Directory.Exists(release))
                foreach (string path in Directory.GetFiles(release, "*", SearchOption.AllDirectories).OrderBy(p => p, StringComparer.Ordinal))
                {
                    string relative = path.Substring(release.Length).TrimStart('/');
                    if (listed.Contains(relative)) continue;
                    XmlElement file = doc.CreateElement("File");
                    file.SetAttribute("FileName", Path.GetFileName(relative));
                    file.SetAttribute("FolderName", (Path.GetDirectoryName(relative) ?? "").Replace('/', '\\'));
                    files.AppendChild(file);
                }
            // Listed files get the MD5 of the release copy; one the release lacks keeps what the
            // listing says, and its download fails.
            foreach (XmlElement file in files.ChildNodes.OfType<XmlElement>())
            {
                string path = Path.Combine(release, file.GetAttribute("FolderName").Replace('\\', '/'), file.GetAttribute("FileName"));
                if (!file.HasAttribute("FileMD5") && File.Exists(path))
                    file.SetAttribute("FileMD5", Md5(path));
            }
            return new Response { Body = Encoding.UTF8.GetBytes(doc.OuterXml) };
        }
    }
}
