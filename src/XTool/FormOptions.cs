/*
 * A modal options dialog. It lets the user pick one local network interface and edit logging, FTP
 * timeout, wait time and prompt settings, which the caller reads and writes through properties.
 * The constructor lists interfaces from its own DeviceFinder and checks the one matching the
 * caller's saved "Description (Address)" strings. CommitChanges writes the checked row back into
 * that same caller-owned ArrayList. Every edit handler calls SetEditMode, which tints the custom
 * tab and enables Apply. Shown clears that state, and FormClosing asks for confirmation while it
 * is still set.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;

using Lormerio.Windows.Forms;
using Lormerio.Common;
using Lormerio.Platforms;

namespace XTool
{
	public class FormOptions : Form
	{
		private Button buttonCancel;
		private Button buttonOK;
		private GroupBox groupBox2;
		private TabControl tabControl1;
		private TabPage tabPageNetwork;
		private ListView listViewNetwork;
		private Label label9;
        private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
		private CheckBox checkBox1;
		private Label label1;
		private TabPage tabPageFilter;
		private ColumnHeader columnHeader4;
		private ColumnHeader columnHeader5;
		private Label label2;
		private ListView listViewFilter;
		/// <summary>
		/// The caller's list, held by reference; CommitChanges clears and refills it in place.
		/// </summary>
		private ArrayList m_NetworkIfaceList;
		private DeviceFinder m_finder;
		/// <summary>
		/// Set only when a row becomes checked, so CommitChanges leaves the caller's list untouched
		/// if the network selection was never changed.
		/// </summary>
		private bool m_bModifiedNetwork;
		private Button buttonHide;
		private Button buttonShow;
		private Button buttonMoveDown;
		private Button buttonMoveUp;
		private ListView listViewDeviceColumns;
		private TabPage tabPageDisplay;
		private ColumnHeader columnHeader6;
		private TabPage tabPageCustom;
		/// <summary>
		/// True while listViewNetwork_ItemCheck unchecks the other rows, so those reentrant
		/// Unchecked events skip the keep-one-checked guard.
		/// </summary>
		private bool m_unchecking;
		private CheckBox chkLogUpgrade;
		private Label label3;
		private Button btnLogFile;
		private SaveFileDialog saveFileDialogLog;
		private TextBox txtLogFile;
		private Label label4;
		private GroupBox groupBox1;
		private NumericUpDown nudMaxLogFileSize;
		private CheckBox chkWarnImportDevices;
		private Label label6;
		private OpenFileDialog openFileDialogViewProgram;
		private OpenFileDialog openFileDialogLog;
		private TextBox txtLogFileViewer;
		private Button btnLogFileViewer;
		private Label label7;
		private CheckBox chkCategoryVersion;
		private CheckBox chkReset;
		private CheckBox chkLogSearch;
		private Label label5;
		private Label label8;
		private NumericUpDown nudUnicastWait;
		private NumericUpDown nudBroadcastWait;
		private Label label10;
		private Label label11;
		private Label label12;
		private Button btnDocumentList;
		private TextBox txtDocumentList;
		private Label label13;
		private OpenFileDialog openFileDialogDocList;
		private CheckBox chkUnreachable;
        private CheckBox chkPersist;
        private Label lblDays;
        private NumericUpDown nudPromptDays;
        private Label lblPrompt;
        private CheckBox chkPromptPIB;
        private Label label16;
        private NumericUpDown nudFtpReadTimeout;
        private Label label17;
        private Label label14;
        private NumericUpDown nudFtpWriteTimeout;
        private Label label15;
        private Button buttonApply;
		private bool m_editMode;
		private Color m_editColor = Color.Red;
		private Color m_normalColor = Color.Black;
		/// <summary>
		/// Set by buttonOK_Click just before the OK button closes the form, and read and reset in
		/// FormOptions_FormClosing.
		/// </summary>
		private bool m_OK = false;

		public FormOptions( ArrayList networkIfaceList, string initialDirectory )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Setup file locations
			openFileDialogDocList.InitialDirectory = initialDirectory;

			// Logging controls start disabled; chkLogUpgrade_CheckStateChanged enables them once
			// LogUpgrade is set true.
			txtLogFileViewer.Enabled = false;
			btnLogFileViewer.Enabled = false;
			chkLogSearch.Enabled = false;
			txtLogFile.Enabled = false;
			btnLogFile.Enabled = false;
			nudMaxLogFileSize.Enabled = false;
			label3.Enabled = false;
			label4.Enabled = false;
			label6.Enabled = false;
			label7.Enabled = false;

			// Remembered so ClearEditMode can undo the edit colour.
			m_normalColor = tabPageCustom.ForeColor;

			this.Resize += new EventHandler(FormOptions_Resize);

			m_unchecking = false;

			m_NetworkIfaceList = networkIfaceList;

			m_finder = new DeviceFinder( false );
			m_finder.InitNetworkInterfaceList();

			m_bModifiedNetwork = false;

			ListViewItem itemToSelect = null;
			bool selected = false;

			// Check which subnets are enabled
			for ( int j = 0; j < m_finder.InterfaceList.Length; j++ )
			{
				NetworkInterface iface = m_finder.InterfaceList[ j ];

				bool bChecked = false;

				ListViewItem item = new ListViewItem();
				item.Tag = iface;
				item.ImageIndex = 0;
				item.Text = iface.Description;
				item.SubItems.Add( iface.Address.ToString() );
				item.SubItems.Add( iface.Subnet.ToString() );

				for ( int k = 0; k < m_NetworkIfaceList.Count; k++ )
				{
					string name = ( string )m_NetworkIfaceList[ k ];

					int index = name.IndexOf( @" (" );
					string description;

					// A name without " (", or starting with it, is compared whole.
					if ( index > 0 )
						description = name.Substring( 0, index );
					else
						description = name;

					if ( iface.Description == description )
						itemToSelect = item;

					if ( iface.Description + " (" + iface.Address.ToString() + ")" == name )
					{
						bChecked = true;
						break;
					}
				}

				// With an empty saved list every interface row is checked.
				if ( bChecked || m_NetworkIfaceList.Count == 0 )
				{
					selected = true;
					item.Checked = true;
				}

				listViewNetwork.Items.Add( item );
			}

			// If no exact match was found, the last interface whose description matched is checked
			// instead.
			if ( !selected && itemToSelect != null )
				itemToSelect.Checked = true;

			// Firmware filter tab
			for ( int i = 0; i < XToolResource.Products.FirmwareTypes.Count; i++ )
			{
				FirmwareType fw = XToolResource.Products.FirmwareTypes[ i ];

				ListViewItem item = new ListViewItem();
				item.Tag = fw;
				item.Text = fw.Name;
				item.SubItems.Add( fw.ID );
				listViewFilter.Items.Add( item );
			}
			// The filter list is still filled, but its tab is detached from the tab control.
			tabPageFilter.Parent = null; // Hide tab

			// Display tab
			tabPageDisplay.Parent = null; // Hide tab

			Products.GetIcon( this, XToolResource.PibInformation );

			buttonApply.Enabled = false;
			// Lays out buttons and list views once for the initial size.
			FormOptions_Resize( null, null );
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		/// <summary>
		/// Designer setup: applies localized layout from the form's resources and wires the change
		/// handlers. The FTP timeout boxes accept 100 to 240000 and the log size box 1 to 1000, so
		/// the matching property setters throw ArgumentOutOfRangeException outside those ranges.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( FormOptions ) );
			this.buttonCancel = new Button();
			this.buttonOK = new Button();
			this.groupBox2 = new GroupBox();
			this.tabControl1 = new TabControl();
			this.tabPageNetwork = new TabPage();
			this.listViewNetwork = new ListView();
			this.columnHeader1 = new ColumnHeader();
			this.columnHeader2 = new ColumnHeader();
			this.columnHeader6 = new ColumnHeader();
			this.label9 = new Label();
			this.tabPageDisplay = new TabPage();
			this.buttonHide = new Button();
			this.buttonShow = new Button();
			this.buttonMoveDown = new Button();
			this.buttonMoveUp = new Button();
			this.checkBox1 = new CheckBox();
			this.label1 = new Label();
			this.tabPageFilter = new TabPage();
			this.label2 = new Label();
			this.tabPageCustom = new TabPage();
			this.label16 = new Label();
			this.nudFtpReadTimeout = new NumericUpDown();
			this.label17 = new Label();
			this.label14 = new Label();
			this.nudFtpWriteTimeout = new NumericUpDown();
			this.label15 = new Label();
			this.lblDays = new Label();
			this.nudPromptDays = new NumericUpDown();
			this.lblPrompt = new Label();
			this.chkPromptPIB = new CheckBox();
			this.chkPersist = new CheckBox();
			this.chkUnreachable = new CheckBox();
			this.btnDocumentList = new Button();
			this.txtDocumentList = new TextBox();
			this.label13 = new Label();
			this.label12 = new Label();
			this.label11 = new Label();
			this.label10 = new Label();
			this.nudBroadcastWait = new NumericUpDown();
			this.nudUnicastWait = new NumericUpDown();
			this.label5 = new Label();
			this.chkReset = new CheckBox();
			this.chkCategoryVersion = new CheckBox();
			this.btnLogFileViewer = new Button();
			this.txtLogFileViewer = new TextBox();
			this.chkWarnImportDevices = new CheckBox();
			this.btnLogFile = new Button();
			this.txtLogFile = new TextBox();
			this.groupBox1 = new GroupBox();
			this.label7 = new Label();
			this.chkLogSearch = new CheckBox();
			this.nudMaxLogFileSize = new NumericUpDown();
			this.label4 = new Label();
			this.label3 = new Label();
			this.label6 = new Label();
			this.chkLogUpgrade = new CheckBox();
			this.label8 = new Label();
			this.listViewDeviceColumns = new ListView();
			this.columnHeader3 = new ColumnHeader();
			this.listViewFilter = new ListView();
			this.columnHeader4 = new ColumnHeader();
			this.columnHeader5 = new ColumnHeader();
			this.saveFileDialogLog = new SaveFileDialog();
			this.openFileDialogViewProgram = new OpenFileDialog();
			this.openFileDialogLog = new OpenFileDialog();
			this.openFileDialogDocList = new OpenFileDialog();
			this.buttonApply = new Button();
			this.tabControl1.SuspendLayout();
			this.tabPageNetwork.SuspendLayout();
			this.tabPageDisplay.SuspendLayout();
			this.tabPageFilter.SuspendLayout();
			this.tabPageCustom.SuspendLayout();
			( ( ISupportInitialize )( this.nudFtpReadTimeout ) ).BeginInit();
			( ( ISupportInitialize )( this.nudFtpWriteTimeout ) ).BeginInit();
			( ( ISupportInitialize )( this.nudPromptDays ) ).BeginInit();
			( ( ISupportInitialize )( this.nudBroadcastWait ) ).BeginInit();
			( ( ISupportInitialize )( this.nudUnicastWait ) ).BeginInit();
			this.groupBox1.SuspendLayout();
			( ( ISupportInitialize )( this.nudMaxLogFileSize ) ).BeginInit();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			this.buttonCancel.AccessibleDescription = null;
			this.buttonCancel.AccessibleName = null;
			resources.ApplyResources( this.buttonCancel, "buttonCancel" );
			this.buttonCancel.BackgroundImage = null;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Font = null;
			this.buttonCancel.Name = "buttonCancel";
			// 
			// buttonOK
			// 
			this.buttonOK.AccessibleDescription = null;
			this.buttonOK.AccessibleName = null;
			resources.ApplyResources( this.buttonOK, "buttonOK" );
			this.buttonOK.BackgroundImage = null;
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Font = null;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Click += new EventHandler( this.buttonOK_Click );
			// 
			// groupBox2
			// 
			this.groupBox2.AccessibleDescription = null;
			this.groupBox2.AccessibleName = null;
			resources.ApplyResources( this.groupBox2, "groupBox2" );
			this.groupBox2.BackColor = Color.Transparent;
			this.groupBox2.BackgroundImage = null;
			this.groupBox2.Font = null;
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// tabControl1
			// 
			this.tabControl1.AccessibleDescription = null;
			this.tabControl1.AccessibleName = null;
			resources.ApplyResources( this.tabControl1, "tabControl1" );
			this.tabControl1.BackgroundImage = null;
			this.tabControl1.Controls.Add( this.tabPageNetwork );
			this.tabControl1.Controls.Add( this.tabPageDisplay );
			this.tabControl1.Controls.Add( this.tabPageFilter );
			this.tabControl1.Controls.Add( this.tabPageCustom );
			this.tabControl1.Font = null;
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			// 
			// tabPageNetwork
			// 
			this.tabPageNetwork.AccessibleDescription = null;
			this.tabPageNetwork.AccessibleName = null;
			resources.ApplyResources( this.tabPageNetwork, "tabPageNetwork" );
			this.tabPageNetwork.BackgroundImage = null;
			this.tabPageNetwork.Controls.Add( this.listViewNetwork );
			this.tabPageNetwork.Controls.Add( this.label9 );
			this.tabPageNetwork.Font = null;
			this.tabPageNetwork.Name = "tabPageNetwork";
			// 
			// listViewNetwork
			// 
			this.listViewNetwork.AccessibleDescription = null;
			this.listViewNetwork.AccessibleName = null;
			resources.ApplyResources( this.listViewNetwork, "listViewNetwork" );
			this.listViewNetwork.BackgroundImage = null;
			this.listViewNetwork.CheckBoxes = true;
			this.listViewNetwork.Columns.AddRange( new ColumnHeader[] {
				this.columnHeader1,
				this.columnHeader2,
				this.columnHeader6 } );
			this.listViewNetwork.Font = null;
			this.listViewNetwork.Name = "listViewNetwork";
			this.listViewNetwork.UseCompatibleStateImageBehavior = false;
			this.listViewNetwork.View = View.Details;
			this.listViewNetwork.ItemCheck += new ItemCheckEventHandler( this.listViewNetwork_ItemCheck );
			// 
			// columnHeader1
			// 
			resources.ApplyResources( this.columnHeader1, "columnHeader1" );
			// 
			// columnHeader2
			// 
			resources.ApplyResources( this.columnHeader2, "columnHeader2" );
			// 
			// columnHeader6
			// 
			resources.ApplyResources( this.columnHeader6, "columnHeader6" );
			// 
			// label9
			// 
			this.label9.AccessibleDescription = null;
			this.label9.AccessibleName = null;
			resources.ApplyResources( this.label9, "label9" );
			this.label9.BackColor = Color.Transparent;
			this.label9.Font = null;
			this.label9.Name = "label9";
			// 
			// tabPageDisplay
			// 
			this.tabPageDisplay.AccessibleDescription = null;
			this.tabPageDisplay.AccessibleName = null;
			resources.ApplyResources( this.tabPageDisplay, "tabPageDisplay" );
			this.tabPageDisplay.BackgroundImage = null;
			this.tabPageDisplay.Controls.Add( this.buttonHide );
			this.tabPageDisplay.Controls.Add( this.buttonShow );
			this.tabPageDisplay.Controls.Add( this.buttonMoveDown );
			this.tabPageDisplay.Controls.Add( this.buttonMoveUp );
			this.tabPageDisplay.Controls.Add( this.checkBox1 );
			this.tabPageDisplay.Controls.Add( this.label1 );
			this.tabPageDisplay.Font = null;
			this.tabPageDisplay.Name = "tabPageDisplay";
			// 
			// buttonHide
			// 
			this.buttonHide.AccessibleDescription = null;
			this.buttonHide.AccessibleName = null;
			resources.ApplyResources( this.buttonHide, "buttonHide" );
			this.buttonHide.BackgroundImage = null;
			this.buttonHide.Font = null;
			this.buttonHide.Name = "buttonHide";
			// 
			// buttonShow
			// 
			this.buttonShow.AccessibleDescription = null;
			this.buttonShow.AccessibleName = null;
			resources.ApplyResources( this.buttonShow, "buttonShow" );
			this.buttonShow.BackgroundImage = null;
			this.buttonShow.Font = null;
			this.buttonShow.Name = "buttonShow";
			// 
			// buttonMoveDown
			// 
			this.buttonMoveDown.AccessibleDescription = null;
			this.buttonMoveDown.AccessibleName = null;
			resources.ApplyResources( this.buttonMoveDown, "buttonMoveDown" );
			this.buttonMoveDown.BackgroundImage = null;
			this.buttonMoveDown.Font = null;
			this.buttonMoveDown.Name = "buttonMoveDown";
			// 
			// buttonMoveUp
			// 
			this.buttonMoveUp.AccessibleDescription = null;
			this.buttonMoveUp.AccessibleName = null;
			resources.ApplyResources( this.buttonMoveUp, "buttonMoveUp" );
			this.buttonMoveUp.BackgroundImage = null;
			this.buttonMoveUp.Font = null;
			this.buttonMoveUp.Name = "buttonMoveUp";
			// 
			// checkBox1
			// 
			this.checkBox1.AccessibleDescription = null;
			this.checkBox1.AccessibleName = null;
			resources.ApplyResources( this.checkBox1, "checkBox1" );
			this.checkBox1.BackgroundImage = null;
			this.checkBox1.Font = null;
			this.checkBox1.Name = "checkBox1";
			// 
			// label1
			// 
			this.label1.AccessibleDescription = null;
			this.label1.AccessibleName = null;
			resources.ApplyResources( this.label1, "label1" );
			this.label1.BackColor = Color.Transparent;
			this.label1.Font = null;
			this.label1.Name = "label1";
			// 
			// tabPageFilter
			// 
			this.tabPageFilter.AccessibleDescription = null;
			this.tabPageFilter.AccessibleName = null;
			resources.ApplyResources( this.tabPageFilter, "tabPageFilter" );
			this.tabPageFilter.BackgroundImage = null;
			this.tabPageFilter.Controls.Add( this.label2 );
			this.tabPageFilter.Font = null;
			this.tabPageFilter.Name = "tabPageFilter";
			// 
			// label2
			// 
			this.label2.AccessibleDescription = null;
			this.label2.AccessibleName = null;
			resources.ApplyResources( this.label2, "label2" );
			this.label2.BackColor = Color.Transparent;
			this.label2.Font = null;
			this.label2.Name = "label2";
			// 
			// tabPageCustom
			// 
			this.tabPageCustom.AccessibleDescription = null;
			this.tabPageCustom.AccessibleName = null;
			resources.ApplyResources( this.tabPageCustom, "tabPageCustom" );
			this.tabPageCustom.BackgroundImage = null;
			this.tabPageCustom.Controls.Add( this.label16 );
			this.tabPageCustom.Controls.Add( this.nudFtpReadTimeout );
			this.tabPageCustom.Controls.Add( this.label17 );
			this.tabPageCustom.Controls.Add( this.label14 );
			this.tabPageCustom.Controls.Add( this.nudFtpWriteTimeout );
			this.tabPageCustom.Controls.Add( this.label15 );
			this.tabPageCustom.Controls.Add( this.lblDays );
			this.tabPageCustom.Controls.Add( this.nudPromptDays );
			this.tabPageCustom.Controls.Add( this.lblPrompt );
			this.tabPageCustom.Controls.Add( this.chkPromptPIB );
			this.tabPageCustom.Controls.Add( this.chkPersist );
			this.tabPageCustom.Controls.Add( this.chkUnreachable );
			this.tabPageCustom.Controls.Add( this.btnDocumentList );
			this.tabPageCustom.Controls.Add( this.txtDocumentList );
			this.tabPageCustom.Controls.Add( this.label13 );
			this.tabPageCustom.Controls.Add( this.label12 );
			this.tabPageCustom.Controls.Add( this.label11 );
			this.tabPageCustom.Controls.Add( this.label10 );
			this.tabPageCustom.Controls.Add( this.nudBroadcastWait );
			this.tabPageCustom.Controls.Add( this.nudUnicastWait );
			this.tabPageCustom.Controls.Add( this.label5 );
			this.tabPageCustom.Controls.Add( this.chkReset );
			this.tabPageCustom.Controls.Add( this.chkCategoryVersion );
			this.tabPageCustom.Controls.Add( this.btnLogFileViewer );
			this.tabPageCustom.Controls.Add( this.txtLogFileViewer );
			this.tabPageCustom.Controls.Add( this.chkWarnImportDevices );
			this.tabPageCustom.Controls.Add( this.btnLogFile );
			this.tabPageCustom.Controls.Add( this.txtLogFile );
			this.tabPageCustom.Controls.Add( this.groupBox1 );
			this.tabPageCustom.Controls.Add( this.label8 );
			this.tabPageCustom.Font = null;
			this.tabPageCustom.Name = "tabPageCustom";
			// 
			// label16
			// 
			this.label16.AccessibleDescription = null;
			this.label16.AccessibleName = null;
			resources.ApplyResources( this.label16, "label16" );
			this.label16.Font = null;
			this.label16.Name = "label16";
			// 
			// nudFtpReadTimeout
			// 
			this.nudFtpReadTimeout.AccessibleDescription = null;
			this.nudFtpReadTimeout.AccessibleName = null;
			resources.ApplyResources( this.nudFtpReadTimeout, "nudFtpReadTimeout" );
			this.nudFtpReadTimeout.Font = null;
			this.nudFtpReadTimeout.Maximum = new decimal( new int[] { 240000, 0, 0, 0 } );
			this.nudFtpReadTimeout.Minimum = new decimal( new int[] { 100, 0, 0, 0 } );
			this.nudFtpReadTimeout.Name = "nudFtpReadTimeout";
			this.nudFtpReadTimeout.Value = new decimal( new int[] { 20000, 0, 0, 0 } );
			this.nudFtpReadTimeout.ValueChanged += new EventHandler( this.nud_ValueChanged );
			// 
			// label17
			// 
			this.label17.AccessibleDescription = null;
			this.label17.AccessibleName = null;
			resources.ApplyResources( this.label17, "label17" );
			this.label17.Font = null;
			this.label17.Name = "label17";
			// 
			// label14
			// 
			this.label14.AccessibleDescription = null;
			this.label14.AccessibleName = null;
			resources.ApplyResources( this.label14, "label14" );
			this.label14.Font = null;
			this.label14.Name = "label14";
			// 
			// nudFtpWriteTimeout
			// 
			this.nudFtpWriteTimeout.AccessibleDescription = null;
			this.nudFtpWriteTimeout.AccessibleName = null;
			resources.ApplyResources( this.nudFtpWriteTimeout, "nudFtpWriteTimeout" );
			this.nudFtpWriteTimeout.Font = null;
			this.nudFtpWriteTimeout.Maximum = new decimal( new int[] { 240000, 0, 0, 0 } );
			this.nudFtpWriteTimeout.Minimum = new decimal( new int[] { 100, 0, 0, 0 } );
			this.nudFtpWriteTimeout.Name = "nudFtpWriteTimeout";
			this.nudFtpWriteTimeout.Value = new decimal( new int[] { 20000, 0, 0, 0 } );
			this.nudFtpWriteTimeout.ValueChanged += new EventHandler( this.nud_ValueChanged );
			// 
			// label15
			// 
			this.label15.AccessibleDescription = null;
			this.label15.AccessibleName = null;
			resources.ApplyResources( this.label15, "label15" );
			this.label15.Font = null;
			this.label15.Name = "label15";
			// 
			// lblDays
			// 
			this.lblDays.AccessibleDescription = null;
			this.lblDays.AccessibleName = null;
			resources.ApplyResources( this.lblDays, "lblDays" );
			this.lblDays.Font = null;
			this.lblDays.Name = "lblDays";
			// 
			// nudPromptDays
			// 
			this.nudPromptDays.AccessibleDescription = null;
			this.nudPromptDays.AccessibleName = null;
			resources.ApplyResources( this.nudPromptDays, "nudPromptDays" );
			this.nudPromptDays.Font = null;
			this.nudPromptDays.Name = "nudPromptDays";
			this.nudPromptDays.ValueChanged += new EventHandler( this.nud_ValueChanged );
			// 
			// lblPrompt
			// 
			this.lblPrompt.AccessibleDescription = null;
			this.lblPrompt.AccessibleName = null;
			resources.ApplyResources( this.lblPrompt, "lblPrompt" );
			this.lblPrompt.Font = null;
			this.lblPrompt.Name = "lblPrompt";
			// 
			// chkPromptPIB
			// 
			this.chkPromptPIB.AccessibleDescription = null;
			this.chkPromptPIB.AccessibleName = null;
			resources.ApplyResources( this.chkPromptPIB, "chkPromptPIB" );
			this.chkPromptPIB.BackgroundImage = null;
			this.chkPromptPIB.Font = null;
			this.chkPromptPIB.Name = "chkPromptPIB";
			this.chkPromptPIB.CheckedChanged += new EventHandler( this.chkPromptPIB_CheckedChanged );
			// 
			// chkPersist
			// 
			this.chkPersist.AccessibleDescription = null;
			this.chkPersist.AccessibleName = null;
			resources.ApplyResources( this.chkPersist, "chkPersist" );
			this.chkPersist.BackgroundImage = null;
			this.chkPersist.Font = null;
			this.chkPersist.Name = "chkPersist";
			this.chkPersist.CheckedChanged += new EventHandler( this.checkBox_CheckedChanged );
			// 
			// chkUnreachable
			// 
			this.chkUnreachable.AccessibleDescription = null;
			this.chkUnreachable.AccessibleName = null;
			resources.ApplyResources( this.chkUnreachable, "chkUnreachable" );
			this.chkUnreachable.BackgroundImage = null;
			this.chkUnreachable.Font = null;
			this.chkUnreachable.Name = "chkUnreachable";
			this.chkUnreachable.CheckedChanged += new EventHandler( this.checkBox_CheckedChanged );
			// 
			// btnDocumentList
			// 
			this.btnDocumentList.AccessibleDescription = null;
			this.btnDocumentList.AccessibleName = null;
			resources.ApplyResources( this.btnDocumentList, "btnDocumentList" );
			this.btnDocumentList.BackgroundImage = null;
			this.btnDocumentList.Font = null;
			this.btnDocumentList.Name = "btnDocumentList";
			this.btnDocumentList.Click += new EventHandler( this.btnDocumentList_Click );
			// 
			// txtDocumentList
			// 
			this.txtDocumentList.AccessibleDescription = null;
			this.txtDocumentList.AccessibleName = null;
			resources.ApplyResources( this.txtDocumentList, "txtDocumentList" );
			this.txtDocumentList.BackgroundImage = null;
			this.txtDocumentList.Font = null;
			this.txtDocumentList.Name = "txtDocumentList";
			this.txtDocumentList.TextChanged += new EventHandler( this.txt_TextChanged );
			// 
			// label13
			// 
			this.label13.AccessibleDescription = null;
			this.label13.AccessibleName = null;
			resources.ApplyResources( this.label13, "label13" );
			this.label13.Font = null;
			this.label13.Name = "label13";
			// 
			// label12
			// 
			this.label12.AccessibleDescription = null;
			this.label12.AccessibleName = null;
			resources.ApplyResources( this.label12, "label12" );
			this.label12.Font = null;
			this.label12.Name = "label12";
			// 
			// label11
			// 
			this.label11.AccessibleDescription = null;
			this.label11.AccessibleName = null;
			resources.ApplyResources( this.label11, "label11" );
			this.label11.Font = null;
			this.label11.Name = "label11";
			// 
			// label10
			// 
			this.label10.AccessibleDescription = null;
			this.label10.AccessibleName = null;
			resources.ApplyResources( this.label10, "label10" );
			this.label10.Font = null;
			this.label10.Name = "label10";
			// 
			// nudBroadcastWait
			// 
			this.nudBroadcastWait.AccessibleDescription = null;
			this.nudBroadcastWait.AccessibleName = null;
			resources.ApplyResources( this.nudBroadcastWait, "nudBroadcastWait" );
			this.nudBroadcastWait.Font = null;
			this.nudBroadcastWait.Name = "nudBroadcastWait";
			this.nudBroadcastWait.ValueChanged += new EventHandler( this.nud_ValueChanged );
			// 
			// nudUnicastWait
			// 
			this.nudUnicastWait.AccessibleDescription = null;
			this.nudUnicastWait.AccessibleName = null;
			resources.ApplyResources( this.nudUnicastWait, "nudUnicastWait" );
			this.nudUnicastWait.Font = null;
			this.nudUnicastWait.Name = "nudUnicastWait";
			this.nudUnicastWait.ValueChanged += new EventHandler( this.nud_ValueChanged );
			// 
			// label5
			// 
			this.label5.AccessibleDescription = null;
			this.label5.AccessibleName = null;
			resources.ApplyResources( this.label5, "label5" );
			this.label5.Font = null;
			this.label5.Name = "label5";
			// 
			// chkReset
			// 
			this.chkReset.AccessibleDescription = null;
			this.chkReset.AccessibleName = null;
			resources.ApplyResources( this.chkReset, "chkReset" );
			this.chkReset.BackgroundImage = null;
			this.chkReset.Font = null;
			this.chkReset.Name = "chkReset";
			this.chkReset.CheckedChanged += new EventHandler( this.checkBox_CheckedChanged );
			// 
			// chkCategoryVersion
			// 
			this.chkCategoryVersion.AccessibleDescription = null;
			this.chkCategoryVersion.AccessibleName = null;
			resources.ApplyResources( this.chkCategoryVersion, "chkCategoryVersion" );
			this.chkCategoryVersion.BackgroundImage = null;
			this.chkCategoryVersion.Font = null;
			this.chkCategoryVersion.Name = "chkCategoryVersion";
			this.chkCategoryVersion.CheckedChanged += new EventHandler( this.checkBox_CheckedChanged );
			// 
			// btnLogFileViewer
			// 
			this.btnLogFileViewer.AccessibleDescription = null;
			this.btnLogFileViewer.AccessibleName = null;
			resources.ApplyResources( this.btnLogFileViewer, "btnLogFileViewer" );
			this.btnLogFileViewer.BackgroundImage = null;
			this.btnLogFileViewer.Font = null;
			this.btnLogFileViewer.Name = "btnLogFileViewer";
			this.btnLogFileViewer.Click += new EventHandler( this.btnLogFileViewer_Click );
			// 
			// txtLogFileViewer
			// 
			this.txtLogFileViewer.AccessibleDescription = null;
			this.txtLogFileViewer.AccessibleName = null;
			resources.ApplyResources( this.txtLogFileViewer, "txtLogFileViewer" );
			this.txtLogFileViewer.BackgroundImage = null;
			this.txtLogFileViewer.Font = null;
			this.txtLogFileViewer.Name = "txtLogFileViewer";
			this.txtLogFileViewer.TextChanged += new EventHandler( this.txt_TextChanged );
			// 
			// chkWarnImportDevices
			// 
			this.chkWarnImportDevices.AccessibleDescription = null;
			this.chkWarnImportDevices.AccessibleName = null;
			resources.ApplyResources( this.chkWarnImportDevices, "chkWarnImportDevices" );
			this.chkWarnImportDevices.BackgroundImage = null;
			this.chkWarnImportDevices.Font = null;
			this.chkWarnImportDevices.Name = "chkWarnImportDevices";
			this.chkWarnImportDevices.CheckedChanged += new EventHandler( this.checkBox_CheckedChanged );
			// 
			// btnLogFile
			// 
			this.btnLogFile.AccessibleDescription = null;
			this.btnLogFile.AccessibleName = null;
			resources.ApplyResources( this.btnLogFile, "btnLogFile" );
			this.btnLogFile.BackgroundImage = null;
			this.btnLogFile.Font = null;
			this.btnLogFile.Name = "btnLogFile";
			this.btnLogFile.Click += new EventHandler( this.btnLogFile_Click );
			// 
			// txtLogFile
			// 
			this.txtLogFile.AccessibleDescription = null;
			this.txtLogFile.AccessibleName = null;
			resources.ApplyResources( this.txtLogFile, "txtLogFile" );
			this.txtLogFile.BackgroundImage = null;
			this.txtLogFile.Font = null;
			this.txtLogFile.Name = "txtLogFile";
			this.txtLogFile.TextChanged += new EventHandler( this.txt_TextChanged );
			// 
			// groupBox1
			// 
			this.groupBox1.AccessibleDescription = null;
			this.groupBox1.AccessibleName = null;
			resources.ApplyResources( this.groupBox1, "groupBox1" );
			this.groupBox1.BackgroundImage = null;
			this.groupBox1.Controls.Add( this.label7 );
			this.groupBox1.Controls.Add( this.chkLogSearch );
			this.groupBox1.Controls.Add( this.nudMaxLogFileSize );
			this.groupBox1.Controls.Add( this.label4 );
			this.groupBox1.Controls.Add( this.label3 );
			this.groupBox1.Controls.Add( this.label6 );
			this.groupBox1.Controls.Add( this.chkLogUpgrade );
			this.groupBox1.Font = null;
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// label7
			// 
			this.label7.AccessibleDescription = null;
			this.label7.AccessibleName = null;
			resources.ApplyResources( this.label7, "label7" );
			this.label7.Font = null;
			this.label7.Name = "label7";
			// 
			// chkLogSearch
			// 
			this.chkLogSearch.AccessibleDescription = null;
			this.chkLogSearch.AccessibleName = null;
			resources.ApplyResources( this.chkLogSearch, "chkLogSearch" );
			this.chkLogSearch.BackgroundImage = null;
			this.chkLogSearch.Font = null;
			this.chkLogSearch.Name = "chkLogSearch";
			this.chkLogSearch.CheckedChanged += new EventHandler( this.checkBox_CheckedChanged );
			// 
			// nudMaxLogFileSize
			// 
			this.nudMaxLogFileSize.AccessibleDescription = null;
			this.nudMaxLogFileSize.AccessibleName = null;
			resources.ApplyResources( this.nudMaxLogFileSize, "nudMaxLogFileSize" );
			this.nudMaxLogFileSize.Font = null;
			this.nudMaxLogFileSize.Maximum = new decimal( new int[] { 1000, 0, 0, 0 } );
			this.nudMaxLogFileSize.Minimum = new decimal( new int[] { 1, 0, 0, 0 } );
			this.nudMaxLogFileSize.Name = "nudMaxLogFileSize";
			this.nudMaxLogFileSize.Value = new decimal( new int[] { 1, 0, 0, 0 } );
			this.nudMaxLogFileSize.ValueChanged += new EventHandler( this.nud_ValueChanged );
			// 
			// label4
			// 
			this.label4.AccessibleDescription = null;
			this.label4.AccessibleName = null;
			resources.ApplyResources( this.label4, "label4" );
			this.label4.Font = null;
			this.label4.Name = "label4";
			// 
			// label3
			// 
			this.label3.AccessibleDescription = null;
			this.label3.AccessibleName = null;
			resources.ApplyResources( this.label3, "label3" );
			this.label3.Font = null;
			this.label3.Name = "label3";
			// 
			// label6
			// 
			this.label6.AccessibleDescription = null;
			this.label6.AccessibleName = null;
			resources.ApplyResources( this.label6, "label6" );
			this.label6.Font = null;
			this.label6.Name = "label6";
			// 
			// chkLogUpgrade
			// 
			this.chkLogUpgrade.AccessibleDescription = null;
			this.chkLogUpgrade.AccessibleName = null;
			resources.ApplyResources( this.chkLogUpgrade, "chkLogUpgrade" );
			this.chkLogUpgrade.BackgroundImage = null;
			this.chkLogUpgrade.Font = null;
			this.chkLogUpgrade.Name = "chkLogUpgrade";
			this.chkLogUpgrade.CheckStateChanged += new EventHandler( this.chkLogUpgrade_CheckStateChanged );
			this.chkLogUpgrade.CheckedChanged += new EventHandler( this.checkBox_CheckedChanged );
			// 
			// label8
			// 
			this.label8.AccessibleDescription = null;
			this.label8.AccessibleName = null;
			resources.ApplyResources( this.label8, "label8" );
			this.label8.Font = null;
			this.label8.Name = "label8";
			// 
			// listViewDeviceColumns
			// 
			this.listViewDeviceColumns.AccessibleDescription = null;
			this.listViewDeviceColumns.AccessibleName = null;
			resources.ApplyResources( this.listViewDeviceColumns, "listViewDeviceColumns" );
			this.listViewDeviceColumns.BackgroundImage = null;
			this.listViewDeviceColumns.CheckBoxes = true;
			this.listViewDeviceColumns.Columns.AddRange( new ColumnHeader[] {
				this.columnHeader3 } );
			this.listViewDeviceColumns.Font = null;
			this.listViewDeviceColumns.HeaderStyle = ColumnHeaderStyle.None;
			this.listViewDeviceColumns.Items.AddRange( new ListViewItem[] {
				( ( ListViewItem )( resources.GetObject( "listViewDeviceColumns.Items" ) ) ),
				( ( ListViewItem )( resources.GetObject( "listViewDeviceColumns.Items1" ) ) ),
				( ( ListViewItem )( resources.GetObject( "listViewDeviceColumns.Items2" ) ) ),
				( ( ListViewItem )( resources.GetObject( "listViewDeviceColumns.Items3" ) ) ),
				( ( ListViewItem )( resources.GetObject( "listViewDeviceColumns.Items4" ) ) ),
				( ( ListViewItem )( resources.GetObject( "listViewDeviceColumns.Items5" ) ) ),
				( ( ListViewItem )( resources.GetObject( "listViewDeviceColumns.Items6" ) ) ) } );
			this.listViewDeviceColumns.MultiSelect = false;
			this.listViewDeviceColumns.Name = "listViewDeviceColumns";
			this.listViewDeviceColumns.UseCompatibleStateImageBehavior = false;
			this.listViewDeviceColumns.View = View.Details;
			this.listViewDeviceColumns.SelectedIndexChanged += new EventHandler( this.listViewDeviceColumns_SelectedIndexChanged );
			// 
			// columnHeader3
			// 
			resources.ApplyResources( this.columnHeader3, "columnHeader3" );
			// 
			// listViewFilter
			// 
			this.listViewFilter.AccessibleDescription = null;
			this.listViewFilter.AccessibleName = null;
			resources.ApplyResources( this.listViewFilter, "listViewFilter" );
			this.listViewFilter.BackgroundImage = null;
			this.listViewFilter.CheckBoxes = true;
			this.listViewFilter.Columns.AddRange( new ColumnHeader[] {
				this.columnHeader4,
				this.columnHeader5 } );
			this.listViewFilter.Font = null;
			this.listViewFilter.Name = "listViewFilter";
			this.listViewFilter.UseCompatibleStateImageBehavior = false;
			this.listViewFilter.View = View.Details;
			// 
			// columnHeader4
			// 
			resources.ApplyResources( this.columnHeader4, "columnHeader4" );
			// 
			// columnHeader5
			// 
			resources.ApplyResources( this.columnHeader5, "columnHeader5" );
			// 
			// saveFileDialogLog
			// 
			this.saveFileDialogLog.DefaultExt = "log";
			this.saveFileDialogLog.FileName = "Upgrade";
			resources.ApplyResources( this.saveFileDialogLog, "saveFileDialogLog" );
			// 
			// openFileDialogViewProgram
			// 
			this.openFileDialogViewProgram.DefaultExt = "exe";
			this.openFileDialogViewProgram.FileName = "NotePad.exe";
			resources.ApplyResources( this.openFileDialogViewProgram, "openFileDialogViewProgram" );
			// 
			// openFileDialogLog
			// 
			this.openFileDialogLog.CheckFileExists = false;
			this.openFileDialogLog.DefaultExt = "log";
			this.openFileDialogLog.FileName = "Upgrade";
			resources.ApplyResources( this.openFileDialogLog, "openFileDialogLog" );
			// 
			// openFileDialogDocList
			// 
			this.openFileDialogDocList.CheckFileExists = false;
			this.openFileDialogDocList.DefaultExt = "list";
			this.openFileDialogDocList.FileName = "Document";
			resources.ApplyResources( this.openFileDialogDocList, "openFileDialogDocList" );
			// 
			// buttonApply
			// 
			this.buttonApply.AccessibleDescription = null;
			this.buttonApply.AccessibleName = null;
			resources.ApplyResources( this.buttonApply, "buttonApply" );
			this.buttonApply.BackgroundImage = null;
			this.buttonApply.Font = null;
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.Click += new EventHandler( this.buttonApply_Click );
			// 
			// FormOptions
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources( this, "$this" );
			this.BackgroundImage = null;
			this.Controls.Add( this.buttonApply );
			this.Controls.Add( this.tabControl1 );
			this.Controls.Add( this.buttonCancel );
			this.Controls.Add( this.buttonOK );
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormOptions";
			this.ShowInTaskbar = false;
			this.Shown += new EventHandler( this.FormOptions_Shown );
			this.FormClosing += new FormClosingEventHandler( this.FormOptions_FormClosing );
			this.tabControl1.ResumeLayout( false );
			this.tabPageNetwork.ResumeLayout( false );
			this.tabPageDisplay.ResumeLayout( false );
			this.tabPageFilter.ResumeLayout( false );
			this.tabPageCustom.ResumeLayout( false );
			this.tabPageCustom.PerformLayout();
			( ( ISupportInitialize )( this.nudFtpReadTimeout ) ).EndInit();
			( ( ISupportInitialize )( this.nudFtpWriteTimeout ) ).EndInit();
			( ( ISupportInitialize )( this.nudPromptDays ) ).EndInit();
			( ( ISupportInitialize )( this.nudBroadcastWait ) ).EndInit();
			( ( ISupportInitialize )( this.nudUnicastWait ) ).EndInit();
			this.groupBox1.ResumeLayout( false );
			( ( ISupportInitialize )( this.nudMaxLogFileSize ) ).EndInit();
			this.ResumeLayout( false );
		}

		/// <summary>
		/// Makes the network list behave like radio buttons. Checking row B while A is checked
		/// unchecks A reentrantly; m_unchecking lets that through. CheckedItems still shows the
		/// pre-change state here, so a count of 1 on an uncheck means the user is clearing the only
		/// checked row, and the change is vetoed.
		/// </summary>
		private void listViewNetwork_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			SetEditMode();

			if ( e.NewValue == CheckState.Checked )
			{
				m_unchecking = true;
				for ( int i = 0; i < listViewNetwork.Items.Count; i++ )
					if ( i != e.Index )
						listViewNetwork.Items[ i ].Checked = false;

				m_unchecking = false;

				m_bModifiedNetwork = true;
			}
			else
			{
				// Make sure at least one interface is checked
				if ( !m_unchecking && e.NewValue == CheckState.Unchecked && listViewNetwork.CheckedItems.Count == 1 )
					e.NewValue = CheckState.Checked;
			}
		}


		/// <summary>
		/// MultiSelect is off, so the count is 0 or 1. With the first row selected MoveUp is
		/// disabled, and with the last row selected MoveDown is disabled.
		/// </summary>
		private void listViewDeviceColumns_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			bool isSelected = listViewDeviceColumns.SelectedItems.Count == 1;

			ListViewItem item = isSelected ? listViewDeviceColumns.SelectedItems[0] : null;

			buttonMoveDown.Enabled = ( isSelected && item.Index != listViewDeviceColumns.Items.Count - 1 );
			buttonMoveUp.Enabled = ( isSelected && item.Index != 0 );
			buttonShow.Enabled = ( isSelected && !item.Checked );
			buttonHide.Enabled = ( isSelected && item.Checked );
		}

		/// <summary>
		/// Clearing edit mode first means a later close will not prompt unless new edits follow.
		/// </summary>
		private void buttonApply_Click(object sender, System.EventArgs e)
		{
			ClearEditMode();
			CommitChanges();
		}

		/// <summary>
		/// Rebuilds the list in row order using the same "Description (Address)" format the
		/// constructor matches exactly, so reopening the dialog re-checks the same row. Other
		/// settings are not stored here; callers read them through the properties.
		/// </summary>
		public void CommitChanges()
		{
			if ( m_bModifiedNetwork )
			{
				m_NetworkIfaceList.Clear();

				for ( int i = 0; i < this.listViewNetwork.Items.Count; i++ )
				{
					ListViewItem item = listViewNetwork.Items[ i ];

					if ( item.Checked )
					{
						NetworkInterface ni = ( NetworkInterface )item.Tag;

						m_NetworkIfaceList.Add( ni.Description + " (" + ni.Address.ToString() + ")" );
					}
				}
			}

		}

		/// <summary>
		/// Buttons sit side by side starting left of centre with 20 px gaps. For width 400 and 75
		/// px buttons, OK is at x=50, Cancel at 145 and Apply at 240. All three list views take
		/// their size from the network tab page.
		/// </summary>
		private void FormOptions_Resize(object sender, System.EventArgs e)
		{
			int x, y;

			x = Size.Width / 2 - 2 * buttonOK.Size.Width;
			y = Size.Height - buttonOK.Size.Height - 42;
			buttonOK.Location = new Point( x, y );
			x += buttonOK.Size.Width + 20;
			buttonCancel.Location = new Point( x, y );
			x += buttonCancel.Size.Width + 20;
			buttonApply.Location = new Point( x, y );
			tabControl1.Size = new Size( Size.Width - 25, Size.Height - 80 );

			tabPageFilter.Size = new Size( tabControl1.Size.Width - 20, tabControl1.Size.Height - 20 );
			tabPageDisplay.Size = new Size( tabControl1.Size.Width - 20, tabControl1.Size.Height - 20 );
			tabPageNetwork.Size = new Size( tabControl1.Size.Width - 20, tabControl1.Size.Height - 20 );

			listViewNetwork.Size = new Size( tabPageNetwork.Size.Width - 20, tabPageNetwork.Size.Height - 50 );
			listViewFilter.Size = new Size( tabPageNetwork.Size.Width - 20, tabPageNetwork.Size.Height - 50 );
			listViewDeviceColumns.Size = new Size( tabPageNetwork.Size.Width - 20, tabPageNetwork.Size.Height - 50 );
			// The description column takes whatever width the address and subnet columns leave.
			columnHeader1.Width = listViewNetwork.Width - columnHeader2.Width - columnHeader6.Width - 20;
		}

		/// <summary>
		/// Cancelling the dialog leaves the path unchanged; accepting sets Text, whose TextChanged
		/// handler enters edit mode.
		/// </summary>
		private void btnLogFile_Click(object sender, System.EventArgs e)
		{
			if ( txtLogFile.Text.Length != 0 )
				openFileDialogLog.FileName = txtLogFile.Text;

			DialogResult result = openFileDialogLog.ShowDialog( this );
			if ( result != DialogResult.OK )
				return;

			txtLogFile.Text = openFileDialogLog.FileName;
		}

		/// <summary>
		/// Runs also when LogUpgrade is set, keeping the whole logging group's enabled state in
		/// step with the checkbox.
		/// </summary>
		private void chkLogUpgrade_CheckStateChanged(object sender, System.EventArgs e)
		{
			if ( chkLogUpgrade.Checked )
			{
				chkLogSearch.Enabled = true;
				txtLogFile.Enabled = true;
				btnLogFile.Enabled = true;
				nudMaxLogFileSize.Enabled = true;
				txtLogFileViewer.Enabled = true;
				btnLogFileViewer.Enabled = true;
				label3.Enabled = true;
				label4.Enabled = true;
				label6.Enabled = true;
				label7.Enabled = true;
			}
			else
			{
				chkLogSearch.Enabled = false;
				txtLogFile.Enabled = false;
				btnLogFile.Enabled = false;
				nudMaxLogFileSize.Enabled = false;
				txtLogFileViewer.Enabled = false;
				btnLogFileViewer.Enabled = false;
				label3.Enabled = false;
				label4.Enabled = false;
				label6.Enabled = false;
				label7.Enabled = false;
			}
		}

		/// <summary>
		/// Red text on the custom tab and an enabled Apply button mark unapplied edits; FormClosing
		/// checks the flag.
		/// </summary>
		private void SetEditMode()
		{
			m_editMode = true;
			tabPageCustom.ForeColor = m_editColor;
			buttonApply.Enabled = true;
		}

		private void ClearEditMode()
		{
			m_editMode = false;
			tabPageCustom.ForeColor = m_normalColor;
			buttonApply.Enabled = false;
		}

		/// <summary>
		/// These properties read and write the controls directly. Setters that change a value raise
		/// the change handlers, which enter edit mode until FormOptions_Shown clears it.
		/// </summary>
		public string LogFile
		{
			get { return txtLogFile.Text; }
			set { txtLogFile.Text = value; }
		}

		public bool LogUpgrade
		{
			get { return chkLogUpgrade.Checked; }
			set { chkLogUpgrade.Checked = value; }
		}

		public bool LogSearch
		{
			get { return chkLogSearch.Checked; }
			set { chkLogSearch.Checked = value; }
		}

		public string DocumentList
		{
			get { return txtDocumentList.Text; }
			set { txtDocumentList.Text = value; }
		}

		/// <summary>
		/// The decimal value is cast to int; the setter is limited to 1..1000.
		/// </summary>
		public int MaxLogFileSize
		{
			get { return ( int )nudMaxLogFileSize.Value; }
			set { nudMaxLogFileSize.Value = value; }
		}

		public bool WarnImportDevices
		{
			get { return chkWarnImportDevices.Checked; }
			set { chkWarnImportDevices.Checked = value; }
		}

		public string LogFileViewer
		{
			get { return txtLogFileViewer.Text; }
			set { txtLogFileViewer.Text = value; }
		}

		public bool UseCategoryVersion
		{
			get { return chkCategoryVersion.Checked; }
			set { chkCategoryVersion.Checked = value; }
		}

		public bool AllowReset
		{
			get { return chkReset.Checked; }
			set { chkReset.Checked = value; }	
		}

		public bool MarkAsUnreachable
		{
			get { return chkUnreachable.Checked; }
			set { chkUnreachable.Checked = value; }
		}

        public bool Persist
        {
            get { return chkPersist.Checked; }
            set { chkPersist.Checked = value; }
        }

        /// <summary>
        /// In milliseconds or not, the box limits this to 100..240000.
        /// </summary>
        public int FtpReadTimeout
        {
            get { return (int)nudFtpReadTimeout.Value; }
            set { nudFtpReadTimeout.Value = value; }
        }

        public int FtpWriteTimeout
        {
            get { return (int)nudFtpWriteTimeout.Value; }
            set { nudFtpWriteTimeout.Value = value; }
        }

		public int UnicastWaitTime
		{
			get { return ( int )nudUnicastWait.Value; }
			set { nudUnicastWait.Value = value; }
		}
		
		public int BroadcastWaitTime
		{
			get { return ( int )nudBroadcastWait.Value; }
			set { nudBroadcastWait.Value = value; }
		}

        public bool PromptPIB
        {
            get { return chkPromptPIB.Checked; }
            set { chkPromptPIB.Checked = value; }
        }

        public int PromptDays
        {
            get { return (int)nudPromptDays.Value; }
            set { nudPromptDays.Value = value; }
        }

		private void btnLogFileViewer_Click(object sender, System.EventArgs e)
		{
			if ( txtLogFileViewer.Text.Length != 0 )
				openFileDialogViewProgram.FileName = txtLogFileViewer.Text;

			DialogResult result = openFileDialogViewProgram.ShowDialog( this );
			if ( result != DialogResult.OK )
				return;

			txtLogFileViewer.Text = openFileDialogViewProgram.FileName;
		}

		/// <summary>
		/// Starts in the directory passed to the constructor unless a path is already entered.
		/// </summary>
		private void btnDocumentList_Click(object sender, System.EventArgs e)
		{
			if ( txtDocumentList.Text.Length != 0 )
				openFileDialogDocList.FileName = txtDocumentList.Text;

			DialogResult result = openFileDialogDocList.ShowDialog( this );
			if ( result != DialogResult.OK )
				return;

			txtDocumentList.Text = openFileDialogDocList.FileName;
		}

		/// <summary>
		/// Also enables or disables the day count with the checkbox; until the first change, those
		/// controls keep the enabled state from the designer resources.
		/// </summary>
		private void chkPromptPIB_CheckedChanged(object sender, System.EventArgs e)
		{
			SetEditMode();

			if ( chkPromptPIB.Checked )
			{
				lblPrompt.Enabled = true;
				lblDays.Enabled = true;
				nudPromptDays.Enabled = true;
			}
			else
			{
				lblPrompt.Enabled = false;
				lblDays.Enabled = false;
				nudPromptDays.Enabled = false;
			}
		}

		/// <summary>
		/// With unapplied edits, the prompt text names saving or cancelling depending on whether OK
		/// started the close. Answering No keeps the dialog open. m_OK is reset so a later close by
		/// another route is not treated as OK.
		/// </summary>
		private void FormOptions_FormClosing(object sender, FormClosingEventArgs e)
		{
			if ( m_editMode )
			{
				DialogResult result = MessageBox.Show( this, String.Format( LtxResource.GetString( "Message", "ParametersModified" ), m_OK ? LtxResource.GetString( "Message", "SaveChanges" ) : LtxResource.GetString( "Message", "Cancel" ) ), LtxResource.GetString( "Caption", "Warning" ), MessageBoxButtons.YesNo );
				if ( result == DialogResult.No )
					e.Cancel = true; // Stay in dialog
			}
			m_OK = false;
		}

		private void checkBox_CheckedChanged(object sender, EventArgs e)
		{
			SetEditMode();
		}

		private void nud_ValueChanged(object sender, EventArgs e)
		{
			SetEditMode();
		}

		private void txt_TextChanged(object sender, EventArgs e)
		{
			SetEditMode();
		}

		/// <summary>
		/// Clears the edit state raised by property setters and constructor work before the user
		/// sees the form.
		/// </summary>
		private void FormOptions_Shown(object sender, EventArgs e)
		{
			ClearEditMode();
		}

		/// <summary>
		/// The button's DialogResult closes the form after this runs, so FormOptions_FormClosing
		/// sees the flag.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			m_OK = true;
		}
	}
}
