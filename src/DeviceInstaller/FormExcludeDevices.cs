/*
 * Lists every firmware type from XToolResource.Products as a checkbox, checked when its ID is in
 * the comma-separated string passed in. ExcludedIds joins the checked IDs back into that same
 * form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Lormerio.Common;
using Lormerio.Platforms;
using Lormerio.Platforms.Firmware;
using Lormerio.Windows.Forms;

namespace DeviceInstaller
{
	/// <summary>
	/// Picks the device types that searches leave out.
	/// </summary>
	public class FormExcludeDevices : Form
	{
		private CheckedListBox checkedListBoxTypes;
		private Button buttonOK;
		private Button buttonCancel;

		public FormExcludeDevices(string excludedIds)
		{
			InitializeComponent();
			// A null string becomes empty and splits to one empty entry. IDs must match exactly:
			// from "A, B" the entry " B" has a leading space, so type B stays unchecked.
			string[] ids = (excludedIds == null ? "" : excludedIds).Split(',');
			foreach (FirmwareType type in XToolResource.Products.FirmwareTypes)
			{
				checkedListBoxTypes.Items.Add(new DevicePair(type), Array.IndexOf(ids, type.ID) >= 0);
			}
		}

		/// <summary>The checked IDs joined with ",".</summary>
		public string ExcludedIds
		{
			get
			{
				List<string> ids = new List<string>();
				foreach (DevicePair pair in checkedListBoxTypes.CheckedItems)
				{
					ids.Add(pair.FirmwareType.ID);
				}
				return string.Join(",", ids);
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.checkedListBoxTypes = new CheckedListBox();
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.SuspendLayout();
			this.checkedListBoxTypes.CheckOnClick = true;
			this.checkedListBoxTypes.Location = new Point(12, 12);
			this.checkedListBoxTypes.Name = "checkedListBoxTypes";
			this.checkedListBoxTypes.Size = new Size(300, 244);
			this.checkedListBoxTypes.TabIndex = 0;
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Location = new Point(156, 266);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new Size(75, 23);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = LtxResource.GetString("Button", "OK");
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(237, 266);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(75, 23);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = LtxResource.GetString("Button", "Cancel");
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(324, 301);
			this.Controls.Add(this.checkedListBoxTypes);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormExcludeDevices";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Exclude Devices";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
