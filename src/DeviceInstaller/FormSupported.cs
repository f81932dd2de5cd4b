/*
 * Fills a detail list with one row per firmware type from the product information base when the
 * dialog is built.
 */
using System.Drawing;
using System.Windows.Forms;
using Lormerio.Common;
using Lormerio.Platforms;
using Lormerio.Windows.Forms;

namespace DeviceInstaller
{
	/// <summary>
	/// Lists the device types of the product information base.
	/// </summary>
	public class FormSupported : Form
	{
		private ListView listView1;
		private ColumnHeader columnName;
		private ColumnHeader columnID;
		private ColumnHeader columnCategory;
		private ColumnHeader columnPlatform;
		private Button buttonClose;

		public FormSupported()
		{
			InitializeComponent();
			foreach (FirmwareType type in XToolResource.Products.FirmwareTypes)
			{
				// The strings must follow the column order set in InitializeComponent: name, ID,
				// category, platform.
				listView1.Items.Add(new ListViewItem(new string[] { type.Name, type.ID, type.Category, type.Platform }));
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.listView1 = new ListView();
			this.columnName = new ColumnHeader();
			this.columnID = new ColumnHeader();
			this.columnCategory = new ColumnHeader();
			this.columnPlatform = new ColumnHeader();
			this.buttonClose = new Button();
			this.SuspendLayout();
			this.listView1.Columns.AddRange(new ColumnHeader[] { this.columnName, this.columnID, this.columnCategory, this.columnPlatform });
			this.listView1.FullRowSelect = true;
			this.listView1.Location = new Point(12, 12);
			this.listView1.Name = "listView1";
			this.listView1.Size = new Size(440, 260);
			this.listView1.TabIndex = 0;
			this.listView1.View = View.Details;
			this.columnName.Text = "Name";
			this.columnName.Width = 180;
			this.columnID.Text = "ID";
			this.columnID.Width = 60;
			this.columnCategory.Text = "Category";
			this.columnCategory.Width = 100;
			this.columnPlatform.Text = "Platform";
			this.columnPlatform.Width = 80;
			this.buttonClose.DialogResult = DialogResult.Cancel;
			this.buttonClose.Location = new Point(377, 283);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new Size(75, 23);
			this.buttonClose.TabIndex = 1;
			this.buttonClose.Text = LtxResource.GetString("Button", "Close");
			this.AcceptButton = this.buttonClose;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new Size(464, 318);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.buttonClose);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormSupported";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Supported Device Servers";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
