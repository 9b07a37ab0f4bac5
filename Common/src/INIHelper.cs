namespace Common
{
    /// <summary>
    /// INI 文件读写, 由 MIMETIA.Interface 的托管 INI 读写完成; 文件、节或键不存在时读出 ""
    /// </summary>
    public static class INIHelper
    {
        public static string Read(string section, string key, string path)
        {
            return MIMETIA.Interface.Helper.INIHelper.Read(section, key, path);
        }

        public static void Write(string section, string key, string value, string path)
        {
            MIMETIA.Interface.Helper.INIHelper.Write(section, key, value, path);
        }
    }
}
