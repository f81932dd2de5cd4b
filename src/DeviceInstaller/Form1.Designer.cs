namespace DeviceInstaller
{
	public partial class Form1
	{
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.imageListIcons = new System.Windows.Forms.ImageList(this.components);
			this.statusImageListIcons = new System.Windows.Forms.ImageList(this.components);
			this.imageListListLarge = new System.Windows.Forms.ImageList(this.components);
			this.toolTipDown = new System.Windows.Forms.ToolTip(this.components);
			this.openFileDialogImport = new System.Windows.Forms.OpenFileDialog();
			this.openFileDialogOpen = new System.Windows.Forms.OpenFileDialog();
			this.openFileDialogViewSetupRec = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialogExport = new System.Windows.Forms.SaveFileDialog();
			this.saveFileDialogSaveAs = new System.Windows.Forms.SaveFileDialog();
			this.printDocDeviceList = new System.Drawing.Printing.PrintDocument();
			this.printDocTelnet = new System.Drawing.Printing.PrintDocument();
			this.printDocDetails = new System.Drawing.Printing.PrintDocument();
			this.printDialogDeviceList = new System.Windows.Forms.PrintDialog();
			this.printDialogTelnet = new System.Windows.Forms.PrintDialog();
			this.printDialogDetails = new System.Windows.Forms.PrintDialog();
			this.printPreviewDeviceList = new System.Windows.Forms.PrintPreviewDialog();
			this.printPreviewTelnet = new System.Windows.Forms.PrintPreviewDialog();
			this.printPreviewDetails = new System.Windows.Forms.PrintPreviewDialog();
			this.bgwProgress = new System.ComponentModel.BackgroundWorker();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderGroup = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderIPAddress = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderHardwareAddress = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderStatus = new System.Windows.Forms.ColumnHeader();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveSetupRecordsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.printPreviewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.cancelPendingTasksToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
			this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.clearSelectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deviceListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.iconsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.detailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deviceNodeTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.hardwareAddressToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.iPAddressToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.nameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
			this.expandAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.collapseAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
			this.logFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.setupRecordFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.searchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addDeviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.assignIPAddressToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.resetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
			this.upgradeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.excludeDevicesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.pingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.advancedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.recoverFirmwareToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.resetByDeviceTypeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripSeparator();
			this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.languageInformationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.setNamesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.supportedDeviceServersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripSeparator();
			this.productInformationBaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.releaseNotesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.lormerioSupportWebsiteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripSeparator();
			this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.tsbSearch = new System.Windows.Forms.ToolStripButton();
			this.tsbExclude = new System.Windows.Forms.ToolStripButton();
			this.tsbAssign = new System.Windows.Forms.ToolStripButton();
			this.tsbUpgrade = new System.Windows.Forms.ToolStripButton();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.tsStatusText = new System.Windows.Forms.ToolStripStatusLabel();
			this.tsProgress = new System.Windows.Forms.ToolStripProgressBar();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.toolStrip3 = new System.Windows.Forms.ToolStrip();
			this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
			this.deviceTreeView = new Lormerio.Windows.Forms.DeviceExplorer();
			this.panel1 = new System.Windows.Forms.Panel();
			this.deviceListView = new DeviceInstaller.DiListView();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabDeviceDetails = new System.Windows.Forms.TabPage();
			this.listViewDetails = new DeviceInstaller.DiListView();
			this.tabWebConfig = new System.Windows.Forms.TabPage();
			this.tabTelnetConfig = new System.Windows.Forms.TabPage();
			this.tabSetupRecords = new System.Windows.Forms.TabPage();
			this.txtSetupDisplay = new System.Windows.Forms.TextBox();
			this.menuStrip1.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.toolStrip3.SuspendLayout();
			this.panel1.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabDeviceDetails.SuspendLayout();
			this.tabSetupRecords.SuspendLayout();
			this.SuspendLayout();
			// image lists (images added at runtime)
			this.imageListIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListIcons.ImageSize = new System.Drawing.Size(16, 16);
			this.statusImageListIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.statusImageListIcons.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListListLarge.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListListLarge.ImageSize = new System.Drawing.Size(32, 32);
			// file dialogs
			this.openFileDialogImport.DefaultExt = "dil";
			this.openFileDialogImport.Filter = "Device list files (*.dil)|*.dil|All files (*.*)|*.*";
			this.openFileDialogOpen.DefaultExt = "dil";
			this.openFileDialogOpen.Filter = "Device list files (*.dil)|*.dil|All files (*.*)|*.*";
			this.saveFileDialogExport.DefaultExt = "dil";
			this.saveFileDialogExport.Filter = "Device list files (*.dil)|*.dil|All files (*.*)|*.*";
			this.saveFileDialogSaveAs.DefaultExt = "dil";
			this.saveFileDialogSaveAs.Filter = "Device list files (*.dil)|*.dil|All files (*.*)|*.*";
			this.openFileDialogViewSetupRec.DefaultExt = "rec";
			this.openFileDialogViewSetupRec.Filter = "Setup record files (*.rec)|*.rec|All files (*.*)|*.*";
			// printing
			this.printDocDeviceList.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocDeviceList_PrintPage);
			this.printDocTelnet.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocTelnet_PrintPage);
			this.printDocDetails.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocDetails_PrintPage);
			this.printDialogDeviceList.Document = this.printDocDeviceList;
			this.printDialogTelnet.Document = this.printDocTelnet;
			this.printDialogDetails.Document = this.printDocDetails;
			this.printPreviewDeviceList.Document = this.printDocDeviceList;
			this.printPreviewTelnet.Document = this.printDocTelnet;
			this.printPreviewDetails.Document = this.printDocDetails;
			// bgwProgress
			this.bgwProgress.WorkerReportsProgress = true;
			this.bgwProgress.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwProgress_DoWork);
			this.bgwProgress.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bgwProgress_ProgressChanged);
			// contextMenu1 (menuItem8, menuItem9 unused)
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItem6,
				this.menuItem7});
			this.menuItem6.Index = 0;
			this.menuItem6.Text = "Get Configuration";
			this.menuItem6.Click += new System.EventHandler(this.menuItemGetConfig_Click);
			this.menuItem7.Index = 1;
			this.menuItem7.Text = "Set Configuration";
			this.menuItem7.Click += new System.EventHandler(this.menuItemSetConfig_Click);
			// column headers
			this.columnHeaderType.Text = "Type";
			this.columnHeaderType.Width = 120;
			this.columnHeaderName.Text = "Name";
			this.columnHeaderName.Width = 120;
			this.columnHeaderGroup.Text = "Group";
			this.columnHeaderGroup.Width = 100;
			this.columnHeaderIPAddress.Text = "IP Address";
			this.columnHeaderIPAddress.Width = 110;
			this.columnHeaderHardwareAddress.Text = "Hardware Address";
			this.columnHeaderHardwareAddress.Width = 120;
			this.columnHeaderStatus.Text = "Status";
			this.columnHeaderStatus.Width = 100;
			this.columnHeader2.Text = "Property";
			this.columnHeader2.Width = 200;
			this.columnHeader3.Text = "Value";
			// menuStrip1
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.fileToolStripMenuItem,
				this.editToolStripMenuItem,
				this.viewToolStripMenuItem,
				this.deviceToolStripMenuItem,
				this.toolsToolStripMenuItem,
				this.helpToolStripMenuItem});
			// File
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.newToolStripMenuItem,
				this.openToolStripMenuItem,
				this.saveToolStripMenuItem,
				this.saveAsToolStripMenuItem,
				this.saveSetupRecordsToolStripMenuItem,
				this.toolStripMenuItem1,
				this.printToolStripMenuItem,
				this.printPreviewToolStripMenuItem,
				this.toolStripMenuItem2,
				this.cancelPendingTasksToolStripMenuItem,
				this.toolStripMenuItem3,
				this.exitToolStripMenuItem});
			this.fileToolStripMenuItem.Text = "&File";
			this.newToolStripMenuItem.Text = "New";
			this.newToolStripMenuItem.Click += new System.EventHandler(this.FileNew_Click);
			this.openToolStripMenuItem.Text = "Open...";
			this.openToolStripMenuItem.Click += new System.EventHandler(this.FileOpen_Click);
			this.saveToolStripMenuItem.Text = "Save";
			this.saveToolStripMenuItem.Click += new System.EventHandler(this.FileSave_Click);
			this.saveAsToolStripMenuItem.Text = "Save As...";
			this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.FileSaveAs_Click);
			this.saveSetupRecordsToolStripMenuItem.Text = "Save Setup Records...";
			this.saveSetupRecordsToolStripMenuItem.Click += new System.EventHandler(this.SaveRec_Click);
			this.printToolStripMenuItem.Text = "Print...";
			this.printToolStripMenuItem.Click += new System.EventHandler(this.FilePrint_Click);
			this.printPreviewToolStripMenuItem.Text = "Print Preview";
			this.printPreviewToolStripMenuItem.Click += new System.EventHandler(this.PrintPreview_Click);
			this.cancelPendingTasksToolStripMenuItem.ShortcutKeyDisplayString = "F3";
			this.cancelPendingTasksToolStripMenuItem.Text = "Cancel Pending Tasks";
			this.cancelPendingTasksToolStripMenuItem.Click += new System.EventHandler(this.Abort_Click);
			this.exitToolStripMenuItem.Text = "Exit";
			this.exitToolStripMenuItem.Click += new System.EventHandler(this.Exit_Click);
			// Edit
			this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.deleteToolStripMenuItem,
				this.toolStripMenuItem4,
				this.selectAllToolStripMenuItem,
				this.clearSelectionToolStripMenuItem});
			this.editToolStripMenuItem.Text = "&Edit";
			this.deleteToolStripMenuItem.ShortcutKeyDisplayString = "Del";
			this.deleteToolStripMenuItem.Text = "Delete";
			this.deleteToolStripMenuItem.Click += new System.EventHandler(this.Remove_Click);
			this.selectAllToolStripMenuItem.Text = "Select All";
			this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.SelectAll_Click);
			this.clearSelectionToolStripMenuItem.Text = "Clear Selection";
			this.clearSelectionToolStripMenuItem.Click += new System.EventHandler(this.SelectNone_Click);
			// View
			this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.deviceListToolStripMenuItem,
				this.deviceNodeTextToolStripMenuItem,
				this.toolStripMenuItem5,
				this.expandAllToolStripMenuItem,
				this.collapseAllToolStripMenuItem,
				this.toolStripMenuItem6,
				this.logFileToolStripMenuItem,
				this.setupRecordFileToolStripMenuItem});
			this.viewToolStripMenuItem.Text = "&View";
			this.deviceListToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.iconsToolStripMenuItem,
				this.detailsToolStripMenuItem});
			this.deviceListToolStripMenuItem.Text = "Device List";
			this.iconsToolStripMenuItem.Text = "Icons";
			this.iconsToolStripMenuItem.Click += new System.EventHandler(this.ViewIcons_Click);
			this.detailsToolStripMenuItem.Text = "Details";
			this.detailsToolStripMenuItem.Click += new System.EventHandler(this.ViewDetails_Click);
			this.deviceNodeTextToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.hardwareAddressToolStripMenuItem,
				this.iPAddressToolStripMenuItem,
				this.nameToolStripMenuItem});
			this.deviceNodeTextToolStripMenuItem.Text = "Device Node Text";
			this.hardwareAddressToolStripMenuItem.Text = "Hardware Address";
			this.hardwareAddressToolStripMenuItem.Click += new System.EventHandler(this.HwText_Click);
			this.iPAddressToolStripMenuItem.Text = "IP Address";
			this.iPAddressToolStripMenuItem.Click += new System.EventHandler(this.IpText_Click);
			this.nameToolStripMenuItem.Text = "Name";
			this.nameToolStripMenuItem.Click += new System.EventHandler(this.NameText_Click);
			this.expandAllToolStripMenuItem.Text = "Expand All";
			this.expandAllToolStripMenuItem.Click += new System.EventHandler(this.ExpandAll_Click);
			this.collapseAllToolStripMenuItem.Text = "Collapse All";
			this.collapseAllToolStripMenuItem.Click += new System.EventHandler(this.CollapseAll_Click);
			this.logFileToolStripMenuItem.Text = "Log File";
			this.logFileToolStripMenuItem.Click += new System.EventHandler(this.LogFile_Click);
			this.setupRecordFileToolStripMenuItem.Text = "Setup Record File...";
			this.setupRecordFileToolStripMenuItem.Click += new System.EventHandler(this.ViewSetupRec_Click);
			// Device
			this.deviceToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.searchToolStripMenuItem,
				this.addDeviceToolStripMenuItem,
				this.assignIPAddressToolStripMenuItem,
				this.resetToolStripMenuItem,
				this.toolStripMenuItem7,
				this.upgradeToolStripMenuItem,
				this.excludeDevicesToolStripMenuItem,
				this.pingToolStripMenuItem});
			this.deviceToolStripMenuItem.Text = "&Device";
			this.searchToolStripMenuItem.ShortcutKeyDisplayString = "F5";
			this.searchToolStripMenuItem.Text = "Search";
			this.searchToolStripMenuItem.Click += new System.EventHandler(this.Search_Click);
			this.addDeviceToolStripMenuItem.ShortcutKeyDisplayString = "F6";
			this.addDeviceToolStripMenuItem.Text = "Add Device...";
			this.addDeviceToolStripMenuItem.Click += new System.EventHandler(this.AddDevice_Click);
			this.assignIPAddressToolStripMenuItem.ShortcutKeyDisplayString = "F7";
			this.assignIPAddressToolStripMenuItem.Text = "Assign IP Address...";
			this.assignIPAddressToolStripMenuItem.Click += new System.EventHandler(this.Assign_Click);
			this.resetToolStripMenuItem.Text = "Reset";
			this.resetToolStripMenuItem.Click += new System.EventHandler(this.Reset_Click);
			this.upgradeToolStripMenuItem.Text = "Upgrade...";
			this.upgradeToolStripMenuItem.Click += new System.EventHandler(this.Upgrade_Click);
			this.excludeDevicesToolStripMenuItem.Text = "Exclude Devices...";
			this.excludeDevicesToolStripMenuItem.Click += new System.EventHandler(this.Exclude_Click);
			this.pingToolStripMenuItem.ShortcutKeyDisplayString = "F4";
			this.pingToolStripMenuItem.Text = "Ping...";
			this.pingToolStripMenuItem.Click += new System.EventHandler(this.Ping_Click);
			// Tools
			this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.advancedToolStripMenuItem,
				this.toolStripMenuItem8,
				this.optionsToolStripMenuItem,
				this.languageInformationToolStripMenuItem,
				this.setNamesToolStripMenuItem,
				this.supportedDeviceServersToolStripMenuItem,
				this.toolStripMenuItem9,
				this.productInformationBaseToolStripMenuItem});
			this.toolsToolStripMenuItem.Text = "&Tools";
			this.advancedToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.recoverFirmwareToolStripMenuItem,
				this.resetByDeviceTypeToolStripMenuItem});
			this.advancedToolStripMenuItem.Text = "Advanced";
			this.recoverFirmwareToolStripMenuItem.ShortcutKeyDisplayString = "F8";
			this.recoverFirmwareToolStripMenuItem.Text = "Recover Firmware...";
			this.recoverFirmwareToolStripMenuItem.Click += new System.EventHandler(this.Recover_Click);
			this.resetByDeviceTypeToolStripMenuItem.Text = "Reset by Device Type...";
			this.resetByDeviceTypeToolStripMenuItem.Click += new System.EventHandler(this.ResetByType_Click);
			this.optionsToolStripMenuItem.Text = "Options...";
			this.optionsToolStripMenuItem.Click += new System.EventHandler(this.Options_Click);
			this.languageInformationToolStripMenuItem.Text = "Language Information";
			this.languageInformationToolStripMenuItem.Click += new System.EventHandler(this.Language_Click);
			this.setNamesToolStripMenuItem.Text = "Set Names...";
			this.setNamesToolStripMenuItem.Click += new System.EventHandler(this.SetNames_Click);
			this.supportedDeviceServersToolStripMenuItem.Text = "Supported Device Servers";
			this.supportedDeviceServersToolStripMenuItem.Click += new System.EventHandler(this.SupportedDevices_Click);
			this.productInformationBaseToolStripMenuItem.Text = "Product Information Base...";
			this.productInformationBaseToolStripMenuItem.Click += new System.EventHandler(this.ProductInformationBase_Click);
			// Help
			this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.contentsToolStripMenuItem,
				this.releaseNotesToolStripMenuItem,
				this.lormerioSupportWebsiteToolStripMenuItem,
				this.toolStripMenuItem10,
				this.aboutToolStripMenuItem});
			this.helpToolStripMenuItem.Text = "&Help";
			this.contentsToolStripMenuItem.Text = "Contents";
			this.contentsToolStripMenuItem.Click += new System.EventHandler(this.HelpContents_Click);
			this.releaseNotesToolStripMenuItem.Text = "Release Notes";
			this.releaseNotesToolStripMenuItem.Click += new System.EventHandler(this.ReleaseNotes_Click);
			this.lormerioSupportWebsiteToolStripMenuItem.Text = "Lormerio Support Website";
			this.lormerioSupportWebsiteToolStripMenuItem.Click += new System.EventHandler(this.Support_Click);
			this.aboutToolStripMenuItem.Text = "About";
			this.aboutToolStripMenuItem.Click += new System.EventHandler(this.About_Click);
			// toolStrip1
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsbSearch,
				this.tsbExclude,
				this.tsbAssign,
				this.tsbUpgrade});
			this.tsbSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.tsbSearch.Text = "Search";
			this.tsbSearch.Click += new System.EventHandler(this.Search_Click);
			this.tsbExclude.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.tsbExclude.Text = "Exclude";
			this.tsbExclude.Click += new System.EventHandler(this.Exclude_Click);
			this.tsbAssign.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.tsbAssign.Text = "Assign IP";
			this.tsbAssign.Click += new System.EventHandler(this.Assign_Click);
			this.tsbUpgrade.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.tsbUpgrade.Text = "Upgrade";
			this.tsbUpgrade.Click += new System.EventHandler(this.Upgrade_Click);
			// statusStrip1 (ImageList set at runtime)
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsStatusText,
				this.tsProgress});
			this.statusStrip1.Resize += new System.EventHandler(this.statusStrip1_Resize);
			this.tsStatusText.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tsStatusText.Spring = true;
			this.tsStatusText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// splitContainer1
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Panel1.Controls.Add(this.deviceTreeView);
			this.splitContainer1.Panel1.Controls.Add(this.toolStrip3);
			this.splitContainer1.Panel2.Controls.Add(this.panel1);
			this.splitContainer1.Size = new System.Drawing.Size(900, 529);
			this.splitContainer1.SplitterDistance = 250;
			// toolStrip3
			this.toolStrip3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsbRefresh});
			this.tsbRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.tsbRefresh.Text = "Refresh";
			this.tsbRefresh.Click += new System.EventHandler(this.tsbRefresh_Click);
			// deviceTreeView
			this.deviceTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
			// panel1
			this.panel1.Controls.Add(this.deviceListView);
			this.panel1.Controls.Add(this.tabControl1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			// deviceListView
			this.deviceListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeaderType,
				this.columnHeaderName,
				this.columnHeaderGroup,
				this.columnHeaderIPAddress,
				this.columnHeaderHardwareAddress,
				this.columnHeaderStatus});
			this.deviceListView.ContextMenu = this.contextMenu1;
			this.deviceListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.deviceListView.FullRowSelect = true;
			this.deviceListView.View = System.Windows.Forms.View.Details;
			this.deviceListView.SelectedIndexChanged += new System.EventHandler(this.deviceListView_SelectedIndexChanged);
			this.deviceListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.deviceListView_ColumnClick);
			this.deviceListView.DoubleClick += new System.EventHandler(this.deviceListView_DoubleClick);
			this.deviceListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.deviceListView_KeyDown);
			this.deviceListView.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.deviceListView_KeyPress);
			// listViewDetails
			this.listViewDetails.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeader2,
				this.columnHeader3});
			this.listViewDetails.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewDetails.FullRowSelect = true;
			this.listViewDetails.View = System.Windows.Forms.View.Details;
			this.listViewDetails.DoubleClick += new System.EventHandler(this.listViewDetails_DoubleClick);
			// tabControl1
			this.tabControl1.Controls.Add(this.tabDeviceDetails);
			this.tabControl1.Controls.Add(this.tabWebConfig);
			this.tabControl1.Controls.Add(this.tabTelnetConfig);
			this.tabControl1.Controls.Add(this.tabSetupRecords);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
			this.tabControl1.SizeChanged += new System.EventHandler(this.tabControl1_SizeChanged);
			this.tabDeviceDetails.Controls.Add(this.listViewDetails);
			this.tabDeviceDetails.Text = "Device Details";
			this.tabWebConfig.Text = "Web Configuration";
			this.tabTelnetConfig.Text = "Telnet Configuration";
			this.tabSetupRecords.Controls.Add(this.txtSetupDisplay);
			this.tabSetupRecords.Text = "Setup Records";
			// txtSetupDisplay
			this.txtSetupDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtSetupDisplay.Font = new System.Drawing.Font("Courier New", 8.25F);
			this.txtSetupDisplay.Multiline = true;
			this.txtSetupDisplay.ReadOnly = true;
			this.txtSetupDisplay.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			// Form1
			this.ClientSize = new System.Drawing.Size(900, 600);
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.toolStrip1);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.menuStrip1);
			this.KeyPreview = true;
			this.MainMenuStrip = this.menuStrip1;
			this.Text = "DeviceInstaller";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
			this.Load += new System.EventHandler(this.Form1_Load);
			this.Shown += new System.EventHandler(this.Form1_Shown);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyDown);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyUp);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel1.PerformLayout();
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.toolStrip3.ResumeLayout(false);
			this.toolStrip3.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.tabDeviceDetails.ResumeLayout(false);
			this.tabSetupRecords.ResumeLayout(false);
			this.tabSetupRecords.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
