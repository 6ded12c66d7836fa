/*
 * Derives an auth token from a PIN and salt by SHA-256 hashing, and declares serializable
 * exception types for encryption and decryption failures.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Intel.CFC.Utils
{
    /// <summary>
    /// Wraps logic for common crypto functions
    /// </summary>
    public static class CryptoHelper
    {
        public static string  CreateAuthToken(string pin, string CryptoSalt)
        {
            string salt = string.IsNullOrEmpty(CryptoSalt) ? string.Empty : CryptoSalt.ToUpper();
            
            var hash = new SHA256Managed();

            // Both parts are uppercased before hashing, so "ab12" with salt "x" hashes "AB12X";
            // the output is 64 uppercase hex characters. A null pin throws.
            return BitConverter.ToString(hash.ComputeHash(Encoding.ASCII.GetBytes(pin.ToUpper() + salt ))).Replace("-", string.Empty);
        }
    }

    [Serializable]
    public class EncryptionException : Exception
    {
        public EncryptionException(string message) : base(message)
        {

        }
    }

    [Serializable]
    public class DecryptionException : Exception
    {
        public DecryptionException(string message) : base(message)
        {

        }
    }
}
