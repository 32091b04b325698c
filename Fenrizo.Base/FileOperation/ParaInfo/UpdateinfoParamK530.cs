/*
 * Packs and unpacks the K530 update-parameter file: a header, one fixed 812-byte HMIUpdateParam
 * block and an optional 324-byte HMIUpdateParam_GALNOTEC block, each laid out byte for byte with
 * Pack=1. Read takes a byte buffer and readFile takes a path. Both parse the header first, then
 * fill the two held structs, and use the header's ver to decide whether the second block is
 * present. WriteFile goes the other way. It sets the header's verifyLength and packs the header
 * and blocks through the inherited _Packs list. It then writes a digest into the leading bytes and
 * saves the result.
 */
using System;
using System.Runtime.InteropServices;
using Fenrizo.Base.FileOperation.Util;

namespace Fenrizo.Base.FileOperation.ParaInfo
{
  /// <summary>
  /// Device-update settings for the K530 model. The file layout is a header, then HMIUpdateParam,
  /// then HMIUpdateParam_GALNOTEC only when the header ver is not 0.
  /// </summary>
  public class UpdateinfoParamK530: FenrizoParams
  {
    #region 定义U盘升级结构体
    //U盘升级参数
    [Serializable]
    [StructLayout(LayoutKind.Sequential,Pack=1)]
    public struct HMIUpdateParam
    {
      /// <summary>
      /// Pack=1 and the default Ansi character set make each ByValTStr field exactly SizeConst
      /// bytes, so this struct is 812 bytes. The fields from year through reserve take the first 16
      /// bytes, and mapVersion starts at offset 16. Reordering or resizing any field shifts every
      /// later offset and breaks files written with the old layout.
      /// </summary>
      public short year;//2013
      public byte month;//10
      public byte day;//10
      public byte UpdateTipCount;//升级提示
      public byte PatchNo;//补丁号
      public short reserveTemp;//暂保留，适合55其余2字
      public Int32 CameraVersion;//摄像头版本1.0.0.9格式转成0x00010009
      /// <summary>
      /// When marshalling out, ByValTStr keeps the last byte for the terminating null, so reserve
      /// carries at most 3 characters; every string field below follows the same rule.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
      public string reserve;//暂保留，适合53其余4字节

      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
      public string mapVersion;//地图数据库版本
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
      public string sn;//机器序列号，必须包含ST
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
      public string asn;//机器分区客户Sn
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
      public string allVersion;//软件包的总版本
      public Int32 naviType;//算路/导航的方式
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
      public string outVersion;//操作系统版本

      public short width;//设备的屏幕宽度，单位：像素
      public short height;//设备的屏幕高度,单位：像素
      public int baudRate;//波特率，存储格式：9600=0,4800=1,2400=2,1200=3,115200=4
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
      public string gpsPort;//GPS端口
      public Int32 encryptID;//用户授权ID
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
      public string cardPath;//存储盘路径
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
      public string innerPath;//内部存储盘路径
      public int pid;//系统产品id
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
      public string systemType;//平台类型
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
      public string systemVersion;//平台版本
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
      public string userAgent;//用户代理


      /// <summary>
      /// Copies the first 812 bytes of b into a temporary unmanaged buffer and marshals them into a
      /// new struct. The instance it is called on is never read. A b shorter than the struct size
      /// makes Marshal.Copy throw.
      /// </summary>
      public HMIUpdateParam GetStruct(byte[] b)
      {
        int struSize = Marshal.SizeOf(typeof(HMIUpdateParam));
        IntPtr structPtr = Marshal.AllocHGlobal(struSize);
        Marshal.Copy(b, 0, structPtr, struSize);
        HMIUpdateParam stu = (HMIUpdateParam)Marshal.PtrToStructure(structPtr, typeof(HMIUpdateParam));
        Marshal.FreeHGlobal(structPtr);
        return stu;
      }

      /// <summary>
      /// Gives the packed size, 812, which the readers use both for the scratch buffer and as the
      /// offset of the second block after the header.
      /// </summary>
      public static int GetLength()
      {
        return Marshal.SizeOf(typeof(HMIUpdateParam));
      }

    }

