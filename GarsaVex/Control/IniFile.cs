/*
 * Reads and writes single ini values through the Win32 private-profile calls; a path without a
 * folder is resolved in the Windows directory.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace GarsaVex.Control
{
    /// <summary>
    /// ini文件读写
    /// </summary>
    public static class IniFile
    {
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        public static string IniReadValue(string Path, string Section, string Key)
        {
            StringBuilder temp = new StringBuilder(255);
            // Values longer than 254 characters come back truncated, and a missing section or key
            // returns the empty default.
            GetPrivateProfileString(Section, Key, "", temp, 255, Path);
            return temp.ToString();
        }

        public static void IniWriteValue(string Path, string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, Path);
        }
    }
}
