/*
 * Adds the main form's tool actions. Each handler opens a modal dialog and acts on its result:
 * editing the selected device's name record, saving or viewing setup records, editing the product
 * information base, or changing the excluded device list. The product editor can also open from
 * the Shown event; when the firmware type changes it reloads the products and offers a new search.
 * The status strip marquee runs on a BackgroundWorker that loops while the shared inProgress flag
 * stays true, so starting and stopping it comes down to setting that flag.
 */
using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.IO;
using System.Net.NetworkInformation;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Lormerio.Common;
using Lormerio.Windows.Forms;
using Lormerio.Platforms;

namespace DeviceInstaller
{
    public partial class Form1 : Form
    {
        #region buttonSetNames_Click()
        private void SetNames_Click(object sender, EventArgs e)
        {
            // Only CobOS devices carry the name record handled here; any other selection, or none,
            // gets the prompt and nothing is read.
            if (currentlySelectedDevice == null || ((currentlySelectedDevice is Lormerio.Platforms.CobOS.Device) == false))
            {
                MessageBox.Show
                (
                    this,
                    string.Format(LtxResource.GetString("Message", "SelectADevice"), LogFileViewer)
                );
                return;
            }
            Lormerio.Platforms.CobOS.Device d = (Lormerio.Platforms.CobOS.Device)currentlySelectedDevice;
            {
                // A null stream means the record could not be read, and the handler then does
                // nothing. The 126-byte buffer holds three 33-byte name fields at offsets 27, 60
                // and 93, and bytes outside them are written back unchanged.
                Stream stream = d.GetConfigurationRecord(226);
                if (stream != null)
                {
                    byte[] buffer = new byte[126];
                    stream.Read(buffer, 0, buffer.Length);
                    stream.Close();

                    FormNames form = new FormNames();
                    // Each field is decoded as its full 33 bytes, so a zero terminator and any
                    // bytes after it stay in the string given to the dialog.
                    form.DeviceName = Encoding.ASCII.GetString(buffer, 93, 33);
                    form.Port1Name = Encoding.ASCII.GetString(buffer, 27, 33);
                    form.Port2Name = Encoding.ASCII.GetString(buffer, 60, 33);
                    DialogResult result = form.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        // Each name is copied one char per byte and closed with a zero byte, and
                        // bytes past that zero keep their old values. For example, a 5-character
                        // device name fills offsets 93 to 97 and puts the zero at 98.
                        int index = 0; 
                        for (; index < form.DeviceName.Length; index++)
                            buffer[93 + index] = (byte)form.DeviceName[index];
                        buffer[93 + index] = (byte)0;

                        index = 0;
                        for (; index < form.Port1Name.Length; index++)
                            buffer[27 + index] = (byte)form.Port1Name[index];
                        buffer[27 + index] = (byte)0;

                        index = 0;
                        for (; index < form.Port2Name.Length; index++)
                            buffer[60 + index] = (byte)form.Port2Name[index];
                        buffer[60 + index] = (byte)0;

                        stream = new MemoryStream(buffer);
                        d.SetConfigurationRecord(194, stream);
                        stream.Close();
                    }
                }
            }
        }
        #endregion

        #region buttonSaveRec_Click()
        private void SaveRec_Click(object sender, EventArgs e)
        {
            FormSaveRec form = new FormSaveRec(DataDirectory);
            DialogResult result = form.ShowDialog();
            if (result == DialogResult.OK)
            {
                // The device comes from the current selection, or else from a single selected list
                // row; with neither, null is passed to SaveRecords.
                Device d = null;
                if (currentlySelectedDevice != null)
                {
                    d = currentlySelectedDevice;
                }
                else if (deviceListView.SelectedItems.Count == 1)
                {
                    ListViewItem lvi = deviceListView.SelectedItems[0];
                    d = (Device)lvi.Tag;
                }

                if (!form.SaveRecords(d))
                {
                    MessageBox.Show
                    (
                        this,
                        LtxResource.GetString("Error", "SavingSetupRecords")
                    );
                }
            }
        }
        #endregion

