/*
 * Picks a file path and writes a device's setup records into it. The caller shows the dialog and
 * then calls SaveRecords, which reads the path from the text box. The whole file is built in
 * memory and written in one step.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace DeviceInstaller
{
	/// <summary>
	/// Asks for the file that a device's setup records go to, and writes them there.
	/// </summary>
	public class FormSaveRec : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelFile;
		private System.Windows.Forms.TextBox textBoxFile;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;

		public FormSaveRec(string dataDirectory)
		{
			InitializeComponent();
			saveFileDialog.InitialDirectory = dataDirectory;
			// Plain concatenation, so dataDirectory must end with a separator: "C:\Data\" gives
			// "C:\Data\setup.rec".
			textBoxFile.Text = dataDirectory + "setup.rec";
		}

		/// <summary>
		/// Writes the device's setup records to the file as FormViewSetupRec reads them:
		/// "RECF", then each record's number (one byte) and its bytes. False when that fails.
		/// </summary>
		public bool SaveRecords(Lormerio.Platforms.Device d)
		{
			Lormerio.Platforms.CobOS.Device device = d as Lormerio.Platforms.CobOS.Device;
			if (device == null || !device.HasSetupRecords)
				return false;
			try
			{
				MemoryStream file = new MemoryStream();
				BinaryWriter writer = new BinaryWriter(file);
				// BinaryWriter.Write(string) puts a length byte before the text, so the file
				// starts with the byte 4 and then the four letters.
				writer.Write("RECF");
				// Reads records 0xE0 to 0xEF and stops at the first empty one, so record numbers
				// in the file run consecutively from 0.
				for (int n = 0; n < 16; n++)
				{
					Stream record = device.GetConfigurationRecord(0xE0 + n);
					if (record.Length == 0)
						break;
					// Record 0 takes RecordLength bytes and the others 126; for example, n = 3
					// reads record 0xE3 and writes byte 3 followed by 126 bytes.
					byte[] buf = new byte[n == 0 ? Lormerio.Platforms.Device.RecordLength : 126];
					record.Read(buf, 0, buf.Length);
					writer.Write((byte)n);
					writer.Write(buf);
				}
				// An exception while reading records happens before this write, so the file on
				// disk is left unchanged.
				File.WriteAllBytes(textBoxFile.Text, file.ToArray());
				return true;
			}
			catch
			{
				return false;
			}
		}

		private void buttonBrowse_Click(object sender, EventArgs e)
		{
			if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
				textBoxFile.Text = saveFileDialog.FileName;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelFile = new System.Windows.Forms.Label();
			this.textBoxFile = new System.Windows.Forms.TextBox();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.SuspendLayout();
			// 
			// labelFile
			// 
			this.labelFile.AutoSize = true;
			this.labelFile.Location = new System.Drawing.Point(12, 15);
			this.labelFile.Name = "labelFile";
			this.labelFile.TabIndex = 0;
			this.labelFile.Text = "File name:";
			// 
			// textBoxFile
			// 
			this.textBoxFile.Location = new System.Drawing.Point(12, 34);
			this.textBoxFile.Name = "textBoxFile";
			this.textBoxFile.Size = new System.Drawing.Size(300, 20);
			this.textBoxFile.TabIndex = 1;
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.Location = new System.Drawing.Point(318, 32);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new System.Drawing.Size(75, 23);
			this.buttonBrowse.TabIndex = 2;
			this.buttonBrowse.Text = "Browse...";
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(237, 72);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 3;
			this.buttonOK.Text = "OK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(318, 72);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = "Cancel";
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.FileName = "setup.rec";
			this.saveFileDialog.Filter = "Setup record files (*.rec)|*.rec|All files (*.*)|*.*";
			// 
			// FormSaveRec
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(405, 107);
			this.Controls.Add(this.labelFile);
			this.Controls.Add(this.textBoxFile);
			this.Controls.Add(this.buttonBrowse);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormSaveRec";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Save Setup Records";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
