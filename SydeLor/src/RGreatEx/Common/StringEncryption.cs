/*
 * Encrypts strings with DES into Base64 text and decrypts that text back, deriving the key bytes
 * from a caller string on every call. Encrypt and Decrypt both run the key through GetLegalKey and
 * set the same bytes as both Key and IV on the shared provider. Text therefore decrypts only with
 * the same key string. The provider is created once per instance and reconfigured on each call, so
 * all calls on one instance share its state.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace SydeLor.RGreatEx.Common
{
    public sealed class StringEncryption : IDisposable
    {
        public StringEncryption()
        {
            myCryptoService = new DESCryptoServiceProvider();
        }

        public void Dispose()
        {
            if (myCryptoService != null)
                myCryptoService.Dispose();
        }

        public string Decrypt(string source, string key)
        {
            try
            {
                byte[] buf = Convert.FromBase64String(source);
                var stream = new MemoryStream(buf, 0, buf.Length);
                byte[] iv = GetLegalKey(key);
                myCryptoService.Key = iv;
                myCryptoService.IV = iv;
                ICryptoTransform ct = myCryptoService.CreateDecryptor();
                using (var decryptedStream = new CryptoStream(stream, ct, CryptoStreamMode.Read))
                using (var reader = new StreamReader(decryptedStream))
                    return reader.ReadToEnd();
            }
            catch (Exception)
            {
                // Any exception, such as invalid Base64 in source or a null key, is swallowed, so
                // failure returns string.Empty.
                return string.Empty;
            }
        }

        public string Encrypt(string source, string key)
        {
            try
            {
                // UTF-8 here matches the default decoding of the StreamReader used in Decrypt, so
                // text round-trips.
                byte[] buf = Encoding.UTF8.GetBytes(source);
                var stream = new MemoryStream();
                byte[] iv = GetLegalKey(key);
                myCryptoService.Key = iv;
                myCryptoService.IV = iv;
                ICryptoTransform ct = myCryptoService.CreateEncryptor();
                using (var ecryptedStream = new CryptoStream(stream, ct, CryptoStreamMode.Write))
                {
                    ecryptedStream.Write(buf, 0, buf.Length);
                    ecryptedStream.FlushFinalBlock();
                }

                // The ciphertext is read only after the using block has written the final padded
                // block into the memory stream.
                byte[] temp = stream.ToArray();
                return Convert.ToBase64String(temp);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        // If the key is not sufficient, then make it up.
        private byte[] GetLegalKey(String key)
        {
            if (myCryptoService.LegalKeySizes.Length > 0)
            {
                KeySizes size = myCryptoService.LegalKeySizes[0];
                // DES reports a single legal size of 64 bits, so the key is cut or padded to 8
                // characters. Example: "secretkey1" (80 bits) loses (80-64)/8 = 2 characters from
                // index 8, leaving "secretke". "abc" is padded with five spaces.
                if ((key.Length * 8) > size.MaxSize)
                {
                    key = key.Remove(key.Length - (key.Length * 8 - size.MaxSize) / 8, (key.Length * 8 - size.MaxSize) / 8);
                }
                else
                {
                    while ((key.Length * 8) < size.MinSize)
                        key += ' ';
                }
            }
            return Encoding.UTF8.GetBytes(key);
        }

        private readonly SymmetricAlgorithm myCryptoService;
    }
}
