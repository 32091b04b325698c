/*
 * Packs and unpacks the K650 update-parameter file with the same flow as the K530 one: a header,
 * an 812-byte main block and a 324-byte second block, all with Pack=1. The main block differs only
 * in its first 16 bytes, which hold the date, UpdateTipCount and an 11-byte reserve. The second
 * block stores PatchNo as one byte padded by a 3-byte reserve. Read and readFile parse the main
 * block, and parse the second block only when the header's ver is 1. WriteFile sets verifyLength,
 * packs the parts through _Packs, writes the digest into the leading bytes and saves the file.
 */
using System;
using System.Runtime.InteropServices;
using Fenrizo.Base.FileOperation.Util;

namespace Fenrizo.Base.FileOperation.ParaInfo
{
  /// <summary>
  /// Its state is the inherited header _cldheadInfo plus the two structs below. The ver field in
  /// that header alone decides which blocks are read and written.
  /// </summary>
  public class UpdateinfoParamK650: FenrizoParams
  {
    #region 定义U盘升级结构体
    //U盘升级参数
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct HMIUpdateParam
    {
      /// <summary>
      /// With Pack=1 this block is 812 bytes, the same as the K530 block. year, month, day and
      /// UpdateTipCount take 5 bytes, and the 11-byte reserve fills the space up to offset 16,
      /// where mapVersion starts. Keeping that 16-byte lead puts every later field at the same
      /// offset in both models.
      /// </summary>
      public short year;//2013
      public byte month;//10
      public byte day;//10
      public byte UpdateTipCount;//升级提示
      /// <summary>
      /// As a ByValTStr, reserve marshals out at most 10 characters plus a null, and reading back
      /// stops at the first zero byte.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 11)]
      public string reserve;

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
      /// Marshals the leading 812 bytes of b through a temporary unmanaged buffer; b must be at
      /// least that long, or Marshal.Copy throws.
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

      public static int GetLength()
      {
        return Marshal.SizeOf(typeof(HMIUpdateParam));
      }

    }

    /// <summary>
    /// Second block, again 324 bytes: 316 bytes of text fields, a one-byte PatchNo, then a 3-byte
    /// reserve that puts CameraVersion at offset 320, as in the K530 block.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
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
      public Byte PatchNo;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
      public string reserve;
      public Int32 CameraVersion;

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
    /// The readers replace these values and WriteFile packs them as they stand.
    /// _Updateinfo_galnotec changes on reading only when ver is 1.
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
    /// Returns false when the header check fails or any step throws, and logs the exception first.
    /// The main block always starts at OBDAREXHead.GetLength(), not at the index the header check
    /// returns.
    /// </summary>
    public bool Read(byte[] byDatas)
    {
      try
      {
        int index = 0;
        if (!ReadFenrizoHead(byDatas, out index))
          return false;//没有写入包头
        byte[] b = new byte[HMIUpdateParam.GetLength()];      
        // The count is cut to what the buffer holds after the header. With header length H and H +
        // 100 bytes, only 100 bytes land in b and the other 712 stay zero, so allVersion keeps
        // just its first 4 bytes and every later field reads as zero or empty. A buffer shorter
        // than H gives a negative count, which throws and ends in false.
        Array.Copy(byDatas, FenrizoParams.OBDAREXHead.GetLength(), b, 0, byDatas.Length >= b.Length + FenrizoParams.OBDAREXHead.GetLength() ? b.Length : byDatas.Length - FenrizoParams.OBDAREXHead.GetLength());
        _Updateinfo = new HMIUpdateParam();
        _Updateinfo = _Updateinfo.GetStruct(b);
        index += b.Length;

        // The second block is read only for ver 1 and needs the full H + 1136 bytes. Fewer bytes
        // make Array.Copy throw, which is caught and returns false after _Updateinfo has already
        // been replaced.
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
    /// Applies the same parsing as Read to the bytes of the file at path but gives no result. A
    /// header failure returns silently, and errors, file reading included, are only logged.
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
    /// Clears _Packs and sets verifyLength before the header is added, so the packed header holds
    /// the new length. It then adds the main block and, for non-zero ver, the second block, in file
    /// order.
    /// </summary>
    public override void WriteFile(string path)
    {
      FileLog.WriteLog("UpdateinfoParamK530 WriteFile", "写文件 " + path);
      _Packs.Clear();
      if (_cldheadInfo.ver == 0)
      {
        // For ver 0 the length is H + 812; for any other ver it is H + 812 + 324.
        _cldheadInfo.verifyLength = Marshal.SizeOf(typeof(OBDAREXHead)) + Marshal.SizeOf(typeof(HMIUpdateParam));
      }
      else
      {
        _cldheadInfo.verifyLength = Marshal.SizeOf(typeof(OBDAREXHead)) + Marshal.SizeOf(typeof(HMIUpdateParam)) + Marshal.SizeOf(typeof(HMIUpdateParam_GALNOTEC));
      }

      _Packs.Add(_cldheadInfo);
      _Packs.Add(_Updateinfo);
      // Any non-zero ver writes the second block, whereas the readers parse it only when ver is 1.
      if (_cldheadInfo.ver != 0)
      {
        _Packs.Add(_Updateinfo_galnotec);
      }


      byte[] TmpBytes = this.makeToBytes();
      // begin is the end of the packed parts, summed from the same sizes as verifyLength.
      // ComputeMD5 gets 16 and begin - 16, so the hashed span starts after the leading 16 bytes;
      // with ver 0 it ends at H + 812.
      int begin = 0;
      if(_cldheadInfo.ver != 0)
        begin = System.Runtime.InteropServices.Marshal.SizeOf(_cldheadInfo) + Marshal.SizeOf(_Updateinfo) + Marshal.SizeOf(_Updateinfo_galnotec);
      else
        begin = System.Runtime.InteropServices.Marshal.SizeOf(_cldheadInfo) + Marshal.SizeOf(_Updateinfo);

      //计算整个数据的MD5然后写到MD5的位置
      byte[] MD5bytes = ComputeMD5(TmpBytes, 16, begin - 16);
      // The digest is copied over the start of the packed header only after hashing, so the saved
      // file carries it in place of whatever those bytes held.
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
