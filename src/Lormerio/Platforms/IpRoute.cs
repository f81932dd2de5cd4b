using System;
using System.Diagnostics;

namespace Lormerio.Platforms
{
	/// <summary>
	/// Host routes that make a device outside the adapter's subnet reachable through that adapter.
	/// </summary>
	public class IpRoute
	{
		/// <summary>Adds a host route to the device when it is outside its finder's subnet; true when one was added.</summary>
		public static bool AddRoutes(Device device)
		{
			if (device == null || device.Finder == null || device.Finder.NetworkInterface == null || device.Finder.IsAddressWithinSubnet(device.Address))
				return false;
			return Route("add", device);
		}

		/// <summary>Removes the host route that AddRoutes added.</summary>
		public static void DeleteRoutes(Device device, bool manualAdd)
		{
			if (manualAdd && device != null && device.Finder != null && device.Finder.NetworkInterface != null)
				Route("del", device);
		}

		private static bool Route(string verb, Device device)
		{
			string arguments = Environment.OSVersion.Platform == PlatformID.Unix
				? string.Format("route {0} {1}/32 dev {2}", verb, device.Address, device.Finder.NetworkInterface.Description)
				: string.Format("{0} {1} mask 255.255.255.255 {2}", verb == "del" ? "delete" : "add", device.Address, device.Finder.NetworkInterface.Address);
			try
			{
				ProcessStartInfo info = new ProcessStartInfo(Environment.OSVersion.Platform == PlatformID.Unix ? "ip" : "route", arguments);
				info.UseShellExecute = false;
				info.CreateNoWindow = true;
				using (Process process = Process.Start(info))
				{
					process.WaitForExit();
					return process.ExitCode == 0;
				}
			}
			catch
			{
				return false;
			}
		}
	}
}
