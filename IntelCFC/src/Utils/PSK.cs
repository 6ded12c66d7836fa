using Microsoft.Win32;
using System;
using System.Text;
using System.Windows.Controls;

namespace Intel.CFC.Utils
{
    /// <summary>
    /// Used to get and set the Pre-Shared Key.
    /// </summary>
    public class PSK
    {
        //PSK in registry stored under HKEY_CURRENT_USER\SOFTWARE\Intel\Unite
        public static string PSKKeyName = "PSKv2";

        /// <summary>
        /// Sets the PSK.
        /// </summary>
        /// <param name="PSK"></param>
        public static void SetPSK(string PSK)
        {
            // The PSK is encrypted with DPAPI and stored as a hex string. A null PSK throws here,
            // outside the try.
            var PSKv2 = DPAPI_Crypto.Encrypt(Encoding.UTF8.GetBytes(PSK)).ToHexString();
            try
            {
                Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Intel\\Unite", PSKKeyName, PSKv2, RegistryValueKind.String);
            }
            catch (Exception e)
            {
                LogManager.Instance.LogException(e);
            }

        }

        /// <summary>
        /// Returns the PSK.
        /// </summary>
        /// <returns></returns>
        public static string GetPSK()
        {
            string PSKv2 = null;

            try
            {
                // A missing value reads as "", and a missing key reads as null. Both make
                // decryption fail, and the method then returns null.
                var key = Registry.GetValue("HKEY_CURRENT_USER\\SOFTWARE\\Intel\\Unite", PSKKeyName, "") as string;
                // Only data encrypted by SetPSK under the same DPAPI scope can be decrypted. Any
                // other value ends in null.
                PSKv2 = Encoding.UTF8.GetString(DPAPI_Crypto.Decrypt(key.HexStringToByteArray()));
            }
            catch (Exception)
            {
                PSKv2 = null;
            }

            return PSKv2;
        }
    }
}
