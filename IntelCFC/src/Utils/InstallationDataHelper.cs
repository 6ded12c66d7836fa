using Microsoft.Win32;
using System;

namespace Intel.CFC.Utils
{
    /// <summary>
    /// Utility class for querying paths and dates related to installation
    /// </summary>
    public class InstallationDataHelper
    {
        public static string InstallationPath
        {
            get
            {
                // The 64-bit view is tried first, then the 32-bit redirected node; a missing key
                // yields null, not an exception.
                var regData = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Intel\\Intel(R) Unite(TM)", "InstallPath", null);
                if (regData == null)
                {
                    regData = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\Intel\\Intel(R) Unite(TM)", "InstallPath", null);
                }
                if (regData == null)
                {
                    return null;
                }
                // Throws InvalidCastException if the value is stored as something other than a
                // string.
                return (string)regData;
            }
        }

        /// <summary>
        /// Gets the last product installation date, or null if it is not recorded in the registry.
        /// </summary>
        /// <returns></returns>
        public static DateTime? InstallationDate
        {
            get
            {
                var regData = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Intel\\Intel(R) Unite(TM)", "InstallDate", null);
                if (regData == null)
                {
                    regData = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\Intel\\Intel(R) Unite(TM)", "InstallDate", null);
                }
                if (regData == null)
                {
                    return null;
                }
                // Parsed with the current culture, so a date written under another culture may
                // parse differently or throw; the fallback only covers absence, not a bad format.
                return DateTime.Parse(regData.ToString());
            }
        }

        /// <summary>
        /// Gets the last driver installation date, or null if it is not recorded in the registry.
        /// </summary>
        /// <returns></returns>
        public static DateTime? DriverInstallDate
        {
            get
            {
                var regData = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Intel\\Intel(R) Unite(TM)", "DriverInstallDate", null);
                if (regData == null)
                {
                    regData = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\Intel\\Intel(R) Unite(TM)", "DriverInstallDate", null);
                }
                if (regData == null)
                {
                    return null;
                }
                return DateTime.Parse(regData.ToString());
            }
        }
    }
}
