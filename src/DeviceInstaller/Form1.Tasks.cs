/*
 * Handles the completion of background tasks queued on m_worker. The task's runtime type selects a
 * branch that refreshes the device list and tree, reports the result, or queues a follow-up
 * search, add or ping. A recovery run disables the interface before its task is queued, and the
 * interface is enabled again when that task completes or on cancel or abort. Closing the form
 * saves settings, warns about modified devices and outstanding tasks, and stops the worker. The
 * options dialog copies settings in, and on OK copies them back to the form, the tree view and
 * XToolResource.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Net;
using System.Diagnostics;
using Lormerio.Common;
using Lormerio.Platforms;
using Lormerio.Platforms.Evolution.XPort;
using Lormerio.Platforms.Firmware;
using Lormerio.Windows.Forms;

namespace DeviceInstaller
{
	public partial class Form1 : System.Windows.Forms.Form
	{
        #region inits

		/// <summary>
		/// Called for each finished task. A task with an Exception and LogErrors false only gets a
		/// message box. Every other task, including a failed one with LogErrors true, goes to
		/// exactly one branch chosen by its exact runtime type. TaskAssign is matched with
		/// IsSubclassOf, so only derived types enter that branch.
		/// </summary>
		void OnComplete(object obj, TaskEventArgs e)
		{
            XToolResource.WriteToLogFile("OnComplete",false);
            if (e.Task.Exception != null && e.Task.LogErrors == false)
            {
				MessageBox.Show(this, e.Task.Exception.Message, e.Task.ToString());
            } else
            {
                System.Type type = e.Task.GetType();
                // This is an exact type comparison, so a subclass of TaskSearch would not take
                // this branch.
                if (type == typeof(TaskSearch))
                {
                    XToolResource.WriteToLogFile("TaskSearch: Complete", false);
                    bool bIpNotSet = false;
                    bool bOnlineStatusRed = false;
                    TaskSearch task = (TaskSearch)e.Task;
                    // A null or empty SearchResults array goes to the not-found branch, which
                    // clears the list view.
                    if (task.SearchResults != null && task.SearchResults.Length > 0)
                    {
                        XToolResource.WriteToLogFile("TaskSearch: Complete: Device(s) Found", false);
                        for (int i = 0; i < task.SearchResults.Length; ++i)
                        {
                            Device device = task.SearchResults[i];
                            // DeviceChanged is hooked only while the device reports that no
                            // PropertyChanged subscriber is set. A device returned by repeated
                            // searches is therefore not subscribed twice.
                            if (device.IsPropertyChangedSet == false)
                            {
                                device.PropertyChanged += new PropertyChangedEventHandler(DeviceChanged);
                            }
                            // task.Device is set when the search was created for one device, as in
                            // the TaskSetConfig branch below. The result with the same hardware
                            // address supplies the status and address, which are copied into that
                            // instance.
                            if (task.Device != null)
                            {
                                if (device.HardwareAddress == task.Device.HardwareAddress)
                                {
                                    task.Device.OnlineStatus = device.OnlineStatus;
                                    task.Device.Address = device.Address;
                                }
                            }

                            // Applies only when exactly one row is selected and Upgrade is
                            // disabled. If this result is the selected device and is now Online,
                            // its tools and menus are refreshed.
                            if ((deviceListView.SelectedItems.Count == 1) && (upgradeToolStripMenuItem.Enabled == false))
                            {
                                Device selectedDevice = (Device)deviceListView.SelectedItems[0].Tag;
                                if (task != null && task.Device != null && device != null)
                                {
                                    if ((device.HardwareAddress == selectedDevice.HardwareAddress) &&
                                        (device.OnlineStatus == OnlineStatus.Online))
                                    {
                                        task.Device.OnlineStatus = device.OnlineStatus;
                                        UpdateToolAndMenu(device, true, true);
                                    }
                                }
                            }
                            UpdateDevice(device, task.AddNew);

                            // The tree is searched by the hardware address string. If that node is
                            // the selected one, processNodeSelect runs again so the selection
                            // reflects the device just updated.
                            DeviceTreeNode newSelected = deviceTreeView.FindDeviceTreeNodeByHwAddress(deviceTreeView.DeviceTree.Nodes, device.HardwareAddress.ToString());
                            if (newSelected != null && newSelected.IsSelected)
                            {
                                XToolResource.WriteToLogFile("TaskSearch: Complete: Calling processNodeSelect", false);
                                processNodeSelect(newSelected);
                            }
                            // These flags accumulate over all results: PasswordRequired sets
                            // bOnlineStatusRed, and an address that converts to 0 sets bIpNotSet.
                            if (device.OnlineStatus == OnlineStatus.PasswordRequired)
                            {
                                bOnlineStatusRed = true;
                            }
                            if (Util.IPToUInt32(device.Address) == 0)
                            {
                                bIpNotSet = true;
                            }
                        }

                        // With the list view visible, both flags are reset and recomputed from the
                        // selected rows only, so with no selection they stay false. The scan
                        // breaks at the first selected device that trips either flag, so at most
                        // one flag ends up true.
                        if (deviceListView.Visible)
                        {
                            bOnlineStatusRed = false;
                            bIpNotSet = false;

                            if (deviceListView.SelectedItems.Count != 0)
                            {
                                foreach (ListViewItem item in deviceListView.SelectedItems)
                                {
                                    Device device = (Device)item.Tag;
                                    if (device.OnlineStatus == OnlineStatus.PasswordRequired)
                                    {
                                        bOnlineStatusRed = true;
                                        break;
                                    }
                                    if (Util.IPToUInt32(device.Address) == 0)
                                    {
                                        bIpNotSet = true;
                                        break;
                                    }
                                }
                            }

                            // m_bMessageShown limits the red-device warning to one showing for as
                            // long as the flag stays set. Otherwise OnStatus is called with null.
                            if (m_bMessageShown == false && (bOnlineStatusRed || bIpNotSet))
                            {
                                m_bMessageShown = true;
                                OnStatus(this, new StatusEventArgs(LtxResource.GetString("Message", "RedDevices"), 11, false, ProgressBarStyle.Continuous));
                                m_tempRedDevice = true;
                            }
                            else
                            {
                                OnStatus(this, null);
                            }
                        }
                    }
                    else
                    {
                        // Every row is removed before the no-devices message, so the list is empty
                        // after an unsuccessful search.
                        XToolResource.WriteToLogFile("TaskSearch: Complete: Device(s) Not Found", false);
                        foreach (ListViewItem item in deviceListView.Items)
                        {
                            item.Remove();
                        }
                        MessageBox.Show(Mediator.GetForm("FormMain"), LtxResource.GetString("Message", "NoDevicesFound"), LtxResource.GetString("Caption", "NoDevicesFound"));
                    }
                    // For a search created with AddNew, rows whose device is still Unknown after
                    // the updates above are dropped.
                    if (task.AddNew == true)
                    {
                        foreach (ListViewItem item in deviceListView.Items)
                        {
                            Device dev = (Device)item.Tag;
                            if (dev.OnlineStatus == OnlineStatus.Unknown)
                            {
                                item.Remove();
                            }
                        }
                    }
                    // Reached whether or not devices were found, so Busy is cleared and Search is
                    // enabled again in both outcomes.
                    Busy(false);
                    searchToolStripMenuItem.Enabled = true;
                } else if (type == typeof(TaskAdd))
                {
                    XToolResource.WriteToLogFile("TaskAdd: Complete", false);
                    TaskAdd task = (TaskAdd)e.Task;
                    // A null SearchResult is reported with task.Address formatted into the failure
                    // text. Otherwise the device goes through UpdateDevice with addNew true.
                    if (task.SearchResult != null)
                    {
                        Device device = task.SearchResult;
                        UpdateDevice(device, true);
                    }
                    else {
                        MessageBox.Show(this, string.Format(LtxResource.GetString("Message", "AddDeviceFail"), task.Address), LtxResource.GetString("Caption", "AddDeviceFail"));
                    }
                } else if (type == typeof(TaskGroup))
                {
                    XToolResource.WriteToLogFile("TaskGroup: Complete", false);
                    // Completing a group task refreshes all list view rows.
                    UpdateListViewItems();
                } else if (type == typeof(TaskGetConfig))
                {
                    XToolResource.WriteToLogFile("TaskGetConfig: Complete", false);
					// The device read by the task is pushed to the list and tree without adding a
					// new row.
					TaskGetConfig task = (TaskGetConfig)e.Task;
					UpdateDevice(task.Device, false);
                } else if (type == typeof(TaskSetConfig) ||
                           type == typeof(TaskRecover) ||
                           type.IsSubclassOf(typeof(TaskAssign)) ||
                           type == typeof(TaskPrePing) ||
                           type == typeof(TaskPing) ||
                           type == typeof(TaskSetPartition) ||
                           type == typeof(TaskPutFileViaFTP)
                           )
                {
                    // Each task type below gets its own handling, matched in the same order as the
                    // condition above.
                    if (type == typeof(TaskSetConfig))
                    {
                        XToolResource.WriteToLogFile("TaskSetConfig: Complete", false);
                        TaskSetConfig task = (TaskSetConfig)e.Task;
                        // A failure here reaches the message box only when LogErrors is true,
                        // because the false case was already handled at the top.
                        if (task.Exception != null)
                        {
                            MessageBox.Show(this, e.Task.Exception.Message);
                        }
                        else
                        {
                            // ipaddress is read before UpdateDevice. The mask tests below use this
                            // earlier value, while the zero test reads IPAddress again.
                            uint ipaddress = Util.IPToUInt32(task.Device.IPAddress);
                            UpdateDevice(task.Device, false);
                            // Follow-up work is queued only when the device is not Online after
                            // the configuration was set.
                            if (task.Device.OnlineStatus != OnlineStatus.Online)
                            {
                                XToolResource.WriteToLogFile("TaskSetConfig: Complete: Device status is not Online, it is " + task.Device.OnlineStatus.ToString(), false);
                                bool bDHCP = false;
                                // For an XPortARDevice, either m_DHCP or m_Bootp being set routes
                                // the device to a search instead of a ping.
                                if (task.Device is XPortARDevice)
                                {
                                    XPortARDevice dev = (XPortARDevice)task.Device;
                                    bDHCP = dev.m_DHCP || dev.m_Bootp;
                                }

                                //Make sure that if the ip address is null or 0.0.0.0 or DHCP, the window does not appear.
                                if ( Util.IPToUInt32(task.Device.IPAddress) == 0 || (( ( ipaddress & 0x70000) > 0 ) && ( ipaddress & 0xFFF8FFFF) == 0 ) || bDHCP == true)
                                {
                                    // The mask test passes only when every set bit lies inside
                                    // 0x70000. For 0x00030000, & 0x70000 gives 0x30000 > 0 and &
                                    // 0xFFF8FFFF gives 0, so it passes; 0x00030001 leaves 0x1
                                    // under 0xFFF8FFFF, so it fails. The search carries
                                    // task.Device so its completion copies status and address back
                                    // into it.
                                    TaskSearch SearchTask;
                                    int interval = 2;
                                    SearchTask = new TaskSearch(task.Device.Finder, false, task.Device);
                                    m_worker.AddTask(SearchTask, interval);
                                }
                                else if (IsGordianSetTask(task) == false)
                                {
                                    // When IsGordianSetTask returns false, CanAssign is saved,
                                    // forced true for the LaunchPingThread call and restored
                                    // afterwards. The ping starts with assignment allowed while
                                    // the device's stored value is unchanged once the call
                                    // returns.
                                    bool bCanAssign = task.Device.CanAssign;
                                    task.Device.CanAssign = true;
                                    LaunchPingThread(task.Device, false);
                                    task.Device.CanAssign = bCanAssign;
                                }
                            }
                        }
                    }
                    else if (type == typeof(TaskRecover))
                    {
                        // A success or error message is shown, and then the interface disabled by
                        // Recover_Click is enabled again.
                        XToolResource.WriteToLogFile("TaskRecover: Complete", false);
                        if (e.Task.Exception != null)
                        {
                            MessageBox.Show(this, "Error: \n" + e.Task.Exception.Message);
                        }
                        else
                        {
                            MessageBox.Show(this, LtxResource.GetString("Message", "RecoverySuccessful"), LtxResource.GetString("Caption", "RecoverySuccessful"));
                        }
                        EnableUserInterface();
                    }
                    else if (type.IsSubclassOf(typeof(TaskAssign)))
                    {
                        XToolResource.WriteToLogFile("TaskAssign: Complete", false);
                        TaskAssign task = (TaskAssign)e.Task;

                        // The device is marked ConfigurationUpdated before its tools, menus and
                        // row are refreshed.
                        if (task.Device != null)
                        {
                            task.Device.OnlineStatus = OnlineStatus.ConfigurationUpdated;
                            UpdateToolAndMenu(task.Device, false, false);
                            UpdateDevice(task.Device, false);
                        }

                        uint ipaddress = 0;
                        if (task.IPAddress != null)
                        {
                            ipaddress = Util.IPToUInt32(task.IPAddress);
                        }
                        // A search is queued instead of a ping in these cases: a null address, an
                        // address that converts to 0, the same bit pattern as in the TaskSetConfig
                        // branch, or a low byte equal to 169. For example, any value ending in
                        // 0xA9 takes the search path.
                        if (task.IPAddress == null || ipaddress == 0 || ((ipaddress & 0x70000) > 0 && (ipaddress & 0xFFF8FFFF) == 0) || (ipaddress & 0xFF) == 169)
                        {
                            int interval = 5;
                            TaskSearch SearchTask;

                            SearchTask = new TaskSearch(task.Device.Finder, false);
                            m_worker.AddTask(SearchTask, interval);
                        }
                        else
                        {
                            if (task.Device != null && task.Device.Address != null)
                            {
                                ipaddress = Util.IPToUInt32(task.Device.Address);
                            }

                            // The ping uses the same save, force and restore of CanAssign as in
                            // the TaskSetConfig branch.
                            bool bCanAssign = task.Device.CanAssign;
                            task.Device.CanAssign = true;
                            LaunchPingThread(task.Device, false);
                            task.Device.CanAssign = bCanAssign;

                            // TaskAssignGordian is followed by a full search. Other assign tasks
                            // get a TaskAdd for the assigned address. Each passes its own second
                            // argument to AddTask, 4 or 10.
                            if (type == typeof(TaskAssignGordian))
                            {
                                TaskSearch Search = new TaskSearch(task.Device.Finder, false);
                                m_worker.AddTask(Search, 4);
                            }
                            else
                            {
                                TaskAdd Add = new TaskAdd(task.Device.Finder, task.IPAddress );
                                m_worker.AddTask(Add, 10);
                            }
                        }
                    }
                    else if (type == typeof(TaskPrePing))
                    {
                        XToolResource.WriteToLogFile("TaskPrePing: Complete", false);
                        TaskPrePing task = (TaskPrePing)e.Task;
                        // The ping count is set to 1, and Address becomes the IPAddress the ping
                        // uses. The device shows as OfflineFadedAssigned until the ping thread,
                        // started with true, reports back.
                        task.Device.m_pingCount = 1;
                        task.Device.IPAddress = task.Device.Address;
                        task.Device.OnlineStatus = OnlineStatus.OfflineFadedAssigned;
                        UpdateToolAndMenu(task.Device, false, true);
                        UpdateDevice(task.Device, false);

                        bool bCanAssign = task.Device.CanAssign;
                         task.Device.CanAssign = true;
                       LaunchPingThread(task.Device, true);
                        task.Device.CanAssign = bCanAssign;
                    }
                    else if (type == typeof(TaskPing))
                    {
                        XToolResource.WriteToLogFile("TaskPing: Complete", false);
                        TaskPing task = (TaskPing)e.Task;
                        // Gordian devices are rediscovered with a search, and others with a
                        // TaskAdd for their IPAddress. A null Device fails the is test and goes to
                        // the else branch, where the null check stops it.
                        if (task.Device is Lormerio.Platforms.Gordian.Device)
                        {
                            if (task.Device != null && task.Device.Finder != null)
                            {
                                TaskSearch Search = new TaskSearch(task.Device.Finder, false);
                                m_worker.AddTask(Search);
                            }
                        }
                        else
                        {
                            if (task.Device != null && task.Device.Finder != null)
                            {
                                TaskAdd Add = new TaskAdd(task.Device.Finder, task.Device.IPAddress );
                                m_worker.AddTask(Add);
                            }
                        }
                    }
                    else if (type == typeof(TaskSetPartition))
                    {
                        XToolResource.WriteToLogFile("TaskSetPartition: Complete", false);
                        TaskSetPartition task = (TaskSetPartition)e.Task;
                        // The ping thread is started only if the partition task allows it.
                        if (task.AllowPingThread)
                        {
                            LaunchPingThread(task.Device, true);
                        }
                    }
                    else if (type == typeof(TaskPutFileViaFTP))
                    {
                        // Only LogErrors true needs handling here, because the false case returned
                        // at the top.
                        if (e.Task.Exception != null && e.Task.LogErrors == true)
                        {
                            MessageBox.Show(this, e.Task.Exception.Message, e.Task.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counterpart of DisableUserInterface. It clears Busy and enables the menus, tab control,
        /// tree and list again. It is called after recovery completes, on cancel, on abort, and
        /// when queuing a recovery fails.
        /// </summary>
        private void EnableUserInterface()
        {

            Busy(false);

            this.deviceTreeView.Enabled = true;
            this.deviceListView.Enabled = true;
            this.editToolStripMenuItem.Enabled = true;
            this.viewToolStripMenuItem.Enabled = true;
            this.deviceListToolStripMenuItem.Enabled = true;
            this.toolsToolStripMenuItem.Enabled = true;
            this.newToolStripMenuItem.Enabled = true;
            this.openToolStripMenuItem.Enabled = true;
            this.saveToolStripMenuItem.Enabled = true;
            this.saveAsToolStripMenuItem.Enabled = true;
            this.printToolStripMenuItem.Enabled = true;
            this.printPreviewToolStripMenuItem.Enabled = true;

            this.tabControl1.Enabled = true;

            this.deviceTreeView.Enabled = true;
            this.exitToolStripMenuItem.Enabled = true;
        }

        /// <summary>
        /// Sets Busy and disables every menu the user could start other work from, plus the tab
        /// control, tree and list. EnableUserInterface must follow, or the form stays locked.
        /// </summary>
        private void DisableUserInterface()
        {
            Busy(true);

            this.editToolStripMenuItem.Enabled = false;
            this.viewToolStripMenuItem.Enabled = false;
            this.deviceListToolStripMenuItem.Enabled = false;
            this.toolsToolStripMenuItem.Enabled = false;

            this.newToolStripMenuItem.Enabled = false;
            this.openToolStripMenuItem.Enabled = false;
            this.saveToolStripMenuItem.Enabled = false;
            this.saveAsToolStripMenuItem.Enabled = false;
            this.printToolStripMenuItem.Enabled = false;
            this.printPreviewToolStripMenuItem.Enabled = false;
            this.exitToolStripMenuItem.Enabled = false;

            this.tabControl1.Enabled = false;
            this.deviceTreeView.Enabled = false;
            this.deviceListView.Enabled = false;
        }

		/// <summary>
		/// After a cancellation, selections and rows are refreshed and the interface is enabled
		/// before the message from e.Str is shown.
		/// </summary>
		void OnCancel(object obj, Lormerio.Platforms.CancelEventArgs e)
		{
            UpdateSelections();
            UpdateListViewItems();
            EnableUserInterface();
            MessageBox.Show(this, e.Str);
		}

        /// <summary>
        /// Shows the recovery dialog and, on OK with a model selected, queues a TaskRecover. Any
        /// exception, including a bad port parse, is caught by the outer handler and shown.
        /// </summary>
        private void Recover_Click(object sender, System.EventArgs e)
        {
            try
            {
                Lormerio.Platforms.DeviceFinder finder = new Lormerio.Platforms.DeviceFinder(true);
                if (finder != null)
                {
                    m_frmRecover.Persist = true;
                    m_frmRecover.FirmwareTypes = XToolResource.Products.FirmwareTypes;
                    DialogResult result = m_frmRecover.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        string port = m_frmRecover.comboBoxPort.SelectedItem.ToString();
                        DevicePair desc = (DevicePair)m_frmRecover.comboBoxModel.SelectedItem;
                        if (desc != null)
                        {
                            // The first three characters of the port text are dropped and the rest
                            // is parsed as a short. For example, "COM12" gives "12" and comPort
                            // 12. Non-numeric text or a value above 32767 throws and is reported
                            // by the outer catch.
                            string intPort = port.Substring(3);
                            int comPort = short.Parse(intPort); 
                            FirmwareType fwInfo = m_frmRecover.GetFirmwareType;
                            // The port chosen in the dialog is stored on the firmware type object
                            // passed to the task.
                            fwInfo.DevicePort = m_frmRecover.DevicePort ;

                            // The interface is locked before queuing, and the TaskRecover
                            // completion branch enables it again. If building or queuing the task
                            // throws, the inner catch enables it immediately.
                            DisableUserInterface();

                            try
                            {
                                // Ticking EraseAll overrides the erase type that comes with the
                                // firmware type.
                                TaskRecover recover = new TaskRecover(comPort, m_frmRecover.textBoxFile.Text,
                                    (m_frmRecover.chkEraseAll.Checked ? EraseType.EraseAll : fwInfo.EraseType),
                                    m_frmRecover.Persist, fwInfo, GetVersion() );
                                // A cancel raised by the recovery task is routed to the
                                // cancel-pending-tasks menu item.
                                recover.RecoveryCancel += new RecoveryCancelEventHandler(taskRecover_RecoveryCancel);
                                m_worker.AddTask(recover);
                            }
                            catch (Exception ex)
                            {
                                EnableUserInterface();
                                MessageBox.Show(this, string.Format(LtxResource.GetString("Message", "Error"), ex.Message), LtxResource.GetString("Caption", "Error"));
                            }
                        }
                    }
                }
                else
                {
                    MessageBox.Show(this, LtxResource.GetString("Message", "NoFirmwareTypeList" ) );
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, string.Format(LtxResource.GetString("Message", "Error"), ex.Message), LtxResource.GetString("Caption", "Error"));
            }
        }

        private void taskRecover_RecoveryCancel()
        {
            // PerformClick runs that menu item's own Click handler, so both cancel paths behave
            // the same.
            cancelPendingTasksToolStripMenuItem.PerformClick();
        }

        private void menuItemGetConfig_Click(object sender, System.EventArgs e)
        {
            GetConfig(sender, e);
        }

        private void menuItemSetConfig_Click(object sender, System.EventArgs e)
        {
            SetConfig(sender, e);
        }

        /// <summary>
        /// On closing, pings are told to stop and the marquee is stopped. After a 100 ms sleep the
        /// application values are saved, then the user is asked about modified devices and running
        /// tasks. Declining either prompt cancels the close.
        /// </summary>
        private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

            m_cancelAllPings = true;

            StopProgressMarquee();

            Thread.Sleep( 100);

            SaveAppValues();

            bool modifyFlag = false;
            System.Collections.IEnumerator myEnumerator = deviceListView.Items.GetEnumerator();
            while (myEnumerator.MoveNext())
            {
                ListViewItem item = (ListViewItem)myEnumerator.Current;
                Device device = (Device)item.Tag;
                if (device.Modified)
                {
                    modifyFlag = true;
                }
                // Telnet sessions are disconnected during this scan, before any prompt. Declining
                // the close afterwards still leaves them disconnected.
                TelnetConfig telnetConfig = (TelnetConfig)device.TelnetConfig;
                if (telnetConfig != null)
                {
                    telnetConfig.Disconnect();
                }
            }

            if (modifyFlag == true)
            {
                DialogResult result = MessageBox.Show(this, LtxResource.GetString("Message", "UncommittedItems"), LtxResource.GetString("Caption", "UncommittedItems"), MessageBoxButtons.OKCancel);
                if (result != DialogResult.OK)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // An idle worker is simply disabled. Otherwise the user must confirm, and then all
            // tasks are cancelled before the worker is disabled.
            if (m_worker.Busy == false && m_worker.CurrentTaskRunning == false)
            {
                m_worker.Enabled = false;
            }
            else
            {
                DialogResult result = MessageBox.Show(this, LtxResource.GetString("Message", "OutstandingTasks"), LtxResource.GetString("Caption", "OutstandingTasks"), MessageBoxButtons.OKCancel);
                if (result != DialogResult.OK)
                {
                    e.Cancel = true;
                    return;
                }
                m_worker.CancelAllTasks(false);
                m_worker.Enabled = false;
            }
        }		

        private void deviceListView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // The Delete key runs the same handler as the Remove command.
            if (e.KeyCode == Keys.Delete)
            {
                Remove_Click(sender, e);
            }
        }

        /// <summary>
        /// Enables the interface first, whatever the worker state. It then reports that nothing is
        /// pending, or cancels every task.
        /// </summary>
        private void Abort_Click(object sender, System.EventArgs e)
        {
            EnableUserInterface();

            if (m_worker.Busy == false && m_worker.CurrentTaskRunning == false)
            {
                MessageBox.Show(this, LtxResource.GetString("Message", "NoTasksPending"), LtxResource.GetString("Caption", "NoTasksPending"));
            }
            else
            {
                // The red-device warning is shown and m_tempRedDevice set before cancelling.
                // OnStatus(null) afterwards resets the status, but the flag stays true.
                OnStatus(this, new StatusEventArgs(LtxResource.GetString("Message", "RedDevices"), 11, false, ProgressBarStyle.Continuous));
                m_tempRedDevice = true;
                m_worker.CancelAllTasks(false);
                OnStatus(this, null);
                // Image index 4 of the status strip's image list must exist, and the progress bar
                // is hidden.
                tsStatusText.Image = statusStrip1.ImageList.Images[4];
                tsProgress.Visible = false;
            }

        }

		private void menuItemAutoTask_Click(object sender, System.EventArgs e)
		{
		}

		private void group_OnStatus(object sender, StatusEventArgs e)
		{
		}

		private void group_OnProgress(object sender, ProgressEventArgs e)
		{
		}

		private void m_worker_Complete(object sender, TaskEventArgs e)
		{
			// Only the completion of m_taskgroup matters here. The field is cleared first, then
			// OnConfigure is run through Invoke, which blocks until the form's thread executes it.
			// OnConfigure has an empty body.
			if (e.Task == m_taskgroup)
			{
				m_taskgroup = null;
				Invoke(new TaskEventHandler(OnConfigure), new object[] { sender, e });
			}
		}

		void OnConfigure(object sender, TaskEventArgs e)
		{
        }

		/// <summary>
		/// Copies the current settings into a new FormOptions. A MaxLogFileSize of 0 is raised to 1
		/// on the form itself, even if the dialog is cancelled. On OK, CommitChanges runs before
		/// the values are read back.
		/// </summary>
		private void Options_Click(object sender, System.EventArgs e)
		{
            XTool.FormOptions Options = new XTool.FormOptions(m_NetworkIfaceList, DataDirectory);

			Options.LogUpgrade = LogUpgrade;
			Options.LogSearch = LogSearch;
			Options.LogFile = LogFile;
			Options.DocumentList = DocumentList;
			if (MaxLogFileSize == 0)
			{
				MaxLogFileSize = 1;
			}
			Options.MaxLogFileSize = MaxLogFileSize;
			Options.WarnImportDevices = WarnImportDevices;
			Options.LogFileViewer = LogFileViewer;
			Options.UseCategoryVersion = UseCategoryVersion;
			Options.AllowReset = AllowReset;
			Options.MarkAsUnreachable = MarkAsUnreachable;
			Options.Persist = Persist;
			Options.UnicastWaitTime = UnicastWaitTime;
			Options.BroadcastWaitTime = BroadcastWaitTime;
			Options.FtpReadTimeout = FtpReadTimeout;
			Options.FtpWriteTimeout = FtpWriteTimeout;
			Options.PromptDays = PromptDays;
			Options.PromptPIB = PromptPIB;
			
			DialogResult result = Options.ShowDialog(this);
			if (result == DialogResult.OK)
			{
				Options.CommitChanges();
				LogFile = Options.LogFile;
                DocumentList = Options.DocumentList;
				LogUpgrade = Options.LogUpgrade;
				LogSearch = Options.LogSearch;
				MaxLogFileSize = Options.MaxLogFileSize;
				WarnImportDevices = Options.WarnImportDevices;
				LogFileViewer = Options.LogFileViewer;
				UseCategoryVersion = Options.UseCategoryVersion;
				// The tree view keeps its own copy of UseCategoryVersion, so it is updated
				// alongside the form field.
				deviceTreeView.UseCategoryVersion = UseCategoryVersion;
				AllowReset = Options.AllowReset;
				MarkAsUnreachable = Options.MarkAsUnreachable;
				Persist = Options.Persist;
				UnicastWaitTime = Options.UnicastWaitTime;
				BroadcastWaitTime = Options.BroadcastWaitTime;
				FtpReadTimeout = Options.FtpReadTimeout;
				FtpWriteTimeout = Options.FtpWriteTimeout;
				PromptDays = Options.PromptDays;
				PromptPIB = Options.PromptPIB;

				// The reset menu follows the new AllowReset value.
				UpdateResetMenu(AllowReset);

				// XToolResource gets the logging, timing, FTP and prompt settings.
				// WarnImportDevices, LogFileViewer, UseCategoryVersion and AllowReset are not
				// copied there.
				XToolResource.LogFile = LogFile;
				XToolResource.DocumentList = DocumentList;
				XToolResource.MaxLogFileSize = MaxLogFileSize;
				XToolResource.LogUpgrade = LogUpgrade;
				XToolResource.MarkAsUnreachable = MarkAsUnreachable;
				XToolResource.Persist = Persist;
				XToolResource.LogSearch = LogSearch;
				XToolResource.UnicastWaitTime = UnicastWaitTime;
				XToolResource.BroadcastWaitTime = BroadcastWaitTime;
				XToolResource.FtpReadTimeout = FtpReadTimeout;
				XToolResource.FtpWriteTimeout = FtpWriteTimeout;
				XToolResource.PromptPIB = PromptPIB;
				XToolResource.PromptDays = PromptDays;
			}
		}

		private void Support_Click(object sender, System.EventArgs e)
		{
            // The support address is passed to Process.Start, which opens it with the system's
            // default handler.
            System.Diagnostics.Process.Start("http://www.devicevendor.example/support");
		}

		private void process_Exited(object sender, System.EventArgs e)
		{
		}

        private void Search_Click(object sender, System.EventArgs e)
        {
            // Search is called with false as its third argument.
            Search(sender, e, false);
        }
        #endregion
    }
}
