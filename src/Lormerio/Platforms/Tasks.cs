/*
 * Holds the Task subclasses for everyday device work: reading and writing a device's
 * configuration, searching an adapter or a single address, assigning address settings by broadcast
 * to a device named by its hardware address, and waiting for a device to answer pings. Each Run
 * reports status through the Task base and then either returns, possibly after SetResult, or
 * throws. A refusal that needs credentials is reported as an AuthenticateUser result rather than
 * an exception, so the task still completes. The search tasks release the finder's sockets whether
 * or not the search throws. The TaskAssignGordian constructors change the device's fields when the
 * task is created, and TaskAssign.Run builds the broadcast from those fields when it runs.
 */
using System;
using System.Net;
using Lormerio.Common;
using Lormerio.Windows.Forms;

namespace Lormerio.Platforms
{
	/// <summary>Reads a device's configuration again.</summary>
	public class TaskGetConfig : Task
	{
		public TaskGetConfig(Device device)
		{
			Device = device;
		}

		protected override void Run()
		{
			Status(LtxResource.GetString("Task", "GetConfig"), 3);
			Device.GetConfiguration();
		}

		public override string ToString()
		{
			return LtxResource.GetString("Task", "GetConfig");
		}
	}

	/// <summary>Writes a device's address settings (see Device.GetRecordFor for the system function).</summary>
	public class TaskSetConfig : Task
	{
		private int m_systemFunction;

		/// <summary>
		/// The default system function is 7.
		/// </summary>
		public TaskSetConfig(Device device, TaskManager taskmgr) : this(device, taskmgr, 7)
		{
		}

		public TaskSetConfig(Device device, TaskManager taskmgr, int systemFunction)
		{
			Device = device;
			m_systemFunction = systemFunction;
		}

		protected override void Run()
		{
			Status(LtxResource.GetString("Task", "SetConfig"), 4);
			// The address the device answers at is saved so it can be compared with the configured
			// IPAddress after the write.
			IPAddress before = Device.Address;
			// false means credentials are needed. The task completes with an AuthenticateUser
			// result instead of failing, and the device's status is left alone.
			if (!Device.SetConfiguration(m_systemFunction, null, "system"))
			{
				SetResult(LtxResource.GetString("Text", "AuthenticateUser"), 0);
				return;
			}
			// With the default 7, (7 & 8) is 0, so the status changes only when the address
			// changed; a function with bit 8 set, such as 15, always changes it.
			if ((m_systemFunction & 8) != 0 || !Device.IPAddress.Equals(before))
				Device.OnlineStatus = OnlineStatus.ConfigurationUpdated;
			SetResult(LtxResource.GetString("Task", "SetConfigComplete"), (int)StatusEventArgs.TaskImages.Done);
		}

		public override string ToString()
		{
			return LtxResource.GetString("Task", "SetConfig");
		}
	}

	/// <summary>Searches an adapter; the results update the devices listed, and add new ones when AddNew.</summary>
	public class TaskSearch : Task
	{
		private DeviceFinder m_finder;
		private bool m_addNew;
		private Device[] m_results;

		public TaskSearch(DeviceFinder finder, bool addNew) : this(finder, addNew, null)
		{
		}

		public TaskSearch(DeviceFinder finder, bool addNew, Device device)
		{
			m_finder = finder;
			m_addNew = addNew;
			Device = device;
		}

		public bool AddNew { get { return m_addNew; } }
		public Device[] SearchResults { get { return m_results; } }

		protected override void Run()
		{
			Status(LtxResource.GetString("Status", "Searching"), 0);
			try
			{
				// m_results stays null if Search throws.
				m_results = m_finder.Search();
			}
			finally
			{
				// The sockets are released even when the search fails or is cancelled.
				m_finder.ReleaseSockets();
			}
		}

		public override string ToString()
		{
			return LtxResource.GetString("Status", "Searching");
		}
	}

	/// <summary>Finds the device at an address.</summary>
	public class TaskAdd : Task
	{
		private DeviceFinder m_finder;
		private IPAddress m_address;
		private Device m_result;

		public TaskAdd(DeviceFinder finder, IPAddress address)
		{
			m_finder = finder;
			m_address = address;
		}

		public IPAddress Address { get { return m_address; } }
		public Device SearchResult { get { return m_result; } }

		protected override void Run()
		{
			Status(string.Format(LtxResource.GetString("Status", "SearchingDevice"), m_address), 0);
			try
			{
				m_result = m_finder.FindDevice(m_address);
			}
			finally
			{
				m_finder.ReleaseSockets();
			}
		}

		public override string ToString()
		{
			return LtxResource.GetString("Task", "AddingIPAddress");
		}
	}

