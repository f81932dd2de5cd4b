/*
 * Pings a typed address four times without freezing the window. The click handler turns Ping off
 * and hands the text to a BackgroundWorker, whose DoWork sends the echo requests and reports one
 * line per reply. ProgressChanged appends each line to the output box, and RunWorkerCompleted
 * turns Ping back on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using Lormerio.Common;

namespace DeviceInstaller
{
	/// <summary>
	/// Pings an address four times and shows each reply.
	/// </summary>
	public class FormPing : Form
	{
		public TextBox textBoxIPAddress;
		private Button buttonPing;
		private TextBox textBoxOutput;
		private Button buttonClose;
		private BackgroundWorker backgroundWorker1;

		public FormPing()
		{
			InitializeComponent();
		}

		private void buttonPing_Click(object sender, EventArgs e)
		{
			// RunWorkerAsync throws while the worker is still busy, so the button stays off until
			// RunWorkerCompleted runs.
			buttonPing.Enabled = false;
			textBoxOutput.Clear();
			// The text is read here on the UI thread, because DoWork runs on a pool thread and
			// receives it only through e.Argument.
			backgroundWorker1.RunWorkerAsync(textBoxIPAddress.Text);
		}

		private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				IPAddress address = IPAddress.Parse((string)e.Argument);
				using (System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping())
				{
					for (int i = 0; i < 4; i++)
					{
						// Each Send blocks for up to 1000 ms, so four unanswered requests take
						// about four seconds.
						System.Net.NetworkInformation.PingReply reply = ping.Send(address, 1000);
						// Every status other than Success is shown as a timeout line, not only an
						// actual timeout.
						if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
							backgroundWorker1.ReportProgress(0, "Reply from " + reply.Address + ": time=" + reply.RoundtripTime + "ms");
						else
							backgroundWorker1.ReportProgress(0, "Request timed out.");
					}
				}
			}
			catch (Exception ex)
			{
				// A bad address makes Parse throw before any ping, so the only output is the
				// exception message; a failure inside the loop skips the remaining pings.
				backgroundWorker1.ReportProgress(0, ex.Message);
			}
		}

		private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			textBoxOutput.AppendText((string)e.UserState + "\r\n");
		}

		private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			buttonPing.Enabled = true;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.textBoxIPAddress = new TextBox();
			this.buttonPing = new Button();
			this.textBoxOutput = new TextBox();
			this.buttonClose = new Button();
			this.backgroundWorker1 = new BackgroundWorker();
			this.SuspendLayout();
			this.textBoxIPAddress.Location = new Point(12, 13);
			this.textBoxIPAddress.Name = "textBoxIPAddress";
			this.textBoxIPAddress.Size = new Size(200, 20);
			this.textBoxIPAddress.TabIndex = 0;
			this.buttonPing.Location = new Point(225, 11);
			this.buttonPing.Name = "buttonPing";
			this.buttonPing.Size = new Size(75, 23);
			this.buttonPing.TabIndex = 1;
			this.buttonPing.Text = "Ping";
			this.buttonPing.Click += new EventHandler(this.buttonPing_Click);
			this.textBoxOutput.Location = new Point(12, 45);
			this.textBoxOutput.Multiline = true;
			this.textBoxOutput.Name = "textBoxOutput";
			this.textBoxOutput.ReadOnly = true;
			this.textBoxOutput.ScrollBars = ScrollBars.Vertical;
			this.textBoxOutput.Size = new Size(288, 120);
			this.textBoxOutput.TabIndex = 2;
			this.buttonClose.DialogResult = DialogResult.Cancel;
			this.buttonClose.Location = new Point(225, 176);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new Size(75, 23);
			this.buttonClose.TabIndex = 3;
			this.buttonClose.Text = LtxResource.GetString("Button", "Close");
			this.backgroundWorker1.WorkerReportsProgress = true;
			this.backgroundWorker1.DoWork += new DoWorkEventHandler(this.backgroundWorker1_DoWork);
			this.backgroundWorker1.ProgressChanged += new ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
			this.backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
			this.AcceptButton = this.buttonPing;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new Size(312, 211);
			this.Controls.Add(this.textBoxIPAddress);
			this.Controls.Add(this.buttonPing);
			this.Controls.Add(this.textBoxOutput);
			this.Controls.Add(this.buttonClose);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormPing";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Ping";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
