/*
 * Reads and writes key values in one INI file through the Windows kernel32 profile functions.
 * Every call passes the stored path.
 */
using System.Text;
using System.Runtime.InteropServices;


namespace MIMETIA.Interface.Helper
{
    public class IniFile
    {
        /// <summary>
        /// Public and mutable, so changing it redirects all later reads and writes.
        /// </summary>
        public string path;

        [DllImport("kernel32")]//返回0表示失败，非0为成功
        private static extern long WritePrivateProfileString(string section, string key,
            string val, string filePath);
        [DllImport("kernel32")]//返回取得字符串缓冲区的长度
        private static extern int GetPrivateProfileString(string section, string key,
            string def, StringBuilder retVal, int size, string filePath);

        //类的构造函数，传递INI文件名
        public IniFile(string INIPath)
        {
            path = INIPath;
        }
        //写INI文件  
        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this.path);
        }
        //读INI文件  
        public string IniReadValue(string Section, string Key)
        {
            // The Win32 call copies at most 254 characters plus a terminator, so longer values
            // come back cut short. A missing key returns the empty default.
            StringBuilder temp = new StringBuilder(255);
            int i = GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
            return temp.ToString();
        }
    }
}
