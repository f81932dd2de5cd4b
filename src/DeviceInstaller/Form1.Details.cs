/*
 * Handles the main form's keyboard shortcuts and a few menu actions, and fills the device details
 * pane when a tree node is selected. A selection enters through
 * deviceTreeView_DeviceTreeAfterSelect, which calls processNodeSelect. For a device node, that
 * reads the device's configuration (up to two tries), calls ProcessConfig to load the Web, Telnet
 * or setup tab, and rebuilds listViewDetails from rows made by CreateListViewItem. For any other
 * node it shows deviceListView and walks the subtree with processNodes, which sets weHaveRed for
 * Cached or zero-address devices so the after-select handler can post a one-time status warning.
 * Several fields are shared across these methods: currentlySelectedDevice, m_ACS, weHaveRed and
 * showRed, plus each device's SelectedTab, WebConfig and TelnetConfig, which keep its tab and
 * editor controls between selections.
 */
namespace DeviceInstaller
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Net;
    using System.Media;

    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;
    using System.Threading;

    using Lormerio.Common;
    using Lormerio.Platforms;
    using Lormerio.Windows.Forms;

    using Lormerio.Platforms.CobOS.XPort;
    using Lormerio.Platforms.Evolution.XPort;

    public partial class Form1 : System.Windows.Forms.Form
    {
        #region Keyboard
        /// <summary>
        /// Maps function keys to the same handlers the menu uses. For F4, F5, F6 and F7 the
        /// matching menu item's Enabled state gates the action, so a key cannot run a command the
        /// menu currently disallows. F2, F3 and F8 act without any such check.
        /// </summary>
        private void Form1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.F2:
                    // Process.Start hands the address to the shell, which opens it in the default
                    // browser.
                    System.Diagnostics.Process.Start("http://www.vendor.example/support");
                    break;
                case Keys.F3:
                    Abort_Click(sender, e);
                    break;
                case Keys.F4:
                    if (pingToolStripMenuItem.Enabled)
                    {
                        Ping_Click(sender, e);
                    }
                    break;
                case Keys.F6:
                    if (addDeviceToolStripMenuItem.Enabled)
                    {
                        AddDevice_Click(sender, e);
                    }
                    break;
                case Keys.F8:
                    Recover_Click(sender, e);
                    break;
                // Ctrl+Shift+S reveals the hidden set-names menu item only if m_ACS was already
                // true. That requires an earlier key event to have seen Ctrl and Shift held
                // together before S arrived.
                case Keys.S | Keys.Control | Keys.Shift:
                    if (m_ACS)
                    {
                        setNamesToolStripMenuItem.Visible = true;
                    }
                    break;
                case Keys.F5:
                    if (searchToolStripMenuItem.Enabled)
                    {
                        Search(sender, e, false);
                    }
                    break;
                case Keys.F7:
                    if (assignIPAddressToolStripMenuItem.Enabled)
                    {
                        Assign_Click(sender, e);
                    }
                    break;
            }
            // m_ACS is set after the switch, so it only affects later key events. Together with
            // Form1_KeyUp it tracks whether Ctrl and Shift are both held.
            if (e.Control == true && e.Shift == true)
            {
                m_ACS = true;
            }
        }
        /// <summary>
        /// Recomputes m_ACS on every key release. Letting go of either Ctrl or Shift clears it, and
        /// the set-names shortcut stays inactive until both are held again.
        /// </summary>
        private void Form1_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.Control == true && e.Shift == true)
            {
                m_ACS = true;
            }
            else
            {
                m_ACS = false;
            }
        }
        #endregion

        #region Menu & Toolbar Action handlers

        /// <summary>
        /// After a Yes answer, sends a reset to each device selected in deviceListView in turn,
        /// posting a status naming each device's address before its command. The UI stays disabled
        /// and the wait cursor shown for the whole loop; the finally block restores both even if a
        /// reset throws.
        /// </summary>
        private void Reset_Click(object sender, System.EventArgs e)
        {
            DialogResult dr = MessageBox.Show(this, LtxResource.GetString("Message", "ToReset"), LtxResource.GetString("Caption", "ToReset"), MessageBoxButtons.YesNo);
            if (dr == DialogResult.Yes)
            {
                Cursor current = Cursor;
                Cursor = Cursors.WaitCursor;
                DisableUserInterface();
                try
                {
                    Device selectedDevice = null;
                    foreach (ListViewItem item in this.deviceListView.SelectedItems)
                    {
                        // Each list item's Tag holds its Device; the cast assumes nothing else is
                        // stored there.
                        selectedDevice = (Device)(item.Tag);
                        this.OnStatus(this, new StatusEventArgs(string.Format(LtxResource.GetString("Status", "ResetAndWait"), selectedDevice.Address), 4, false, System.Windows.Forms.ProgressBarStyle.Continuous));
                        selectedDevice.SendResetCommand(false, true);
                    }

                    // The closing status sits after the loop, so it is posted even when no items
                    // are selected.
                    this.OnStatus(this, new StatusEventArgs(LtxResource.GetString("Status", "ResetAndRebooted"), 3, false, System.Windows.Forms.ProgressBarStyle.Continuous));
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    Cursor = current;
                    EnableUserInterface();
                }
            }
        }

        /// <summary>
        /// Shows a dialog describing the current culture, its parent culture and the UI culture.
        /// cnt grows by one per click and is appended to the caption, so successive dialogs can be
        /// told apart.
        /// </summary>
        private void Language_Click(object sender, System.EventArgs e)
        {
            // Clear CachedData
            System.Globalization.CultureInfo.CurrentCulture.ClearCachedData();
            // ClearCachedData drops cached culture information, so the dialog reflects the current
            // system settings rather than values read earlier.
            System.Globalization.CultureInfo.CurrentUICulture.ClearCachedData();

            // "X4" in the dialog text formats each LCID as four uppercase hex digits; for example,
            // 1033 is shown as 0x0409.
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo ui = System.Globalization.CultureInfo.CurrentUICulture;
            cnt++;

            MessageBox.Show(this,
                "CurrentCulture:" +
                "\n   EnglishName\t= " + ci.EnglishName +
                "\n   Name\t\t= " + ci.Name +
                "\n   LCID\t\t= 0x" + ci.LCID.ToString("X4") +
                "\n\nCurrentCulture.Parent:" +
                "\n   EnglishName\t= " + ci.Parent.EnglishName +
                "\n   Name\t\t= " + ci.Parent.Name +
                "\n   LCID\t\t= 0x" + ci.Parent.LCID.ToString("X4") +
                "\n\nCurrentUICulture:" +
                "\n   EnglishName\t= " + ui.EnglishName +
                "\n   Name\t\t= " + ui.Name +
                "\n   LCID\t\t= 0x" + ui.LCID.ToString("X4"),
                "Language Information" + cnt.ToString());
        }

        #endregion

        #region Configure UI by selected node type
        /// <summary>
        /// Builds the view for the selected tree node. Every call is logged first, and a null node
        /// does nothing. A DeviceTreeNode with a Device fills the details tabs and returns early.
        /// Any other node type fills the device list instead. A DeviceTreeNode whose Device is null
        /// matches neither branch and leaves the UI unchanged.
        /// </summary>
        private void processNodeSelect(TreeNode node)
        {
            XToolResource.WriteToLogFile("processNodeSelect", true);
            if (node != null)
            {
                #region DeviceTreeNode
                if (node is DeviceTreeNode)
                {
                    DeviceTreeNode treenode = (DeviceTreeNode)node;
                    if (treenode.Device != null)
                    {
                        Device device = treenode.Device;
                        // currentlySelectedDevice is set before anything else, because
                        // ProcessConfig and the tab-change handler read it.
                        currentlySelectedDevice = device;
                        bool dataRetrieved = false;
                        bool dataExceptionOccured = false;
                        string errMsg = "The configuration could not be retrieved from the device.";
                        Exception thisException = null;

                        deviceListView.Items.Clear();
                        byte[] b = device.IPAddress.GetAddressBytes();
                        // Configuration is only requested from devices marked Found or Cached.
                        // Others skip to the rediscovery step below with dataRetrieved still
                        // false.
                        if (device.OnlineStatus == OnlineStatus.Found || device.OnlineStatus == OnlineStatus.Cached)
                        {
                            DisableUserInterface();
                            try
                            {
                                // Allows up to two attempts with a 400 ms pause after a failed
                                // one; success breaks out before the pause. For an XPortARDevice
                                // the first exception ends the loop, so it gets a single attempt.
                                for (int i = 0; i < 2; i++)
                                {
                                    try
                                    {
                                        this.OnStatus(this, new StatusEventArgs(LtxResource.GetString("Task", "GetConfig"), 3, false, System.Windows.Forms.ProgressBarStyle.Continuous));
                                        Lormerio.Windows.Forms.XToolResource.WriteToLogFile("processNodeSelect: Calling GetConfiguration for " + device.IPAddress.ToString() + " / " + device.Address.ToString(), false);
                                        device.GetConfiguration();
                                        dataRetrieved = true;
                                        // A device that answered but whose address lies outside
                                        // the finder's subnet is marked Cached rather than left as
                                        // Found.
                                        if (device.Finder != null && (device.Finder.IsAddressWithinSubnet(device.Address) == false))
                                        {
                                            device.OnlineStatus = OnlineStatus.Cached;
                                        }
                                        break;
                                    }
                                    catch (System.Exception ex)
                                    {
                                        dataRetrieved = false;
                                        dataExceptionOccured = true;
                                        thisException = ex;
                                        if (device is Lormerio.Platforms.Evolution.XPort.XPortARDevice)
                                        {
                                            break;
                                        }
                                    }
                                    // Reached only after a caught exception on a device type other
                                    // than XPortARDevice, since success breaks out first.
                                    Thread.Sleep(400);
                                }
                                // On failure the fixed error text is shown, with the last caught
                                // exception appended when there is one.
                                if (dataRetrieved == false)
                                {
                                    if (dataExceptionOccured == false)
                                    {
                                        MessageBox.Show(this, errMsg);
                                    }
                                    else
                                    {
                                        if (thisException != null)
                                            MessageBox.Show(this, errMsg + "\n" + thisException.ToString());
                                    }
                                }
                            }
                            catch
                            {
                            }
                            finally
                            {
                                EnableUserInterface();
                            }
                        }
                        // The status bar is cleared here only while m_forceBusy is false, so a
                        // status posted under a forced busy state stays visible.
                        if (m_forceBusy == false)
                        {
                            this.OnStatus(this, null);
                        }
                        // Runs if the device is neither Found nor Cached, or if its configuration
                        // could not be read. The finder then looks it up again by hardware
                        // address; a hit marks the device Found and adopts the newly reported
                        // address, which the IP row below then shows.
                        if (device.Finder != null && ((device.OnlineStatus != OnlineStatus.Found && device.OnlineStatus != OnlineStatus.Cached) || dataRetrieved == false))
                        {
                            Device temp = device.Finder.FindDevice(device.HardwareAddress);
                            if (temp != null)
                            {
                                device.OnlineStatus = OnlineStatus.Found;
                                device.Address = temp.Address;
                            }
                        }
                        // ProcessConfig runs before the details list is rebuilt. It loads the
                        // content of whichever tab is selected, using the status and address just
                        // updated.
                        ProcessConfig();

                        listViewDetails.Items.Clear();
                        // A failure row leads the list so it sits above the properties, which are
                        // still listed from the values the device object already holds.
                        if (dataRetrieved == false)
                        {
                            listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "ConfigErrorProperty"), LtxResource.GetString("Details", "ConfigErrorValue")));
                        }

                        ListViewItem lvi = listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "Name"), device.m_name));
                        // Only the Name, Group and Comments rows get a Tag naming the field they
                        // show; every other row leaves Tag null.
                        lvi.Tag = "Name";
                        lvi = listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "Group"), device.m_group));
                        lvi.Tag = "Group";
                        lvi = listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "Comments"), device.m_comment));
                        lvi.Tag = "Comments";
                        listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "DeviceFamily"), device.FirmwareType.Category));
                        // Falls back to the firmware type name when the product type renders as
                        // blank or whitespace.
                        string productType = device.ProductType.ToString();
                        if ((productType == null) || (productType.Trim() == ""))
                        {
                            productType = device.FirmwareType.Name;
                        }
                        listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "Type"), productType));
                        listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "ID"), device.FirmwareType.ID));
                        listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "HardwareAddress"), device.HardwareAddress.ToString()));

                        listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "FirmwareVersion"), device.FirmwareVersion.ToString()));
                        // The extended firmware row appears when the SCR data is valid, or for any
                        // XPortARDevice regardless of that flag.
                        if (device.m_SCRValid == true || device is Lormerio.Platforms.Evolution.XPort.XPortARDevice)
                        {
                            listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "ExtFirmwareVersion"), device.m_VersionFromSCR));
                        }
                        listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "OnlineStatus"), LtxResource.GetString("OnlineStatus", device.OnlineStatus.ToString())));

                        listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "IPAddress"), device.Address.ToString()));

                        // A SecureLinxDevice gets no rows after the IP address. The network,
                        // Telnet, Web, baud rate, upgrade and capability rows are all skipped for
                        // it.
                        if (device is Lormerio.Platforms.SecureLinx.SecureLinxDevice)
                        {
                        }
                        else
                        {
                            // dynx is used as a resource key under "Details", so the text shown
                            // comes from LtxResource rather than these literals.
                            string dynx = device.DynamicIP ? "Dynamically" : "Statically";
                            if (device is Lormerio.Platforms.Gordian.Device)
                            {
                                #region Microcode
                                // Gordian devices get their network rows whether or not this read
                                // succeeded. DHCP, BOOTP and RARP come from the device object, and
                                // AutoIP is always shown as False.
                                Lormerio.Platforms.Gordian.Device gdevice = (Lormerio.Platforms.Gordian.Device)device;
                                listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "SupDynamicIP"), LtxResource.GetString("Details", dynx)));
                                if (device.DynamicIP)
                                {
                                    listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "Dhcp"), LtxResource.GetString("Bool", gdevice.DHCP.ToString())));
                                    listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "Bootp"), LtxResource.GetString("Bool", gdevice.BOOTP.ToString())));
                                    listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "Rarp"), LtxResource.GetString("Bool", gdevice.RARP.ToString())));
                                    listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "AutoIP"), LtxResource.GetString("Bool", "False")));
                                    listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "SubnetMask"), ValueOrUnknown(device.Subnet.ToString())));
                                    listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "Gateway"), device.Gateway.ToString()));
                                }
                                // The company-name row is added only when the name is non-empty.
                                if (gdevice.CompanyName != string.Empty)
                                {
                                    listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "CompanyName"), gdevice.CompanyName));
                                }
                                #endregion
                            }
                            else
                            {
                                // Other device types need a successful read in this selection to
                                // show network rows. Otherwise only the partition count is listed,
                                // and an XPortARDevice whose SCR data is invalid gets no row here
                                // at all.
                                if (dataRetrieved == true)
                                {
                                    #region SCR and allready retrieved data
                                    listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "SupDynamicIP"), LtxResource.GetString("Details", dynx)));
                                    if (device.DynamicIP)
                                    {
                                        #region Dynamic IP
                                        if (device is Lormerio.Platforms.Evolution.XPort.XPortARDevice)
                                        {
                                            listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "Dhcp"), LtxResource.GetString("Bool", (device as Lormerio.Platforms.Evolution.XPort.XPortARDevice).m_DHCP.ToString())));
                                            listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "Bootp"), LtxResource.GetString("Bool", (device as Lormerio.Platforms.Evolution.XPort.XPortARDevice).m_Bootp.ToString())));
                                        }
                                        else
                                        {
                                            // The third byte of the device's IPAddress is read as
                                            // flags, where a set bit shows the method as off: bit
                                            // 1 for DHCP, bit 2 for BOOTP and bit 0 for AutoIP.
                                            // For example, a byte of 6 (binary 110) shows DHCP
                                            // False, BOOTP False and AutoIP True. RARP always
                                            // shows False on this path.
                                            b = device.IPAddress.GetAddressBytes();
                                            byte mode = b[2];
                                            listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "Dhcp"), LtxResource.GetString("Bool", ((mode & 2) != 0) ? "False" : "True")));
                                            listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "Bootp"), LtxResource.GetString("Bool", ((mode & 4) != 0) ? "False" : "True")));
                                            listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "Rarp"), LtxResource.GetString("Bool", "False")));
                                            listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "AutoIP"), LtxResource.GetString("Bool", ((mode & 1) != 0) ? "False" : "True")));
                                        }
                                        #endregion
                                    }
                                    // ValueOrUnknown replaces an all-zero subnet with a readable
                                    // message; the gateway is shown as it is.
                                    listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "SubnetMask"), ValueOrUnknown(device.Subnet.ToString())));
                                    listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "Gateway"), device.Gateway.ToString()));
                                    if (!(device is Lormerio.Platforms.Evolution.XPort.XPortARDevice))
                                    {
                                        listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "NumCobParts"), device.NumCobPartitions().ToString()));
                                    }
                                    if (device is Lormerio.Platforms.CobOS.Device)
                                    {
                                        Lormerio.Platforms.CobOS.Device cdevice = (Lormerio.Platforms.CobOS.Device)device;
                                        listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "NumPorts"), cdevice.NumberOfPorts.ToString()));
                                        if (!(device is Lormerio.Platforms.Evolution.XPort.XPortARDevice))
                                        {
                                            listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "TcpKeepAlive"), cdevice.m_tcpKeepalive.ToString()));
                                        }
                                        // Applies to CobOS devices whose firmware type ID is not
                                        // "A2". When their SCR data is not valid, the config-pin
                                        // and email-trigger rows come from the CobOS fields here;
                                        // when it is valid, the same rows are added further down
                                        // from the base device's fields.
                                        if (device.FirmwareType.ID != "A2")
                                        {
                                            if (device.m_SCRValid == false)
                                            {
                                                listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "SupConfigPins"), LtxResource.GetString("Bool", cdevice.m_configPinsAvailable.ToString())));
                                                listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "SupEmailTriggers"), LtxResource.GetString("Bool", cdevice.m_emailTriggerAvailable.ToString())));
                                            }
                                        }
                                    }
                                    #endregion
                                }
                                else if (device.m_SCRValid == false)
                                {
                                    if (!(device is Lormerio.Platforms.Evolution.XPort.XPortARDevice))
                                    {
                                        listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "NumCobParts"), device.NumCobPartitions().ToString()));
                                    }
                                }
                                else
                                {
                                    listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "NumCobParts"), device.NumCobPartitions().ToString()));
                                }
                            }

                            // The Telnet and Web rows are added for every device that reaches this
                            // point, whether or not the read succeeded. The web port is listed
                            // only when the web server is enabled.
                            listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "TelnetEnabled"), LtxResource.GetString("Bool", device.TelnetServerEnabled.ToString())));
                            listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "TelnetPort"), device.TelnetPort.ToString()));
                            listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "WebEnabled"), LtxResource.GetString("Bool", device.WebServerEnabled.ToString())));
                            if (device.WebServerEnabled == true)
                            {
                                listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "WebPort"), device.WebPort.ToString()));
                            }

                            // Picks the highest rate the flags allow: 921600 wins over 230400, and
                            // 115200 is the default. The enum names begin with an underscore, so
                            // TrimStart turns "_921600" into "921600".
                            string baud = BaudRate._115200.ToString();
                            if (device.m_920BaudAvailable)
                            {
                                baud = BaudRate._921600.ToString();
                            }
                            else if (device.m_230BaudAvailable)
                            {
                                baud = BaudRate._230400.ToString();
                            }
                            baud = baud.TrimStart('_');
                            listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "MaxBaudRate"), baud));

                            listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "FirmwareUpgradable"), LtxResource.GetString("Bool", device.CanUpgrade.ToString())));
                            // The Web tab title is reset on every selection. It switches to the
                            // static title only when SCR data is valid and HTTP setup is off, so
                            // an earlier device's title never carries over.
                            tabWebConfig.Text = LtxResource.GetString("Title", "WebConfig");
                            if (device.m_SCRValid == true)
                            {
                                if (device.m_SetupHTTP == false)
                                {
                                    tabWebConfig.Text = LtxResource.GetString("Title", "WebStatic");
                                }
                                listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "SupConfigPins"), LtxResource.GetString("Bool", device.m_configPinsAvailable.ToString())));
                                listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "SupEmailTriggers"), LtxResource.GetString("Bool", device.m_emailTriggerAvailable.ToString())));
                                listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "SupAesData"), LtxResource.GetString("Bool", device.m_doesAESDataStream.ToString())));
                                listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "Sup485"), LtxResource.GetString("Bool", device.m_does485.ToString())));
                                listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "Sup920K"), LtxResource.GetString("Bool", device.m_920BaudAvailable.ToString())));
                                // The wired-Ethernet row is listed only for WiPortDevice and
                                // WiPortIAPDevice.
                                if ((device is Lormerio.Platforms.CobOS.XPort.WiPortDevice) ||
                                    (device is Lormerio.Platforms.CobOS.XPort.WiPortIAPDevice))
                                {
                                    listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "SupWiredEthernet"), LtxResource.GetString("Bool", device.m_wiredAvailable.ToString())));
                                }
                                listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "SupHttpServer"), LtxResource.GetString("Bool", device.m_doesHTTP_Serv.ToString())));
                                listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "SupHttpSetup"), LtxResource.GetString("Bool", device.m_SetupHTTP.ToString())));
                                listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "Sup230K"), LtxResource.GetString("Bool", device.m_230BaudAvailable.ToString())));
                                listViewDetails.Items.Add(CreateListViewItem(LtxResource.GetString("Details", "SupGpio"), LtxResource.GetString("Bool", device.m_GPIO_Comm.ToString())));

                            }
                        }

                        // Swaps the device list for the tab control and restores the tab last
                        // chosen for this device. If that changes the index, SelectedIndexChanged
                        // stores it and runs ProcessConfig again. The return keeps the non-device
                        // branch from running.
                        deviceListView.Visible = false;
                        tabControl1.Visible = true;
                        tabControl1.SelectedIndex = device.SelectedTab;
                        processToolBarAndMenu(1, device, true);
                        return;
                    }
                }
                #endregion
                //Not a Device: either a group,all, or a port
                else
                {
                    // Group, all and port nodes hide the details tabs, rebuild the device list
                    // from every device under the node, and set the toolbar to mode 0 with no
                    // device.
                    tabControl1.Visible = false;
                    deviceListView.Visible = true;
                    deviceListView.Items.Clear();
                    processNodes(node);
                    processToolBarAndMenu(0, null, false);
                }
            }
            return;
        }
        #endregion

        /// <summary>
        /// Turns the all-zero address text into a readable message; any other text is returned
        /// unchanged.
        /// </summary>
        private string ValueOrUnknown(string str)
        {
            if (str == "0.0.0.0")
            {
                return ("Unable to retrieve from device");
            }
            return str;
        }

        private void deviceTreeView_DeviceTreeAfterSelect(object sender, System.EventArgs e)
        {
            // weHaveRed is cleared before and after the selection is processed, so a flag raised
            // by processNodes applies only to this selection.
            weHaveRed = false;
            Lormerio.Windows.Forms.XToolResource.WriteToLogFile("After Select, calling processNodeSelect", false);
            processNodeSelect((TreeNode)sender);
            // The warning is posted once: showRed is cleared when it fires, so later selections
            // with the same devices only clear the status. m_tempRedDevice records that the
            // warning was shown.
            if (showRed && weHaveRed)
            {
                showRed = false;
                this.OnStatus(this, new StatusEventArgs(LtxResource.GetString("Message", "RedDevices"), 11, false, System.Windows.Forms.ProgressBarStyle.Continuous));
                m_tempRedDevice = true;
            }
            else
            {
                this.OnStatus(this, null);
            }
            // Runs whichever branch was taken, ending the busy state and re-enabling Search after
            // any selection.
            Busy(false);
            searchToolStripMenuItem.Enabled = true;
            weHaveRed = false;
        }

        /// <summary>
        /// Walks the tree recursively. A device node is a leaf passed to UpdateDevice, and any
        /// other node recurses into its children, so a group yields devices from nested groups too.
        /// A DeviceTreeNode without a Device is neither listed nor descended into.
        /// </summary>
        private void processNodes(TreeNode node)
        {
            if (node is DeviceTreeNode)
            {
                DeviceTreeNode treenode = (DeviceTreeNode)node;
                if (treenode.Device != null)
                {
                    if ((treenode.Device.OnlineStatus == OnlineStatus.Cached) ||
                        (Lormerio.Platforms.Util.IPToUInt32(treenode.Device.Address) == 0))
                    {
                        weHaveRed = true;
                    }
                    UpdateDevice(treenode.Device, true);
                    return;
                }
            }
            else
            {
                foreach (TreeNode child in node.Nodes)
                {
                    processNodes(child);
                }
            }
        }

        /// <summary>
        /// Builds a two-column row. A new ListViewItem already holds one subitem for its own text.
        /// Adding prop and val and then removing index 0 leaves prop as the item text in column 0
        /// and val in column 1.
        /// </summary>
        private ListViewItem CreateListViewItem(string prop, string val)
        {
            ListViewItem li = new ListViewItem();
            li.SubItems.Add(prop);
            li.SubItems.Add(val);
            // remove the first subitem, which is not displayed
            // (it is used only for sorting purposes).
            li.SubItems.RemoveAt(0);
            return li;
        }

        /// <summary>
        /// Keeps listViewDetails the size of the tab control and stretches its second column to the
        /// remaining width. For example, a list 300 wide with a 120-wide first column gives 180.
        /// The result is clamped at 0 when the first column is wider than the list.
        /// </summary>
        private void tabControl1_SizeChanged(object sender, System.EventArgs e)
        {
            // Keep these controls in synch with each other.
            listViewDetails.Size = tabControl1.Size;
            // Update the size of the second column to fill the gap on the right.
            int newWidth = listViewDetails.Size.Width - listViewDetails.Columns[0].Width;
            if (newWidth < 0)
            {
                newWidth = 0;
            }
            listViewDetails.Columns[1].Width = newWidth;
        }

        private void ProcessMoreDetails(Device device)
        {
        }

        /// <summary>
        /// Runs only for Found or Cached devices. The WebConfig control is created once per device
        /// and cached on it, so its state survives switching between devices. The tab is emptied
        /// first so it hosts only the current device's control. Errors are shown in a message box
        /// and the cursor is restored either way. An offline device sends the user back to the
        /// first tab with a warning.
        /// </summary>
        private void ProcessWebConfig(Device device)
        {
            if ((device.OnlineStatus == OnlineStatus.Found) ||
                (device.OnlineStatus == OnlineStatus.Cached))
            {
                Cursor current = Cursor;
                Cursor = Cursors.WaitCursor;
                try
                {
                    WebConfig savedConfig;
                    tabWebConfig.Controls.Clear();
                    if (device.WebConfig == null)
                    {
                        savedConfig = new WebConfig(device);
                        device.WebConfig = savedConfig;
                    }
                    else
                    {
                        savedConfig = (WebConfig)device.WebConfig;
                    }
                    savedConfig.Dock = DockStyle.Fill;
                    tabWebConfig.Controls.Add(savedConfig);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, String.Format(LtxResource.GetString("Message", "Error"), ex.Message), LtxResource.GetString("Caption", "Error"));
                }
                Cursor = current;
            }
            else
            {
                tabControl1.SelectedIndex = 0;
                MessageBox.Show(this, LtxResource.GetString("Message", "WebNotOnline"), LtxResource.GetString("Caption", "Warning"));
            }
        }

        private void ProcessSetupRecords(Device device)
        {
            if ((device.OnlineStatus == OnlineStatus.Found) ||
                (device.OnlineStatus == OnlineStatus.Cached))
            {
                // Online devices show their firmware type name. Otherwise the text box keeps
                // whatever it showed before.
                txtSetupDisplay.Text = device.FirmwareType.Name;
            }
        }

        /// <summary>
        /// Follows the same pattern as ProcessWebConfig, but with TelnetConfig cached on the
        /// device. The control is added without a Dock setting.
        /// </summary>
        private void ProcessTelnetConfig(Device device)
        {
            if ((device.OnlineStatus == OnlineStatus.Found) ||
                (device.OnlineStatus == OnlineStatus.Cached))
            {
                Cursor current = Cursor;
                Cursor = Cursors.WaitCursor;
                try
                {
                    TelnetConfig savedConfig;
                    tabTelnetConfig.Controls.Clear();
                    if (device.TelnetConfig == null)
                    {
                        savedConfig = new TelnetConfig(device);
                        device.TelnetConfig = savedConfig;
                    }
                    else
                    {
                        savedConfig = (TelnetConfig)device.TelnetConfig;
                    }
                    tabTelnetConfig.Controls.Add(savedConfig);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, String.Format(LtxResource.GetString("Message", "Error"), ex.Message), LtxResource.GetString("Caption", "Error"));
                }
                Cursor = current;
            }
            else
            {
                tabControl1.SelectedIndex = 0;
                MessageBox.Show(this, LtxResource.GetString("Message", "TelnetNotOnline"), LtxResource.GetString("Caption", "Warning"));
            }

        }

        /// <summary>
        /// Sets the toolbar to mode 1 when a device is selected and mode 0 otherwise, then brings
        /// the tab control forward. For a device, the Web and Telnet tabs are hidden when their
        /// port is 0. Otherwise only the currently selected tab's content is loaded, so unselected
        /// tabs are not fetched.
        /// </summary>
        private void ProcessConfig()
        {
            processToolBarAndMenu((currentlySelectedDevice == null) ? 0 : 1, currentlySelectedDevice, true);
            tabControl1.BringToFront();
            if (currentlySelectedDevice != null)
            {
                if (currentlySelectedDevice.WebPort == 0)
                {
                    tabWebConfig.Hide();
                }
                else if (tabControl1.SelectedTab == tabWebConfig)
                {
                    ProcessWebConfig(currentlySelectedDevice);
                }

                if (currentlySelectedDevice.TelnetPort == 0)
                {
                    tabTelnetConfig.Hide();
                }
                else if (tabControl1.SelectedTab == tabTelnetConfig)
                {
                    ProcessTelnetConfig(currentlySelectedDevice);
                }
                if (tabControl1.SelectedTab == this.tabSetupRecords)
                {
                    ProcessSetupRecords(currentlySelectedDevice);
                }
            }
        }

        /// <summary>
        /// Stores the chosen tab on the device so processNodeSelect can restore it later, then
        /// loads that tab's content through ProcessConfig.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (currentlySelectedDevice != null)
            {
                currentlySelectedDevice.SelectedTab = tabControl1.SelectedIndex;
            }
            ProcessConfig();
        }

    }
}
