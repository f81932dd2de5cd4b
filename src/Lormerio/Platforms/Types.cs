using System;
using System.Net;
using Lormerio.Platforms.Firmware;

namespace Lormerio.Platforms
{
	/// <summary>
	/// A device's state; the values index the device list's images and name the OnlineStatus strings.
	/// </summary>
	public enum OnlineStatus
	{
		Unknown = 0,
		Online = 1,
		/// <summary>
		/// Aliased names share their value, so no switch or comparison can tell Found from Online,
		/// or ConfigurationUpdated and OfflineFadedAssigned from Offline.
		/// </summary>
		Found = Online,
		Offline = 2,
		ConfigurationUpdated = Offline,
		OfflineFadedAssigned = Offline,
		PasswordRequired = 3,
		Unreachable = 4,
		Cached = 5,
		Unverified = 6,
		RedBoot = 7
	}

	public enum BaudRate
	{
		_115200 = 115200,
		_230400 = 230400,
		_921600 = 921600
	}

	/// <summary>
	/// A device type of the product information base.
	/// </summary>
	public class FirmwareType
	{
		private string m_id;
		private string m_name;
		private string m_category;
		private string m_platform;
		private EraseType m_eraseType = EraseType.EraseFirmware;
		private string m_devicePort = "";

		public FirmwareType(string id, string name, string category, string platform)
		{
			m_id = id;
			m_name = name;
			m_category = category;
			m_platform = platform;
		}

		public string ID { get { return m_id; } }
		public string Name { get { return m_name; } }
		public string Category { get { return m_category; } }

		/// <summary>The platform family: CobOS, WiPort, WiPortIAP, XPortAR, Gordian or SecureLinx.</summary>
		public string Platform { get { return m_platform; } }

		public EraseType EraseType
		{
			get { return m_eraseType; }
			set { m_eraseType = value; }
		}

		/// <summary>The device's serial port that a recovery goes through.</summary>
		public string DevicePort
		{
			get { return m_devicePort; }
			set { m_devicePort = value; }
		}

		public override string ToString()
		{
			return m_name;
		}
	}

	/// <summary>
	/// An IPv4 adapter of this machine.
	/// </summary>
	public class NetworkInterface
	{
		private string m_description;
		private IPAddress m_address;
		private IPAddress m_subnet;

		public NetworkInterface(string description, IPAddress address, IPAddress subnet)
		{
			m_description = description;
			m_address = address;
			m_subnet = subnet;
		}

		public string Description { get { return m_description; } }
		public IPAddress Address { get { return m_address; } }
		public IPAddress Subnet { get { return m_subnet; } }

		/// <summary>The subnet's broadcast address, so that broadcasts leave through this adapter only.</summary>
		public IPAddress Broadcast
		{
			get { return new IPAddress(Util.IPToUInt32(m_address) | ~Util.IPToUInt32(m_subnet)); }
		}

		public override string ToString()
		{
			return m_description + " (" + m_address + ")";
		}
	}

	public class Util
	{
		/// <summary>The device being configured by a task, whose replies the ping thread ignores.</summary>
		public static Device m_taskDevice;
		/// <summary>The device the ping thread looks for.</summary>
		public static Device m_pingDevice;

		/// <summary>The address as the 32-bit number whose lowest byte is the first octet.</summary>
		public static uint IPToUInt32(IPAddress address)
		{
			// The byte order follows BitConverter, which is little-endian on the usual platforms.
			return BitConverter.ToUInt32(address.GetAddressBytes(), 0);
		}

		public static uint MaskIP(IPAddress address, IPAddress mask)
		{
			return IPToUInt32(address) & IPToUInt32(mask);
		}
	}

	public class SubnetConverter
	{
		/// <summary>
		/// The subnet mask with the given number of host bits; 0 gives the mask of the address's class.
		/// </summary>
		public static IPAddress GetSubnetAddress(IPAddress address, int hostBits)
		{
			if (hostBits == 0)
			{
				byte first = address.GetAddressBytes()[0];
				// A first octet of the form 11xxxxxx gives 8 host bits, 10xxxxxx gives 16, and any
				// other gives 24.
				hostBits = (first & 0xC0) == 0xC0 ? 8 : (first & 0x80) == 0x80 ? 16 : 24;
			}
			// C# uses only the low five bits of a shift count, so a shift by 32 would leave the
			// mask unchanged. A count of 32 or more must therefore give 0 explicitly.
			uint mask = hostBits >= 32 ? 0 : 0xFFFFFFFF << hostBits;
			byte[] b = BitConverter.GetBytes(mask);
			// GetBytes puts the low byte first, so the bytes are reversed here. For example, 8
			// host bits give 0xFFFFFF00 and so 255.255.255.0.
			return new IPAddress(new byte[] { b[3], b[2], b[1], b[0] });
		}
	}
}
