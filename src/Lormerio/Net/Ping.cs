using System;

namespace Lormerio.Net
{
	public class Ping
	{
		/// <summary>Sends one ICMP echo request and says whether it was answered within a second.</summary>
		public static bool IsHostReachable(string host)
		{
			try
			{
				using (System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping())
				{
					return ping.Send(host, 1000).Status == System.Net.NetworkInformation.IPStatus.Success;
				}
			}
			catch
			{
				return false;
			}
		}
	}
}
