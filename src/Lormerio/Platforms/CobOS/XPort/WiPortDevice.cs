namespace Lormerio.Platforms.CobOS.XPort
{
	/// <summary>A WiPort: a CobOS device with wireless and wired Ethernet.</summary>
	public class WiPortDevice : Lormerio.Platforms.CobOS.Device
	{
	}

	/// <summary>A WiPort running the IAP firmware.</summary>
	public class WiPortIAPDevice : Lormerio.Platforms.CobOS.Device
	{
	}
}
