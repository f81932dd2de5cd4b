/*
 * A fixed About dialog whose constructor fills three labels from Form1's name and version, the
 * caller's ID and the activation flag, and whose one OK button serves as both accept and cancel
 * button.
 */
using System.Drawing;
using System.Windows.Forms;
using Lormerio.Common;

namespace DeviceInstaller
{
	/// <summary>
	/// Shows the version, the DeviceInstaller ID and the activation state.
	/// </summary>
	public class FormAbout : Form
	{
		private Label labelVersion;
		private Label labelID;
		private Label labelActivation;
		private Button buttonOK;

		public FormAbout(string id, bool activated)
		{
			// The labels are null until InitializeComponent creates them, so the texts can only be
			// set after it.
			InitializeComponent();
			labelVersion.Text = Form1.GetAppName() + " " + Form1.GetVersion();
			labelID.Text = "DeviceInstaller ID: " + id;
			labelActivation.Text = activated ? "Activation: Activated" : "Activation: Not activated";
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelVersion = new Label();
			this.labelID = new Label();
			this.labelActivation = new Label();
			this.buttonOK = new Button();
			this.SuspendLayout();
			this.labelVersion.AutoSize = true;
			this.labelVersion.Location = new Point(12, 15);
			this.labelVersion.Name = "labelVersion";
			this.labelID.AutoSize = true;
			this.labelID.Location = new Point(12, 40);
			this.labelID.Name = "labelID";
			this.labelActivation.AutoSize = true;
			this.labelActivation.Location = new Point(12, 65);
			this.labelActivation.Name = "labelActivation";
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Location = new Point(237, 95);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new Size(75, 23);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = LtxResource.GetString("Button", "OK");
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonOK;
			this.ClientSize = new Size(324, 130);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.labelID);
			this.Controls.Add(this.labelActivation);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormAbout";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "About";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
