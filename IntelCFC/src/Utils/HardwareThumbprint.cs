using Microsoft.Win32;
using System;
using System.Management;
using System.Net.NetworkInformation;

namespace Intel.CFC.Utils
{
    /// <summary>
    /// Utility methods for dealing with the hardware thumbprint
    /// </summary>
    public static class HardwareThumbprint
    {
        /// <summary>
        /// Determines whether the unit is booted from a new image or as the same thumbprint as before
        /// It checks the registry key HKEY_CURRENT_USER\SOFTWARE\Intel\Unite\HWThumbprint for the last reboot thumbprint and 
        /// compares it to the current thumbprint, and updates it with a new value if it is different
        /// </summary>
        /// <returns>True/False indicating new instance state</returns>
        public static bool IsNewInstance()
        {
            // Any failure below leaves this false, so an error reads as "same machine" rather than
            // a new instance.
            bool toRet = false;
            try
            {
                // On the first run the value is absent, so the default empty string never equals a
                // real thumbprint and the unit counts as new.
                string lastBootThumbprint = Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\Intel\Unite", "HWThumbprint", "") as string;
                // Dashes are stripped so the stored form is 64 hex characters, e.g. "A1-B2-..."
                // becomes "A1B2...".
                string currentThumbprint = GetThumbprint().Replace("-", "");
                toRet = (currentThumbprint != lastBootThumbprint);
                // Written every time, even when unchanged, so the next start compares against this
                // run's hardware.
                Registry.SetValue(@"HKEY_CURRENT_USER\SOFTWARE\Intel\Unite", "HWThumbprint", currentThumbprint, RegistryValueKind.String);
            }
            catch (Exception ex)
            {
                LogManager.Instance.LogException("Thumbprint Check", ex);
            }
            return toRet;
        }

        /// <summary>
        /// Return the SHA256 hash of an SN identifier
        /// Any changes to this algorithm will result in a new unique serial number, if that ever needs to happen
        /// </summary>
        /// <returns></returns>
        public static string GetThumbprint()
        {
            // Processor and BIOS fields are joined in this order; changing either query or the
            // order changes every thumbprint and makes all units look new.
            string snInfo = GetWMIData("Select Name, ProcessorId From Win32_processor") + GetWMIData("Select Name, SerialNumber From Win32_BIOS");
            System.Security.Cryptography.SHA256Managed sha256 = new System.Security.Cryptography.SHA256Managed();
            // BitConverter gives uppercase hex pairs split by dashes, 32 bytes giving 95
            // characters.
            return BitConverter.ToString(sha256.ComputeHash(System.Text.Encoding.ASCII.GetBytes(snInfo)));
        }

        private static string GetWMIData(string wsql)
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(wsql))
            using (ManagementObjectCollection moc = searcher.Get())
            {
                string data = "";

                foreach (ManagementObject mo in moc)
                {
                    foreach (PropertyData p in mo.Properties)
                    {
                        // A null property value, as virtual machines often report, adds nothing.
                        data += mo[p.Name]?.ToString();
                    }
                    mo.Dispose();
                }

                return data;
            }
        }
    }
}
