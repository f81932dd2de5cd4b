namespace Lormerio.Platforms.Gordian
{
	/// <summary>
	/// A Gordian device: DHCP, BOOTP and RARP are settings of their own, and changes may need a user and password.
	/// </summary>
	public class Device : Lormerio.Platforms.Device
	{
		public bool DHCP
		{
			get { return m_DHCP; }
		}

		public bool BOOTP
		{
			get { return m_Bootp; }
		}

		public bool RARP
		{
			get { return m_Rarp; }
		}

		public string CompanyName
		{
			get { return Text(m_record, 38, 32); }
		}

		public override bool DynamicIP
		{
			get { return m_DHCP || m_Bootp || m_Rarp; }
		}

		public override bool CanUpgrade
		{
			get { return false; }
		}
	}
}
