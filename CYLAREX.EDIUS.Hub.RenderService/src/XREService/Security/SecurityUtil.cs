/*
 * Encrypts and decrypts short strings with RSA under one persisted machine-level CNG key, and
 * exports that key's public half as RSAKeyValue XML. Each method opens the key by name through
 * GetCngKey and wraps it in a fresh RSACng, so the key must already exist in the software key
 * storage provider, or opening throws. Encrypt and Decrypt are inverses: UTF-8 text, PKCS#1 v1.5
 * padding, Base64 transport.
 */
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Text;

namespace XRESErvice.Security
{
    public static class SecurityUtil
    {
        [SupportedOSPlatform("windows")]
        public static CngKey GetCngKey()
        {
            // MachineKey opens the key from the machine store rather than the current user's
            // store, so processes under different accounts that may access it share one key.
            return CngKey.Open(
                "XREServiceMachineKey",
                CngProvider.MicrosoftSoftwareKeyStorageProvider,
                CngKeyOpenOptions.MachineKey
            );
        }

        [SupportedOSPlatform("windows")]
        public static string GetPublicKeyXml()
        {
            try
            {
                var cngKey = GetCngKey();
                using (var rsa = new RSACng(cngKey))
                {
                    string publicRsaKey = rsa._ToXmlString(false);

                    return publicRsaKey;
                }
            }
            catch
            {
                throw;
            }
        }

        [SupportedOSPlatform("windows")]
        public static string Decrypt(string encrypted_base64)
        {
            try
            {
                // Create RSA
                var cngKey = GetCngKey();
                using (var rsa = new RSACng(cngKey))
                {
                    // Convert the base 64 string to byte array
                    var data = Convert.FromBase64String(encrypted_base64);

                    // Decrypt the data with the padding
                    var decyptedData = rsa.Decrypt(data, RSAEncryptionPadding.Pkcs1);

                    // Convert utf8 to unicode
                    var unicode = Encoding.Convert(Encoding.UTF8, Encoding.Unicode, decyptedData);
                    // Converting the UTF-8 bytes to UTF-16 and reading those gives the same string
                    // as decoding UTF-8 directly, matching Encrypt's encoding.
                    string decrypted_plaintext = Encoding.Unicode.GetString(unicode);

                    // Return 
                    return decrypted_plaintext;
                }
            }
            catch
            {
                throw;
            }
        }

        [SupportedOSPlatform("windows")]
        public static string Encrypt(string plain_text)
        {
            var cngKey = GetCngKey();
            using (var rsa = new RSACng(cngKey))
            {
                // Create byte array of the data
                UTF8Encoding textConverter = new UTF8Encoding();
                // RSA encrypts a single block, so the UTF-8 bytes must fit the key: with a
                // 2048-bit key and PKCS#1 v1.5 padding that is at most 245 bytes, and longer text
                // throws CryptographicException.
                byte[] data_to_encrypt = textConverter.GetBytes(plain_text);

                // Encrypt the byte array
                byte[] encrypted_plaintext = rsa.Encrypt(data_to_encrypt, RSAEncryptionPadding.Pkcs1);

                // Convert the byte array to base 64 string to send over
                string encrypted_base64 = Convert.ToBase64String(encrypted_plaintext);

                return encrypted_base64;

            }
        }
    }
}
