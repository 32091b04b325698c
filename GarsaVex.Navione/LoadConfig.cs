/*
 * Reads and writes a configuration record through a native library. getConfigInfo returns preset
 * defaults unless the native call yields a non-null pointer, whose record is then copied into
 * ConfigInfo; SetConfigInfo copies the struct into unmanaged memory and passes that pointer to the
 * native call.
 */
using System;
using System.Runtime.InteropServices;

namespace GarsaVex.Navione
{
	public class LoadConfig
	{
		private	const string			ManDllName	= "MANIFEST.dll";
		private	const string			DllName		= "LoadConfig.dll";
		
		[DllImport(ManDllName, EntryPoint="Cnv_GetManifest")]
		internal static extern Int64 Cnv_GetManifest(byte[] manifest_path, byte[] out_path);

		[DllImport(DllName, EntryPoint="GetConfigInfo")]
		internal static extern IntPtr GetConfigInfo(string in_ConfigPath);

		[DllImport(DllName, EntryPoint="SetConfigInfo")]
		internal static extern Int32 SetConfigInfo(string in_ConfigPath, IntPtr info);



		static LoadConfig()
		{
        }

		public static ConfigInfo getConfigInfo(String configPath)
		{
			// These values come back when the native call throws or returns a null pointer, so
			// callers can spot an unread config by its -1 fields and empty port.
			ConfigInfo configInfo = new ConfigInfo();
			configInfo.GPS_BaudRate = -1;
			configInfo.volumeType = -1;
			configInfo.encryptID = -1;
			configInfo.GPS_Port = "";
			configInfo.screenHeight = 0;
			configInfo.screenWidth = 0;

			try
			{
				IntPtr ip = new IntPtr();
				ip = GetConfigInfo(configPath);

				if(ip != IntPtr.Zero)
				{
					// Copies the native record by value, so the field order and the fixed-size
					// port string must match the native layout.
					configInfo = (ConfigInfo)System.Runtime.InteropServices.Marshal.PtrToStructure(ip, typeof(ConfigInfo));
				}
			}
			catch(Exception e)
			{
			}

			return configInfo;
		}

		public static bool SetConfigInfo(String configPath ,ConfigInfo config)
		{
			try
			{
				int size = Marshal.SizeOf(config);
				IntPtr ip = Marshal.AllocCoTaskMem(size); // Allocate memory for structure 
				Marshal.StructureToPtr(config,ip,false); // Copy structure to allocated memory block 

				int result = SetConfigInfo(configPath,ip);
				// Zero from the native call means success; any other value, or any exception,
				// yields false.
				if(result == 0)
					return true;
				else
					return false;
			}
			catch(Exception e)
			{
				return false;
			}
		}

		/// <summary>
		/// 配置信息数据结构，为组件用户提供配置信息类
		/// </summary>
		public struct ConfigInfo
		{
			public Int32 screenWidth;
			public Int32 screenHeight;
			/// <summary>
			/// The port name is stored inline as an 8-character buffer, terminator included, so
			/// longer names are cut off when marshalled.
			/// </summary>
			[ MarshalAs( UnmanagedType.ByValTStr, SizeConst = 8 ) ]
			public String GPS_Port;
			public Int32 GPS_BaudRate;
			public Int32 encryptID;
            public	Int32 volumeType;
		}
	}
}
