/*
 * Discovers devices through one IPv4 adapter, picked from this machine's adapters by a setting
 * stored in the registry. Each search sends a query packet to the adapter's subnet broadcast or to
 * one address and collects replies until a deadline. Each accepted reply becomes a Device subclass
 * chosen by the platform of its firmware type. Every found device takes its name, group and
 * comment from a document list file, which UpdateEvletixDocumentList rewrites line by line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Lormerio.Windows.Forms;
using Microsoft.Win32;
using Sys = System.Net.NetworkInformation;

namespace Lormerio.Platforms
{
	/// <summary>
	/// Finds devices through one network adapter of this machine: by broadcast on the adapter's
	/// subnet, by IP address or by hardware address.
	/// </summary>
	public class DeviceFinder
	{
		/// <summary>
		/// Null until the constructor or InterfaceList first calls InitNetworkInterfaceList.
		/// </summary>
		private NetworkInterface[] m_interfaceList;
		private NetworkInterface m_networkInterface;
		/// <summary>
		/// Query reuses this socket across searches, bound to the adapter's address; ReleaseSockets
		/// closes it, and the next query binds a new one.
		/// </summary>
		private UdpClient m_socket;

		/// <summary>
		/// The adapter is the one the adapter setting names, if this machine has it.
		/// </summary>
		/// <param name="initInterfaces">Reads the machine's adapters now rather than when first asked.</param>
		public DeviceFinder(bool initInterfaces)
		{
			if (initInterfaces)
				InitNetworkInterfaceList();
			// CreateSubKey opens the key and creates it when absent. A missing value then comes
			// back as null, which leaves no adapter selected instead of failing.
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\DeviceInstaller4.2"))
				m_networkInterface = FindInterface(key.GetValue("NetworkIface0") as string);
		}

		/// <summary>The adapter an adapter setting names: "Description (address)", or its description alone; or null.</summary>
		public NetworkInterface FindInterface(string adapter)
		{
			if (adapter == null)
				return null;
			NetworkInterface found = Array.Find(InterfaceList, delegate(NetworkInterface ni) { return ni.ToString() == adapter; });
			return found != null ? found : Array.Find(InterfaceList, delegate(NetworkInterface ni) { return ni.Description == adapter.Split('(')[0].Trim(); });
		}

		public NetworkInterface[] InterfaceList
		{
			get
			{
				if (m_interfaceList == null)
					InitNetworkInterfaceList();
				return m_interfaceList;
			}
		}

		/// <summary>The adapter that searches go through.</summary>
		public NetworkInterface NetworkInterface
		{
			get { return m_networkInterface; }
			// The open socket is bound to the old adapter's address, so it is closed before the
			// adapter changes.
			set { ReleaseSockets(); m_networkInterface = value; }
		}

		/// <summary>Reads the IPv4 adapters of this machine that are up.</summary>
		public void InitNetworkInterfaceList()
		{
			List<NetworkInterface> list = new List<NetworkInterface>();
			foreach (Sys.NetworkInterface ni in Sys.NetworkInterface.GetAllNetworkInterfaces())
			{
				// Loopback adapters and adapters that are down are skipped.
				if (ni.NetworkInterfaceType == Sys.NetworkInterfaceType.Loopback || ni.OperationalStatus == Sys.OperationalStatus.Down)
					continue;
				foreach (Sys.UnicastIPAddressInformation ua in ni.GetIPProperties().UnicastAddresses)
				{
					// Each IPv4 address becomes its own entry, so an adapter with two IPv4
					// addresses is listed twice.
					if (ua.Address.AddressFamily == AddressFamily.InterNetwork)
						list.Add(new NetworkInterface(ni.Description, ua.Address, ua.IPv4Mask));
				}
			}
			m_interfaceList = list.ToArray();
		}

		public bool IsAddressWithinSubnet(IPAddress address)
		{
			// Both addresses go through Util.MaskIP with the adapter's subnet mask and the results
			// are compared. The result is false when no adapter is selected.
			return m_networkInterface != null && Util.MaskIP(address, m_networkInterface.Subnet) == Util.MaskIP(m_networkInterface.Address, m_networkInterface.Subnet);
		}

		/// <summary>Searches the adapter's subnet; devices of the excluded types are left out.</summary>
		public Device[] Search()
		{
			// Wait settings are multiplied by 100 into milliseconds, so a setting of 30 waits 3000
			// ms.
			return Query(null, null, XToolResource.BroadcastWaitTime * 100, false);
		}

		/// <summary>Finds the device at an address, or null.</summary>
		public Device FindDevice(IPAddress address)
		{
			// A second unicast query is sent only when the first gets no accepted reply before its
			// deadline.
			for (int i = 0; i < 2; i++)
			{
				Device[] found = Query(address, null, XToolResource.UnicastWaitTime * 100, true);
				if (found.Length > 0)
					return found[0];
			}
			return null;
		}

		/// <summary>Finds the device with a hardware address on the adapter's subnet, or null.</summary>
		public Device FindDevice(string hardwareAddress)
		{
			// Parse throws FormatException unless twelve hex digits remain after '-' and ':' are
			// removed. The six bytes go out as the query's data.
			byte[] filter = Lormerio.Net.HardwareAddress.Parse(hardwareAddress).GetAddressBytes();
			Device[] found = Query(null, filter, XToolResource.BroadcastWaitTime * 100, true);
			return found.Length > 0 ? found[0] : null;
		}

		public void ReleaseSockets()
		{
			if (m_socket != null)
			{
				m_socket.Close();
				m_socket = null;
			}
		}

		private Device[] Query(IPAddress target, byte[] filter, int wait, bool first)
		{
			List<Device> found = new List<Device>();
			if (m_networkInterface == null)
				return found.ToArray();
			if (m_socket == null)
			{
				// The socket is created on the first query after a release and allows broadcast,
				// because searches without a target send to the subnet broadcast.
				m_socket = new UdpClient(new IPEndPoint(m_networkInterface.Address, 0));
				m_socket.EnableBroadcast = true;
			}
			byte[] packet = Device.Packet(Device.CmdQuery, filter);
			IPEndPoint to = new IPEndPoint(target != null ? target : m_networkInterface.Broadcast, Device.Port);
			m_socket.Send(packet, packet.Length, to);
			DateTime end = DateTime.Now.AddMilliseconds(wait);
			Hashtable seen = new Hashtable();
			IPEndPoint from;
			byte[] reply;
			// Replies are read until the deadline, or, when first is set, until one device has
			// been accepted.
			while (!(first && found.Count > 0) && (reply = Device.Receive(m_socket, out from, end)) != null)
			{
				// Replies are skipped when they are too short, answer another command, or, for a
				// unicast query, come from another sender.
				if (reply.Length < 14 + Device.RecordLength || reply[3] != Device.CmdQuery + 1 || (target != null && !from.Address.Equals(target)))
					continue;
				Device device = CreateDevice(Device.Slice(reply, 4, reply.Length - 4), from.Address);
				// Devices are keyed by hardware address, so a device that answers twice is listed
				// once and its first reply wins.
				if (device != null && !seen.Contains(device.HardwareAddress))
				{
					seen[device.HardwareAddress] = device;
					found.Add(device);
				}
			}
			return found.ToArray();
		}

		/// <summary>Broadcasts a command on the adapter's subnet and returns the first reply's data, or null.</summary>
		internal byte[] Broadcast(byte command, byte[] data, int wait)
		{
			if (m_networkInterface == null)
				return null;
			using (UdpClient client = new UdpClient(new IPEndPoint(m_networkInterface.Address, 0)))
			{
				client.EnableBroadcast = true;
				byte[] packet = Device.Packet(command, data);
				client.Send(packet, packet.Length, new IPEndPoint(m_networkInterface.Broadcast, Device.Port));
				DateTime end = DateTime.Now.AddMilliseconds(wait);
				IPEndPoint from;
				byte[] reply;
				while ((reply = Device.Receive(client, out from, end)) != null)
				{
					// Unlike Query, this accepts any sender and returns the first reply whose
					// command byte is the sent command plus one.
					if (reply.Length >= 4 && reply[3] == (byte)(command + 1))
						return Device.Slice(reply, 4, reply.Length - 4);
				}
				return null;
			}
		}

		private Device CreateDevice(byte[] reply, IPAddress from)
		{
			// The type ID is the four characters that follow the six hardware address bytes in the
			// reply data.
			string id = Device.Text(reply, 6, 4);
			// IDs listed in the comma-separated ExcludedIds setting are dropped before any Device
			// is built; each entry is trimmed before comparing.
			foreach (string excluded in (XToolResource.ExcludedIds == null ? "" : XToolResource.ExcludedIds).Split(','))
			{
				if (excluded.Trim() == id)
					return null;
			}
			FirmwareType type = XToolResource.Products != null ? XToolResource.Products.GetFirmwareType(id) : null;
			// IDs missing from the product information base become a CobOS type in the "Unknown"
			// category.
			if (type == null)
				type = new FirmwareType(id, id, "Unknown", "CobOS");
			Device device;
			// Any platform not named here, CobOS included, gets the base CobOS device.
			switch (type.Platform)
			{
				case "WiPort": device = new CobOS.XPort.WiPortDevice(); break;
				case "WiPortIAP": device = new CobOS.XPort.WiPortIAPDevice(); break;
				case "XPortAR": device = new Evolution.XPort.XPortARDevice(); break;
				case "Gordian": device = new Gordian.Device(); break;
				case "SecureLinx": device = new SecureLinx.SecureLinxDevice(); break;
				default: device = new CobOS.Device(); break;
			}
			device.FirmwareType = type;
			// ReadQueryReply fills in the hardware address before the document list lookup, which
			// matches entries on HardwareAddress.
			device.ReadQueryReply(reply);
			device.Address = from;
			device.Finder = this;
			device.OnlineStatus = OnlineStatus.Found;
			// The whole document list file is read again for each device found.
			ReadEvletixDocumentList(device);
			if (XToolResource.LogSearch)
				XToolResource.WriteToLogFile("Search: found " + device.HardwareAddress + " at " + from, false);
			return device;
		}

		#region Document list
		/// <summary>The document list keeps each device's name, group and comments, one quoted comma line per hardware address.</summary>
		private static List<string[]> ReadDocumentList()
		{
			List<string[]> entries = new List<string[]>();
			string path = XToolResource.DocumentList;
			if (path != null && File.Exists(path))
			{
				foreach (string line in File.ReadAllLines(path))
				{
					// Each line reads "a","b","c","d". Splitting on the quote-comma-quote sequence
					// leaves outer quotes on the first and last fields, which are trimmed. Lines
					// with any other number of fields are dropped, including ones whose text
					// contains that sequence.
					string[] fields = line.Split(new string[] { "\",\"" }, StringSplitOptions.None);
					if (fields.Length == 4)
					{
						fields[0] = fields[0].TrimStart('"');
						fields[3] = fields[3].TrimEnd('"');
						entries.Add(fields);
					}
				}
			}
			return entries;
		}

		private static void ReadEvletixDocumentList(Device device)
		{
			foreach (string[] entry in ReadDocumentList())
			{
				// There is no break, so when several lines match, the last one wins.
				if (entry[0] == device.HardwareAddress)
				{
					device.m_name = entry[1];
					device.m_group = entry[2];
					device.m_comment = entry[3];
				}
			}
		}

		/// <summary>Keeps the device's name, group and comments in the document list.</summary>
		public void UpdateEvletixDocumentList(Device device, string key)
		{
			List<string[]> entries = ReadDocumentList();
			// Every earlier line for the device is removed and one new line is appended at the
			// end.
			entries.RemoveAll(delegate(string[] entry) { return entry[0] == device.HardwareAddress; });
			entries.Add(new string[] { device.HardwareAddress, device.m_name, device.m_group, device.m_comment });
			List<string> lines = new List<string>();
			foreach (string[] entry in entries)
				lines.Add("\"" + string.Join("\",\"", entry) + "\"");
			// WriteAllLines replaces the whole file with the rebuilt list each time.
			File.WriteAllLines(XToolResource.DocumentList, lines.ToArray());
		}
		#endregion
	}
}
