using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Lormerio.Common;
using Lormerio.Windows.Forms;

namespace Lormerio.Platforms
{
	/// <summary>
	/// A device server found on the network. It is reached over UDP port 30718: a packet is
	/// three zero bytes, a command byte and the command's data; the reply carries the command plus one.
	/// Its configuration is setup record 0, 120 bytes:
	///   0 IP address (0.0.n.0 when dynamic: bits of n off = AutoIP, DHCP, BOOTP on), 4 subnet mask, 8 gateway,
	///   12 telnet port, 14 web port (big-endian), 16 flags (telnet, web, TCP keepalive, DHCP, BOOTP, RARP),
	///   17 number of ports, 18 number of COB partitions, 19 capability bits valid, 20 capability bits
	///   (config pins, email triggers, AES, RS-485, 921K, 230K, wired Ethernet, HTTP server, HTTP setup, GPIO),
	///   22 extended firmware version (16 characters), 38 company name (32 characters).
	/// </summary>
	public class Device : INotifyPropertyChanged
	{
		public const int Port = 30718;
		public const byte CmdQuery = 0xF6, CmdGetConfig = 0xF8, CmdSetConfig = 0xFA, CmdAssign = 0xF4, CmdReset = 0x04;
		public const int RecordLength = 120;

		public event PropertyChangedEventHandler PropertyChanged;

		private IPAddress m_address = IPAddress.Any;
		private IPAddress m_ipAddress = IPAddress.Any;
		private IPAddress m_subnet = IPAddress.Any;
		private IPAddress m_gateway = IPAddress.Any;
		private OnlineStatus m_onlineStatus = OnlineStatus.Unknown;
		private string m_hardwareAddress = "";
		private FirmwareType m_firmwareType;
		private string m_firmwareVersion = "";
		private string m_productType = "";
		private DeviceFinder m_finder;
		private bool m_modified;
		private bool m_canAssign = true;
		protected byte[] m_record = new byte[RecordLength];

		public string m_name = "";
		public string m_group = "";
		public string m_comment = "";
		public int m_pingCount;
		public bool m_SCRValid;
		public string m_VersionFromSCR = "";
		public bool m_configPinsAvailable;
		public bool m_emailTriggerAvailable;
		public bool m_doesAESDataStream;
		public bool m_does485;
		public bool m_920BaudAvailable;
		public bool m_230BaudAvailable;
		public bool m_wiredAvailable;
		public bool m_doesHTTP_Serv;
		public bool m_SetupHTTP;
		public bool m_GPIO_Comm;
		public bool m_DHCP;
		public bool m_Bootp;
		public bool m_Rarp;

		public object WebConfig;
		public object TelnetConfig;
		public int SelectedTab;

		#region Properties
		/// <summary>The address the device answers at.</summary>
		public IPAddress Address
		{
			get { return m_address; }
			set { m_address = value; Changed("@Address"); }
		}

		/// <summary>The address in the device's configuration.</summary>
		public IPAddress IPAddress
		{
			get { return m_ipAddress; }
			set { m_ipAddress = value; m_modified = true; }
		}

		public IPAddress Subnet
		{
			get { return m_subnet; }
			set { m_subnet = value; m_modified = true; }
		}

		public IPAddress Gateway
		{
			get { return m_gateway; }
			set { m_gateway = value; m_modified = true; }
		}

		public OnlineStatus OnlineStatus
		{
			get { return m_onlineStatus; }
			set
			{
				if (m_onlineStatus != value)
				{
					m_onlineStatus = value;
					Changed("@OnlineStatus");
				}
			}
		}

		public string HardwareAddress
		{
			get { return m_hardwareAddress; }
			set { m_hardwareAddress = value; }
		}

		public FirmwareType FirmwareType
		{
			get { return m_firmwareType; }
			set { m_firmwareType = value; }
		}

		public string FirmwareVersion
		{
			get { return m_firmwareVersion; }
			set { m_firmwareVersion = value; Changed("@FirmwareVersion"); }
		}

		public string ProductType
		{
			get { return m_productType; }
			set { m_productType = value; }
		}

		public DeviceFinder Finder
		{
			get { return m_finder; }
			set { m_finder = value; }
		}

		public bool Modified
		{
			get { return m_modified; }
			set { m_modified = value; }
		}

		public bool CanAssign
		{
			get { return m_canAssign; }
			set { m_canAssign = value; }
		}

		public bool IsPropertyChangedSet
		{
			get { return PropertyChanged != null; }
		}

		public virtual bool DynamicIP
		{
			// A dynamic configuration stores the address as 0.0.n.0, so a zero first byte marks
			// it.
			get { return m_ipAddress.GetAddressBytes()[0] == 0; }
		}

		public virtual bool CanUpgrade
		{
			get { return true; }
		}

		public virtual bool HasSetupRecords
		{
			get { return false; }
		}

		public virtual bool CanChangeName
		{
			get { return true; }
		}

