/*
 * String extension methods that encrypt text with DES into base64 and decrypt it back. The key
 * string is cut or padded to a legal DES length, and its bytes serve as both key and IV. Both
 * methods catch every exception and return an empty string, so callers cannot tell a failure from
 * empty plaintext. Decrypt only reverses output from Encrypt made with the same key string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using SydeLor.Annotations;

namespace SydeLor.Licensing
{
    public static class TextEncryption
    {
        [NotNull]
        public static string Decrypt([NotNull] this string text, [NotNull] string key)
        {
            if (text == null) throw new ArgumentNullException("text");
            if (key == null) throw new ArgumentNullException("key");
            try
            {
                // The input is decoded from base64 first; text that is not valid base64 throws
                // here and ends as an empty result.
                using (var ms = new MemoryStream(Convert.FromBase64String(text)))
                using (var algorithm = new DESCryptoServiceProvider())
                {
                    // The same bytes serve as key and IV, matching Encrypt, so both sides derive
                    // identical parameters from one string.
                    byte[] bytes = ConvertToBytes(key, algorithm);
                    using (var cs = new CryptoStream(ms, algorithm.CreateDecryptor(bytes, bytes), CryptoStreamMode.Read))
                    using (var sr = new StreamReader(cs, Encoding.UTF8))
                    {
                        // A wrong key usually fails while removing the padding, which the catch
                        // turns into an empty string.
                        return sr.ReadToEnd();
                    }
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        [NotNull]
        public static string Encrypt([NotNull] this string text, [NotNull] string key)
        {
            if (text == null) throw new ArgumentNullException("text");
            if (key == null) throw new ArgumentNullException("key");

            try
            {
                using (var ms = new MemoryStream())
                {
                    using (var algorithm = new DESCryptoServiceProvider())
                    {
                        byte[] bytes = ConvertToBytes(key, algorithm);
                        using (var cs = new CryptoStream(ms, algorithm.CreateEncryptor(bytes, bytes), CryptoStreamMode.Write))
                        using (var sw = new StreamWriter(cs, Encoding.UTF8))
                        {
                            sw.Write(text);
                        }
                    }
                    // The writer and crypto stream are disposed before this point, which flushes
                    // the final padded block; ToArray still works on a closed MemoryStream.
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// DES allows only a 64-bit key, so the string is cut or padded with spaces to 8
        /// characters. For example, "secret" becomes "secret  " and "longerpassword" becomes
        /// "longerpa".
        /// </summary>
        private static byte[] ConvertToBytes([NotNull] string key, [NotNull] SymmetricAlgorithm algorithm)
        {
            if (key == null) throw new ArgumentNullException("key");
            if (algorithm == null) throw new ArgumentNullException("algorithm");

            if (algorithm.LegalKeySizes.Length > 0)
            {
                var keySizes = algorithm.LegalKeySizes[0];

                // Size is counted as characters times 8, so the limits apply to the string length
                // rather than its UTF-8 byte count.
                if (key.Length * 8 > keySizes.MaxSize)
                {
                    while (key.Length * 8 > keySizes.MaxSize)
                        key = key.Remove(key.Length - 1, 1);
                }
                else
                {
                    while (key.Length * 8 < keySizes.MinSize)
                        key += ' ';
                }
            }
            return Encoding.UTF8.GetBytes(key);
        }
    }
}
