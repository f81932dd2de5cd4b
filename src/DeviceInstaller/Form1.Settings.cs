/*
 * Saves the main window's layout, column widths, view choices, print-preview bounds and
 * application options under the current user's Software\DeviceInstaller4.2 registry key, and reads
 * them back. SaveAppValues and GetAppValues use the same value names, and each value type
 * determines its round-trip format. Ints are stored as DWORDs and cast back. Bools, enums and
 * longs are stored as their string form and compared or parsed as text. Form1_Load loads the
 * values, copies them into the shared XToolResource settings and then starts a search. The
 * remaining handlers drive the device views, page telnet and details printing, edit device fields,
 * free per-device resources and open the log file.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.Windows.Forms;

using Dart.PowerTCP.Telnet;
using Lormerio.Common;
using Lormerio.Net;
using Lormerio.Platforms;
using Lormerio.Windows.Forms;

using Microsoft.Win32;

using System.Text;
using System.Net.NetworkInformation;

namespace DeviceInstaller
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns true once the key has been opened and every section has been attempted. Each
        /// setting has its own empty catch, so a failing value is skipped without stopping later
        /// ones or changing the result. It returns false only when opening or closing the outer
        /// Software key throws.
        /// </summary>
        public bool SaveAppValues()
        {
            bool returnValue = false;
            RegistryKey rk = null;
            try
            {
                // CreateSubKey opens the key if it exists and creates it otherwise, so saving
                // works on a first run.
                rk = Registry.CurrentUser.CreateSubKey("Software");
                // Shared index for the numbered value names below; each section resets it before
                // use.
                int i = 0;
                if (rk != null)
                {
                    // application
                    using (RegistryKey rk2 = rk.CreateSubKey("DeviceInstaller4.2"))
                    {
                        if (rk2 != null)
                        {
                            try
                            {
                                int width = Size.Width;
                                int height = Size.Height;
                                int spacerWidth = splitContainer1.SplitterDistance;
                                // Minimum sizes stop a collapsed window from being restored
                                // unusably small on the next run. For example, a width of 300 is
                                // saved as 512.
                                if (width < 512) { width = 512; }
                                if (height < 256) { height = 256; }
                                if (spacerWidth < 80) { spacerWidth = 80; }

                                rk2.SetValue("AppLocationX", Location.X);
                                rk2.SetValue("AppLocationY", Location.Y);
                                rk2.SetValue("AppSizeWidth", width);
                                rk2.SetValue("AppSizeHeight", height);
                                // SetValue stores an enum as its name string, which GetAppValues
                                // compares against FormWindowState names.
                                rk2.SetValue("AppWindowState", WindowState);
                                rk2.SetValue("SplitterSplitPosition", spacerWidth);
                            }
                            catch
                            {
                            }

                            try
                            {
                                i = 0;
                                // Widths are saved by column position as DetailsColWidth0,
                                // DetailsColWidth1 and so on. GetAppValues reads them back in the
                                // same order, so reordering columns changes which width each one
                                // gets.
                                foreach (ColumnHeader col in listViewDetails.Columns)
                                {
                                    rk2.SetValue("DetailsColWidth" + i.ToString(), col.Width);
                                    i++;
                                }
                            }
                            catch
                            {
                            }

                            try
                            {
                                i = 0;
                                foreach (ColumnHeader col in deviceListView.Columns)
                                {
                                    rk2.SetValue("DeviceColWidth" + i.ToString(), col.Width);
                                    i++;
                                }
                            }
                            catch
                            {
                            }

                            try
                            {
                                i = 0;
                                // Only the first entry is written, because the loop breaks after
                                // one pass. This leaves i at 1, or at 0 if the list is empty.
                                foreach (object ifStr in m_NetworkIfaceList)
                                {
                                    rk2.SetValue("NetworkIface" + i.ToString(), ifStr);
                                    i++;
                                    break;
                                }
                            }
                            catch
                            {
                            }
                            // Removes any NetworkIface values from index i upward until
                            // DeleteValue throws on a missing name. For example, after writing
                            // NetworkIface0, stale NetworkIface1 and NetworkIface2 are deleted and
                            // the loop stops at NetworkIface3.
                            for (; ; )
                            {
                                try
                                {
                                    rk2.DeleteValue("NetworkIface" + i.ToString(), true);
                                    i++;
                                }
                                catch
                                {
                                    break;
                                }
                            }

                            try
                            {
                                // The menu items act as a radio group. The checked one's
                                // DeviceItem is stored as its name string, which GetAppValues
                                // compares with the enum's ToString.
                                if (hardwareAddressToolStripMenuItem.Checked)
                                {
                                    rk2.SetValue("DeviceNodeText", DeviceItem.HardwareAddress);
                                }
                                else if (iPAddressToolStripMenuItem.Checked)
                                {
                                    rk2.SetValue("DeviceNodeText", DeviceItem.IpAddress);
                                }
                                else if (nameToolStripMenuItem.Checked)
                                {
                                    rk2.SetValue("DeviceNodeText", DeviceItem.Name);
                                }
                            }
                            catch
                            {
                            }

                            try
                            {
                                // Any view other than details is saved as "Icons", matching the
                                // two choices GetAppValues restores.
                                if (detailsToolStripMenuItem.Checked)
                                {
                                    rk2.SetValue("View", "Details");
                                }
                                else
                                {
                                    rk2.SetValue("View", "Icons");
                                }
                            }
                            catch
                            {
                            }

                            // print preview
                            {
                                // Rebuilds the fallback bounds GetAppValues uses when no preview
                                // position is stored: 20,20 and the screen size less 100. On a
                                // 1920x1080 screen this is 20,20,1820,980.
                                Rectangle screenRect = Screen.PrimaryScreen.Bounds;
                                screenRect.X = 20;
                                screenRect.Y = 20;
                                screenRect.Width = screenRect.Width - 100;
                                screenRect.Height = screenRect.Height - 100;

                                // A throwaway dialog is created only to read the default bounds a
                                // new PrintPreviewDialog gets, then disposed at once.
                                PrintPreviewDialog pDialog = new PrintPreviewDialog();
                                Rectangle pdNewRect = pDialog.Bounds;
                                pDialog.Dispose();
                                Rectangle pdDLRect = printPreviewDeviceList.Bounds;
                                Rectangle pdTelRect = printPreviewTelnet.Bounds;
                                Rectangle pdDetRect = printPreviewDetails.Bounds;

                                try
                                {
                                    // A preview counts as moved or resized when some coordinate
                                    // differs from both the new-dialog default and the screen
                                    // fallback. The telnet preview is checked first, then the
                                    // details preview. Otherwise the device list preview is saved,
                                    // even when it is unchanged. All three previews share one
                                    // stored rectangle.
                                    if ((pdNewRect.X != pdTelRect.X && screenRect.X != pdTelRect.X) ||
                                        (pdNewRect.Y != pdTelRect.Y && screenRect.Y != pdTelRect.Y) ||
                                        (pdNewRect.Width != pdTelRect.Width && screenRect.Width != pdTelRect.Width) ||
                                        (pdNewRect.Height != pdTelRect.Height && screenRect.Height != pdTelRect.Height))
                                    {
                                        // We really changed... 
                                        rk2.SetValue("PrintPreviewX", pdTelRect.X);
                                        rk2.SetValue("PrintPreviewY", pdTelRect.Y);
                                        rk2.SetValue("PrintPreviewWidth", pdTelRect.Width);
                                        rk2.SetValue("PrintPreviewHeight", pdTelRect.Height);
                                    }
                                    else if ((pdNewRect.X != pdDetRect.X && screenRect.X != pdDetRect.X) ||
                                        (pdNewRect.Y != pdDetRect.Y && screenRect.Y != pdDetRect.Y) ||
                                        (pdNewRect.Width != pdDetRect.Width && screenRect.Width != pdDetRect.Width) ||
                                        (pdNewRect.Height != pdDetRect.Height && screenRect.Height != pdDetRect.Height))
                                    {
                                        rk2.SetValue("PrintPreviewX", pdDetRect.X);
                                        rk2.SetValue("PrintPreviewY", pdDetRect.Y);
                                        rk2.SetValue("PrintPreviewWidth", pdDetRect.Width);
                                        rk2.SetValue("PrintPreviewHeight", pdDetRect.Height);
                                    }
                                    else
                                    {
                                        rk2.SetValue("PrintPreviewX", pdDLRect.X);
                                        rk2.SetValue("PrintPreviewY", pdDLRect.Y);
                                        rk2.SetValue("PrintPreviewWidth", pdDLRect.Width);
                                        rk2.SetValue("PrintPreviewHeight", pdDLRect.Height);
                                    }
                                }
                                catch
                                {
                                }
                            }

                            // application
                            try
                            {
                                // The activation key string is stored as-is and read back into
                                // Activation.DeviceInstallerKey on load.
                                rk2.SetValue("DeviceInstallerKey", Activation.DeviceInstallerKey);
                            }
                            catch
                            {
                            }
                            try
                            {
                                // LogUpgrade and LogSearch are saved as "True" or "False" strings.
                                // MaxLogFileSize, as an int, is saved as a DWORD. These formats
                                // match the casts GetAppValues applies.
                                rk2.SetValue("LogUpgrade", LogUpgrade);
                                rk2.SetValue("LogSearch", LogSearch);
                                rk2.SetValue("DocumentList", DocumentList);
                                rk2.SetValue("LogFile", LogFile);
                                rk2.SetValue("MaxLogFileSize", MaxLogFileSize);
                                rk2.SetValue("LogFileViewer", LogFileViewer);
                            }
                            catch
                            {
                            }

                            try
                            {
                                // Each bool below is saved as "True" or "False". GetAppValues
                                // decides per setting which text switches the option on or off
                                // when the value is missing.
                                rk2.SetValue("WarnImportDevices", WarnImportDevices);
                            }
                            catch
                            {
                            }

                            try
                            {
                                rk2.SetValue("UseCategoryVersion", UseCategoryVersion);
                            }
                            catch
                            {
                            }

                            try
                            {
                                rk2.SetValue("AllowReset", AllowReset);
                            }
                            catch
                            {
                            }

                            try
                            {
                                rk2.SetValue("MarkAsUnreachable", MarkAsUnreachable);
                            }
                            catch
                            {
                            }

                            try
                            {
                                rk2.SetValue("Persist", Persist);
                            }
                            catch
                            {
                            }

                            try
                            {
                                // Both wait times are saved as DWORDs. GetAppValues reads them
                                // together and falls back to 15 for both if either is missing.
                                rk2.SetValue("UnicastWaitTime", UnicastWaitTime);
                                rk2.SetValue("BroadcastWaitTime", BroadcastWaitTime);
                            }
                            catch
                            {
                            }

                            try
                            {
                                rk2.SetValue("FtpReadTimeout", FtpReadTimeout);
                                rk2.SetValue("FtpWriteTimeout", FtpWriteTimeout);
                            }
                            catch
                            {
                            }

                            try
                            {
                                rk2.SetValue("PromptPIB", PromptPIB);
                                rk2.SetValue("PromptDays", PromptDays);
                                // A long is not stored as a DWORD, so SetValue writes the FILETIME
                                // as its decimal string. GetAppValues parses it with long.Parse.
                                rk2.SetValue("PromptDate", PromptDate.ToFileTime());
                            }
                            catch
                            {
                            }

                            try
                            {
                                rk2.SetValue("ExcludedIds", ExcludedIds);
                            }
                            catch
                            {
                            }

                        }
                    }
                    // The finally block below closes rk again on every path, so the key is also
                    // released when an earlier step throws.
                    rk.Close();
                    returnValue = true;
                }
            }
            catch
            {
            }
            finally
            {
                if (rk != null)
                    rk.Close();
            }
            return returnValue;
        }

        /// <summary>
        /// Shows or hides both reset menu entries together, so they are never visible separately.
        /// </summary>
        public void UpdateResetMenu(bool allowReset)
        {
            if (allowReset)
            {
                resetToolStripMenuItem.Visible = true;
                resetByDeviceTypeToolStripMenuItem.Visible = true;
            }
            else
            {
                resetToolStripMenuItem.Visible = false;
                resetByDeviceTypeToolStripMenuItem.Visible = false;
            }
        }

        /// <summary>
        /// Returns true once the key has been opened, whatever individual values were missing.
        /// Every setting has its own try block that falls back to a default. A missing value makes
        /// GetValue return null. That null makes an int cast throw, which triggers the fallback,
        /// while a string cast just yields null. Opening with CreateSubKey means reading on a first
        /// run also creates the empty key.
        /// </summary>
        public bool GetAppValues()
        {
            bool returnValue = false;

            RegistryKey rk = null;
            try
            {
                rk = Registry.CurrentUser.CreateSubKey("Software");
                int i = 0;
                if (rk != null)
                {
                    // application
                    using (RegistryKey rk2 = rk.CreateSubKey("DeviceInstaller4.2"))
                    {
                        if (rk2 != null)
                        {
                            // Restored position and size are clamped to the primary screen, so
                            // values saved on a larger or removed monitor cannot place the window
                            // far off-screen.
                            Rectangle screenRect = Screen.PrimaryScreen.Bounds;
                            try
                            {
                                int x = (int)rk2.GetValue("AppLocationX");
                                int y = (int)rk2.GetValue("AppLocationY");
                                // Clamps x to the range 0 to the screen width. For example, -30
                                // becomes 0, and 5000 on a 1920-wide screen becomes 1920.
                                x = x < 0 ? 0 : x > screenRect.Width ? screenRect.Width : x;
                                y = y < 0 ? 0 : y > screenRect.Height ? screenRect.Height : y;
                                SetDesktopLocation(x, y);
                            }
                            catch
                            {
                                // Used when either coordinate is missing, because the int cast of
                                // a null value throws.
                                SetDesktopLocation(40, 40);
                            }

                            try
                            {
                                int wd = (int)rk2.GetValue("AppSizeWidth");
                                int ht = (int)rk2.GetValue("AppSizeHeight");
                                wd = wd < 0 ? 0 : wd > screenRect.Width ? screenRect.Width : wd;
                                ht = ht < 0 ? 0 : ht > screenRect.Height ? screenRect.Height : ht;
                                Size = new Size(wd, ht);
                            }
                            catch
                            {
                                // The fallback size is the maximized window size minus 80 in each
                                // direction.
                                Size = new Size(System.Windows.Forms.SystemInformation.PrimaryMonitorMaximizedWindowSize.Width - 80,
                                    System.Windows.Forms.SystemInformation.PrimaryMonitorMaximizedWindowSize.Height - 80);
                            }

                            try
                            {
                                // A missing value makes the cast throw, and the designer's
                                // splitter position stays. SplitterDistance itself can also throw
                                // for a value outside the container's range.
                                this.splitContainer1.SplitterDistance = (int)rk2.GetValue("SplitterSplitPosition");
                            }
                            catch
                            {
                            }

                            try
                            {
                                // The state was saved as an enum name. Minimized and Maximized are
                                // matched by name, and any other text, or a missing value, gives
                                // Normal.
                                string st = (string)rk2.GetValue("AppWindowState");
                                WindowState = (st == FormWindowState.Minimized.ToString()) ? FormWindowState.Minimized :
                                    (st == FormWindowState.Maximized.ToString()) ? FormWindowState.Maximized : FormWindowState.Normal;
                            }
                            catch
                            {
                            }

                            try
                            {
                                i = 0;
                                // Reads widths by column index in the order SaveAppValues wrote
                                // them. The first missing value throws and leaves that column and
                                // all later ones at their current widths.
                                foreach (ColumnHeader col in listViewDetails.Columns)
                                {
                                    col.Width = (int)rk2.GetValue("DetailsColWidth" + i.ToString());
                                    i++;
                                }
                            }
                            catch
                            {
                            }

                            try
                            {
                                i = 0;
                                foreach (ColumnHeader col in deviceListView.Columns)
                                {
                                    col.Width = (int)rk2.GetValue("DeviceColWidth" + i.ToString());
                                    i++;
                                }
                            }
                            catch
                            {
                            }

                            try
                            {
                                // Only NetworkIface0 is read, matching the single entry
                                // SaveAppValues writes. It is appended to whatever the list
                                // already holds.
                                i = 0;
                                string s = (string)rk2.GetValue("NetworkIface" + i.ToString());
                                if (s != null)
                                {
                                    m_NetworkIfaceList.Add(s);
                                }
                            }
                            catch
                            {
                            }

                            string mru = "";
                            try
                            {
                                // A missing value returns null rather than throwing. Null then
                                // falls through to the IP-address branch below, just like the
                                // "IpAddress" fallback in the catch.
                                mru = (string)rk2.GetValue("DeviceNodeText");
                            }
                            catch
                            {
                                mru = "IpAddress";
                            }
                            try
                            {
                                // The three menu items and the tree's DeviceNodeItem are always
                                // set together, so the checked item matches what the tree
                                // displays.
                                if (mru == DeviceItem.HardwareAddress.ToString())
                                {
                                    hardwareAddressToolStripMenuItem.Checked = true;
                                    iPAddressToolStripMenuItem.Checked = false;
                                    nameToolStripMenuItem.Checked = false;
                                    deviceTreeView.DeviceNodeItem = DeviceItem.HardwareAddress;
                                }
                                else if (mru == DeviceItem.Name.ToString())
                                {
                                    hardwareAddressToolStripMenuItem.Checked = false;
                                    iPAddressToolStripMenuItem.Checked = false;
                                    nameToolStripMenuItem.Checked = true;
                                    deviceTreeView.DeviceNodeItem = DeviceItem.Name;
                                }
                                else
                                {
                                    hardwareAddressToolStripMenuItem.Checked = false;
                                    iPAddressToolStripMenuItem.Checked = true;
                                    nameToolStripMenuItem.Checked = false;
                                    deviceTreeView.DeviceNodeItem = DeviceItem.IpAddress;
                                }
                            }
                            catch
                            {
                                hardwareAddressToolStripMenuItem.Checked = false;
                                iPAddressToolStripMenuItem.Checked = true;
                                nameToolStripMenuItem.Checked = false;
                                deviceTreeView.DeviceNodeItem = DeviceItem.IpAddress;
                            }

                            mru = "";
                            try
                            {
                                // A missing value gives null, which is not "Icons", so the details
                                // view is chosen.
                                mru = (string)rk2.GetValue("View");
                            }
                            catch
                            {
                                mru = "Details";
                            }
                            try
                            {
                                if (mru == "Icons")
                                {
                                    this.deviceListView.View = View.LargeIcon;
                                    detailsToolStripMenuItem.Checked = false;
                                    iconsToolStripMenuItem.Checked = true;
                                }
                                else
                                {
                                    this.deviceListView.View = View.Details;
                                    detailsToolStripMenuItem.Checked = true;
                                    iconsToolStripMenuItem.Checked = false;
                                }
                            }
                            catch
                            {
                                this.deviceListView.View = View.Details;
                                detailsToolStripMenuItem.Checked = true;
                                iconsToolStripMenuItem.Checked = false;
                            }

                            // print preview
                            {
                                try
                                {
                                    // All four values must exist, or the cast throws and every
                                    // preview gets the screen-based default. The same rectangle is
                                    // applied to all three preview dialogs.
                                    int x = (int)rk2.GetValue("PrintPreviewX");
                                    int y = (int)rk2.GetValue("PrintPreviewY");
                                    int width = (int)rk2.GetValue("PrintPreviewWidth");
                                    int height = (int)rk2.GetValue("PrintPreviewHeight");
                                    printPreviewDeviceList.SetDesktopBounds(x, y, width, height);
                                    printPreviewDetails.SetDesktopBounds(x, y, width, height);
                                    printPreviewTelnet.SetDesktopBounds(x, y, width, height);
                                }
                                catch
                                {
                                    // Default preview bounds are 20,20 and the screen size less
                                    // 100, the same rectangle SaveAppValues compares against. On
                                    // 1920x1080 this gives 20,20,1820,980.
                                    Rectangle previewRect = Screen.PrimaryScreen.Bounds;
                                    printPreviewDeviceList.SetDesktopBounds(20, 20,
                                        previewRect.Width - 100, previewRect.Height - 100);
                                    printPreviewDetails.SetDesktopBounds(20, 20,
                                        previewRect.Width - 100, previewRect.Height - 100);

                                    printPreviewTelnet.SetDesktopBounds(20, 20,
                                        previewRect.Width - 100, previewRect.Height - 100);
                                }

                                try
                                {
                                    Activation.DeviceInstallerKey = (string)rk2.GetValue("DeviceInstallerKey");
                                }
                                catch
                                {
                                }

                                // The system root is used to build the default log viewer path
                                // below.
                                string root = Environment.GetEnvironmentVariable("SystemRoot");
                                try
                                {
                                    LogFile = (string)rk2.GetValue("LogFile");
                                }
                                catch
                                {
                                }
                                finally
                                {
                                    // Runs whether the read succeeded, returned null or threw, so
                                    // LogFile always ends non-empty. The file name is appended
                                    // directly to DataDirectory with no separator added.
                                    if (LogFile == null || LogFile.Length == 0)
                                    {
                                        LogFile = DataDirectory + "DeviceInstaller.log";
                                    }
                                }

                                string fd;
                                try
                                {
                                    // These four reads share one try block. A missing
                                    // MaxLogFileSize throws and the catch resets all four,
                                    // including flags already read. A missing LogUpgrade or
                                    // LogSearch gives null, which is not "True", so the flag
                                    // becomes false.
                                    fd = (string)rk2.GetValue("LogUpgrade");
                                    LogUpgrade = (fd == "True") ? true : false;
                                    fd = (string)rk2.GetValue("LogSearch");
                                    LogSearch = (fd == "True") ? true : false;
                                    MaxLogFileSize = (int)rk2.GetValue("MaxLogFileSize");
                                    LogFileViewer = (string)rk2.GetValue("LogFileViewer");
                                    // A missing viewer value returns null without throwing, so the
                                    // Notepad default is set here as well as in the catch.
                                    if (LogFileViewer == null)
                                    {
                                        LogFileViewer = root + @"\system32\NotePad.exe";
                                    }
                                }
                                catch
                                {
                                    LogUpgrade = false;
                                    LogSearch = false;
                                    MaxLogFileSize = 1;
                                    LogFileViewer = root + @"\system32\NotePad.exe";
                                }
                                try
                                {
                                    DocumentList = (string)rk2.GetValue("DocumentList");
                                }
                                catch
                                {
                                }
                                finally
                                {
                                    // Like LogFile, the document list path always ends non-empty.
                                    if (DocumentList == null || DocumentList.Length == 0)
                                    {
                                        DocumentList = DataDirectory + "Document.list";
                                    }
                                }
                                string b;
                                try
                                {
                                    b = (string)rk2.GetValue("WarnImportDevices");
                                    // Default-on setting: only the exact text "False" turns it
                                    // off, so a missing value gives true.
                                    WarnImportDevices = (b == "False") ? false : true;
                                }
                                catch
                                {
                                    WarnImportDevices = true;
                                }
                                string c;
                                try
                                {
                                    c = (string)rk2.GetValue("UseCategoryVersion");
                                    UseCategoryVersion = (c == "False") ? false : true;
                                }
                                catch
                                {
                                    UseCategoryVersion = true;
                                }
                                string d;
                                try
                                {
                                    d = (string)rk2.GetValue("AllowReset");
                                    // Default-off setting, unlike its neighbours: only the exact
                                    // text "True" enables the reset menu.
                                    AllowReset = (d == "True") ? true : false;
                                }
                                catch
                                {
                                    AllowReset = false;
                                }
                                string e;
                                try
                                {
                                    e = (string)rk2.GetValue("MarkAsUnreachable");
                                    MarkAsUnreachable = (e == "False") ? false : true;
                                }
                                catch
                                {
                                    MarkAsUnreachable = true;
                                }
                                string f;
                                try
                                {
                                    f = (string)rk2.GetValue("Persist");
                                    Persist = (f == "False") ? false : true;
                                }
                                catch
                                {
                                    Persist = true;
                                }
                                try
                                {
                                    // Both wait times share one try block, so if either is missing
                                    // both become 15, overwriting a Unicast value already read.
                                    UnicastWaitTime = (int)rk2.GetValue("UnicastWaitTime");
                                    BroadcastWaitTime = (int)rk2.GetValue("BroadcastWaitTime");
                                }
                                catch
                                {
                                    UnicastWaitTime = 15;
                                    BroadcastWaitTime = 15;
                                }
                                try
                                {
                                    // Both FTP timeouts fall back to 20000 together if either
                                    // value is missing.
                                    FtpReadTimeout = (int)rk2.GetValue("FtpReadTimeout");
                                    FtpWriteTimeout = (int)rk2.GetValue("FtpWriteTimeout");
                                }
                                catch
                                {
                                    FtpReadTimeout = 20000;
                                    FtpWriteTimeout = 20000;
                                }
                                string g;
                                try
                                {
                                    g = (string)rk2.GetValue("PromptPIB");
                                    PromptPIB = (g == "False") ? false : true;
                                }
                                catch
                                {
                                    PromptPIB = true;
                                }
                                try
                                {
                                    PromptDays = (int)rk2.GetValue("PromptDays");
                                }
                                catch
                                {
                                    PromptDays = 30;
                                }
                                string h;
                                long fileTime;
                                try
                                {
                                    // Reverses the FILETIME-as-string save. A missing value makes
                                    // long.Parse throw on null, and the catch sets a fixed
                                    // fallback date.
                                    h = (string)rk2.GetValue("PromptDate");
                                    fileTime = long.Parse(h);
                                    PromptDate = DateTime.FromFileTime(fileTime);
                                }
                                catch
                                {
                                    PromptDate = new DateTime(2000, 1, 1);
                                }
                                try
                                {
                                    // A missing value gives null, not the empty string. The
                                    // catch's "" applies only when the stored value is not a
                                    // string.
                                    ExcludedIds = (string)rk2.GetValue("ExcludedIds");
                                }
                                catch
                                {
                                    ExcludedIds = "";
                                }
                            }
                        }
                    }
                    returnValue = true;
                }
            }
            catch
            {
            }
            finally
            {
                if (rk != null)
                    rk.Close();
            }
            return returnValue;
        }

        /// <summary>
        /// Settings must be loaded before they are copied into the shared XToolResource fields and
        /// applied to the reset menu and tree. Only then is the initial search started.
        /// </summary>
        private void Form1_Load(object sender, System.EventArgs e)
        {
            GetAppValues();
            Lormerio.Windows.Forms.XToolResource.LogFile = this.LogFile;
            Lormerio.Windows.Forms.XToolResource.DocumentList = this.DocumentList;
            Lormerio.Windows.Forms.XToolResource.MaxLogFileSize = this.MaxLogFileSize;
            Lormerio.Windows.Forms.XToolResource.LogUpgrade = this.LogUpgrade;
            Lormerio.Windows.Forms.XToolResource.LogSearch = this.LogSearch;
            Lormerio.Windows.Forms.XToolResource.MarkAsUnreachable = this.MarkAsUnreachable;
            Lormerio.Windows.Forms.XToolResource.Persist = this.Persist;

            this.UpdateResetMenu(this.AllowReset);
            deviceTreeView.UseCategoryVersion = this.UseCategoryVersion;

            Search(null, null, true);
        }

        /// <summary>
        /// Opening is limited to a single selection. The list item's Tag carries the Device, and
        /// the matching node is selected in the tree.
        /// </summary>
        private void deviceListView_DoubleClick(System.Object sender, System.EventArgs e)
        {
            if (deviceListView.SelectedItems.Count == 1)
            {
                Device device = (Device)deviceListView.SelectedItems[0].Tag;
                if (device != null)
                {
                    deviceTreeView.SelectDeviceTreeNode(device);
                    weHaveRed = false;
                }
            }
        }

        /// <summary>
        /// The three node-text handlers keep the menu radio group and the tree's DeviceNodeItem in
        /// step. They then call UpdateDeviceNodeText, because changing the property alone does not
        /// refresh existing nodes.
        /// </summary>
        private void HwText_Click(System.Object sender, System.EventArgs e)
        {
            hardwareAddressToolStripMenuItem.Checked = true;
            iPAddressToolStripMenuItem.Checked = false;
            nameToolStripMenuItem.Checked = false;
            deviceTreeView.DeviceNodeItem = DeviceItem.HardwareAddress;
            deviceTreeView.UpdateDeviceNodeText();
        }

        private void IpText_Click(System.Object sender, System.EventArgs e)
        {
            hardwareAddressToolStripMenuItem.Checked = false;
            iPAddressToolStripMenuItem.Checked = true;
            nameToolStripMenuItem.Checked = false;
            deviceTreeView.DeviceNodeItem = DeviceItem.IpAddress;
            deviceTreeView.UpdateDeviceNodeText();
        }

        private void NameText_Click(System.Object sender, System.EventArgs e)
        {
            hardwareAddressToolStripMenuItem.Checked = false;
            iPAddressToolStripMenuItem.Checked = false;
            nameToolStripMenuItem.Checked = true;
            deviceTreeView.DeviceNodeItem = DeviceItem.Name;
            deviceTreeView.UpdateDeviceNodeText();
        }

        /// <summary>
        /// Prints telnet display lines from telnetLineNumber onward, 12 units apart, starting 70
        /// below the page top. It sets HasMorePages and returns once y passes 65 above the bottom.
        /// With bounds 0 to 1100, y passes 1035 after 81 lines. telnetLineNumber carries the
        /// position between PrintPage calls and is reset to 0 after the last line, ready for the
        /// next print job.
        /// </summary>
        private void PrintTelnet(TelnetConfig telnetConfig, System.Drawing.Printing.PrintPageEventArgs e)
        {
            Font printFont = new Font("Courier New", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            float leftMargin = e.PageBounds.Left + 50;
            float x = leftMargin;
            float y = e.PageBounds.Top + 70;
            int i;
            for (i = this.telnetLineNumber; i < telnetConfig.txtDisplay.Lines.Length; i++)
            {
                // Advanced before drawing, so on a page break it already points at the next
                // unprinted line.
                this.telnetLineNumber += 1;
                e.Graphics.DrawString(telnetConfig.txtDisplay.Lines[i], printFont, Brushes.Black,
                    x, y);
                y += 12;
                if (y > e.PageBounds.Bottom - 65)
                {
                    // more on next line
                    e.HasMorePages = true;
                    printFont.Dispose();
                    return;
                }
            }
            printFont.Dispose();
            this.telnetLineNumber = 0; // next time start from the start
        }

        /// <summary>
        /// The telnet error is shown in the common error message box rather than thrown out of the
        /// print callback.
        /// </summary>
        private void printDocTelnet_PrintPage(System.Object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            try
            {
                if (currentlySelectedDevice.TelnetConfig == null)
                {
                    throw new System.ApplicationException("Telnet session not found!");
                }
                TelnetConfig telnetConfig = (TelnetConfig)currentlySelectedDevice.TelnetConfig;

                PrintTelnet(telnetConfig, e);
            }
            catch (Exception x)
            {
                MessageBox.Show(this, string.Format(LtxResource.GetString("Message", "Error"), x.Message),
                    LtxResource.GetString("Caption", "Error"));
            }
        }

        /// <summary>
        /// Draws a border inset 50 on each side of the page, then prints the details list with
        /// PrintListView.
        /// </summary>
        private void printDocDetails_PrintPage(System.Object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            Rectangle rect = new Rectangle(e.PageBounds.Left + 50, e.PageBounds.Top + 50, e.PageBounds.Width - 100, e.PageBounds.Height - 100);
            try
            {
                Pen blackPen = new Pen(Color.Black);
                e.Graphics.DrawRectangle(blackPen, rect);
                blackPen.Dispose();
                PrintListView(this.listViewDetails, e);
            }
            catch (Exception x)
            {
                MessageBox.Show(this, string.Format(LtxResource.GetString("Message", "Error"), x.Message),
                    LtxResource.GetString("Caption", "Error"));
            }
        }

        private void CollapseAll_Click(System.Object sender, System.EventArgs e)
        {
            deviceTreeView.DeviceTree.CollapseAll();
        }

        private void ExpandAll_Click(System.Object sender, System.EventArgs e)
        {
            deviceTreeView.DeviceTree.ExpandAll();
        }

        /// <summary>
        /// Only rows whose Tag is "Name", "Group" or "Comments" can be edited. The Tag names the
        /// device field, and the row text is used in the prompt.
        /// </summary>
        private void listViewDetails_DoubleClick(System.Object sender, System.EventArgs e)
        {
            if (listViewDetails.SelectedItems.Count == 1)
            {
                string name = listViewDetails.SelectedItems[0].Text;
                string editKey = (string)listViewDetails.SelectedItems[0].Tag;
                if (editKey != null && (editKey == "Name" || editKey == "Group" || editKey == "Comments"))
                {
                    Device currentDevice = currentlySelectedDevice;

                    if (editKey == "Name" && !currentDevice.CanChangeName)
                    {
                        MessageBox.Show(this, LtxResource.GetString("Message", "NameNoChange"), "");
                        return;
                    }
                    // Positions the entry dialog near the selected row, shifted right by the first
                    // column's width so it sits over the value column.
                    Rectangle rect = listViewDetails.SelectedItems[0].Bounds;
                    Rectangle listRect = listViewDetails.Bounds;
                    Rectangle rectScreenClient = listViewDetails.RectangleToScreen(listRect);
                    FormTextEntry ft = new FormTextEntry(listViewDetails.SelectedItems[0].SubItems[1].Text,
                        "Enter the " + name, rectScreenClient.Top + rect.Top - 5,
                        rectScreenClient.Left + rect.Left + listViewDetails.Columns[0].Width);
                    DialogResult result = ft.ShowDialog(this);
                    if (result == DialogResult.OK)
                    {
                        // Updates the list's value column first, then the matching device field.
                        // The Finder, if one exists, is then told which key changed.
                        listViewDetails.SelectedItems[0].SubItems[1].Text = ft.txtEnteredText.Text;
                        if (editKey == "Name")
                        {
                            currentDevice.m_name = ft.txtEnteredText.Text;
                        }
                        else if (editKey == "Group")
                        {
                            currentDevice.m_group = ft.txtEnteredText.Text;
                        }
                        else
                        {
                            currentDevice.m_comment = ft.txtEnteredText.Text;
                        }
                        if (currentDevice.Finder != null)
                        {
                            currentDevice.Finder.UpdateEvletixDocumentList(currentDevice, editKey);
                        }
                    }
                }
            }
        }

        private void tsbRefresh_Click(object sender, EventArgs e)
        {
            deviceTreeView.ProcessSelected();
        }

        /// <summary>
        /// Releases the Finder's sockets and clears the reference before anything else, so the
        /// device no longer uses them. The telnet session is closed before its config is disposed.
        /// </summary>
        private void deviceTreeView_CleanupDevice(Device device)
        {
            if (device != null)
            {
                if (device.Finder != null)
                {
                    device.Finder.ReleaseSockets();
                    device.Finder = null;
                }
                if (device.TelnetConfig != null)
                {
                    TelnetConfig telnetConfig = (TelnetConfig)device.TelnetConfig;
                    telnetConfig.TelnetSession.Close();
                    telnetConfig.Dispose();
                }
                if (device.WebConfig != null)
                {
                    WebConfig webConfig = (WebConfig)device.WebConfig;
                    webConfig.Dispose();
                }
            }
        }

        /// <summary>
        /// Opens the log in the configured viewer only when both files exist. A Win32Exception from
        /// Process.Start reports the viewer as not found, and any other error goes to the common
        /// error message box.
        /// </summary>
        private void LogFile_Click(Object sender, EventArgs e)
        {
            try
            {
                if (File.Exists(LogFile))
                {
                    if (File.Exists(LogFileViewer))
                    {
                        Process.Start(LogFileViewer, LogFile);
                    }
                    else
                    {
                        string s = string.Format(LtxResource.GetString("Message", "NotePadNotFound"), LogFileViewer);
                        MessageBox.Show(this, s, LtxResource.GetString("Caption", "NotePadNotFound"));
                    }
                }
                else
                {
                    MessageBox.Show(this, LtxResource.GetString("Message", "LogFileNotFound"),
                        LtxResource.GetString("Caption", "LogFileNotFound"));
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                string s = string.Format(LtxResource.GetString("Message", "NotePadNotFound"), LogFileViewer);
                MessageBox.Show(this, s, LtxResource.GetString("Caption", "NotePadNotFound"));
            }
            catch (Exception x)
            {
                MessageBox.Show(this, string.Format(LtxResource.GetString("Message", "Error"), x.Message),
                    LtxResource.GetString("Caption", "Error"));
            }
        }
    }
}
