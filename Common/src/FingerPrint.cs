using System;
using System.IO;
using Microsoft.Win32;

namespace Common
{
    /// <summary>
    /// 本机标识
    /// </summary>
    public class FingerPrint
    {
        /// <summary>
        /// 本机 UUID (大写, 8-4-4-4-12): Linux 取 DMI product_uuid, 读不到时取 /etc/machine-id;
        /// Windows 取注册表 Cryptography\MachineGuid; 都没有时为 ""
        /// </summary>
        public static string GetUUID()
        {
            try
            {
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                {
                    foreach (string file in new[] { "/sys/class/dmi/id/product_uuid", "/etc/machine-id" })
                    {
                        // product_uuid is readable by root only; machine-id by everyone.
                        Guid id;
                        try { if (Guid.TryParse(File.ReadAllText(file).Trim(), out id)) return id.ToString().ToUpper(); }
                        catch (IOException) { }
                        catch (UnauthorizedAccessException) { }
                    }
                    return "";
                }
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
                {
                    return key == null ? "" : (key.GetValue("MachineGuid") ?? "").ToString().ToUpper();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return "";
            }
        }
    }
}
