using System;
using Lormerio.Common;

namespace Lormerio.Platforms.Firmware
{
	public delegate void RecoveryCancelEventHandler();

	/// <summary>What a recovery erases before it writes the firmware.</summary>
	public enum EraseType
	{
		EraseFirmware,
		EraseAll
	}

	/// <summary>A model in the recovery dialog's list.</summary>
	public class DevicePair
	{
		private FirmwareType m_type;

		public DevicePair(FirmwareType type)
		{
			m_type = type;
		}

		public FirmwareType FirmwareType
		{
			get { return m_type; }
		}

		public override string ToString()
		{
			return m_type.Name + " (" + m_type.ID + ")";
		}
	}

	/// <summary>Writes a firmware image to a device by TFTP and waits for it to come back.</summary>
	public class TaskSetPartition : Task
	{
		private string m_file;
		private bool m_allowPingThread;

		public TaskSetPartition(Device device, string file, bool allowPingThread)
		{
			Device = device;
			m_file = file;
			m_allowPingThread = allowPingThread;
		}

		/// <summary>The main window looks for the device again when the task is done.</summary>
		public bool AllowPingThread
		{
			get { return m_allowPingThread; }
		}

		protected override void Run()
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>Puts a firmware image on a device by FTP and waits for it to come back.</summary>
	public class TaskPutFileViaFTP : Task
	{
		private string m_file;

		public TaskPutFileViaFTP(Device device, string file)
		{
			Device = device;
			m_file = file;
		}

		protected override void Run()
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>Writes a firmware image to a device through its serial port.</summary>
	public class TaskRecover : Task
	{
		public event RecoveryCancelEventHandler RecoveryCancel;

		public TaskRecover(int comPort, string file, EraseType erase, bool persist, FirmwareType type, string version)
		{
		}

		protected override void Run()
		{
			throw new NotImplementedException();
		}
	}
}
