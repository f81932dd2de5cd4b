namespace Lormerio.Platforms.SecureLinx
{
	/// <summary>A SecureLinx console server: it keeps its own name, and its firmware is not upgraded from here.</summary>
	public class SecureLinxDevice : Lormerio.Platforms.Device
	{
		public override bool CanUpgrade
		{
			get { return false; }
		}

		public override bool CanChangeName
		{
			get { return false; }
		}
	}
}
