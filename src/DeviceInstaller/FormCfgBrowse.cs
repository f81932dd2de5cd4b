/*
 * Lets the user pick a file whose bytes replace the product information base at products.PibxPath.
 * Browse fills the path box; OK reads the picked file, compares it byte for byte with the current
 * one, and writes it only if the current file is missing or differs. FirmwareTypeChanged then
 * tells the caller, after the dialog closes, whether a write happened. A read or write failure
 * shows its message and keeps the dialog open.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lormerio.Common;

namespace DeviceInstaller
{
	/// <summary>
	/// Replaces the product information base file with one the user picks.
	/// </summary>
	public class FormCfgBrowse : System.Windows.Forms.Form
	{
		private Products m_products;
		private bool m_firmwareTypeChanged;
		private System.Windows.Forms.Label labelCurrent;
		private System.Windows.Forms.TextBox textBoxCurrent;
		private System.Windows.Forms.Label labelFile;
		private System.Windows.Forms.TextBox textBoxFile;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.OpenFileDialog openFileDialog;

		public FormCfgBrowse(Products products, string downloadFile, EvletixApplication application, bool getLatest, bool acs)
		{
			InitializeComponent();
			m_products = products;
			textBoxCurrent.Text = products.PibxPath;
		}

		/// <summary>The file was replaced: the products must be read again.</summary>
		public bool FirmwareTypeChanged
		{
			get { return m_firmwareTypeChanged; }
		}

		private void buttonBrowse_Click(object sender, EventArgs e)
		{
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
				textBoxFile.Text = openFileDialog.FileName;
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// The button's DialogResult is OK, so an empty path still closes the dialog with OK,
			// with nothing written.
			if (textBoxFile.Text.Length == 0)
				return;
			try
			{
				byte[] data = File.ReadAllBytes(textBoxFile.Text);
				string path = m_products.PibxPath;
				// Identical content is not rewritten, so picking the same file leaves
				// FirmwareTypeChanged false.
				if (!File.Exists(path) || !data.SequenceEqual(File.ReadAllBytes(path)))
				{
					// Creates the target folder when it does not exist yet; WriteAllBytes would
					// fail without it.
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					File.WriteAllBytes(path, data);
					// Set only after the write succeeds, so a failed write leaves the flag false.
					m_firmwareTypeChanged = true;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, LtxResource.GetString("Caption", "Error"));
				// Cancels the OK result set by the button, so the dialog stays open for another
				// try.
				DialogResult = DialogResult.None;
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelCurrent = new System.Windows.Forms.Label();
			this.textBoxCurrent = new System.Windows.Forms.TextBox();
			this.labelFile = new System.Windows.Forms.Label();
			this.textBoxFile = new System.Windows.Forms.TextBox();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// labelCurrent
			// 
			this.labelCurrent.AutoSize = true;
			this.labelCurrent.Location = new System.Drawing.Point(12, 15);
			this.labelCurrent.Name = "labelCurrent";
			this.labelCurrent.TabIndex = 0;
			this.labelCurrent.Text = "Current file:";
			// 
			// textBoxCurrent
			// 
			this.textBoxCurrent.Location = new System.Drawing.Point(12, 34);
			this.textBoxCurrent.Name = "textBoxCurrent";
			this.textBoxCurrent.ReadOnly = true;
			this.textBoxCurrent.Size = new System.Drawing.Size(381, 20);
			this.textBoxCurrent.TabIndex = 1;
			// 
			// labelFile
			// 
			this.labelFile.AutoSize = true;
			this.labelFile.Location = new System.Drawing.Point(12, 66);
			this.labelFile.Name = "labelFile";
			this.labelFile.TabIndex = 2;
			this.labelFile.Text = "New file:";
			// 
			// textBoxFile
			// 
			this.textBoxFile.Location = new System.Drawing.Point(12, 85);
			this.textBoxFile.Name = "textBoxFile";
			this.textBoxFile.Size = new System.Drawing.Size(300, 20);
			this.textBoxFile.TabIndex = 3;
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.Location = new System.Drawing.Point(318, 83);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new System.Drawing.Size(75, 23);
			this.buttonBrowse.TabIndex = 4;
			this.buttonBrowse.Text = "Browse...";
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(237, 123);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 5;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(318, 123);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 6;
			this.buttonCancel.Text = "Cancel";
			// 
			// openFileDialog
			// 
			this.openFileDialog.Filter = "Product information base (*.pibx)|*.pibx|All files (*.*)|*.*";
			this.openFileDialog.Title = LtxResource.GetString("Title", "OpenPibFile");
			// 
			// FormCfgBrowse
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(405, 158);
			this.Controls.Add(this.labelCurrent);
			this.Controls.Add(this.textBoxCurrent);
			this.Controls.Add(this.labelFile);
			this.Controls.Add(this.textBoxFile);
			this.Controls.Add(this.buttonBrowse);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormCfgBrowse";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Product Information Base";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
