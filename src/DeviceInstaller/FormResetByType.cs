/*
 * Resets all devices of one chosen firmware type. The constructor fills the type list from the
 * product base. A click asks for confirmation, then searches through the adapter given at
 * construction. It sends a reset to each found device whose type ID matches and writes the count
 * or the error to the result label. The search runs on the UI thread under a wait cursor.
 */
using System;
using System.Windows.Forms;
using Lormerio.Common;
using Lormerio.Platforms;
using Lormerio.Windows.Forms;

namespace DeviceInstaller
{
	/// <summary>
	/// Resets every device of one type that a search through the adapter finds.
	/// </summary>
	public class FormResetByType : System.Windows.Forms.Form
	{
		private string m_adapter;
		private System.Windows.Forms.Label labelType;
		private System.Windows.Forms.ComboBox comboBoxType;
		private System.Windows.Forms.Button buttonReset;
		private System.Windows.Forms.Label labelResult;
		private System.Windows.Forms.Button buttonClose;

		/// <param name="adapter">The adapter, "Description (address)".</param>
		public FormResetByType(string adapter)
		{
			InitializeComponent();
			m_adapter = adapter;
			comboBoxType.Items.AddRange(XToolResource.Products.FirmwareTypes.ToArray());
			if (comboBoxType.Items.Count > 0)
				comboBoxType.SelectedIndex = 0;
		}

		private void buttonReset_Click(object sender, EventArgs e)
		{
			FirmwareType type = (FirmwareType)comboBoxType.SelectedItem;
			// A null type means the list is empty; answering No also returns before any search
			// starts.
			if (type == null || MessageBox.Show(this, LtxResource.GetString("Message", "ToReset"),
				LtxResource.GetString("Caption", "ToReset"), MessageBoxButtons.YesNo) != DialogResult.Yes)
				return;
			DeviceFinder finder = new DeviceFinder(true);
			finder.NetworkInterface = finder.FindInterface(m_adapter);
			Cursor = Cursors.WaitCursor;
			try
			{
				int count = 0;
				foreach (Device device in finder.Search())
				{
					if (device.FirmwareType.ID == type.ID)
					{
						device.SendResetCommand(true, false);
						count++;
					}
				}
				labelResult.Text = count + " device(s) reset.";
			}
			catch (Exception ex)
			{
				// Devices reset before the exception stay reset, but the label shows only the
				// message, not how many were reset.
				labelResult.Text = ex.Message;
			}
			finally
			{
				// This runs on success or failure, so the sockets are released and the cursor
				// restored either way.
				finder.ReleaseSockets();
				Cursor = Cursors.Default;
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelType = new System.Windows.Forms.Label();
			this.comboBoxType = new System.Windows.Forms.ComboBox();
			this.buttonReset = new System.Windows.Forms.Button();
			this.labelResult = new System.Windows.Forms.Label();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelType
			// 
			this.labelType.AutoSize = true;
			this.labelType.Location = new System.Drawing.Point(12, 15);
			this.labelType.Name = "labelType";
			this.labelType.TabIndex = 0;
			this.labelType.Text = "Device type:";
			// 
			// comboBoxType
			// 
			this.comboBoxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxType.Location = new System.Drawing.Point(12, 34);
			this.comboBoxType.Name = "comboBoxType";
			this.comboBoxType.Size = new System.Drawing.Size(240, 21);
			this.comboBoxType.TabIndex = 1;
			// 
			// buttonReset
			// 
			this.buttonReset.Location = new System.Drawing.Point(258, 33);
			this.buttonReset.Name = "buttonReset";
			this.buttonReset.Size = new System.Drawing.Size(75, 23);
			this.buttonReset.TabIndex = 2;
			this.buttonReset.Text = "Reset";
			this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
			// 
			// labelResult
			// 
			this.labelResult.Location = new System.Drawing.Point(12, 66);
			this.labelResult.Name = "labelResult";
			this.labelResult.Size = new System.Drawing.Size(321, 30);
			this.labelResult.TabIndex = 3;
			// 
			// buttonClose
			// 
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(258, 102);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(75, 23);
			this.buttonClose.TabIndex = 4;
			this.buttonClose.Text = LtxResource.GetString("Button", "Close");
			// 
			// FormResetByType
			// 
			this.AcceptButton = this.buttonReset;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(345, 137);
			this.Controls.Add(this.labelType);
			this.Controls.Add(this.comboBoxType);
			this.Controls.Add(this.buttonReset);
			this.Controls.Add(this.labelResult);
			this.Controls.Add(this.buttonClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormResetByType";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Reset by Device Type";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