    /// <summary>
    /// Optional second block of 324 bytes with Pack=1: eight text fields of 60, 64 and 192 bytes in
    /// turn, then two 4-byte integers, placed directly after HMIUpdateParam.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential,Pack=1)]
    public struct HMIUpdateParam_GALNOTEC
    {
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
      public string navTime;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
      public string DevOSVer;//系统信息
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
      public string ReleaseTime;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
      public string CheckVersion;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
      public string ISBN;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
      public string VerName;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
      public string Production;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
      public string Publish;
      public Int32 PatchNo;
      public Int32 CameraVersion;

      /// <summary>
      /// Same marshalling as HMIUpdateParam.GetStruct, over the first 324 bytes of b.
      /// </summary>
      public HMIUpdateParam_GALNOTEC GetStruct(byte[] b)
      {
        int struSize = Marshal.SizeOf(typeof(HMIUpdateParam_GALNOTEC));
        IntPtr structPtr = Marshal.AllocHGlobal(struSize);
        Marshal.Copy(b, 0, structPtr, struSize);
        HMIUpdateParam_GALNOTEC stu = (HMIUpdateParam_GALNOTEC)Marshal.PtrToStructure(structPtr, typeof(HMIUpdateParam_GALNOTEC));
        Marshal.FreeHGlobal(structPtr);
        return stu;
      }

      public static int GetLength()
      {
        return Marshal.SizeOf(typeof(HMIUpdateParam_GALNOTEC));
      }

    }
    #endregion


    /// <summary>
    /// These two structs are the state shared by the readers and WriteFile. Reading replaces
    /// _Updateinfo, and replaces _Updateinfo_galnotec only when ver is 1; WriteFile packs whatever
    /// they hold at that moment.
    /// </summary>
    HMIUpdateParam _Updateinfo;
    public HMIUpdateParam Updateinfo
    {
      get { return _Updateinfo; }
      set { _Updateinfo = value; }
    }

    HMIUpdateParam_GALNOTEC _Updateinfo_galnotec;
    public HMIUpdateParam_GALNOTEC Updateinfo_galnotec
    {
      get { return _Updateinfo_galnotec; }
      set { _Updateinfo_galnotec = value; }
    }



    /// <summary>
    /// Returns false without touching either struct when the header check fails. Any exception is
    /// logged and also turned into false, so _Updateinfo may already be replaced when a later step
    /// throws.
    /// </summary>
    public bool Read(byte[] byDatas)
    {
      try
      {
        int index = 0;
        if (!ReadFenrizoHead(byDatas, out index))
          return false;//没有写入包头
        byte[] b = new byte[HMIUpdateParam.GetLength()];      
        // The main block is always taken from just after the header, whatever index
        // ReadFenrizoHead reports. A short buffer is copied only as far as it goes, and the rest
        // of b stays zero. With header length H and H + 500 bytes, 500 bytes are copied and the
        // last 312 decode as zeros and empty strings. Fewer than H bytes gives a negative count,
        // and Array.Copy throws.
        Array.Copy(byDatas, FenrizoParams.OBDAREXHead.GetLength(), b, 0, byDatas.Length >= b.Length + FenrizoParams.OBDAREXHead.GetLength() ? b.Length : byDatas.Length - FenrizoParams.OBDAREXHead.GetLength());
        _Updateinfo = new HMIUpdateParam();
        _Updateinfo = _Updateinfo.GetStruct(b);
        index += b.Length;

        // Only ver equal to 1 adds the second block, and this copy always takes the full 324
        // bytes. A buffer shorter than H + 1136 therefore throws, and Read returns false. For any
        // other ver, _Updateinfo_galnotec keeps its earlier value.
        if (_cldheadInfo.ver == 1)
        {
          b = new byte[HMIUpdateParam_GALNOTEC.GetLength()];
          Array.Copy(byDatas, FenrizoParams.OBDAREXHead.GetLength() + HMIUpdateParam.GetLength(), b, 0, b.Length);
          _Updateinfo_galnotec = new HMIUpdateParam_GALNOTEC();
          _Updateinfo_galnotec = _Updateinfo_galnotec.GetStruct(b);
          index += b.Length;
        }
        return true;
      }
      catch (System.Exception ex)
      {
        FileLog.SaveLog("Fenrizo.Navione.Baseinfo.UpdateinfoParamK530", "配置信息 Read(byte[] byDatas)", "读取配置信息出错", ex);
        return false;        
      }
    }

