/*
 * Turns a license key plus an encrypted signature into a LicenseInfo, and returns the shared
 * UnknownLicense instance whenever input is missing or anything fails. Create decrypts the
 * signature with the password. ReadLicense unpacks a type, a data string and an RSA signature from
 * the result. The RSA key then checks that signature over the key's UTF-8 bytes with SHA1. Only
 * after that check passes does the type select a plain LicenseInfo or an EvalLicenseInfo that also
 * carries the trial period and release date.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using SydeLor.Annotations;

namespace SydeLor.Licensing
{
    /// <summary>
    /// Values are set once in the protected constructor, so instances come from Create or from
    /// subclasses.
    /// </summary>
    public class LicenseInfo
    {
        protected LicenseInfo([NotNull] string licenseKey, [NotNull] string licenseSignature, 
            LicenseType type, [NotNull] string data)
        {
            if (licenseKey == null) throw new ArgumentNullException("licenseKey");
            if (licenseSignature == null) throw new ArgumentNullException("licenseSignature");
            if (data == null) throw new ArgumentNullException("data");

            Key = licenseKey;
            Signature = licenseSignature;
            Type = type;
            Data = data;
        }

        [NotNull]
        public static LicenseInfo Create(string key, string signature, [NotNull] string pwd, [NotNull] string rsa, int trialPeriod, DateTime releaseDate)
        {
            if (pwd == null) throw new ArgumentNullException("pwd");
            if (rsa == null) throw new ArgumentNullException("rsa");

            try
            {
                // A missing key or signature is rejected before any decryption or RSA work.
                if (string.IsNullOrEmpty(signature) || string.IsNullOrEmpty(key)) return UnknownLicense.Instance;

                LicenseType type;
                string data;
                byte[] dataSignature;
                // Decrypt returns an empty string on failure. ReadLicense turns that into the
                // Unknown type with an empty signature, so the check below fails and
                // UnknownLicense is returned.
                ReadLicense(signature.Decrypt(pwd), out type, out data, out dataSignature);

                using (var rsaProvider = new RSACryptoServiceProvider())
                {
                    rsaProvider.FromXmlString(rsa);
                    // The signature covers the key text, not the data, so the check binds the
                    // decrypted record to this exact key.
                    if (rsaProvider.VerifyData(Encoding.UTF8.GetBytes(key), CryptoConfig.MapNameToOID("SHA1"), dataSignature))
                        switch (type)
                        {
                            case LicenseType.Developer:
                            case LicenseType.Enterprise:
                            case LicenseType.OpenSource:
                            case LicenseType.MVP:
                                return new LicenseInfo(key, signature, type, data);
                            case LicenseType.Evaluation:
                                return new EvalLicenseInfo(key, signature, data, trialPeriod, releaseDate);
                            // Any type not listed above, Unknown included, is rejected even when
                            // the signature checks out.
                            default:
                                return UnknownLicense.Instance;
                        }
                }

                return UnknownLicense.Instance;
            }
            catch
            {
                // Any exception raised while parsing the key or verifying becomes UnknownLicense
                // rather than propagating.
                return UnknownLicense.Instance;
            }
        }

        /// <summary>
        /// Expected layout after base64: one type byte, an Int32 data length (little-endian per
        /// BinaryReader), the UTF-8 data, an Int32 signature length, then the signature bytes. The
        /// outputs are preset so that any early stop leaves them defined.
        /// </summary>
        private static void ReadLicense(string text, out LicenseType type, out string data, out byte[] dataSignature)
        {
            type = LicenseType.Unknown;
            data = string.Empty;
            dataSignature = new byte[0];
            try
            {
                using (var objectStreamIn = new BinaryReader(new MemoryStream(Convert.FromBase64String(text))))
                {
                    byte iType = objectStreamIn.ReadByte();
                    if (Enum.IsDefined(typeof (LicenseType), iType))
                    {
                        type = (LicenseType) iType;
                        int dataLength = objectStreamIn.ReadInt32();
                        // A negative length stops reading here, leaving the data empty and the
                        // signature zero bytes long.
                        if (dataLength >= 0)
                        {
                            data = Encoding.UTF8.GetString(objectStreamIn.ReadBytes(dataLength));
                            int dataSignatureLength = objectStreamIn.ReadInt32();
                            if (dataSignatureLength >= 0)
                                dataSignature = objectStreamIn.ReadBytes(dataSignatureLength);
                        }
                    }
                }
            }
            catch
            {
                // A truncated stream resets only the type; data already read is kept, but Create
                // rejects the Unknown type anyway.
                type = LicenseType.Unknown;
            }
        }
        /// <summary>
        /// Inserts a line break after every charsPerLine characters of Signature, e.g. 10
        /// characters at 4 per line gives "abcd", "efgh", "ij". A charsPerLine of 0 makes the
        /// modulo throw DivideByZeroException.
        /// </summary>
        public string PrintKey(uint charsPerLine)
        {
            var builder = new StringBuilder(Signature.Length + 50);
            for (int i = 0; i < Signature.Length; i++)
            {
                char ch = Signature[i];
                builder.Append(ch);
                if ((i + 1) % charsPerLine == 0) 
                    builder.AppendLine();
                
            }

            return builder.ToString();
        }

        public override string ToString()
        {
            return IsValid ? SydeLor.Licensing.Properties.SR.LicensedFormat(Type, Data) : 
                SydeLor.Licensing.Properties.SR.InvalidLicenseKey;
        }

        [NotNull]
        public string Key { get; private set; }

        [NotNull]
        public string Signature { get; private set; }

        [NotNull]
        public string Data { get; private set; }

        public LicenseType Type { get; private set; }

        public virtual bool IsValid
        {
            // Any type other than Unknown counts as valid here; UnknownLicense overrides this to
            // always return false.
            get { return Type != LicenseType.Unknown; }
        }
    }


    /// <summary>
    /// Placeholder with empty strings and the Unknown type, returned by Create for every rejected
    /// input.
    /// </summary>
    internal class UnknownLicense : LicenseInfo
    {
        private UnknownLicense()
            : base(string.Empty, string.Empty, LicenseType.Unknown, string.Empty)
        {
        }

        public override bool IsValid
        {
            get { return false; }
        }

        public static UnknownLicense Instance = new UnknownLicense();
    }
}