        #region buttonViewSetupRec_Click()
        private void ViewSetupRec_Click(object sender, EventArgs e)
        {
            try
            {
                DialogResult result = openFileDialogViewSetupRec.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    // Exceptions from the file dialog, from building the viewer for the chosen
                    // file or from the viewer itself are caught below and shown as a message.
                    FormViewSetupRec form = new FormViewSetupRec(openFileDialogViewSetupRec.FileName);
                    if (form != null)
                    {
                        form.ShowDialog(this);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show
                (
                    this,
                    string.Format(LtxResource.GetString("Message", "Error"), ex.Message),
                    LtxResource.GetString("Caption", "Error")
                );
            }
        }
        #endregion

        #region buttonResetByType_Click()
        private void ResetByType_Click(object sender, EventArgs e)
        {
            // The dialog is given the first entry of the network interface list, cast to a string.
            FormResetByType form = new FormResetByType((string)m_NetworkIfaceList[0]);
            form.ShowDialog(this);
        }
        #endregion

        private void SupportedDevices_Click(object sender, EventArgs e)
        {
            FormSupported form = new FormSupported();
            form.ShowDialog();
        }

        private void ProductInformationBase_Click(object sender, EventArgs e)
        {
            ShowPibEditor(false);
        }

        /// <summary>
        /// getLatest is passed through to the editor: the Shown handler passes true and the menu
        /// item passes false. Exceptions are reported in a message box instead of being propagated.
        /// </summary>
        private void ShowPibEditor(bool getLatest)
        {
            try
            {
                FormCfgBrowse form = new FormCfgBrowse(XToolResource.Products,
                       XToolResource.PibInformation.PibDownloadFile, EvletixApplication.DEVICE_INSTALLER, getLatest, m_ACS);
                form.ShowDialog();
                // The product reload and icon refresh happen only when the editor reports a
                // firmware type change, and both run before the user is asked whether to search
                // again.
                if (form.FirmwareTypeChanged)
                {
                    // re-read the products files
                    UpdateProducts();

                    Lormerio.Common.Products.GetIcon
                    (
                        this,
                        XToolResource.PibInformation
                    );

                    DialogResult result = MessageBox.Show(this,
                        LtxResource.GetString("Message", "ProductInfoBaseChange"),
                        LtxResource.GetString("Caption", "ProductInfoBaseChange"),
                        MessageBoxButtons.YesNo
                    );
                    if (result == DialogResult.Yes)
                    {
                        Search(null, null, false);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, string.Format(LtxResource.GetString("Message", "Error"), ex.Message), LtxResource.GetString("Caption", "Error"));
            }
        }

        private void CreateDataDirectory()
        {
            try
            {
                string path = DataDirectory;
                // Directory.CreateDirectory returns without error when the folder already exists;
                // other failures are shown, not thrown.
                Directory.CreateDirectory(path);
            }
            catch (Exception ex)
            {
                MessageBox.Show
                (
                    this,
                    string.Format(LtxResource.GetString("Message", "ErrorDataDir"), ex.Message),
                    LtxResource.GetString("Caption", "Error")
                );
            }
        }

        private void UpdateProducts()
        {
            // Replaces the shared product list with one built from PibxDirectory and PibxFilename.
            XToolResource.Products = new Products(EvletixApplication.DEVICE_INSTALLER, PibxDirectory, PibxFilename);
        }

        private void Form1_Shown(object sender, EventArgs e)
        {
            try
            {
                // The prompt is skipped when no download file is set. CheckPrompt takes the prompt
                // flag and date by reference and may change them, which is why SaveAppValues
                // follows an OK result.
                if (XToolResource.PibInformation.PibDownloadFile.Length > 0)
                {
                    if (Lormerio.Common.Products.CheckPrompt(ref PromptPIB, ref PromptDate, PromptDays) == DialogResult.OK)
                    {
                        ShowPibEditor(true);
                        SaveAppValues();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, string.Format(LtxResource.GetString("Message", "Error"), ex.Message), LtxResource.GetString("Caption", "Error"));
            }
        }

        private void Exclude_Click(object sender, EventArgs e)
        {
            // Ignored while m_busy is set. On OK, the new list is stored in both ExcludedIds and
            // XToolResource and then saved.
            if (m_busy) return;

            FormExcludeDevices form = new FormExcludeDevices(ExcludedIds);
            DialogResult dr = form.ShowDialog();
            if (dr == DialogResult.OK)
            {
                ExcludedIds = form.ExcludedIds;
                XToolResource.ExcludedIds = ExcludedIds;
                SaveAppValues();
            }
        }


        #region Progress Indicators...
        private void statusStrip1_Resize(object sender, EventArgs e)
        {
            tsProgress.Alignment = ToolStripItemAlignment.Right;
            // Keeps the progress bar at the right edge and gives the status text all of the
            // remaining width.
            tsStatusText.Width = statusStrip1.Width - tsProgress.Width;
        }

        private void StartProgressMarquee(StatusEventArgs seas)
        {
            // j limits the wait for a running worker to 100 passes of 10 ms, about one second.
            // Clearing inProgress inside the loop makes the old DoWork loop exit. If the worker is
            // still busy after that, no new worker starts and inProgress stays false.
            int j = 100;
            
            // Clear out some things before we start
            tsProgress.ProgressBar.Minimum = 0;
            tsProgress.ProgressBar.Maximum = 100;
            tsProgress.ProgressBar.Value = 0;
            OnStatus(this, seas);

            while (bgwProgress.IsBusy)
            {
                inProgress = false;
                Thread.Sleep(10);
                if (--j <= 0) break;
            }

            if (!bgwProgress.IsBusy)
            {
                inProgress = true;
                bgwProgress.RunWorkerAsync();
            }
        }

        private void StopProgressMarquee()
        {
            // Clearing inProgress ends the DoWork loop at its next pass.
            inProgress = false;
            tsProgress.Visible = false;
            OnStatus(this, null);
        }

        private void bgwProgress_DoWork(object sender, DoWorkEventArgs e)
        {
            // Every 30 ms the bar advances by 2 from 2 up to 100, holds about 750 ms at 100, then
            // wraps. For example, 98 goes to 100 and pauses, and the next step gives 102, which
            // resets to 2.
            int intValue = 0;
            while (inProgress)
            {
                System.Threading.Thread.Sleep(30);
                intValue += 2;
                if (intValue > 100) 
                    intValue = 2;
                bgwProgress.ReportProgress(intValue);
                if (intValue == 100)
                    System.Threading.Thread.Sleep(750);
            }
        }

        private void bgwProgress_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // BackgroundWorker posts this event to the synchronization context where
            // RunWorkerAsync was called. The explicit refreshes repaint the strip immediately.
            tsProgress.ProgressBar.Value = e.ProgressPercentage;
            tsProgress.ProgressBar.Refresh();
            statusStrip1.Refresh();
        }
        #endregion

        internal struct PropObject
        {
            public System.Reflection.PropertyInfo Property;
            public object obj;

            public PropObject(string s, object o)
            {
                // The property is looked up by name on the object's runtime type. Property is null
                // when no public property of that name exists, and a null object throws here.
                Property = o.GetType().GetProperty(s);
                obj = o;
            }
        }
    }

    public class DiListView : ListView
    {
        private int m_filledWidth;
        protected override void WndProc(ref Message message)
        {
            const int WM_PAINT = 0xf;
            // Mono repaints whenever a width is set: fill the width only when it changed, or it never stops painting
            if ((message.Msg == WM_PAINT) && (View == View.Details) && (Columns.Count > 0) && (ClientSize.Width != m_filledWidth))
            {
                // m_filledWidth remembers the client width the last column was last stretched to.
                // A width of -2 makes the last column fill the remaining space.
                m_filledWidth = ClientSize.Width;
                Columns[this.Columns.Count - 1].Width = -2;
            }
            base.WndProc(ref message);
        }
    }
}