    /// <summary>
    /// Reads the file at path and parses it the same way Read does, but reports nothing. A failed
    /// header check just returns, and exceptions, including those from reading the file, are logged
    /// and swallowed.
    /// </summary>
    public override void readFile(string path)
    {
      try
      {        
        FileLog.WriteLog("UpdateinfoParamK530 readFile", "读文件 " + path);
        byte[] byDatas = ReadFile(path);
        int index = 0;
        if (!ReadFenrizoHead(byDatas, out index))
          return;//没有写入包头

       
        byte[] b = new byte[HMIUpdateParam.GetLength()];
        Array.Copy(byDatas, FenrizoParams.OBDAREXHead.GetLength(), b, 0, byDatas.Length >= b.Length + FenrizoParams.OBDAREXHead.GetLength() ? b.Length : byDatas.Length - FenrizoParams.OBDAREXHead.GetLength());
        _Updateinfo = new HMIUpdateParam();
        _Updateinfo = _Updateinfo.GetStruct(b);
        index += b.Length;     

        if (_cldheadInfo.ver == 1)
        {
          b = new byte[HMIUpdateParam_GALNOTEC.GetLength()];
          Array.Copy(byDatas, FenrizoParams.OBDAREXHead.GetLength() + HMIUpdateParam.GetLength(), b, 0, b.Length);
          _Updateinfo_galnotec = new HMIUpdateParam_GALNOTEC();
          _Updateinfo_galnotec = _Updateinfo_galnotec.GetStruct(b);
          index += b.Length;
        }

      }
      catch (System.Exception ex)
      {
        FileLog.SaveLog("Fenrizo.Navione.Baseinfo.UpdateinfoParamK530", "配置信息 readFile(string path)", "读取配置信息出错", ex);
      }

    }

    /// <summary>
    /// _Packs is cleared first so parts from an earlier call are not packed again. verifyLength is
    /// set before the header is added so the packed header carries the new value.
    /// </summary>
    public override void WriteFile(string path)
    {
      FileLog.WriteLog("UpdateinfoParamK530 WriteFile", "写文件 " + path);
      _Packs.Clear();
      if (_cldheadInfo.ver == 0)
      {
        // verifyLength is the total packed size: H + 812 for ver 0, and H + 812 + 324 = H + 1136
        // otherwise.
        _cldheadInfo.verifyLength = Marshal.SizeOf(typeof(OBDAREXHead)) + Marshal.SizeOf(typeof(HMIUpdateParam));
      }
      else
      {
        _cldheadInfo.verifyLength = Marshal.SizeOf(typeof(OBDAREXHead)) + Marshal.SizeOf(typeof(HMIUpdateParam)) + Marshal.SizeOf(typeof(HMIUpdateParam_GALNOTEC));
      }

      _Packs.Add(_cldheadInfo);
      _Packs.Add(_Updateinfo);
      // Here any non-zero ver writes the second block, while the readers parse it only for ver
      // equal to 1.
      if (_cldheadInfo.ver != 0)
      {
        _Packs.Add(_Updateinfo_galnotec);
      }


      byte[] TmpBytes = this.makeToBytes();
      // begin repeats the verifyLength sum from the sizes of the held values, so it marks the end
      // of the packed data. ComputeMD5 is given 16 and begin - 16, the span after the leading 16
      // bytes up to that end.
      int begin = 0;
      if(_cldheadInfo.ver != 0)
        begin = System.Runtime.InteropServices.Marshal.SizeOf(_cldheadInfo) + Marshal.SizeOf(_Updateinfo) + Marshal.SizeOf(_Updateinfo_galnotec);
      else
        begin = System.Runtime.InteropServices.Marshal.SizeOf(_cldheadInfo) + Marshal.SizeOf(_Updateinfo);

      //计算整个数据的MD5然后写到MD5的位置
      byte[] MD5bytes = ComputeMD5(TmpBytes, 16, begin - 16);
      // The digest overwrites the first bytes of the packed header after hashing, which is why
      // those bytes lie outside the hashed span.
      Array.Copy(MD5bytes, 0, TmpBytes, 0, MD5bytes.Length);

      this.WriteAllBytes(path, TmpBytes);
    }

    public override string ToXML(string uid, string devid, string sn, string codeName)
    {
      throw new NotImplementedException();
    }

    public override bool AnalyticXML(string xml, out string msg)
    {
      throw new NotImplementedException();
    }
  }
}
