using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AutoScale.Forms.Classes
{
    public class Class1
    {
        /// <summary>
        /// 模拟按键 (ucMenu3: 右击版本号按下并松开 Windows 键), 经 user32 的 keybd_event
        /// </summary>
        public static class KeyboardSend
        {
            [DllImport("user32.dll")]
            private static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

            private const int KEYEVENTF_EXTENDEDKEY = 1;
            private const int KEYEVENTF_KEYUP = 2;

            public static void KeyDown(Keys vKey)
            {
                keybd_event((byte)vKey, 0, KEYEVENTF_EXTENDEDKEY, 0);
            }

            public static void KeyUp(Keys vKey)
            {
                keybd_event((byte)vKey, 0, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, 0);
            }
        }
    }
}
