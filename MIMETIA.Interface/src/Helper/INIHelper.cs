using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MIMETIA.Interface.Helper
{
    /// <summary>
    /// INI 文件读写 (managed: "[section]" lines and "key=value" lines)
    /// </summary>
    public static class INIHelper
    {
        private static readonly object lockINI = new object();

        /// <summary>
        /// 读取 INI 键值; a missing file, section or key gives ""
        /// </summary>
        public static string Read(string section, string key, string path)
        {
            lock (lockINI)
            {
                if (!File.Exists(path))
                    return "";
                bool inSection = false;
                foreach (string raw in File.ReadAllLines(path, Encoding.UTF8))
                {
                    string line = raw.Trim();
                    if (line.StartsWith("[") && line.EndsWith("]"))
                        inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    else if (inSection)
                    {
                        int i = line.IndexOf('=');
                        if (i > 0 && string.Equals(line.Substring(0, i).Trim(), key, StringComparison.OrdinalIgnoreCase))
                            return line.Substring(i + 1).Trim();
                    }
                }
                return "";
            }
        }

        /// <summary>
        /// 写入 INI 键值; the file and the section are made when missing
        /// </summary>
        public static void Write(string section, string key, string value, string path)
        {
            lock (lockINI)
            {
                List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path, Encoding.UTF8)) : new List<string>();
                int sectionEnd = -1;
                bool inSection = false;
                for (int n = 0; n < lines.Count; n++)
                {
                    string line = lines[n].Trim();
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        if (inSection) break;
                        inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                        if (inSection) sectionEnd = n + 1;
                    }
                    else if (inSection)
                    {
                        int i = line.IndexOf('=');
                        if (i > 0 && string.Equals(line.Substring(0, i).Trim(), key, StringComparison.OrdinalIgnoreCase))
                        {
                            lines[n] = key + "=" + value;
                            File.WriteAllLines(path, lines, new UTF8Encoding(false));
                            return;
                        }
                        if (line.Length > 0) sectionEnd = n + 1;
                    }
                }
                if (sectionEnd < 0)
                {
                    lines.Add("[" + section + "]");
                    sectionEnd = lines.Count;
                }
                lines.Insert(sectionEnd, key + "=" + value);
                string dir = Path.GetDirectoryName(Path.GetFullPath(path));
                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                File.WriteAllLines(path, lines, new UTF8Encoding(false));
            }
        }
    }
}
