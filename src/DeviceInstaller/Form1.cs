/*
 * Builds and starts up the main device window. It fixes the UI culture, loads resources and
 * settings, pushes the settings into the shared XToolResource, checks activation, loads icon
 * images, and wires the device tree and the TaskManager worker events to this form's handlers. It
 * also picks the network adapter to search on, using a short-lived DeviceFinder that exists only
 * inside the constructor. The form starts busy until the tree's find-complete event clears the
 * forced busy state and refreshes the status text. Dispose releases the designer components and
 * the named ping mutex.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Lormerio.Common;
using Lormerio.Platforms;
using Lormerio.Windows.Forms;
using Microsoft.Win32;
namespace DeviceInstaller
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// Hidden diagnostics form created in the constructor and registered with Mediator under
		/// the key "FormDiag".
		/// </summary>
		public FormDiag			formDiag;
		private System.ComponentModel.IContainer components;

		private ImageList			imageListIcons;
		private OpenFileDialog	openFileDialogImport;
		private SaveFileDialog	saveFileDialogExport;
		private	PrintDocument		printDocDeviceList;
		private	PrintDialog			printDialogDeviceList;
		private System.Windows.Forms.ColumnHeader columnHeaderIPAddress;
		private System.Windows.Forms.ColumnHeader columnHeaderHardwareAddress;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.OpenFileDialog openFileDialogOpen;
		private System.Windows.Forms.SaveFileDialog saveFileDialogSaveAs;
		private int							cnt;
		/// <summary>
		/// Column sorter shared between this field and deviceListView.ListViewItemSorter, so both
		/// refer to the one object set up in the constructor.
		/// </summary>
		private	ListViewColumnSorter	m_objComparer = null;
		private string m_filepath	= null;
		private string m_appname;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.ColumnHeader columnHeaderType;
		private System.Windows.Forms.ImageList imageListListLarge;
		/// <summary>
		/// Holds thirteen status icons; they are added to statusImageListIcons in array order, so
		/// an icon's index here equals its image index in the status strip's image list.
		/// </summary>
		private Icon[]									m_iconArray;
		private FormRecover m_frmRecover;
		/// <summary>
		/// Set in the constructor only to enumerate network interfaces, then its sockets are
		/// released and it is set back to null in the finally block.
		/// </summary>
		private Lormerio.Platforms.DeviceFinder m_finder = null;
		private System.Windows.Forms.ColumnHeader columnHeaderGroup;
		private System.Windows.Forms.ColumnHeader columnHeaderStatus;
		private TaskManager m_worker = null;
		private System.Windows.Forms.ColumnHeader columnHeader7;
		private System.Windows.Forms.ColumnHeader columnHeader8;
		private System.Windows.Forms.ColumnHeader columnHeader9;
		private System.Windows.Forms.ColumnHeader columnHeader11;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private string[] savedToolTips;
		private TaskGroup m_taskgroup;
		private bool m_bMessageShown = false;
		private bool m_threadStarted = false;
		private Device m_pingDevice = null;
		private bool m_useActualAddress = false;
		/// <summary>
		/// Named mutex created with initiallyOwned false; because it has a name it can be opened by
		/// that name from other code, and Dispose closes this handle.
		/// </summary>
		private System.Threading.Mutex m_pingThreadMutex = null;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabDeviceDetails;
		private System.Windows.Forms.TabPage tabWebConfig;
		private System.Windows.Forms.TabPage tabTelnetConfig;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private DiListView listViewDetails;
		private bool m_cancelAllPings = false;
		private DeviceExplorer deviceTreeView;
		private DiListView deviceListView;
		private Device currentlySelectedDevice;
		private System.Windows.Forms.PrintPreviewDialog printPreviewDeviceList;
		private PrintDocument printDocTelnet;
		private System.Windows.Forms.PrintDialog printDialogTelnet;
		private System.Windows.Forms.PrintPreviewDialog printPreviewTelnet;
		/// <summary>
		/// Descriptions of the chosen network adapters; the constructor keeps the first entry's
		/// description as the adapter to match against the finder's interface list.
		/// </summary>
		private System.Collections.ArrayList m_NetworkIfaceList;
		private	PrintDocument printDocDetails;
		private	PrintDialog printDialogDetails;
		private int telnetLineNumber = 0;
		private PrintPreviewDialog printPreviewDetails;
		private int listViewItemNumber = 0;
		private bool weHaveRed = false;
		private bool showRed = false;
		private bool assigning = false;
		private string LogFile = null;
		private string DocumentList;
		private bool LogUpgrade;
		private bool LogSearch;
		private bool MarkAsUnreachable = true;
		private bool WarnImportDevices;
		private bool Persist = true;
		private bool UseCategoryVersion= false;
		private bool AllowReset= false;
		/// <summary>
		/// The values from here down to PromptDays are copied into XToolResource in the constructor
		/// after GetAppValues runs, so these initializers are only the starting values.
		/// </summary>
		private int MaxLogFileSize = 1;
		private int UnicastWaitTime = 20;
		private int BroadcastWaitTime = 20;
		private int FtpReadTimeout = 20000;
		private int FtpWriteTimeout = 20000;
		private int PromptDays = 30;
		private bool PromptPIB = true;
		private DateTime PromptDate = new DateTime (2000,1,1);
		private string ExcludedIds = "";
		private	bool m_ACS = false;
		private bool m_tempRedDevice;
		private System.Windows.Forms.TabPage tabSetupRecords;
		private System.Windows.Forms.TextBox txtSetupDisplay;
		private System.Windows.Forms.OpenFileDialog openFileDialogViewSetupRec;
		private string LogFileViewer = null;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.ToolTip toolTipDown;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton tsbSearch;
		private System.Windows.Forms.ToolStripButton tsbExclude;
		private System.Windows.Forms.ToolStripButton tsbAssign;
		private System.Windows.Forms.ToolStripButton tsbUpgrade;
		private System.Windows.Forms.ToolStrip toolStrip3;
		private System.Windows.Forms.ToolStripButton tsbRefresh;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem saveSetupRecordsToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem printPreviewToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem cancelPendingTasksToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
		private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deviceToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem clearSelectionToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deviceListToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem iconsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem detailsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deviceNodeTextToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem hardwareAddressToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem iPAddressToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem nameToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
		private System.Windows.Forms.ToolStripMenuItem expandAllToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem collapseAllToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
		private System.Windows.Forms.ToolStripMenuItem logFileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem setupRecordFileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem searchToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem addDeviceToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem assignIPAddressToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem resetToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem7;
		private System.Windows.Forms.ToolStripMenuItem upgradeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem excludeDevicesToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem pingToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem8;
		private System.Windows.Forms.ToolStripMenuItem advancedToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem recoverFirmwareToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem resetByDeviceTypeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem languageInformationToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem setNamesToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem supportedDeviceServersToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem9;
		private System.Windows.Forms.ToolStripMenuItem productInformationBaseToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem contentsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem releaseNotesToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem lormerioSupportWebsiteToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem10;
		private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripProgressBar tsProgress;
		private System.Windows.Forms.ToolStripStatusLabel tsStatusText;
		private System.Windows.Forms.ImageList statusImageListIcons;
		private System.ComponentModel.BackgroundWorker bgwProgress;
		private bool inProgress = false;
		/// <summary>
		/// Both flags start true so the form is treated as busy from construction;
		/// deviceTreeView_DeviceExplorerFindComplete later clears m_forceBusy before calling
		/// Busy(false).
		/// </summary>
		private bool m_busy = true;
		private bool m_forceBusy = true;
		#region Constructor
		public Form1()
		{
			try
			{
				// ClearCachedData refreshes culture information cached by the framework, and
				// CurrentCulture is read again afterwards so the refreshed values are the ones
				// tested.
				CultureInfo ci = CultureInfo.CurrentCulture;
				ci.ClearCachedData();
				// fix for .Net Zh bug
				ci = CultureInfo.CurrentCulture;
				// For Chinese and Japanese the UI culture is switched to the parent of the current
				// culture, so resource lookup uses that parent culture rather than the specific
				// one.
				if (ci.TwoLetterISOLanguageName == "zh"|| ci.TwoLetterISOLanguageName == "ja")
				{
					Thread.CurrentThread.CurrentUICulture = new CultureInfo(ci.Parent.LCID);
				}
				// XToolResource must get the UI culture before any localized string is loaded,
				// which is why this comes ahead of the ResourceManager setup.
				XToolResource.Culture = Thread.CurrentThread.CurrentUICulture;
				// load appropriate resource
				LtxResource.ResourceManager = new System.Resources.ResourceManager("DeviceInstaller.Lang", Assembly.GetExecutingAssembly());
				// Make sure device to be refreshed after task completed if reset was applied to current device
				Util.m_taskDevice = null;
				// Set the Find thread object to null if we are no longer pinging it.
				Util.m_pingDevice = null;
				#region Some windows forms specific initializations that have to performed before any other object
				// Every designer control is created here, so any line that touches a control,
				// dialog or image list has to come after this call.
				InitializeComponent();
				// must set the initial directory after InitializeComponent.
				openFileDialogImport.InitialDirectory = DataDirectory;
				// All five file dialogs open in the same data directory.
				openFileDialogOpen.InitialDirectory = DataDirectory;
				openFileDialogViewSetupRec.InitialDirectory = DataDirectory;
				saveFileDialogExport.InitialDirectory = DataDirectory;
				saveFileDialogSaveAs.InitialDirectory = DataDirectory;
				//Create a hidden form.
				formDiag = new FormDiag();
				formDiag.Visible = false;
				// Registered under a fixed key so other code can look the diagnostics form up
				// through Mediator instead of holding a reference to it.
				Mediator.Add("FormDiag", formDiag);
				
				// Search and IP assignment stay disabled while the form is busy; Busy(true) marks
				// the start-up state that the find-complete handler later ends.
				Busy(true);
				searchToolStripMenuItem.Enabled = false;
				assignIPAddressToolStripMenuItem.Enabled = false;
				// Turns off the WinForms cross-thread check, so handlers raised on worker or
				// finder threads can touch controls without the framework throwing
				// InvalidOperationException.
				Control.CheckForIllegalCrossThreadCalls = false;
				m_NetworkIfaceList = new ArrayList();
				deviceTreeView.NetworkIfaceList = m_NetworkIfaceList;
				deviceTreeView.DeviceExplorerFindComplete += new FindCompleteHandler(deviceTreeView_DeviceExplorerFindComplete);
				deviceTreeView.DeviceExplorerSearch += new SearchHandler(deviceTreeView_DeviceExplorerSearch);
				// The adapter list is emptied right before GetAppValues, so only what GetAppValues
				// adds is present when the adapter checks below run.
				m_NetworkIfaceList.Clear();
				GetAppValues();
				
				#region Initialize all the neccesary parameters.
				// A failure while creating the data directory or loading products shows an error
				// box, but construction then carries on with the remaining set-up.
				try
				{
					//Create the data directory it it doesnt exist.
					CreateDataDirectory();
					// Updated the products list.
					UpdateProducts();
					// Copy the pibx if required
					if (XToolResource.Products.CopyPibx())
					{
						//Update products list again
						UpdateProducts();
					}
				}
				catch (Exception ex)
				{
					// Failure here is reported to the user and does not stop start-up.
					MessageBox.Show(string.Format(LtxResource.GetString("Message", "Error"), ex.Message), LtxResource.GetString("Caption", "Error"));
				}
				
				XToolResource.UnicastWaitTime = UnicastWaitTime;
				XToolResource.BroadcastWaitTime = BroadcastWaitTime;
				XToolResource.FtpReadTimeout = FtpReadTimeout;
				XToolResource.FtpWriteTimeout = FtpWriteTimeout;
				XToolResource.PromptPIB = PromptPIB;
				XToolResource.ExcludedIds = ExcludedIds;
				XToolResource.PromptDays = PromptDays;
				XToolResource.LogFile = LogFile;
				XToolResource.DocumentList = DocumentList;
				XToolResource.MaxLogFileSize = MaxLogFileSize;
				XToolResource.LogUpgrade = LogUpgrade;
				XToolResource.MarkAsUnreachable = MarkAsUnreachable;
				XToolResource.Persist = Persist;
				XToolResource.LogSearch = LogSearch;
				// The reset menu is shown or hidden according to the AllowReset setting.
				this.UpdateResetMenu(AllowReset);
				deviceTreeView.UseCategoryVersion= UseCategoryVersion;

				// get the DeviceInstallerID
				Activation.DeviceInstallerID = Activation.CreateSerialNumberFromGUID();
				// A null or empty key leaves the product not activated without attempting
				// validation.
				if(Activation.DeviceInstallerKey != null && Activation.DeviceInstallerKey.Length > 0)
				{
					// Validate the activation key 
					Activation.Activated = Activation.ValidateActivationKey (Activation.DeviceInstallerID.Replace("-",""), Activation.DeviceInstallerKey.Replace("-",""));
				}
				else
				{
					// Before validation, dashes are stripped from both the ID and the key, so
					// "AB-CD" and "ABCD" validate the same way.
					Activation.Activated = false;
				}
				#endregion

				// The form opens with the plain device list showing and the detail tabs hidden
				// until a device is selected.
				tabControl1.Visible = false;
				deviceListView.Visible = true;	
				deviceTreeView.DeviceTreeAfterSelect += new EventHandler(deviceTreeView_DeviceTreeAfterSelect);
				deviceTreeView.CleanupDevice += new CleanupDeviceHandler(deviceTreeView_CleanupDevice);
				currentlySelectedDevice = null;

				// set the Help menu item "Contents" depending on whether the help chm exists or not.
				contentsToolStripMenuItem.Visible = XToolResource.HelpSupported;
				// HideSelection true means the list's selection highlight is not drawn while the
				// list does not have focus.
				deviceListView.HideSelection = true;
				
				m_bMessageShown = false;
				// This literal is overwritten with the localized title below before appname is
				// used as the tree's root text.
				string appname = "Lormerio Devices";
				// hide website menu item for now
				lormerioSupportWebsiteToolStripMenuItem.Enabled = false;
				lormerioSupportWebsiteToolStripMenuItem.Visible = false;
				appname = LtxResource.GetString(@"Title", "DeviceExplorer");
				setNamesToolStripMenuItem.Visible= false;
				// The setup-records tab is removed at start-up. The break right after Remove
				// matters: continuing the foreach over a collection just changed would make the
				// enumerator throw.
				foreach(Control ctrl in tabControl1.Controls)
				{
					if (ctrl.Equals(tabSetupRecords))
					{
						tabControl1.Controls.Remove(ctrl);
						break;
					}
				}
				deviceTreeView.RootNodeText = appname;

				weHaveRed = false;
				showRed = true;
				assigning = false;

				#region initialize Images array
				{
					// Icons are loaded from a Graphics folder under the application base
					// directory, and the trailing separator lets file names be appended directly.
					string appPath = System.IO.Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "Graphics") + System.IO.Path.DirectorySeparatorChar;
					// A missing or unreadable main icon is ignored and the default form icon
					// stays.
					try{Icon = new Icon(appPath + @"mainicon.ico");}catch{}
					try
					{
						// The small and large image lists get the same six icons in the same
						// order, so one image index works in every list view mode. Index 2 and
						// index 5 both use offline.ico.
						imageListIcons.Images.Add(new Icon(appPath+@"device.ico"));
						imageListIcons.Images.Add(new Icon(appPath+@"online.ico"));
						imageListIcons.Images.Add(new Icon(appPath+@"offline.ico"));
						imageListIcons.Images.Add(new Icon(appPath+@"lock.ico"));
						imageListIcons.Images.Add(new Icon(appPath+@"wait.ico"));
						imageListIcons.Images.Add(new Icon(appPath+@"offline.ico"));

						imageListListLarge.Images.Add(new Icon(appPath+@"device.ico"));
						imageListListLarge.Images.Add(new Icon(appPath+@"online.ico"));
						imageListListLarge.Images.Add(new Icon(appPath+@"offline.ico"));
						imageListListLarge.Images.Add(new Icon(appPath+@"lock.ico"));
						imageListListLarge.Images.Add(new Icon(appPath+@"wait.ico"));
						imageListListLarge.Images.Add(new Icon(appPath+@"offline.ico"));

						// finally tell the list to use our new image list.
						deviceListView.SmallImageList = imageListIcons;
						deviceListView.LargeImageList = imageListListLarge;

						// If any icon file below fails to load, the rest of this block is skipped
						// and the error box is shown, which leaves the image lists partly filled.
						m_iconArray = new Icon[13];
						m_iconArray[0]=new Icon(appPath+@"search.ico");
						m_iconArray[1]=new Icon(appPath+@"exclude.ico");
						m_iconArray[2]=new Icon(appPath+@"assign.ico");
						m_iconArray[3]=new Icon(appPath+@"getconf.ico");
						// Indexes 3 and 4 deliberately share getconf.ico so later indexes keep
						// their positions.
						m_iconArray[4]=new Icon(appPath+@"getconf.ico");
						m_iconArray[5]=new Icon(appPath+@"ping.ico");
						m_iconArray[6]=new Icon(appPath+@"upgrade.ico");
						m_iconArray[7]=new Icon(appPath+@"telnet.ico");
						m_iconArray[8]=new Icon(appPath+@"manage.ico");
						m_iconArray[9]=new Icon(appPath+@"wait.ico");
						m_iconArray[10]=new Icon(appPath+@"ok.ico");
						m_iconArray[11]=new Icon(appPath+@"warning.ico");
						m_iconArray[12]=new Icon(appPath+@"info.ico");

						// Add status bar icons 
						foreach (Icon newIcon in m_iconArray)
						{
							statusImageListIcons.Images.Add(newIcon);
						}
						statusStrip1.ImageList = statusImageListIcons;
					}
					catch (Exception f)
					{
						MessageBox.Show(this, string.Format(LtxResource.GetString("Message", "Error"), f.Message), LtxResource.GetString("Caption", "Error"));
					}
				}

				printDocDeviceList.DocumentName = LtxResource.GetString (@"Title", "DeviceInstaller");
				// Assigns the new sorter both to the list and to m_objComparer in one expression,
				// so column-click code can change the sort through the field.
				deviceListView.ListViewItemSorter = m_objComparer = new ListViewColumnSorter();
				m_appname = this.Text;
				#endregion
				//Create the worker thread.
				m_worker = new TaskManager();
				// The TaskManager reports status, progress, completion and cancellation back to
				// this form through these handlers.
				m_worker.Status += new StatusEventHandler(OnStatus);
				m_worker.Progress += new ProgressEventHandler(OnProgress);
				m_worker.Complete += new TaskEventHandler(OnComplete);
				m_worker.Cancel += new CancelEventHandler(OnCancel);
				//new add to refresh list if required
				m_worker.Complete += new TaskEventHandler(m_worker_Complete);

				// This finder is used only to read the adapter list and is released in the finally
				// block below.
				m_finder = new Lormerio.Platforms.DeviceFinder(false);

				#region
				// Without an interface list, adapter selection is skipped entirely and only a
				// message is shown.
				if(m_finder == null || m_finder.InterfaceList==null)
				{
					MessageBox.Show(this, LtxResource.GetString("Message", "NoNetworkInterface"));
				}
				else
				{
					try
					{
						bool IPisAutoAssigned=false;
						// With several adapters and none saved, the user can open Options to
						// choose one; answering No falls back to the first adapter the finder
						// lists.
						if(m_finder.InterfaceList.Length > 1)
						{
							if(m_NetworkIfaceList.Count == 0)
							{
								DialogResult dr = MessageBox.Show(this, LtxResource.GetString("Message", "MultiAdapters"), 
																						LtxResource.GetString("Caption", "MultiAdapters"), 
																						MessageBoxButtons.YesNo);
								if(dr == DialogResult.Yes)
								{
									this.Options_Click(null, null);
								}
								else
								{
									m_NetworkIfaceList.Add(m_finder.InterfaceList[0].Description);
								}
							}
						}
						else if(m_NetworkIfaceList.Count == 0 && m_finder.InterfaceList.Length == 1)
						{
							m_NetworkIfaceList.Add(m_finder.InterfaceList[0].Description);
						}

						if(m_NetworkIfaceList.Count > 0 && m_finder.InterfaceList.Length > 0)
						{
							// Descriptions are compared only up to the first '(' and trimmed, so
							// "Adapter X (2)" matches "Adapter X".
							string strToMatch = (string)m_NetworkIfaceList[0];
							string[] arry=strToMatch.Split('(');
							if(arry.Length > 0)
							{
								strToMatch = arry[0].Trim();
							}
							int i=0;
							for(; i<m_finder.InterfaceList.Length; i++)
							{
								string strToTest = m_finder.InterfaceList[i].Description;
								string[] arry2=strToTest.Split('(');
								if(arry2.Length > 0)
								{
									strToTest = arry2[0].Trim();
								}
								if(strToMatch == strToTest)
								{
									// A first address byte of 169 is treated as an automatically
									// assigned address, as in the 169.254.x.x link-local range
									// used when no address was handed out.
									if(m_finder.InterfaceList[i].Address.GetAddressBytes()[0] != 169)
									{
										break;
									}
									else
									{
										IPisAutoAssigned = true;
										break;
									}
								}
							}
							// The loop ran to the end without a match, so the saved adapter is
							// gone; the list is reset to the first adapter and that adapter's
							// address gets the same 169 test.
							if(i == m_finder.InterfaceList.Length)
							{
								m_NetworkIfaceList.Clear();
								m_NetworkIfaceList.Add(m_finder.InterfaceList[0].Description);
								if(m_finder.InterfaceList[0].Address.GetAddressBytes()[0] == 169)
								{
									IPisAutoAssigned = true;
								}
							}
						}


						// The auto-IP warning is shown only when the finder reports a current
						// interface with an address.
						if(m_finder.NetworkInterface != null && m_finder.NetworkInterface.Address != null)
						{
							if(IPisAutoAssigned)
							{
								if(!XToolResource.HelpSupported)
								{
									MessageBox.Show(this, LtxResource.GetString("Message", "Auto-IP-NoHelp"), LtxResource.GetString("Caption", "Auto-IP"));
								}
								else
								{
									// Button2 makes No the default answer, so pressing Enter does
									// not open help.
									DialogResult dr = MessageBox.Show(this, LtxResource.GetString("Message", "Auto-IP"), LtxResource.GetString("Caption", "Auto-IP"), MessageBoxButtons.YesNo, MessageBoxIcon.Question,MessageBoxDefaultButton.Button2);
									if(dr == DialogResult.Yes)
									{
										string file = @"Tutorial.htm";	//help filename goes here
										string appDir = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
										try
										{
											// The help viewer is started on the Tutorial page
											// inside the compiled help file in the application
											// directory; any failure to start it shows a
											// help-not-found message.
											System.Diagnostics.Process.Start("hh.exe " , appDir + @"DeviceInstaller Online Help.chm::/"+file);
										}
										catch
										{
											MessageBox.Show(this, LtxResource.GetString("Message", "HelpFileNotFound"), LtxResource.GetString("Caption", "HelpFileNotFound"));
										}
									}
								}
							}
						}
					}
					catch(Exception ee)
					{
						throw ee;
					}
					finally
					{
						// Runs whether or not adapter selection threw, so the finder's sockets are
						// released and it is not kept past construction.
						if(m_finder != null)
						{
							m_finder.ReleaseSockets();
							m_finder = null;
						}
					}
				}
				#endregion

				// The title becomes the application name followed by the version, replacing the
				// designer text saved earlier in m_appname.
				this.Text = GetAppName() + @" " + GetVersion();

				Products.GetIcon(this, XToolResource.PibInformation);
				m_cancelAllPings = false;
				
				// add this form to the Mediator.
				Mediator.Add("FormMain", this);
				// Create a mutex now.
				m_pingThreadMutex = new Mutex(false, "PingThreadMutex");

				// The recovery form is created once here from the product firmware types and kept
				// for later use.
				m_frmRecover = new FormRecover(XToolResource.Products.FirmwareTypes, true);

				// The product information base menu item is visible only when the loaded product
				// information allows browsing.
				if (XToolResource.PibInformation.AllowDiBrowse)
				{
					this.productInformationBaseToolStripMenuItem.Visible = true;
				}
				else
				{
					productInformationBaseToolStripMenuItem.Visible = false;
				}
			}
			catch (Exception ex)
			{
				// Any exception thrown during construction, including one rethrown from adapter
				// selection, ends up here and is shown instead of stopping form creation.
				ShowException(ex);
			}
			#endregion
		}
		/// <summary>
		/// Forwards the tree's search request to Search, passing overrideBusy through unchanged.
		/// </summary>
		private void deviceTreeView_DeviceExplorerSearch(object sender, EventArgs e, bool overrideBusy)
		{
			this.Search(sender, e, overrideBusy);
		}
		/// <summary>
		/// Ends the start-up or search busy state: the progress marquee stops, the forced busy flag
		/// is cleared before Busy(false), and OnStatus with null arguments refreshes the status
		/// display.
		/// </summary>
		void deviceTreeView_DeviceExplorerFindComplete(Lormerio.Platforms.DeviceFinder devFinder, Lormerio.Platforms.DeviceFinder expFinder)
		{
			StopProgressMarquee();
			m_forceBusy = false;
			Busy(false);
			this.OnStatus(this, null);
		}
#endregion

		#region Dispose
		/// <summary>
		/// On an explicit dispose, the designer components are released and the named ping mutex
		/// handle is closed before the base form cleans up.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
				if (m_pingThreadMutex != null)
					m_pingThreadMutex.Close();
			}
			base.Dispose( disposing );
		}
		#endregion
	}
}
