/*
 * Shows a prompt and an editable value at a position the caller gives. StartPosition is Manual, so
 * the Location set after InitializeComponent is kept, and the caller reads txtEnteredText after
 * OK.
 */
using System.Drawing;
using System.Windows.Forms;
using Lormerio.Common;

namespace DeviceInstaller
{
	/// <summary>
	/// Edits one value in a small dialog placed over the row being edited.
	/// </summary>
	public class FormTextEntry : Form
	{
		private Label labelPrompt;
		public TextBox txtEnteredText;
		private Button buttonOK;
		private Button buttonCancel;

		public FormTextEntry(string text, string prompt, int top, int left)
		{
			InitializeComponent();
			// Point takes x first, so left comes before top.
			Location = new Point(left, top);
			labelPrompt.Text = prompt;
			txtEnteredText.Text = text;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelPrompt = new Label();
			this.txtEnteredText = new TextBox();
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.SuspendLayout();
			this.labelPrompt.AutoSize = true;
			this.labelPrompt.Location = new Point(12, 9);
			this.labelPrompt.Name = "labelPrompt";
			this.txtEnteredText.Location = new Point(12, 28);
			this.txtEnteredText.Name = "txtEnteredText";
			this.txtEnteredText.Size = new Size(228, 20);
			this.txtEnteredText.TabIndex = 0;
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Location = new Point(84, 58);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new Size(75, 23);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = LtxResource.GetString("Button", "OK");
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(165, 58);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(75, 23);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = LtxResource.GetString("Button", "Cancel");
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(252, 93);
			this.Controls.Add(this.labelPrompt);
			this.Controls.Add(this.txtEnteredText);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormTextEntry";
			this.StartPosition = FormStartPosition.Manual;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
