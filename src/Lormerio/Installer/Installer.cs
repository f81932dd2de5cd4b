/*
 * Declares an empty installation holder and four task sets that add no members of their own. Each
 * task set's constructor passes its device and task manager unchanged to the TaskSetConfig base,
 * so each one behaves as that base does.
 */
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
}
