using System;
using System.Security.Cryptography;
using System.Text;

namespace Days.Tools
{
    /// <summary>
    /// Protects the sign-in tokens of the upload accounts (SnsAlbumData.Token) for the current
    /// Windows user with the platform's data protection (DPAPI); the stored text is Base64. Only the
    /// same user can decrypt it. An account without a token decrypts to an empty string, which the
    /// plug-ins read as "not signed in".
    /// </summary>
    public static class CryptClass
    {
        public static string Encrypt(string text)
        {
            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(data);
        }

        public static string Decrypt(string token)
        {
            if (string.IsNullOrEmpty(token))
                return string.Empty;

            byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(token), null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(data);
        }
    }
}
