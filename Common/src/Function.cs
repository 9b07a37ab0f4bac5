using System;
using System.Collections.Generic;
using System.Text;

namespace Common
{
    /// <summary>
    /// PLC 寄存器数值转换 (十六进制文本 ⇄ 十进制, ASCII 文本)
    /// </summary>
    public class Function
    {
        private static Function _instance = new Function();

        public static Function GetIns()
        {
            return _instance;
        }

        /// <summary>
        /// 十六进制转十进制; 8 位为有符号双字, 如 "0064" → 100, "FFFFFFF6" → -10
        /// </summary>
        public int Convert16To10(string value)
        {
            return Convert.ToInt32(value.Trim(), 16);
        }

        /// <summary>
        /// 十进制转 length 位十六进制, 如 (100, 4) → "0064"; 负数取补码低位, 如 (-1, 4) → "FFFF"
        /// </summary>
        public string Convert10To16(int value, int length)
        {
            string hex = value.ToString("X" + length);
            return hex.Length > length ? hex.Substring(hex.Length - length) : hex;
        }

        /// <summary>
        /// 十六进制 ASCII 码转字符串, 每两位一个字符, 补位的 00 略去; 如 "4241" → "BA"
        /// </summary>
        public string ConvertASCIIToString(string value)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i + 1 < value.Length; i += 2)
            {
                int c = Convert.ToInt32(value.Substring(i, 2), 16);
                if (c != 0) sb.Append((char)c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 字符串倒序, 如 "BA" → "AB" (寄存器中低字节在前)
        /// </summary>
        public string UpSideDown(string value)
        {
            char[] chars = value.ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }

        /// <summary>
        /// 字符串转寄存器值: 每个字符串占 length 个寄存器, 每个寄存器 width 位十六进制 (width/2 个字符,
        /// 低字节在前, 读回时由 UpSideDown 还原), 不足补 0; 如 (["ABC"], 4, 2) → ["4241", "0043"]
        /// </summary>
        public string[] ConvertStringToASCII(string[] values, int width, int length)
        {
            int chars = width / 2;
            List<string> list = new List<string>();
            foreach (string value in values)
            {
                string text = value;
                for (int n = 0; n < length; n++)
                {
                    StringBuilder sb = new StringBuilder();
                    for (int i = chars - 1; i >= 0; i--)
                    {
                        int index = n * chars + i;
                        sb.Append((index < text.Length ? (int)text[index] : 0).ToString("X2"));
                    }
                    list.Add(sb.ToString());
                }
            }
            return list.ToArray();
        }
    }
}
