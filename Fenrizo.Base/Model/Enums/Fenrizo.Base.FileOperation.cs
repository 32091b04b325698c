/*
 * Enums for update URL kinds, update kinds, navigation system type, device state and ASN retrieval
 * state. EnumNaviSysType and EnumDeviceState add alias names equal to earlier members; for
 * example, WinCE, KLDDHZS and DeviceType_WinCE all equal SD (0), so they compare equal and share
 * switch cases. EnumGetASNState uses -1 for failure, 0 while in progress and 1 for success.
 */
namespace Fenrizo.Base.Model.Enums
{
	#region "UpdataURLEnumDeclaration"
	public enum EnumUpdateUrlType
	{
		None,
		Login,
		Navigator,
		KYun,
		Collection,
		Error,
		Cancel,
		Restore,
		Firstaid,
		UpdateRemind,
		End,
		UserInfo,
		Start,
		AutoDownload
	}
	#endregion
	
	#region "UpdataType"
	public enum EnumUpdateType
	{
		Init,
		None,
		UpdateRemin,
		UserInfo,
		LoginLink,
		UserOrders
	}
	#endregion
	
	#region "NaviSysType"
	public enum EnumNaviSysType
	{
		SD,
		GALNOTEC,
		Android,
		IOS,
		// 卡（WinCE）与导航盘（KLDDHZS）按SD读取，KPND为安卓设备（参数文件经ADB读写）
		WinCE = SD,
		KLDDHZS = SD,
		KPND = Android,
		DeviceType_WinCE = SD,
		DeviceType_Andorid = Android
	}
	#endregion

	#region "DeviceState"
	public enum EnumDeviceState
	{
		Unknown = 0,
		Online = 1,
		Offline = 2,
		Out = 3,
		Destroyed = 4,
		MultiDevice = 5,
		MultiAndroid = 6,
		Dead = 7,
		Conflict = 8,
		/// <summary>
		/// NotValid jumps to 15 after Conflict (8), leaving 9 to 14 unused; Normal through
		/// DeviceChanged then follow at 16 to 22.
		/// </summary>
		NotValid = 15,
		Normal = 16,
		PullOuted = 17,
		adbPort = 18,
		APPUpgrade = 19,
		OSUpgrade = 20,
		DisConnect = 21,
		DeviceChanged = 22,
		Multiple = MultiDevice,
		Outed = Out
	}
	#endregion

	#region "GetASNState"
	public enum EnumGetASNState
	{
		GetASNFailed = -1,
		GetASNing = 0,
		GetASNSuccess = 1
	}
	#endregion
}
