/*
 * Runs the main window of a device discovery and setup tool: it starts the application, reports
 * unhandled errors in a dialog, and keeps a device list view, a device tree and the toolbar and
 * menus in step with each Device's state. Selecting an unreachable device on the local subnet
 * starts a background ping thread, which polls the device, swaps in a freshly found Device when it
 * answers, and then redraws the list, the tree and the details tab. The fields m_pingDevice,
 * m_useActualAddress, m_threadStarted and m_cancelAllPings carry the handoff between
 * LaunchPingThread and _PingThread; Search, Assign_Click and Remove_Click set m_cancelAllPings to
 * stop a running search. Busy, m_busy and the assigning flag gate user actions while long tasks or
 * the assign dialog run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Xml.Serialization;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Media;
using System.Drawing.Printing;
using System.ServiceProcess;

using Lormerio.Platforms;
using Lormerio.Windows.Forms;
using Lormerio.Net;
using Lormerio.Common;

namespace DeviceInstaller
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		#region private data directory
		private string DataDirectory
		{
			get
			{
				// Ends with a directory separator so callers can append a file name by plain
				// string concatenation.
				return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "GenData", "DeviceInstaller4.2") + System.IO.Path.DirectorySeparatorChar;
			}
		}

		private string PibxDirectory
		{
			get
			{
				return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "GenData", "PIBX") + System.IO.Path.DirectorySeparatorChar;
			}
		}

		private string PibxFilename
		{
			get
			{
				return "Generic.pibx";
			}
		}
		#endregion

		private static void ShowException(Exception e)
		{
			try
			{
				// Key/value pairs from Exception.Data are gathered one per line and shown after
				// the stack traces.
				string data = "";

				if( e.Data != null )
				{
					foreach( DictionaryEntry de in e.Data  )
					{
						data = data + de.Key.ToString() + " : " + de.Value.ToString() + "\n";
					}
				}

				string inner = (e.InnerException != null) ? e.InnerException.ToString() : "";
				MessageBox.Show(GetAppName()+" Version "+GetVersion()+ "\n\n" + e.ToString() + "\n\n" + inner + "\n\n" +data);
			} 
			catch
			{
				// The fallbacks cover a failure while building the full message, for example a
				// null value in Data or an error reading the name or version, by showing only
				// e.ToString(), and then a fixed text if even that fails.
				try
				{
					MessageBox.Show( e.ToString() );
				}
				catch
				{
					MessageBox.Show( "DeviceInstaller has experienced an unknown error." );
				}
			}
		}

		static void DIExceptionHandler( object sender, UnhandledExceptionEventArgs args)
		{
			Exception e = (Exception)args.ExceptionObject;
			ShowException( e );
		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main( string[] args )
		{
			try
			{
				AppDomain domain = AppDomain.CurrentDomain;
				// Exceptions raised on any thread that nothing catches, including the ping thread,
				// end up in ShowException through this handler.
				domain.UnhandledException += new UnhandledExceptionEventHandler( DIExceptionHandler );
			}
			catch( Exception e )
			{
				ShowException( e );
			}

			try
			{
				Application.EnableVisualStyles(); 
				Form1 frm = new Form1(  );
				// Exceptions that escape the message loop on the UI thread are caught here and
				// shown instead of ending the process silently.
				Application.Run( frm );
			}
			catch( Exception e )
			{
				ShowException( e );
			}
		}

		/// <summary>
		/// Returns the version of this assembly as a display string.
		/// </summary>
		/// <returns>String containing the assembly version.</returns>
		public static string GetVersion()
		{
			System.Version ver = Assembly.GetExecutingAssembly().GetName().Version;
			string relString = ver.Revision.ToString(), relData = "";
			char[] revZerosC = new char[]{'0'};
			string state = "";

			string sMinor = ver.Minor.ToString(), sRel = "0";
			string appVersion;

			// The assembly Minor number packs two fields: its last two digits become the third
			// display field and the rest the second. Example: Minor 215 gives sMinor "2" and sRel
			// "15"; Minor 200 gives "00", trimmed to empty and reset to "0"; Minor 5 (two digits
			// or fewer) gives sMinor "0", sRel "5".
			if( sMinor.Length > 2 )
			{
				sRel = sMinor.Substring( sMinor.Length - 2, 2);
				sRel = sRel.TrimStart(revZerosC);
				if(sRel == "")
				{
					sRel = "0";
				}
				sMinor = sMinor.Substring( 0, sMinor.Length - 2);			
			}
			else
			{
				sRel = sMinor;
				sMinor = "0";
			}

			if(relString.Length>0)
			{
				if(relString[0]=='1')
				{
					state = "D";
				}
				else if(relString[0]=='2')
				{
					state = "T";
				}
				else if(relString[0]=='3')
				{
					state = "B";
				}
				else if(relString[0]=='4')
				{
					state = "RC";
				}
			}
			if(relString.Length>1)
			{
				relData=relString.Substring(1);
				relData=relData.TrimStart(revZerosC);
			}

			appVersion = ver.Major.ToString() + "." + sMinor + "." + sRel + "." + ver.Build.ToString() + state + relData;
			return appVersion;
		}

		public static string GetAppName()
		{
			string title = "";
			title += LtxResource.GetString("Title", "DeviceInstaller");
			
			// A non-empty ExtraTitle from the PIB information is put in front of the localized
			// title, separated by a space.
			if( XToolResource.PibInformation.ExtraTitle.Length != 0 )
				title = XToolResource.PibInformation.ExtraTitle + " " + title;
			
			return title;
		}

		public void UpdateToolAndMenu(Device device, bool enableStatus, bool IPAssignEnabled)
		{
			bool upgrade = device.CanUpgrade;

            this.tsbAssign.Visible = IPAssignEnabled;
            this.assignIPAddressToolStripMenuItem.Enabled = IPAssignEnabled;

            // Reset starts disabled and is enabled again only when status is enabled and a device
            // is given.
            resetToolStripMenuItem.Enabled = false;

			if (device != null)
				device.CanAssign = IPAssignEnabled;

			// With status disabled, upgrade and save-records are turned off while the assign
			// controls keep the value set above.
			if (!enableStatus)
			{
				this.tsbUpgrade.Visible = false;
				upgradeToolStripMenuItem.Enabled = false;
				saveSetupRecordsToolStripMenuItem.Enabled = false;
				return;
			}

			if (device != null)
			{
				this.tsbUpgrade.Visible = upgrade;
				saveSetupRecordsToolStripMenuItem.Enabled = device.HasSetupRecords;

				upgradeToolStripMenuItem.Enabled = upgrade;
				resetToolStripMenuItem.Enabled = true;
			}
		}

		private void LaunchPingThread(Device device, bool useActualAddress)
		{
			try
			{
				// Waits at most one second for the mutex; if another launch holds it longer, this
				// request is dropped without pinging.
				if (m_pingThreadMutex.WaitOne(1000, false) == true)
				{
					Thread thread = new Thread(new ThreadStart(_PingThread));

					// These fields are the only way the new thread receives its input, so they are
					// set before Start and guarded by the mutex.
					m_pingDevice = device;
					Util.m_pingDevice = device;
					m_useActualAddress = useActualAddress;
					// A non-zero m_pingCount marks a ping in progress; UpdateSelections launches a
					// ping only while it is 0.
					device.m_pingCount = 1;
					m_threadStarted = false;
					m_cancelAllPings = false;

					thread.Start();

					// Spins until the thread has copied m_pingDevice into its local variable, so a
					// later launch cannot overwrite it first; only then is the mutex released.
					while (m_threadStarted == false)
					{
						Thread.Sleep(100);
					}
					m_pingThreadMutex.ReleaseMutex();
				}
			}
			catch
			{ }
		}

		private void _PingThread()
		{
			bool pingResult;
			Device device = m_pingDevice;
			string hwaddr = "";
			int pingMax = 25;
			System.Net.IPAddress targetAddress = null;

			if (device == null)
			{
				return;
			}

			// Set right after m_pingDevice is copied, which releases the caller spinning in
			// LaunchPingThread.
			m_threadStarted = true;

			XToolResource.SetThreadCulture();
            
			try
			{
				if (((device.IPAddress.ToString() == "0.0.0.0") && (device.Address.ToString() == "0.0.0.0")) ||
					((device.IPAddress.ToString() != "0.0.0.0") && device.DynamicIP && !device.IPAddress.Equals(device.Address)) || (!device.CanAssign))
				{
					device.m_pingCount = 0;
					XToolResource.WriteToLogFile("Ping Thread: Not performing Ping... returning.", false);
					return;
				}

				// The current Address is pinged when the caller asks for it or the configured
				// IPAddress starts with 0; otherwise the configured IPAddress is pinged. If the
				// chosen Address also starts with 0 there is nothing to ping.
				if (m_useActualAddress || (device.IPAddress.GetAddressBytes()[0] == 0))
				{
					if (device.Address.GetAddressBytes()[0] == 0)
					{
						device.m_pingCount = 0;	// Pop out of the ping loop
						m_threadStarted = true;
						return;
					}
					targetAddress = device.Address;
				}
				else
				{
					targetAddress = device.IPAddress;
				}

				hwaddr = targetAddress.ToString();
				// A usable configured IPAddress replaces Address, so the list shows the address
				// being searched for.
				if (device.IPAddress.GetAddressBytes()[0] != 0)
				{
					device.Address = device.IPAddress;
				}

				OnStatus(this, new StatusEventArgs(string.Format(LtxResource.GetString("Status", "SearchingDevice"), hwaddr), 0, true, ProgressBarStyle.Continuous));
				// The count starts at 1 from LaunchPingThread and rises once per failed attempt
				// with a one-second pause, so at most 24 pings are sent before the limit of 25 is
				// reached.
				while (device.m_pingCount < pingMax)
				{
					if (m_cancelAllPings)
					{
						OnStatus(this, new StatusEventArgs(LtxResource.GetString("Status", "CancellingSearch"), 12, false, ProgressBarStyle.Continuous));
						XToolResource.WriteToLogFile("Ping Thread: Search has been cancelled.", false);					
						break;
					}
					
					XToolResource.WriteToLogFile(string.Format("Ping Thread: Pinging {0}", hwaddr), false);

					pingResult = Ping.IsHostReachable(hwaddr);
					XToolResource.WriteToLogFile(string.Format("Ping Thread: Pinging {0} returned: {1}", hwaddr, pingResult), false);
					                            
					// Cancellation is checked again after the ping returns, so a Remove, Assign or
					// Search issued while waiting on the ping wins over a late reply.
					if (m_cancelAllPings)
					{
						OnStatus(this, new StatusEventArgs(LtxResource.GetString("Status", "CancellingSearch"), 12, false, ProgressBarStyle.Continuous));
						XToolResource.WriteToLogFile("Ping Thread: Search has been cancelled.", false);
						break;
					}

					if (pingResult)
					{
						Device newDevice = null;
						try
						{
							XToolResource.WriteToLogFile(string.Format("Ping Thread: Ping Successful, calling FindDevice for {0}", targetAddress), false);
							newDevice = device.Finder.FindDevice(targetAddress);							
						}
						catch (Exception e)
						{
							throw e;
						}
						finally
						{
							// Sockets opened by the finder are released whether FindDevice
							// succeeds or throws.
							device.Finder.ReleaseSockets();
						}
						device.OnlineStatus = OnlineStatus.Online;
						if (newDevice != null)
						{
							newDevice.Gateway = device.Gateway;
							newDevice.Subnet = device.Subnet;

							// The existing web and telnet config views are moved onto the newly
							// found Device so open tabs keep working against it.
							WebConfig webConfig = (WebConfig) device.WebConfig;
							if (webConfig != null)
							{
								webConfig.Dock = DockStyle.Fill;
								webConfig.Device = newDevice;
								newDevice.WebConfig = webConfig;
							}

							TelnetConfig telnetConfig = (TelnetConfig) device.TelnetConfig;
							if (telnetConfig != null)
							{
								telnetConfig.Device = newDevice;
								newDevice.TelnetConfig = telnetConfig;
							}

							device = newDevice;
							// The change handler is attached only once per device, as tracked by
							// IsPropertyChangedSet.
							if (!device.IsPropertyChangedSet)
								device.PropertyChanged += new PropertyChangedEventHandler(DeviceChanged);
							device.OnlineStatus = OnlineStatus.Online;
						}

						OnStatus(this, new StatusEventArgs(string.Format(LtxResource.GetString("Status", "DeviceFound"), hwaddr), 12, false, ProgressBarStyle.Continuous));
						XToolResource.WriteToLogFile(string.Format("Ping Thread" + LtxResource.GetString("Status", "DeviceFound"), hwaddr), false);

						UpdateToolAndMenu(device, true, true);
						UpdateDevice(device, false);

						DeviceTreeNode dtn = this.deviceTreeView.FindDeviceTreeNodeByHwAddress(this.deviceTreeView.DeviceTree.Nodes, device.HardwareAddress.ToString());

						// When the device's tree node is the current selection, it is pointed at
						// the new Device and reprocessed so the detail panes show the fresh data.
						if ((dtn != null) && dtn.IsSelected)
						{
							XToolResource.WriteToLogFile("Ping Thread: Ping Thread calling processNodeSelect", false);
							dtn.Device = device;
							processNodeSelect(dtn);
						}
						break;
					}

					Thread.Sleep(1000);
					device.m_pingCount++;
				}

				// Reached only when every attempt failed, because success and cancellation leave
				// the loop with a lower count.
				if (device.m_pingCount >= pingMax)
				{
					OnStatus(this, new StatusEventArgs(string.Format(LtxResource.GetString("Status", "DeviceNotFound"), hwaddr), 11, false, ProgressBarStyle.Continuous));
					XToolResource.WriteToLogFile(string.Format("Ping Thread" + LtxResource.GetString("Status", "DeviceNotFound"), hwaddr), false);
					device.OnlineStatus = OnlineStatus.Offline;
				}
			}
			catch
			{
				// Any failure in the search clears the status display instead of reaching the
				// unhandled exception handler.
				OnStatus(this, null);
			}
			// Resetting the count to 0 allows another ping to be launched for this device later.
			Util.m_pingDevice = null;
			device.m_pingCount = 0;
		}

		private void deviceListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateSelections();
		}

		private void UpdateSelections()
		{
			int pingOutNeeded = 0;
			int selections = 0;
			bool sametype = true;
			Device oDevice = null;
			if (deviceListView.SelectedItems.Count != 0)
			{
				deleteToolStripMenuItem.Visible = true;
				// Unreachable devices still in the local subnet are pinged in the background, and
				// only devices that are Online or Unverified with a non-zero address are counted
				// as usable selections for the toolbar.
				Object[] objects = new Object[deviceListView.SelectedItems.Count];
				oDevice = (Device) deviceListView.SelectedItems[0].Tag;
				foreach (ListViewItem o in deviceListView.SelectedItems)
				{
					Device device = (Device) o.Tag;
					// sametype stays true only if every selected device has the same firmware type
					// ID as the first one.
					if( oDevice.FirmwareType.ID != device.FirmwareType.ID )
						sametype = false;
					
					if (device.OnlineStatus != OnlineStatus.Online)
					{
						IPAddress subnetAddress = SubnetConverter.GetSubnetAddress(device.Address, 0);
						if (device.Finder != null)
						{
							if (device.Finder.NetworkInterface != null)
							{
								if ((device.Finder.NetworkInterface.Address != null) && (device.Finder.NetworkInterface.Subnet != null))
								{
									// Both addresses are masked and compared; equal results mean
									// the device lies in the same network as the finder's
									// interface, which is the only case where a ping is attempted.
									uint t1 = Util.MaskIP(device.Address, subnetAddress);
									uint t2 = Util.MaskIP(device.Finder.NetworkInterface.Address, device.Finder.NetworkInterface.Subnet);
									if (t1 == t2)
									{
										if ((device.Address.ToString() != "0.0.0.0") && (device.m_pingCount == 0))
										{
											bool useActualAddress = true;
											// When the configured IPAddress differs from the
											// current Address, the ping thread is told to prefer
											// the configured one.
											if ((device.IPAddress != null) && (!device.Address.Equals(device.IPAddress)))
												useActualAddress = false;
											LaunchPingThread(device, useActualAddress);
										}
									}
								}
							}
						}
					}
					if ((device.OnlineStatus != OnlineStatus.Online) && (device.OnlineStatus != OnlineStatus.Unverified))
					{
						pingOutNeeded++;
						continue;
					}
					if (Util.IPToUInt32(device.Address) == 0)
					{
						pingOutNeeded++;
						continue;
					}
					objects[selections] = device;
					selections++;
				}
			}
			else
			{
				deleteToolStripMenuItem.Visible = false;
			}

			// oDevice is the first selected device even if it was not counted, while selections
			// counts only the usable ones.
			processToolBarAndMenu(selections, oDevice, sametype);
		}

		private void processToolBarAndMenu(int numDevices, Device device, bool sameType)
		{
			try
			{
				bool anySelected = numDevices > 0;
				// Assign stays available with no selection or a multiple selection; with exactly
				// one usable device it follows CanAssign. Upgrade needs all selected devices to
				// share a firmware type.
				bool assign = (numDevices == 0 || numDevices > 1 || (numDevices == 1 && device != null && device.CanAssign));
				bool upgrade = (sameType && device != null && device.CanUpgrade);
				bool saverecords = (numDevices == 1 && device != null && device.HasSetupRecords);
				tsbAssign.Visible = assign;
				tsbUpgrade.Visible = upgrade;
				assignIPAddressToolStripMenuItem.Enabled = assign;
				upgradeToolStripMenuItem.Enabled = upgrade;
				saveSetupRecordsToolStripMenuItem.Enabled = saverecords;
				resetToolStripMenuItem.Enabled = anySelected;

				printToolStripMenuItem.Enabled = true;
				printPreviewToolStripMenuItem.Enabled = true;

				if (deviceListView.Visible)
				{
					this.selectAllToolStripMenuItem.Enabled = true;
					this.clearSelectionToolStripMenuItem.Enabled = true;
					iconsToolStripMenuItem.Enabled = true;
					detailsToolStripMenuItem.Enabled = true;
					saveToolStripMenuItem.Enabled = true;
					saveAsToolStripMenuItem.Enabled = true;

					if (deviceListView.SelectedItems.Count > 0)
					{
						this.deleteToolStripMenuItem.Enabled = true;
					}
					else
					{
						this.deleteToolStripMenuItem.Enabled = false;
					}
				}
				else
				{
					this.selectAllToolStripMenuItem.Enabled = false;
					this.clearSelectionToolStripMenuItem.Enabled = false;
					this.deleteToolStripMenuItem.Enabled = false;
					this.iconsToolStripMenuItem.Enabled = false;
					this.detailsToolStripMenuItem.Enabled = false;
					this.saveToolStripMenuItem.Enabled = false;
					this.saveAsToolStripMenuItem.Enabled = false;

					// Printing is disabled when the second tab is shown while the list is hidden.
					if (tabControl1.SelectedIndex == 1)
					{
						this.printToolStripMenuItem.Enabled = false;
						this.printPreviewToolStripMenuItem.Enabled = false;
					}
				}
								
				// An empty device tree overrides the choices above and disables every view, save
				// and print command.
				if (this.deviceTreeView.DeviceTree.Nodes.Count == 0)
				{
					this.expandAllToolStripMenuItem.Enabled = false;
					this.collapseAllToolStripMenuItem.Enabled = false;
					this.deviceNodeTextToolStripMenuItem.Enabled = false;
					this.selectAllToolStripMenuItem.Enabled = false;
					this.clearSelectionToolStripMenuItem.Enabled = false;
					this.deleteToolStripMenuItem.Enabled = false;
					this.iconsToolStripMenuItem.Enabled = false;
					this.detailsToolStripMenuItem.Enabled = false;
					this.saveToolStripMenuItem.Enabled = false;
					this.saveAsToolStripMenuItem.Enabled = false;
					this.printToolStripMenuItem.Enabled = false;
					this.printPreviewToolStripMenuItem.Enabled = false;
				}
				else
				{
					this.expandAllToolStripMenuItem.Enabled = true;
					this.collapseAllToolStripMenuItem.Enabled = true;
					this.iconsToolStripMenuItem.Enabled = true;
					this.detailsToolStripMenuItem.Enabled = true;
					this.deviceNodeTextToolStripMenuItem.Enabled = true;
				}
			}
			catch
			{
			}
		}

		void Remove_Click(object sender, System.EventArgs e)
		{
			// Stops any running ping, and the short sleep gives the ping thread time to notice
			// before devices are removed.
			m_cancelAllPings = true;
			Thread.Sleep(100);
			// Iterates over a copy because removing items from deviceListView.Items while
			// enumerating it directly would break the enumeration.
			foreach (ListViewItem lvi in new ArrayList(deviceListView.Items))
			{
				if (lvi.Selected == true)
				{
					Device device = (Device) lvi.Tag;
					this.deviceTreeView.RemoveDeviceNode(device.HardwareAddress.ToString());
					lvi.Remove();
				}
			}

		}

		private bool NetworkTest()
		{
			return true;
		}

		void Assign_Click(object sender, System.EventArgs e)
		{
			XToolResource.WriteToLogFile("Assign IP", false);
			// Ignored while a task marked by Busy(true) is running.
			if (m_busy)
			{
				return;
			}
			m_cancelAllPings = true;

			if (!NetworkTest())
			{
				return;
			}

			Device device = null;
			int num = deviceListView.SelectedItems.Count;
			if (num == 1)
			{
				device = (Device)(deviceListView.SelectedItems[0].Tag);
			}

			// Without exactly one list selection, the device selected in the tree is used instead.
			if (device == null)
			{
				TreeNode selectedNode = deviceTreeView.DeviceTree.SelectedNode;
				if (selectedNode is DeviceTreeNode)
				{
					device = ((DeviceTreeNode)(selectedNode)).Device;
				}
			}

			if (device != null)
			{
				if ((device.OnlineStatus == OnlineStatus.Online) || (device.OnlineStatus == OnlineStatus.Unverified))
				{
					OnStatus(this, new StatusEventArgs(LtxResource.GetString("Task", "GetConfig"), 3, false, ProgressBarStyle.Continuous));
					try
					{
						// Configuration is refreshed before the dialog opens; a failure is
						// reported only for a device marked Online, since Unverified devices are
						// expected to fail.
						device.GetConfiguration();
					}
					catch (Exception exce)
					{
						if (device.OnlineStatus == OnlineStatus.Online)
						{
							MessageBox.Show(this, exce.Message + LtxResource.GetString("Message", "CheckNetConnection"), exce.Source);
						}
					}
					OnStatus(this, null);
				}
			}

			FormAssign formAssign;
			if (device == null)
			{
				// With no device, the text of the first child under the tree's top node is passed
				// as the group name, or an empty string if that node is absent.
				TreeNode node = deviceTreeView.DeviceTree.TopNode.FirstNode;
				string selectedGroupName = "";
				if (node != null)
				{
					selectedGroupName = node.Text;
				}
				formAssign = new FormAssign(m_worker, device, selectedGroupName);
			}
			else
			{
				formAssign = new FormAssign(m_worker, device, "");
			}
			// While the modal assign dialog is open, UpdateDevice moves web and telnet views from
			// the old Device object to the updated one.
			assigning = true;
			formAssign.ShowDialog();
			assigning = false;
			System.GC.Collect();
		}

		public ListViewItem FindItemByHardwareAddress(string addr)
		{
			// Any exception while scanning, such as an item whose Tag is not a Device, ends the
			// search with null.
			try
			{
				foreach (ListViewItem lvi in deviceListView.Items)
				{
					Device device = (Device)lvi.Tag;
					if( device.HardwareAddress == addr )
						return lvi;
				}
			}
			catch
			{}
			return null;
		}

		public ListViewItem FindItemInDeviceDetails(string itemText)
		{
			try
			{
				foreach (ListViewItem lvi in listViewDetails.Items)
				{
					if (lvi != null)
					{
						if (lvi.Text == itemText )
							return lvi;
					}
				}
			}
			catch
			{}
			return null;
		}

		public ListViewItem FindItemByIPAddress(System.Net.IPAddress addr)
		{
			try
			{
				foreach (ListViewItem lvi in deviceListView.Items)
				{
					Device device = (Device)lvi.Tag;
					if( device.Address != null )
						if( device.Address.Equals(addr) )
							return lvi;
				}
			}
			catch
			{}
			return null;
		}

		private void UpdateTabText(Device device)
		{
			if (device != null)
			{
				// Rows of the details list are found by their fixed English label text; a row that
				// is missing is skipped.
				ListViewItem item = FindItemInDeviceDetails("IP Address");
				if (item != null)
					item.SubItems[1].Text = device.Address.ToString();

				item = FindItemInDeviceDetails("Subnet Mask");
				if (item != null)
					item.SubItems[1].Text = device.Subnet.ToString();

				item = FindItemInDeviceDetails("Gateway");
				if (item != null)
					item.SubItems[1].Text = device.Gateway.ToString();

				item = FindItemInDeviceDetails("Status");
				if (item != null)
					item.SubItems[1].Text = device.OnlineStatus.ToString();

				// The web and telnet views are given the device's current address so they connect
				// to the right host.
				WebConfig webConfig = (WebConfig)device.WebConfig;
				if (webConfig != null)
				{
					webConfig.Dock = DockStyle.Fill;
					webConfig.IPAddress = device.Address.ToString();
				}

				TelnetConfig telnetConfig = (TelnetConfig)device.TelnetConfig;
				if (telnetConfig != null)
				{
					telnetConfig.IPAddress = device.Address.ToString();
				}
			}
		}

		public void UpdateDevice(Device device, bool AddNew)
		{
			ListViewItem lvi = FindItemByHardwareAddress(device.HardwareAddress);
			DeviceTreeNode tn;

			tn = this.deviceTreeView.FindDeviceTreeNodeByHwAddress(this.deviceTreeView.DeviceTree.Nodes, device.HardwareAddress.ToString());
			if (tn != null)
			{
				// During an assignment the tree node may still hold the previous Device object for
				// the same hardware address; its config views are handed to the new object before
				// the node is updated.
				if (assigning && tn.Device != null && tn.Device != device)
				{
					WebConfig webConfig = (WebConfig)tn.Device.WebConfig;
					if (webConfig != null)
					{
						webConfig.Dock = DockStyle.Fill;
						webConfig.Device = device;
						device.WebConfig = webConfig;
					}

					TelnetConfig telnetConfig = (TelnetConfig)tn.Device.TelnetConfig;
					if (telnetConfig != null)
					{
						telnetConfig.Device = device;
						device.TelnetConfig = telnetConfig;
					}

					tn.Device = device;
				}

				this.deviceTreeView.SetDeviceNodeText(tn);

				if (tn.IsSelected)
				{
					UpdateTabText(device);
				}
			}

			// An existing list item is retagged with the new Device and refreshed; a new item is
			// created only when AddNew is true.
			if (lvi != null)
			{
				lvi.Tag = device;
				if (!device.IsPropertyChangedSet)
					device.PropertyChanged += new PropertyChangedEventHandler(DeviceChanged);
				UpdateListViewItem(lvi);
				return;
			}
			else if (lvi == null)
			{
				if (!AddNew)
				{
					return;
				}
				{
					// A main item plus five "-" placeholders give the six columns that
					// UpdateListViewItem fills by index 0 to 5.
					lvi = new ListViewItem();
					lvi.Tag = device;
					lvi.SubItems.Add("-");
					lvi.SubItems.Add("-");
					lvi.SubItems.Add("-");
					lvi.SubItems.Add("-");
					lvi.SubItems.Add("-");

					deviceListView.Items.Add(lvi);
					if (!device.IsPropertyChangedSet)
						device.PropertyChanged += new PropertyChangedEventHandler(DeviceChanged);
				}
			}
			UpdateListViewItem(lvi);
			System.GC.Collect();
		}

		private void UpdateListViewItem(ListViewItem lvi)
		{
			Device device = (Device)lvi.Tag;

			// The list icon index is the numeric value of the OnlineStatus enum, so the image list
			// order must follow the enum order.
			if (lvi.ImageIndex != (int)device.OnlineStatus)
				lvi.ImageIndex = (int)device.OnlineStatus;

			DeviceTreeNode dtn = this.deviceTreeView.FindDeviceTreeNode(this.deviceTreeView.DeviceTree.Nodes, device);
			if (dtn != null)
			{
				if (device.OnlineStatus == OnlineStatus.Online)
				{
					dtn.ImageIndex = 1;
					dtn.SelectedImageIndex = 1;
				}
				else if (device.OnlineStatus == OnlineStatus.Unreachable)
				{
					dtn.ImageIndex = 4;
					dtn.SelectedImageIndex = 4;
				}
				else
				{
					dtn.ImageIndex = 2;
					dtn.SelectedImageIndex = 2;
				}
			}

			string[] str = new string[6];
			string prodType = device.ProductType.ToString();
			// Falls back to the firmware type name when the product type text is empty or
			// whitespace.
			if (prodType == null || prodType.Trim() == "")
				prodType = device.FirmwareType.Name;
			str[0] = prodType;
			str[1] = device.m_name;
			str[2] = device.m_group;
			str[3] = device.Address.ToString();
			str[4] = device.HardwareAddress;
			str[5] = LtxResource.GetString("OnlineStatus", device.OnlineStatus.ToString());

			for (int i = 0; i < 6; i++)
			{
				// A column is written only when its text changes, and it is left alone when both
				// old and new values are empty, which avoids needless redraws.
				if (((str[i] != null) && (str[i].Length != 0)) || ((lvi.SubItems[i].Text != null) && (lvi.SubItems[i].Text.Length != 0)))
				{
					if (lvi.SubItems[i].Text.CompareTo(str[i]) != 0)
					{
						lvi.SubItems[i].Text = str[i];
					}
				}
			}

			// Unverified devices and devices without an address are drawn in red.
			if ((device.OnlineStatus == OnlineStatus.Unverified) || (Util.IPToUInt32(device.Address) == 0))
			{
				lvi.ForeColor = Color.Red;
			}
			else
			{
				lvi.ForeColor = Color.Black;
			}
		}

		private void UpdateListViewItems()
		{
			foreach (ListViewItem lvi in deviceListView.Items)
			{
				UpdateListViewItem(lvi);
			}

			// Re-runs the selection logic so toolbar, menus and background pings match the
			// refreshed items.
			deviceListView_SelectedIndexChanged(deviceListView, null);
		}

		private void Busy(bool state)
		{
			if (state == true)
			{
				m_busy = true;
				// Tooltips are saved only on the first Busy(true), so nested calls do not
				// overwrite the originals with the busy message.
				if (savedToolTips == null)
				{
					savedToolTips = new string[toolStrip1.Items.Count];
					for (int i = 0; i < toolStrip1.Items.Count; i++)
					{
						savedToolTips[i] = toolStrip1.Items[i].ToolTipText;
						toolStrip1.Items[i].ToolTipText = "Please try again later...\nA task is currently being performed\nthat cannot be interrupted.";
					}
				}
			}
			else
			{
				// While m_forceBusy is set, Busy(false) leaves the form busy and the busy tooltips
				// in place.
				if (m_forceBusy == false)
				{
					m_busy = false;
					ToolTip tt = new ToolTip();
					tt.Show("", toolStrip1, 0);
					tt.Dispose();

					if (savedToolTips != null)
					{
						try
						{
							// Restoring is wrapped in a try because the number of toolbar items
							// may differ from the saved array.
							for (int i = 0; i < toolStrip1.Items.Count; i++)
							{
								toolStrip1.Items[i].ToolTipText = savedToolTips[i];
							}
						}
						catch
						{ }
						savedToolTips = null;
					}
				}
			}
		}

		private void Search(object sender, System.EventArgs e, bool overrideBusy)
		{
			// overrideBusy lets a caller start a search while m_busy is set; m_worker being busy
			// still blocks it.
			if (m_busy && !overrideBusy)
			{
				return;
			}

			m_cancelAllPings = true;
			showRed = true;

			if (m_worker.Busy)
			{
				processBusyWarning();
				return;
			}

			Busy(true);
			searchToolStripMenuItem.Enabled = false;
			assignIPAddressToolStripMenuItem.Enabled=false;
			tabControl1.Visible = false;
			tabControl1.SelectedIndex = 0;
			deviceListView.Visible = true;
			currentlySelectedDevice = null;
			// The list is cleared and all selection-dependent commands are disabled before the
			// search progress starts.
			deviceListView.Items.Clear();
			deviceListView.Refresh();
			processToolBarAndMenu(0, null, false);

            StartProgressMarquee(
				new StatusEventArgs(LtxResource.GetString("Status", "SearchingAll"), 0, true, ProgressBarStyle.Continuous)
				);
			deviceTreeView.Refresh();
			
			System.GC.Collect();
		}

		private void GetConfig(object sender, System.EventArgs e)
		{
			// Slots for selected devices that are neither Online nor Unverified stay null in the
			// array passed to the task group.
			TaskGetConfig[] tg = new TaskGetConfig[deviceListView.SelectedItems.Count];
			for (int j = 0; j < deviceListView.SelectedItems.Count; j++)
			{
				Device device = (Device)deviceListView.SelectedItems[j].Tag;
				if ((device.OnlineStatus == OnlineStatus.Online) || (device.OnlineStatus == OnlineStatus.Unverified))
				{
                    tg[j] = new TaskGetConfig(device);
				}
				UpdateDevice(device, false);
			}
			m_worker.AddTask(new TaskGroup(LtxResource.GetString("Task", "GetConfig"), tg));
		}
	}
}
