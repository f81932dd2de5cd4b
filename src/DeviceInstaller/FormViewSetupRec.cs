/*
 * Opens a binary setup record file, checks its header string and prints each record as a hex and
 * character dump in a multiline text box. The constructor loads the file at once when given a
 * non-empty name. DisplayData walks the records and hands each one to DisplayRecord. End of file
 * stops the walk quietly, while a bad header or a short record is thrown out of the constructor.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace DeviceInstaller
{
	public class FormViewSetupRec : System.Windows.Forms.Form
	{
		private string m_fileName;
		private System.Windows.Forms.TextBox txtDisplay;
		private System.ComponentModel.Container components = null;

		public FormViewSetupRec(string fileName)
		{
			// Required for Windows Form Designer support
			InitializeComponent();
			m_fileName = fileName;
			if (fileName != null && fileName.Length > 0)
			{
				DisplayData(fileName);
			}
		}

		private void DisplayData(string fileName)
		{
			txtDisplay.Text = "File: " + fileName + "\r\n";
			FileStream fileStream = new FileStream(fileName, FileMode.Open);
			if (fileStream == null)
			{
				throw new System.Exception(Lormerio.Common.LtxResource.GetString("Exception",
					"InvalidSetupRecFile"));
			}
			BinaryReader br = new BinaryReader(fileStream);
			if (br == null)
			{
				fileStream.Close();
				throw new System.Exception(Lormerio.Common.LtxResource.GetString("Exception",
					"InvalidSetupRecFile"));
			}
			string id;
			try
			{
				id = br.ReadString();
			}
			catch
			{
				br.Close();
				fileStream.Close();
				throw;
			}
			if (id != "RECF")
			{
				br.Close();
				fileStream.Close();
				throw new System.Exception(Lormerio.Common.LtxResource.GetString("Error",
					"NotSetupRecFile"));
			}
			byte recordNumber;
			try
			{
				// The loop ends only when ReadByte meets end of file and raises
				// EndOfStreamException, which the first catch takes as normal completion.
				while (true)
				{
					recordNumber = br.ReadByte();
					int len = recordNumber == 0 ? Lormerio.Platforms.Device.RecordLength : 126;
					byte[] buf = new byte[len];
					int nRead = br.Read(buf, 0, buf.Length);
					// A record cut short by end of file reads fewer bytes here and is reported as
					// an invalid file, not skipped.
					if (nRead != buf.Length)
					{
						throw new System.Exception(Lormerio.Common.LtxResource.GetString("Exception",
							"InvalidSetupRecFile"));
					}
					DisplayRecord(recordNumber, buf);
				}
			}
			catch (System.IO.EndOfStreamException) { }
			catch (System.Exception ex)
			{
				throw ex;
			}
			finally
			{
				br.Close();
				fileStream.Close();
			}
		}

		/// <summary>
		/// Appends one record as rows of up to 16 bytes: hex values, then padding, then the same
		/// bytes as characters. The columns line up because InitializeComponent sets a monospaced
		/// font.
		/// </summary>
		private void DisplayRecord(int recordNumber, byte[] buf)
		{
			int last;
			txtDisplay.Text += "\r\nSetup Record " + recordNumber + "\r\n\r\n";
			for (int ndx = 0; ndx < buf.Length; ndx = last)
			{
				last = ndx;
				for (int i = 0; i < 16 && last < buf.Length; i++)
				{
					txtDisplay.Text += buf[last++].ToString("X2") + " ";
				}
				// Pads so the character column starts at the same place on every row. A full row
				// gets one 3-space gap, so 48 + 3 = 51 characters. The last row of a 126-byte
				// record holds 14 bytes and gets three gaps, so 42 + 9 = 51.
				for (int i = 0; i < ndx + 16 - last + 1; i++)
				{
					txtDisplay.Text += "   ";
				}
				last = ndx;
				for (int i = 0; i < 16 && last < buf.Length; i++)
				{
					char c = (char)buf[last++];
					// Any byte that is not a letter, digit, punctuation or separator, control
					// bytes included, is shown as a dot.
					if (Char.IsLetterOrDigit(c) || Char.IsPunctuation(c) || Char.IsSeparator(c))
					{
						txtDisplay.Text += c.ToString();
					}
					else
					{
						txtDisplay.Text += ".";
					}
				}
				txtDisplay.Text += "\r\n";
			}
		}

		// Clean up any resources being used.
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		public string FileName
		{
			get
			{
				return this.m_fileName;
			}
			set
			{
				this.m_fileName = value;
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtDisplay = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// txtDisplay
			// 
			this.txtDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtDisplay.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtDisplay.Location = new System.Drawing.Point(0, 0);
			this.txtDisplay.Multiline = true;
			this.txtDisplay.Name = "txtDisplay";
			this.txtDisplay.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtDisplay.Size = new System.Drawing.Size(562, 478);
			this.txtDisplay.TabIndex = 0;
			this.txtDisplay.Text = "";
			// 
			// FormViewSetupRec
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(562, 478);
			this.Controls.Add(this.txtDisplay);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "FormViewSetupRec";
			this.Text = "View Setup Records";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
