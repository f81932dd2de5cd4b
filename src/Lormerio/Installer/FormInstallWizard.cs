/*
 * Runs a firmware upgrade dialog for one or more devices. The user picks a file, then Next queues
 * one upgrade task per device on the shared task manager. Each task's completion updates the
 * success and failure counters on the form's thread. When every device has reported, Next becomes
 * Finish and closes the form. Cancel also cancels the task manager's tasks, but only while an
 * upgrade is running.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Lormerio.Common;
using Lormerio.Platforms;
using Lormerio.Platforms.Evolution.XPort;
using Lormerio.Platforms.Firmware;

namespace Lormerio.Installer
{
	/// <summary>
	/// Upgrades the firmware of one device, or of several of one type: asks for the firmware file,
	/// sends it to each device (by FTP to an XPort AR, by TFTP to the others), waits for each to come back
	/// and counts the devices that succeeded and failed.
	/// </summary>
	public class FormInstallWizard : Form
	{
		private Device[] m_devices;
		private TaskManager m_taskmgr;
		private bool m_userCancelled;
		/// <summary>
		/// m_succeeded and m_failed count finished tasks; when their sum reaches m_devices.Length
		/// the upgrade is over and Next becomes a close button.
		/// </summary>
		private int m_succeeded;
		private int m_failed;
		private Label labelFile;
		private TextBox textBoxFile;
		private Button buttonBrowse;
		private Label labelDevices;
		private ProgressBar progressBar1;
		private Label labelResult;
		private Button buttonNext;
		private Button buttonCancel;
		private OpenFileDialog openFileDialog1;

		public FormInstallWizard(DeviceFinder finder, TaskManager taskmgr, Device[] devices)
		{
			InitializeComponent();
			m_taskmgr = taskmgr;
			m_devices = devices;
			string list = "";
			foreach (Device device in devices)
				list += device.Address + "  " + device.FirmwareType.Name + "  V" + device.FirmwareVersion + "\n";
			labelDevices.Text = list;
		}

		public FormInstallWizard(DeviceFinder finder, TaskManager taskmgr, Device device, Installation installation)
			: this(finder, taskmgr, new Device[] { device })
		{
		}

		public bool UserCancelled
		{
			get { return m_userCancelled; }
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelFile = new Label();
			this.textBoxFile = new TextBox();
			this.buttonBrowse = new Button();
			this.labelDevices = new Label();
			this.progressBar1 = new ProgressBar();
			this.labelResult = new Label();
			this.buttonNext = new Button();
			this.buttonCancel = new Button();
			this.openFileDialog1 = new OpenFileDialog();
			this.SuspendLayout();
			this.labelFile.Location = new Point(12, 12);
			this.labelFile.Size = new Size(440, 20);
			this.labelFile.Text = LtxResource.GetString("Label", "SyvevelSelectFirmware");
			this.textBoxFile.Location = new Point(12, 36);
			this.textBoxFile.Size = new Size(350, 20);
			this.buttonBrowse.Location = new Point(372, 34);
			this.buttonBrowse.Size = new Size(80, 23);
			this.buttonBrowse.Text = "Browse...";
			this.buttonBrowse.Click += new EventHandler(this.buttonBrowse_Click);
			this.labelDevices.Location = new Point(12, 68);
			this.labelDevices.Size = new Size(440, 90);
			this.progressBar1.Location = new Point(12, 164);
			this.progressBar1.Size = new Size(440, 18);
			this.labelResult.Location = new Point(12, 188);
			this.labelResult.Size = new Size(440, 40);
			this.buttonNext.Location = new Point(290, 236);
			this.buttonNext.Size = new Size(80, 23);
			this.buttonNext.Text = LtxResource.GetString("Button", "Next");
			this.buttonNext.Click += new EventHandler(this.buttonNext_Click);
			this.buttonCancel.Location = new Point(372, 236);
			this.buttonCancel.Size = new Size(80, 23);
			this.buttonCancel.Text = LtxResource.GetString("Button", "Cancel");
			this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
			this.openFileDialog1.Filter = LtxResource.GetString("Filter", "SyvevelFirmware");
			this.openFileDialog1.Title = LtxResource.GetString("Label", "SyvevelFirmware");
			this.AcceptButton = this.buttonNext;
			this.ClientSize = new Size(464, 270);
			this.Controls.AddRange(new Control[] { labelFile, textBoxFile, buttonBrowse, labelDevices, progressBar1, labelResult, buttonNext, buttonCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.Text = LtxResource.GetString("Title", "UpgradeWizardSteps");
			this.ResumeLayout(false);
		}
		#endregion

		private void buttonBrowse_Click(object sender, EventArgs e)
		{
			if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
				textBoxFile.Text = openFileDialog1.FileName;
		}

		/// <summary>Starts the upgrade; once all are done the button closes the wizard.</summary>
		private void buttonNext_Click(object sender, EventArgs e)
		{
			// After the last task reports, the same button closes the form. The sum must be above
			// zero so that a wizard with an empty device array does not close here.
			if (m_succeeded + m_failed == m_devices.Length && m_succeeded + m_failed > 0)
			{
				Close();
				return;
			}
			if (!File.Exists(textBoxFile.Text))
			{
				MessageBox.Show(this, LtxResource.GetString("Exception", "NoFirmwareFile"));
				return;
			}
			// Disabling Next and the file inputs stops a second click from queuing the tasks
			// again. buttonCancel_Click also reads the disabled Next as a running upgrade.
			buttonNext.Enabled = false;
			textBoxFile.Enabled = buttonBrowse.Enabled = false;
			progressBar1.Maximum = m_devices.Length;
			foreach (Device device in m_devices)
			{
				Task task;
				// XPort AR devices get the file through TaskPutFileViaFTP; every other device type
				// goes through TaskSetPartition.
				if (device is XPortARDevice)
					task = new TaskPutFileViaFTP(device, textBoxFile.Text);
				else
					task = new TaskSetPartition(device, textBoxFile.Text, true);
				task.OnComplete += new CompleteEventHandler(task_OnComplete);
				m_taskmgr.AddTask(task);
			}
		}

		private void task_OnComplete(object sender, StatusEventArgs e)
		{
			// The handler marshals to the form's thread with BeginInvoke, so the counters and
			// controls change only on that thread.
			BeginInvoke(new MethodInvoker(delegate
			{
				// A task counts as failed when it ends with Exception set. For example, three
				// devices with one error end at 2 succeeded and 1 failed, with the progress bar at
				// its maximum of 3.
				if (((Task)sender).Exception == null)
					m_succeeded++;
				else
					m_failed++;
				progressBar1.Value = m_succeeded + m_failed;
				labelResult.Text = string.Format("{0} {1}    {2} {3}", LtxResource.GetString("Label", "NumSucceeded"), m_succeeded, LtxResource.GetString("Label", "NumFailed"), m_failed);
				if (m_succeeded + m_failed == m_devices.Length)
				{
					// InstallSuccess is shown only when no device failed.
					labelResult.Text += "\n" + LtxResource.GetString("Label", m_failed == 0 ? "InstallSuccess" : "InstallFailed");
					buttonNext.Text = LtxResource.GetString("Button", "Finish");
					buttonNext.Enabled = true;
					buttonCancel.Enabled = false;
				}
			}));
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			// Next is disabled only between the start of the upgrade and the last completion, so
			// tasks are cancelled only in that span.
			if (!buttonNext.Enabled)
				m_taskmgr.CancelAllTasks(false);
			m_userCancelled = true;
			Close();
		}
	}
}
