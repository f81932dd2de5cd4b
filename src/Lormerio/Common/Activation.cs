using System;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace Lormerio.Common
{
	/// <summary>
	/// The DeviceInstaller ID of this user and the check of the activation key issued for it.
	/// </summary>
	public class Activation
	{
		// Public half of the key that signs activation keys; the signing half stays with the vendor.
		private const string VendorKey = "<RSAKeyValue><Modulus>lf/mwjbNV83aZprQD7/AX52yn4Ep/yoeP3hHZ0OuLa8Zz/J7/YDhEeQeK9lacgXYlfN4qGDJLQB+L4KaTnTc8BlcVZ64AoFDRzHdXDYESfeMHqvC5fny5AQSRmXq/jjX8SMsEqwK0B7VZrlRvc4YYKFjNuE8vUv8kbSfqOZYxhs=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

		public static string DeviceInstallerID;
		public static string DeviceInstallerKey;
		public static bool Activated;

		/// <summary>
		/// Makes the ID from a GUID created once and kept for the user.
		/// </summary>
		public static string CreateSerialNumberFromGUID()
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\DeviceInstaller4.2"))
			{
				string guid = key.GetValue("InstallationGuid") as string;
				if (guid == null)
				{
					guid = Guid.NewGuid().ToString("N").ToUpper();
					key.SetValue("InstallationGuid", guid);
				}
				StringBuilder id = new StringBuilder();
				for (int i = 0; i < 20; i += 4)
				{
					if (id.Length > 0)
						id.Append('-');
					id.Append(guid, i, 4);
				}
				return id.ToString();
			}
		}

		/// <summary>
		/// A key is the vendor's signature of the ID, written in hexadecimal.
		/// </summary>
		public static bool ValidateActivationKey(string id, string key)
		{
			try
			{
				byte[] signature = new byte[key.Length / 2];
				for (int i = 0; i < signature.Length; i++)
					signature[i] = Convert.ToByte(key.Substring(2 * i, 2), 16);
				using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
				{
					rsa.FromXmlString(VendorKey);
					return rsa.VerifyData(Encoding.ASCII.GetBytes(id), new SHA1CryptoServiceProvider(), signature);
				}
			}
			catch
			{
				return false;
			}
		}
	}
}
