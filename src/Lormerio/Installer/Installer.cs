using System;
using System.Windows.Forms;
using Lormerio.Platforms;

namespace Lormerio.Installer
{
	/// <summary>What to install; the wizard asks for it when none is given.</summary>
	public class Installation
	{
	}

	public class TaskSetGordianAuthenticate : TaskSetConfig
	{
		public TaskSetGordianAuthenticate(Device device, TaskManager taskmgr) : base(device, taskmgr) { }
	}

	public class TaskSetGordianWaitForReboot : TaskSetConfig
	{
		public TaskSetGordianWaitForReboot(Device device, TaskManager taskmgr) : base(device, taskmgr) { }
	}

	public class TaskSetGordianUpgradeFirmware : TaskSetConfig
	{
		public TaskSetGordianUpgradeFirmware(Device device, TaskManager taskmgr) : base(device, taskmgr) { }
	}

	public class TaskSetWaitForNewBoot : TaskSetConfig
	{
		public TaskSetWaitForNewBoot(Device device, TaskManager taskmgr) : base(device, taskmgr) { }
	}

	/// <summary>Upgrades the firmware of one device, or of several of one type.</summary>
	public class FormInstallWizard : Form
	{
		private bool m_userCancelled;

		public FormInstallWizard(DeviceFinder finder, TaskManager taskmgr, Device[] devices)
		{
		}

		public FormInstallWizard(DeviceFinder finder, TaskManager taskmgr, Device device, Installation installation)
			: this(finder, taskmgr, new Device[] { device })
		{
		}

		public bool UserCancelled
		{
			get { return m_userCancelled; }
		}
	}
}
