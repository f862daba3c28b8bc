using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace SydeLor.RGreatEx.Common
{
	public class LicenseInfo
	{
		private readonly string licenseKey;
		private readonly string licenseSignature;
		private bool isValid;
		private string name;
		private LicenseType type;

		private LicenseInfo(string licenseKey, string licenseSignature)
		{
			this.licenseKey = licenseKey;
			this.licenseSignature = licenseSignature;
			this.isValid = false;
		}

		public string LicenseSignature
		{
			get { return licenseSignature; }
		}

		public string LicenseKey
		{
			get { return licenseKey; }
		}

		public bool IsValid
		{
			get
			{
				return isValid;
			}
			private set
			{
				isValid = value;
			}
		}

		public LicenseType Type
		{
			get { return type; }
		}

		public string Name
		{
			get { return name; }
		}

		public override string ToString()
		{
			if (this.IsValid)
				return SR.LicensedFormat(this.Name);

			return SR.InvalidLicenseKey;
		}

		public static LicenseInfo Create(string licenseKey, string licenseSignature, string password, string publicKey)
		{
			// Never throws: any decrypt, decode, read or verify failure returns the instance with
			// IsValid still false, keeping whatever type or name was read so far.
			LicenseInfo result = new LicenseInfo(licenseKey, licenseSignature);
			try
			{
				// A null or empty signature skips all checks and yields an invalid license.
				if (!string.IsNullOrEmpty(licenseSignature))
				{
					using (StringEncryption se = new StringEncryption())
					{
						// The decrypted text must be Base64; its bytes hold a type byte, an Int32
						// name length, UTF-8 name bytes, an Int32 signature length and the
						// signature bytes.
						string decryptedLicenseData = se.Decrypt(licenseSignature, password);
						byte[] decryptedLicenseDataBytes = Convert.FromBase64String(decryptedLicenseData);

						using (BinaryReader br = new BinaryReader(new MemoryStream(decryptedLicenseDataBytes)))
						{
							byte licenseType = br.ReadByte();

							// An undefined type byte stops parsing, so name stays null and the
							// license invalid.
							if (Enum.IsDefined(typeof(LicenseType), licenseType))
							{
								result.type = (LicenseType)licenseType;
								int nameLength = br.ReadInt32();
								if (nameLength >= 0)
								{
									byte[] nameBytes = br.ReadBytes(nameLength);

									result.name = UTF8Encoding.UTF8.GetString(nameBytes);

									int licenseSignatureLength = br.ReadInt32();
									if (licenseSignatureLength >= 0)
									{
										byte[] licenseSignature_ = br.ReadBytes(licenseSignatureLength);

										using (RSACryptoServiceProvider rsaCSP = new RSACryptoServiceProvider())
										{
											rsaCSP.FromXmlString(publicKey);
											// The signature covers only the UTF-8 bytes of the
											// license key, hashed with SHA1, so name and type are
											// not part of what is verified.
											result.IsValid = rsaCSP.VerifyData(UTF8Encoding.UTF8.GetBytes(licenseKey),
												CryptoConfig.MapNameToOID("SHA1"), licenseSignature_);
										}
									}
								}
							}
						}
					}
				}

				return result;
			}
			catch
			{
				return result;
			}
		}

		/// <summary>
		/// Inserts a line break after every charsPerLine characters; with 10 and 25 characters the
		/// breaks follow characters 10 and 20. Zero makes the modulo throw.
		/// </summary>
		public string PrintKey(uint charsPerLine)
		{
			StringBuilder keyBuilder = new StringBuilder(this.LicenseSignature.Length + 50);
			for (int i = 0; i < this.LicenseSignature.Length; i++)
			{
				char c = this.LicenseSignature[i];
				keyBuilder.Append(c);
				if ((i + 1)%charsPerLine == 0)
					keyBuilder.AppendLine();
			}
			return keyBuilder.ToString();
		}
	}
}
