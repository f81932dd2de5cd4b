/*
 * A modal prompt for one IP address: the caller reads the public textBox1 after OK, and nothing
 * here checks the text.
 */
using System.Drawing;
using System.Windows.Forms;
using Lormerio.Common;

namespace DeviceInstaller
{
	/// <summary>
	/// Asks for the IP address of a device to add.
	/// </summary>
	public class FormAddDevice : Form
	{
		private Label label1;
		public TextBox textBox1;
		private Button buttonOK;
		private Button buttonCancel;

		public FormAddDevice()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label1 = new Label();
			this.textBox1 = new TextBox();
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.SuspendLayout();
			this.label1.AutoSize = true;
			this.label1.Location = new Point(12, 15);
			this.label1.Name = "label1";
			this.label1.Text = "IP address:";
			this.textBox1.Location = new Point(90, 12);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new Size(150, 20);
			this.textBox1.TabIndex = 0;
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Location = new Point(84, 45);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new Size(75, 23);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = LtxResource.GetString("Button", "OK");
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(165, 45);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(75, 23);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = LtxResource.GetString("Button", "Cancel");
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(252, 80);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormAddDevice";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Add Device";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
