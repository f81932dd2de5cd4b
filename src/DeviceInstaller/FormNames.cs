/*
 * Edits three names in text boxes of at most 32 characters each. Each setter cuts the incoming
 * value at its first zero character, and each getter returns the box text as typed.
 */
using System.Drawing;
using System.Windows.Forms;
using Lormerio.Common;

namespace DeviceInstaller
{
	/// <summary>
	/// Edits the device name and the two port names of a CobOS device.
	/// </summary>
	public class FormNames : Form
	{
		private Label labelDeviceName;
		private TextBox textBoxDeviceName;
		private Label labelPort1Name;
		private TextBox textBoxPort1Name;
		private Label labelPort2Name;
		private TextBox textBoxPort2Name;
		private Button buttonOK;
		private Button buttonCancel;

		public FormNames()
		{
			InitializeComponent();
		}

		public string DeviceName
		{
			get { return textBoxDeviceName.Text; }
			set { textBoxDeviceName.Text = CutAtNull(value); }
		}

		public string Port1Name
		{
			get { return textBoxPort1Name.Text; }
			set { textBoxPort1Name.Text = CutAtNull(value); }
		}

		public string Port2Name
		{
			get { return textBoxPort2Name.Text; }
			set { textBoxPort2Name.Text = CutAtNull(value); }
		}

		// The names come from the record as zero-terminated bytes.
		private static string CutAtNull(string value)
		{
			// For "Port\0\0\0" IndexOf gives 4 and the result is "Port"; a value with no zero
			// character is returned whole. A null value throws here.
			int end = value.IndexOf('\0');
			return end < 0 ? value : value.Substring(0, end);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelDeviceName = new Label();
			this.textBoxDeviceName = new TextBox();
			this.labelPort1Name = new Label();
			this.textBoxPort1Name = new TextBox();
			this.labelPort2Name = new Label();
			this.textBoxPort2Name = new TextBox();
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.SuspendLayout();
			this.labelDeviceName.AutoSize = true;
			this.labelDeviceName.Location = new Point(12, 15);
			this.labelDeviceName.Name = "labelDeviceName";
			this.labelDeviceName.Text = "Device name:";
			this.textBoxDeviceName.Location = new Point(100, 12);
			this.textBoxDeviceName.MaxLength = 32;
			this.textBoxDeviceName.Name = "textBoxDeviceName";
			this.textBoxDeviceName.Size = new Size(220, 20);
			this.textBoxDeviceName.TabIndex = 0;
			this.labelPort1Name.AutoSize = true;
			this.labelPort1Name.Location = new Point(12, 41);
			this.labelPort1Name.Name = "labelPort1Name";
			this.labelPort1Name.Text = "Port 1 name:";
			this.textBoxPort1Name.Location = new Point(100, 38);
			this.textBoxPort1Name.MaxLength = 32;
			this.textBoxPort1Name.Name = "textBoxPort1Name";
			this.textBoxPort1Name.Size = new Size(220, 20);
			this.textBoxPort1Name.TabIndex = 1;
			this.labelPort2Name.AutoSize = true;
			this.labelPort2Name.Location = new Point(12, 67);
			this.labelPort2Name.Name = "labelPort2Name";
			this.labelPort2Name.Text = "Port 2 name:";
			this.textBoxPort2Name.Location = new Point(100, 64);
			this.textBoxPort2Name.MaxLength = 32;
			this.textBoxPort2Name.Name = "textBoxPort2Name";
			this.textBoxPort2Name.Size = new Size(220, 20);
			this.textBoxPort2Name.TabIndex = 2;
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Location = new Point(164, 98);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new Size(75, 23);
			this.buttonOK.TabIndex = 3;
			this.buttonOK.Text = LtxResource.GetString("Button", "OK");
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(245, 98);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(75, 23);
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = LtxResource.GetString("Button", "Cancel");
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(332, 133);
			this.Controls.Add(this.labelDeviceName);
			this.Controls.Add(this.textBoxDeviceName);
			this.Controls.Add(this.labelPort1Name);
			this.Controls.Add(this.textBoxPort1Name);
			this.Controls.Add(this.labelPort2Name);
			this.Controls.Add(this.textBoxPort2Name);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormNames";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Set Names";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
