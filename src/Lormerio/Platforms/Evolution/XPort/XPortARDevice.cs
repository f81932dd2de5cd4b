namespace Lormerio.Platforms.Evolution.XPort
{
	/// <summary>
	/// An XPort AR of the Evolution platform: DHCP and BOOTP are settings of their own, and it takes firmware by FTP.
	/// </summary>
	public class XPortARDevice : Lormerio.Platforms.CobOS.Device
	{
		public override bool DynamicIP
		{
			get { return m_DHCP || m_Bootp; }
		}

		public override bool HasSetupRecords
		{
			get { return false; }
		}
	}
}
