using System;
using System.Globalization;

namespace Lormerio.Net
{
	/// <summary>
	/// A six-byte hardware (MAC) address.
	/// </summary>
	public class HardwareAddress
	{
		private byte[] m_bytes;

		private HardwareAddress(byte[] bytes)
		{
			m_bytes = bytes;
		}

		/// <summary>Reads six hexadecimal pairs, separated by '-' or ':' or not at all.</summary>
		public static HardwareAddress Parse(string text)
		{
			string hex = text.Trim().Replace("-", "").Replace(":", "");
			if (hex.Length != 12)
				throw new FormatException(text);
			byte[] bytes = new byte[6];
			for (int i = 0; i < 6; i++)
				bytes[i] = byte.Parse(hex.Substring(2 * i, 2), NumberStyles.HexNumber);
			return new HardwareAddress(bytes);
		}

		public byte[] GetAddressBytes()
		{
			return (byte[])m_bytes.Clone();
		}
	}
}
