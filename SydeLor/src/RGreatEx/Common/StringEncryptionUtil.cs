namespace SydeLor.RGreatEx.Common
{
	/// <summary>
	/// Each call creates and disposes its own StringEncryption instance.
	/// </summary>
	public sealed class StringEncryptionUtil
	{
		public static string Encrypt(string value, string key)
		{
			using (StringEncryption se = new StringEncryption())
			{
				return se.Encrypt(value, key);
			}
		}

		public static string Decrypt(string value, string key)
		{
			using (StringEncryption se = new StringEncryption())
			{
				return se.Decrypt(value, key);
			}
		}
	}
}