		public int TelnetPort
		{
			// Big-endian: bytes 0x17 0x70 give 6000.
			get { return (m_record[12] << 8) | m_record[13]; }
		}

		public int WebPort
		{
			get { return (m_record[14] << 8) | m_record[15]; }
		}

		public bool TelnetServerEnabled
		{
			get { return (m_record[16] & 0x01) != 0; }
		}

		public bool WebServerEnabled
		{
			get { return (m_record[16] & 0x02) != 0; }
		}

		public int NumCobPartitions()
		{
			return m_record[18];
		}
		#endregion

		protected void Changed(string name)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(name));
		}

		#region Configuration
		/// <summary>Takes in setup record 0.</summary>
		internal void SetRecord(byte[] record)
		{
			// The record must hold at least 120 bytes or Array.Copy throws; copying keeps later
			// changes to the caller's array out of the kept record.
			Array.Copy(record, m_record, RecordLength);
			m_ipAddress = new IPAddress(Slice(record, 0, 4));
			m_subnet = new IPAddress(Slice(record, 4, 4));
			m_gateway = new IPAddress(Slice(record, 8, 4));
			m_DHCP = (record[16] & 0x08) != 0;
			m_Bootp = (record[16] & 0x10) != 0;
			m_Rarp = (record[16] & 0x20) != 0;
			m_SCRValid = record[19] != 0;
			// Capabilities are a big-endian word in bytes 20-21; only the low ten bits are read.
			int caps = (record[20] << 8) | record[21];
			m_configPinsAvailable = (caps & 0x001) != 0;
			m_emailTriggerAvailable = (caps & 0x002) != 0;
			m_doesAESDataStream = (caps & 0x004) != 0;
			m_does485 = (caps & 0x008) != 0;
			m_920BaudAvailable = (caps & 0x010) != 0;
			m_230BaudAvailable = (caps & 0x020) != 0;
			m_wiredAvailable = (caps & 0x040) != 0;
			m_doesHTTP_Serv = (caps & 0x080) != 0;
			m_SetupHTTP = (caps & 0x100) != 0;
			m_GPIO_Comm = (caps & 0x200) != 0;
			m_VersionFromSCR = Text(record, 22, 16);
			// The fields now match the device, so nothing is pending.
			m_modified = false;
		}

		/// <summary>Setup record 0 with the address settings that the system function selects:
		/// 1 the DHCP, BOOTP and AutoIP bits, 2 the IP address, 4 the subnet mask and gateway, 8 a restart.</summary>
		internal byte[] GetRecordFor(int systemFunction)
		{
			// Unselected parts keep the last values read, and m_record changes only after the
			// device accepts the write.
			byte[] record = (byte[])m_record.Clone();
			if ((systemFunction & 2) != 0)
				Array.Copy(m_ipAddress.GetAddressBytes(), 0, record, 0, 4);
			if ((systemFunction & 4) != 0)
			{
				Array.Copy(m_subnet.GetAddressBytes(), 0, record, 4, 4);
				Array.Copy(m_gateway.GetAddressBytes(), 0, record, 8, 4);
			}
			if ((systemFunction & 1) != 0)
			{
				// Only the DHCP, BOOTP and RARP bits are replaced; the others stay. For example,
				// 0x0B with BOOTP alone on gives 0x13.
				record[16] = (byte)((record[16] & ~0x38) | (m_DHCP ? 0x08 : 0) | (m_Bootp ? 0x10 : 0) | (m_Rarp ? 0x20 : 0));
				// The dynamic modes are carried in the address bytes (0.0.n.0), so they are
				// written even when function 2 is not selected.
				if ((systemFunction & 2) == 0)
					Array.Copy(m_ipAddress.GetAddressBytes(), 0, record, 0, 4);
			}
			return record;
		}

		/// <summary>Reads the configuration from the device.</summary>
		public virtual void GetConfiguration()
		{
			SetRecord(Request(CmdGetConfig, null));
		}

		/// <summary>Writes the settings that the system function selects; returns false when the device wants a password.</summary>
		public virtual bool SetConfiguration(int systemFunction, string user, string password)
		{
			byte[] record = GetRecordFor(systemFunction);
			byte[] reply = Request(CmdSetConfig, Concat(record, new byte[] { (byte)systemFunction }, Credentials(user, password)));
			// A non-zero first byte means the device refused; an empty reply counts as accepted.
			if (reply.Length > 0 && reply[0] != 0)
				return false;
			// Only an accepted record becomes the kept one.
			SetRecord(record);
			return true;
		}

		/// <summary>Restarts the device; waits until it answers again when asked.</summary>
		public void SendResetCommand(bool ignoreErrors, bool waitForReboot)
		{
			try
			{
				Request(CmdReset, null);
				if (waitForReboot)
					WaitForDevice(60);
			}
			catch
			{
				// With ignoreErrors set, a missing reply or a failed wait is swallowed, so the
				// caller cannot tell success from failure.
				if (!ignoreErrors)
					throw;
			}
		}

		/// <summary>Waits up to the given number of seconds for the device to answer at its address.</summary>
		public bool WaitForDevice(int seconds)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			Thread.Sleep(1000);
			while (DateTime.Now < end)
			{
				try
				{
					// Each round is one send with one second to answer; a reply that fails to
					// parse counts as no answer.
					byte[] reply = Request(CmdQuery, null, 1000, 1);
					ReadQueryReply(reply);
					return true;
				}
				catch
				{
				}
			}
			return false;
		}

		/// <summary>Takes in a query reply: hardware address, type ID, firmware version, product type and setup record 0.</summary>
		internal void ReadQueryReply(byte[] reply)
		{
			// Reply data: bytes 0-5 are the hardware address and 6-9 the type ID. Then come the
			// version and the product type, each a length byte and text, then setup record 0.
			int pos = 10;
			m_hardwareAddress = BitConverter.ToString(reply, 0, 6);
			FirmwareVersion = LengthText(reply, ref pos);
			m_productType = LengthText(reply, ref pos);
			SetRecord(Slice(reply, pos, RecordLength));
		}
		#endregion

		#region Protocol
		/// <summary>Sends a command to the device and returns the reply's data.</summary>
		public byte[] Request(byte command, byte[] data)
		{
			// UnicastWaitTime is in tenths of a second: 5 gives three tries of 500 ms.
			return Request(command, data, XToolResource.UnicastWaitTime * 100, 3);
		}

		protected byte[] Request(byte command, byte[] data, int timeout, int tries)
		{
			// Binding to the chosen adapter's address makes the request leave through it; port 0
			// lets the system pick.
			IPAddress local = (m_finder != null && m_finder.NetworkInterface != null) ? m_finder.NetworkInterface.Address : IPAddress.Any;
			using (UdpClient client = new UdpClient(new IPEndPoint(local, 0)))
			{
				byte[] packet = Packet(command, data);
				for (int i = 0; i < tries; i++)
				{
					client.Send(packet, packet.Length, new IPEndPoint(m_address, Port));
					// Each try gets a full timeout after its own send.
					DateTime end = DateTime.Now.AddMilliseconds(timeout);
					IPEndPoint from;
					byte[] reply;
					while ((reply = Receive(client, out from, end)) != null)
					{
						// Stray datagrams, replies to other commands and replies from other hosts
						// are skipped without ending the try.
						if (reply.Length >= 4 && reply[3] == (byte)(command + 1) && from.Address.Equals(m_address))
							return Slice(reply, 4, reply.Length - 4);
					}
				}
			}
			// Reached only when every try timed out.
			throw new IOException(string.Format(LtxResource.GetString("Exception", "ConfigNotReceived"), m_address));
		}

		/// <summary>The next datagram, or null when none comes before the end. It polls, as a blocking
		/// receive's timeout can be restarted again and again under Mono.</summary>
		internal static byte[] Receive(UdpClient client, out IPEndPoint from, DateTime end)
		{
			from = new IPEndPoint(IPAddress.Any, 0);
			while (client.Available == 0)
			{
				if (DateTime.Now >= end)
					return null;
				Thread.Sleep(10);
			}
			return client.Receive(ref from);
		}

		internal static byte[] Packet(byte command, byte[] data)
		{
			return Concat(new byte[] { 0, 0, 0, command }, data);
		}

		internal static byte[] Concat(params byte[][] parts)
		{
			MemoryStream stream = new MemoryStream();
			foreach (byte[] part in parts)
			{
				if (part != null)
					stream.Write(part, 0, part.Length);
			}
			return stream.ToArray();
		}

		internal static byte[] Credentials(string user, string password)
		{
			byte[] u = Encoding.ASCII.GetBytes(user == null ? "" : user);
			byte[] p = Encoding.ASCII.GetBytes(password == null ? "" : password);
			// Each credential is a length byte and then ASCII text. Null counts as empty. User
			// "ab" with password "x" gives 02 61 62 01 78.
			return Concat(new byte[] { (byte)u.Length }, u, new byte[] { (byte)p.Length }, p);
		}

		internal static byte[] Slice(byte[] data, int offset, int length)
		{
			byte[] part = new byte[length];
			Array.Copy(data, offset, part, 0, length);
			return part;
		}

		internal static string Text(byte[] data, int offset, int length)
		{
			// Fixed-width fields are padded with zero bytes, which are trimmed.
			return Encoding.ASCII.GetString(data, offset, length).TrimEnd('\0');
		}

		private static string LengthText(byte[] data, ref int pos)
		{
			int length = data[pos];
			string text = Encoding.ASCII.GetString(data, pos + 1, length);
			// Skips the length byte and the text: a length of 3 advances pos by 4.
			pos += length + 1;
			return text;
		}
		#endregion
	}
}
