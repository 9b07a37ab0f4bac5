using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AutoScale.Forms.Classes
{
    /// <summary>
    /// Keyboard helper of the menus: KeyboardSend presses and releases a key through the Windows input
    /// (user32 keybd_event) as if typed, e.g. the Windows key, which opens the Start menu over the
    /// full-screen program.
    /// </summary>
    public class Class1
    {
        public static class KeyboardSend
        {
            const uint KEYEVENTF_EXTENDEDKEY = 0x1;
            const uint KEYEVENTF_KEYUP = 0x2;

            [DllImport("user32.dll")]
            static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);

            public static void KeyDown(Keys key)
            {
                keybd_event((byte)key, 0, KEYEVENTF_EXTENDEDKEY, UIntPtr.Zero);
            }

            public static void KeyUp(Keys key)
            {
                keybd_event((byte)key, 0, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, UIntPtr.Zero);
            }
        }
    }
}