	/// <summary>Gives a device, named by its hardware address, its address settings by broadcast.</summary>
	public abstract class TaskAssign : Task
	{
		private DeviceFinder m_finder;
		private string m_hardwareAddress;
		private IPAddress m_ipAddress;
		/// <summary>
		/// TaskAssignCobos keeps 2 with no user or password; TaskAssignGordian sets 3 or 7.
		/// </summary>
		protected int SystemFunction = 2;
		protected string User;
		protected string Password;

		protected TaskAssign(Device device, DeviceFinder finder, string hardwareAddress, IPAddress ipAddress)
		{
			Device = device;
			m_finder = finder;
			m_hardwareAddress = hardwareAddress;
			m_ipAddress = ipAddress;
		}

		public IPAddress IPAddress { get { return m_ipAddress; } }

		protected override void Run()
		{
			Status(LtxResource.GetString("Task", "AssignIPAddress"), 2);
			// A null address keeps the device's own IPAddress; for example, the Gordian DHCP
			// constructor has already set it to Any.
			if (m_ipAddress != null)
				Device.IPAddress = m_ipAddress;
			// The payload is the hardware address bytes, the record for the system function, the
			// function itself as one byte, and then the credentials.
			byte[] data = Device.Concat(Lormerio.Net.HardwareAddress.Parse(m_hardwareAddress).GetAddressBytes(), Device.GetRecordFor(SystemFunction), new byte[] { (byte)SystemFunction }, Device.Credentials(User, Password));
			byte[] reply = m_finder.Broadcast(Device.CmdAssign, data, XToolResource.BroadcastWaitTime * 100);
			// A null reply means no device answered the broadcast.
			if (reply == null)
				throw new Exception(LtxResource.GetString("Exception", "NoDevice"));
			// A non-zero first byte is a refusal that needs credentials; an empty reply counts as
			// success.
			if (reply.Length > 0 && reply[0] != 0)
			{
				SetResult(LtxResource.GetString("Text", "AuthenticateUser"), 0);
				return;
			}
			SetResult(LtxResource.GetString("Status", "IPAssigned"), (int)StatusEventArgs.TaskImages.Done);
		}

		public override string ToString()
		{
			return LtxResource.GetString("Task", "AssignIPAddress");
		}
	}

	/// <summary>Assigns an address to a CobOS device that the host cannot reach.</summary>
	public class TaskAssignCobos : TaskAssign
	{
		public TaskAssignCobos(Device device, DeviceFinder finder, string hardwareAddress, IPAddress ipAddress)
			: base(device, finder, hardwareAddress, ipAddress)
		{
		}
	}

	/// <summary>Assigns a Gordian device its address, or DHCP, BOOTP and RARP, with a user and password.</summary>
	public class TaskAssignGordian : TaskAssign
	{
		public TaskAssignGordian(Device device, DeviceFinder finder, string hardwareAddress, bool dhcp, bool bootp, bool rarp, string user, string password)
			: base(device, finder, hardwareAddress, null)
		{
			// These writes change the device when the task is created, not when it runs.
			device.m_DHCP = dhcp;
			device.m_Bootp = bootp;
			device.m_Rarp = rarp;
			// The base received a null address, so Run keeps this Any.
			device.IPAddress = IPAddress.Any;
			SystemFunction = 3;
			User = user;
			Password = password;
		}

		public TaskAssignGordian(Device device, DeviceFinder finder, string hardwareAddress, IPAddress ipAddress, IPAddress subnet, IPAddress gateway, string user, string password)
			: base(device, finder, hardwareAddress, ipAddress)
		{
			// All three dynamic modes are cleared; the fixed address goes through the base and is
			// set on the device in Run.
			device.m_DHCP = device.m_Bootp = device.m_Rarp = false;
			device.Subnet = subnet;
			device.Gateway = gateway;
			SystemFunction = 7;
			User = user;
			Password = password;
		}
	}

	/// <summary>Waits until the device's configured address answers a ping.</summary>
	public class TaskPing : Task
	{
		public TaskPing(Device device)
		{
			Device = device;
		}

		protected override void Run()
		{
			// The task tries up to 30 times, one second apart, against the configured IPAddress.
			// It ends without error if the device never answers; cancelling ends it through Wait.
			for (int i = 0; i < 30 && !Lormerio.Net.Ping.IsHostReachable(Device.IPAddress.ToString()); i++)
				Wait(1000);
		}
	}

	/// <summary>Waits until the device answers a ping at the address it has now.</summary>
	public class TaskPrePing : Task
	{
		public TaskPrePing(Device device)
		{
			Device = device;
		}

		protected override void Run()
		{
			// This uses Address, where the device answers now, rather than the configured
			// IPAddress that TaskPing uses.
			for (int i = 0; i < 30 && !Lormerio.Net.Ping.IsHostReachable(Device.Address.ToString()); i++)
				Wait(1000);
		}
	}
}
