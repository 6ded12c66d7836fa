/*
 * Wraps Windows DPAPI with CurrentUser scope and no extra entropy, so data encrypted here decrypts
 * only under the same user account.
 */
using System.Security.Cryptography;

namespace Intel.CFC.Utils
{
    /// <summary>
    /// Encrypts data so that only the current user can decrypt it (DPAPI).
    /// </summary>
    public static class DPAPI_Crypto
    {
        public static byte[] Encrypt(byte[] data)
        {
            try
            {
                return ProtectedData.Protect(data, null, DataProtectionScope.CurrentUser);
            }
            catch (CryptographicException e)
            {
                throw new EncryptionException(e.Message);
            }
        }

        public static byte[] Decrypt(byte[] data)
        {
            try
            {
                return ProtectedData.Unprotect(data, null, DataProtectionScope.CurrentUser);
            }
            catch (CryptographicException e)
            {
                // The CryptographicException is replaced by this library's DecryptionException,
                // which keeps only its message.
                throw new DecryptionException(e.Message);
            }
        }
    }
}
