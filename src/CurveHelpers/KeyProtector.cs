using System;
using System.Security.Cryptography;
using System.Text;

namespace CurveHelpers
{
    /// <summary>
    /// Protects the licence keys stored in the registry for the current user only.
    /// </summary>
    internal static class KeyProtector
    {
        internal static string Encrypt(string plainText)
        {
            if (string.IsNullOrEmpty(plainText))
                return string.Empty;
            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(plainText), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(data);
        }

        /// <summary>
        /// An empty or unreadable value gives an empty string.
        /// </summary>
        internal static string Decrypt(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText))
                return string.Empty;
            try
            {
                byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(cipherText), null, DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(data);
            }
            catch (FormatException)
            {
                return string.Empty;
            }
            catch (CryptographicException)
            {
                return string.Empty;
            }
        }
    }
}
