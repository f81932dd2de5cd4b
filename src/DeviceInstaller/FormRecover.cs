/*
 * Collects the settings for a serial firmware recovery: PC port, device model, device port,
 * firmware file and the erase-all choice. The caller reads these from the public controls and
 * properties after the dialog closes. The constructor selects the first entry of both port lists
 * and fills the model list through the FirmwareTypes setter. That setter rebuilds the list each
 * time it is assigned and keeps the previous model selected when one with the same ID is still
 * present. Persist is only stored here.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lormerio.Common;
using Lormerio.Platforms;
using Lormerio.Platforms.Firmware;

namespace DeviceInstaller
{
	/// <summary>
	/// Asks how to recover a device's firmware through a serial port. The main window keeps one
	/// instance, so the choices stay for the next recovery.
	/// </summary>
	public class FormRecover : System.Windows.Forms.Form
	{
		private bool m_persist;
		private List<FirmwareType> m_firmwareTypes;
		private System.Windows.Forms.Label labelPort;
		public System.Windows.Forms.ComboBox comboBoxPort;
		private System.Windows.Forms.Label labelModel;
		public System.Windows.Forms.ComboBox comboBoxModel;
		private System.Windows.Forms.Label labelDevicePort;
		private System.Windows.Forms.ComboBox comboBoxDevicePort;
		private System.Windows.Forms.Label labelFile;
		public System.Windows.Forms.TextBox textBoxFile;
		private System.Windows.Forms.Button buttonBrowse;
		public System.Windows.Forms.CheckBox chkEraseAll;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.OpenFileDialog openFileDialog;

		public FormRecover(List<FirmwareType> firmwareTypes, bool persist)
		{
			InitializeComponent();
			// Index 0 exists only because InitializeComponent has already added the port items;
			// before that call this line would throw.
			comboBoxPort.SelectedIndex = 0;
			comboBoxDevicePort.SelectedIndex = 0;
			m_persist = persist;
			FirmwareTypes = firmwareTypes;
		}

		public bool Persist
		{
			get { return m_persist; }
			set { m_persist = value; }
		}

		/// <summary>The models offered; the chosen one stays chosen while it is among them.</summary>
		public List<FirmwareType> FirmwareTypes
		{
			get { return m_firmwareTypes; }
			set
			{
				// This must be read before Clear, which drops the selection; inside the
				// constructor nothing is selected yet, so it is null.
				FirmwareType chosen = GetFirmwareType;
				m_firmwareTypes = value;
				comboBoxModel.Items.Clear();
				foreach (FirmwareType type in value)
				{
					// Items are DevicePair wrappers, and GetFirmwareType casts SelectedItem back
					// to DevicePair, so anything else added here breaks that cast.
					int index = comboBoxModel.Items.Add(new DevicePair(type));
					if (chosen != null && type.ID == chosen.ID)
						comboBoxModel.SelectedIndex = index;
				}
				// When no ID matches, the first model is chosen; an empty list leaves the index at
				// -1 and GetFirmwareType returns null.
				if (comboBoxModel.SelectedIndex < 0 && comboBoxModel.Items.Count > 0)
					comboBoxModel.SelectedIndex = 0;
			}
		}

		public FirmwareType GetFirmwareType
		{
			get
			{
				DevicePair pair = (DevicePair)comboBoxModel.SelectedItem;
				return pair != null ? pair.FirmwareType : null;
			}
		}

		/// <summary>The device's serial port, "1" or "2".</summary>
		public string DevicePort
		{
			// Returns null when nothing is selected; the constructor selects "1" first.
			get { return (string)comboBoxDevicePort.SelectedItem; }
		}

		private void buttonBrowse_Click(object sender, EventArgs e)
		{
			openFileDialog.Filter = LtxResource.GetString("Filter", "SyvevelFirmware");
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
				textBoxFile.Text = openFileDialog.FileName;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelPort = new System.Windows.Forms.Label();
			this.comboBoxPort = new System.Windows.Forms.ComboBox();
			this.labelModel = new System.Windows.Forms.Label();
			this.comboBoxModel = new System.Windows.Forms.ComboBox();
			this.labelDevicePort = new System.Windows.Forms.Label();
			this.comboBoxDevicePort = new System.Windows.Forms.ComboBox();
			this.labelFile = new System.Windows.Forms.Label();
			this.textBoxFile = new System.Windows.Forms.TextBox();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.chkEraseAll = new System.Windows.Forms.CheckBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// labelPort
			// 
			this.labelPort.AutoSize = true;
			this.labelPort.Location = new System.Drawing.Point(12, 15);
			this.labelPort.Name = "labelPort";
			this.labelPort.TabIndex = 0;
			this.labelPort.Text = "PC serial port:";
			// 
			// comboBoxPort
			// 
			this.comboBoxPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPort.Items.AddRange(new object[] { "COM1", "COM2", "COM3", "COM4" });
			this.comboBoxPort.Location = new System.Drawing.Point(110, 12);
			this.comboBoxPort.Name = "comboBoxPort";
			this.comboBoxPort.Size = new System.Drawing.Size(80, 21);
			this.comboBoxPort.TabIndex = 1;
			// 
			// labelModel
			// 
			this.labelModel.AutoSize = true;
			this.labelModel.Location = new System.Drawing.Point(12, 42);
			this.labelModel.Name = "labelModel";
			this.labelModel.TabIndex = 2;
			this.labelModel.Text = "Device model:";
			// 
			// comboBoxModel
			// 
			this.comboBoxModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxModel.Location = new System.Drawing.Point(110, 39);
			this.comboBoxModel.Name = "comboBoxModel";
			this.comboBoxModel.Size = new System.Drawing.Size(283, 21);
			this.comboBoxModel.TabIndex = 3;
			// 
			// labelDevicePort
			// 
			this.labelDevicePort.AutoSize = true;
			this.labelDevicePort.Location = new System.Drawing.Point(12, 69);
			this.labelDevicePort.Name = "labelDevicePort";
			this.labelDevicePort.TabIndex = 4;
			this.labelDevicePort.Text = "Device serial port:";
			// 
			// comboBoxDevicePort
			// 
			this.comboBoxDevicePort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDevicePort.Items.AddRange(new object[] { "1", "2" });
			this.comboBoxDevicePort.Location = new System.Drawing.Point(110, 66);
			this.comboBoxDevicePort.Name = "comboBoxDevicePort";
			this.comboBoxDevicePort.Size = new System.Drawing.Size(50, 21);
			this.comboBoxDevicePort.TabIndex = 5;
			// 
			// labelFile
			// 
			this.labelFile.AutoSize = true;
			this.labelFile.Location = new System.Drawing.Point(12, 98);
			this.labelFile.Name = "labelFile";
			this.labelFile.TabIndex = 6;
			this.labelFile.Text = LtxResource.GetString("Label", "SyvevelSelectFirmware");
			// 
			// textBoxFile
			// 
			this.textBoxFile.Location = new System.Drawing.Point(12, 117);
			this.textBoxFile.Name = "textBoxFile";
			this.textBoxFile.Size = new System.Drawing.Size(300, 20);
			this.textBoxFile.TabIndex = 7;
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.Location = new System.Drawing.Point(318, 115);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new System.Drawing.Size(75, 23);
			this.buttonBrowse.TabIndex = 8;
			this.buttonBrowse.Text = "Browse...";
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			// 
			// chkEraseAll
			// 
			this.chkEraseAll.AutoSize = true;
			this.chkEraseAll.Location = new System.Drawing.Point(12, 146);
			this.chkEraseAll.Name = "chkEraseAll";
			this.chkEraseAll.TabIndex = 9;
			this.chkEraseAll.Text = "Erase all (configuration too)";
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(237, 176);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 10;
			this.buttonOK.Text = "OK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(318, 176);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 11;
			this.buttonCancel.Text = "Cancel";
			// 
			// openFileDialog
			// 
			this.openFileDialog.Title = LtxResource.GetString("Label", "SyvevelSelectFirmware");
			// 
			// FormRecover
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(405, 211);
			this.Controls.Add(this.labelPort);
			this.Controls.Add(this.comboBoxPort);
			this.Controls.Add(this.labelModel);
			this.Controls.Add(this.comboBoxModel);
			this.Controls.Add(this.labelDevicePort);
			this.Controls.Add(this.comboBoxDevicePort);
			this.Controls.Add(this.labelFile);
			this.Controls.Add(this.textBoxFile);
			this.Controls.Add(this.buttonBrowse);
			this.Controls.Add(this.chkEraseAll);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormRecover";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Recover Firmware";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
