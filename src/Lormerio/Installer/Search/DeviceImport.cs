using System;
using System.Collections.Generic;

namespace Lormerio.Installer.Search
{
	/// <summary>A device read from a device list file.</summary>
	public class DeviceImportItem
	{
		private string m_hardwareAddress;
		private string m_ipAddress;
		private string m_name;

		public DeviceImportItem(string hardwareAddress, string ipAddress, string name)
		{
			m_hardwareAddress = hardwareAddress;
			m_ipAddress = ipAddress;
			m_name = name;
		}

		public string HardwareAddress { get { return m_hardwareAddress; } }
		public string IPAddress { get { return m_ipAddress; } }
		public string Name { get { return m_name; } }
	}

	/// <summary>The devices of a device list file; a search shows only these.</summary>
	public class DeviceImportCollection : List<DeviceImportItem>
	{
		private bool m_displayWarnings;

		/// <summary>Warn about listed devices that a search does not find.</summary>
		public bool DisplayWarnings
		{
			get { return m_displayWarnings; }
			set { m_displayWarnings = value; }
		}
	}
}
