using System;
using System.IO;

namespace Lormerio.Platforms.CobOS
{
	/// <summary>
	/// A CobOS device (XPort and the like): its setup records can be read and written one by one.
	/// </summary>
	public class Device : Lormerio.Platforms.Device
	{
		public bool m_tcpKeepalive
		{
			get { return (m_record[16] & 0x04) != 0; }
		}

		public int NumberOfPorts
		{
			get { return m_record[17]; }
		}

		public override bool HasSetupRecords
		{
			get { return true; }
		}

		/// <summary>Reads a setup record with the device's read-record command (224 + record number).</summary>
		public Stream GetConfigurationRecord(int command)
		{
			return new MemoryStream(Request((byte)command, null));
		}

		/// <summary>Writes a setup record with the device's write-record command (192 + record number).</summary>
		public void SetConfigurationRecord(int command, Stream stream)
		{
			byte[] data = new byte[stream.Length - stream.Position];
			stream.Read(data, 0, data.Length);
			Request((byte)command, data);
		}
	}
}
