/*
 * Handles the main window's menu and toolbar commands for the device list. Device commands turn
 * the current selection into tasks and queue them as one TaskGroup on the shared m_worker; m_busy
 * and m_worker.Busy block commands while work is running. File commands read and write a
 * comma-separated device list and keep m_filepath in step with the window title. Printing draws
 * the list one page per PrintPage call, with listViewItemNumber carrying the next row across
 * calls. OnStatus and OnProgress update the status strip.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using Lormerio.Platforms;
using Lormerio.Installer;
using Lormerio.Installer.Search;
using Lormerio.Windows.Forms;
using Lormerio.Common;
using System.Drawing.Printing;
using System.Diagnostics;

namespace DeviceInstaller
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// Builds one task per selected item, at the same index as the selection: a modified device
		/// gets a TaskSetConfig and any other gets a TaskGetConfig. All of them are queued together
		/// as a single TaskGroup. With nothing selected, the array is empty and the group is still
		/// queued.
		/// </summary>
		private void SetConfig(object sender, EventArgs e)
		{
			Task [] setconfigs_array = new Task[deviceListView.SelectedItems.Count];

			for(int i=0; i<deviceListView.SelectedItems.Count; i++)
			{
				Device d = (Device)deviceListView.SelectedItems[i].Tag;

				// if the device has been modified, save
				// otherwise, request the config again
				// this is done so we don't have to worry about protocol
				// and platform issues

				if(d.Modified)
				{
					setconfigs_array[i] = new TaskSetConfig(d, m_worker);
				}
				else
				{
					setconfigs_array[i] = new TaskGetConfig(d);
				}
			}

			m_worker.AddTask(new TaskGroup(LtxResource.GetString("Task", "UpdatingSettings"), setconfigs_array));
		}

		/// <summary>
		/// NetworkTest must pass before the dialog opens. The address is filled in only when the
		/// list view has exactly one item selected, or when the details view is showing a device;
		/// otherwise the dialog opens without an address.
		/// </summary>
		private void Ping_Click(object sender, EventArgs e)
		{
			if( ! NetworkTest() ) return;
			FormPing f = new FormPing();

			if (deviceListView.Visible == true)
			{
				if(deviceListView.SelectedItems.Count == 1 )
	            {
					Device d = (Device)deviceListView.SelectedItems[0].Tag;

					f.textBoxIPAddress.Text = d.Address.ToString();
				}
			}
			else if (listViewDetails.Visible == true && currentlySelectedDevice != null)
			{
				f.textBoxIPAddress.Text = currentlySelectedDevice.Address.ToString();
			}

			f.ShowDialog();
		}

		/// <summary>
		/// Shared by Config and FileNew_Click when the worker still has tasks running.
		/// </summary>
		private void processBusyWarning()
		{
			MessageBox.Show(this, LtxResource.GetString("Message", "BusyWarning"), 
				LtxResource.GetString("Caption", "BusyWarning"));
		}
		
		/// <summary>
		/// The checks run in order: m_busy stops everything; m_cancelAllPings is set before the
		/// worker check, so even a request turned away by the busy warning sets it; an empty
		/// selection returns without queuing anything.
		/// </summary>
		private void Config(object sender, EventArgs e)
		{
			if(m_busy) return;
			
			m_cancelAllPings = true; // this flag clears the top Ping combo after Upgrade
			
			if(m_worker.Busy)
			{
				processBusyWarning();
				return;
			}

			int count = deviceListView.SelectedItems.Count;
			
			if(count == 0) return;

			TaskGetConfig [] tgc_array = new TaskGetConfig[count];

			for(int i=0; i < count; i++)
			{
				Device d = (Device)deviceListView.SelectedItems[i].Tag;

				tgc_array[i] = new TaskGetConfig(d);
			}
			
			TaskGroup group = new TaskGroup(LtxResource.GetString("Task", "GetConfig"), tgc_array);
			
			// Keeps a reference to the group just queued, separate from the copy held by the
			// worker.
			m_taskgroup = group;

			m_worker.AddTask(group);
		}

		private void StartConfig(TaskGroup group)
		{
		}

		/// <summary>
		/// Several selected devices go to the wizard together, but only if they all share the first
		/// device's FirmwareType.ID. A single device comes from the list selection or, failing
		/// that, from currentlySelectedDevice in the details view, and must be Online or RedBoot.
		/// </summary>
		private void Upgrade_Click(object sender, EventArgs e)
		{
			if(m_busy) return;			
			
			if(deviceListView.SelectedItems.Count > 1)
			{
				Device d1 = (Device)deviceListView.SelectedItems[0].Tag;

				Device [] devices = new Device[deviceListView.SelectedItems.Count];
				
				devices[0] = d1;

				for(int i=1; i<deviceListView.SelectedItems.Count; i++)
				{
					Device d2 = (Device)deviceListView.SelectedItems[i].Tag;
						
					// Example: with devices A, B and C selected and B's ID differing from A's, the
					// message is shown and the method returns before any wizard is created.
					if(d1.FirmwareType.ID != d2.FirmwareType.ID)
					{
						MessageBox.Show(this, LtxResource.GetString("Error", "NotSameType"));
						return;
					}

					devices[i] = d2;
				}

				FormInstallWizard form = new FormInstallWizard(m_finder, m_worker, devices);
				
				form.StartPosition = FormStartPosition.CenterParent;

				form.ShowDialog(this);
				
				// Need to update all of these so we can update their configs
				foreach(Device dvc in devices)
				{
					deviceTreeView.UpdateCategory(dvc);
				}

				// A cancelled wizard leaves a Cancel status in the strip until a later OnStatus
				// call replaces it.
				if(form.UserCancelled == true)
					OnStatus(this, new StatusEventArgs(LtxResource.GetString("Status", "UpgradeCancelled"), (int) StatusEventArgs.TaskImages.Cancel, true, ProgressBarStyle.Continuous));
			}
			else
			{
				Device d = null;
				Device [] devices = null;

				if (deviceListView.SelectedItems.Count == 1)
				{
					d = (Device)deviceListView.SelectedItems[0].Tag;
				}
				else if (currentlySelectedDevice != null)
				{
					d = currentlySelectedDevice;
				}
				else
				{
					return;
				}

				// Devices in any other state are ignored without a message.
				if( d.OnlineStatus != OnlineStatus.Online && d.OnlineStatus != OnlineStatus.RedBoot)
				{
					return;
				}

				// Wraps the single device in an array so that the same category-update loop as the
				// multi-device branch can be used.
				devices = new Device[1];
				devices[0] = d;
				FormInstallWizard form = new FormInstallWizard(m_finder, m_worker, d, (Installation)null);
				
				form.StartPosition = FormStartPosition.CenterParent;

				form.ShowDialog(this);


				// Need to update all of these so we can update their configs
				foreach(Device dvc in devices)
				{
					deviceTreeView.UpdateCategory(dvc);
				}
				if(form.UserCancelled == true)
					OnStatus(this, new StatusEventArgs(LtxResource.GetString("Status", "UpgradeCancelled"), (int) StatusEventArgs.TaskImages.Cancel, true, ProgressBarStyle.Continuous));
			}
		}

		/// <summary>
		/// Only property names that begin with '@' cause the device's display to be refreshed;
		/// every other change is ignored. The sender must be a Device, or the cast throws.
		/// </summary>
		public void DeviceChanged(object sender, PropertyChangedEventArgs e)
		{
			Device d = (Device)sender;

			if(e.PropertyName[0] == '@')
			{
				UpdateDevice(d, false);
			}
		}
		
		private void deviceListView_KeyPress(object sender, KeyPressEventArgs e)
		{
			// use the . key to delete an item
			if(e.KeyChar == '.')
			{
				// Runs backwards because removing an item from Items also removes it from
				// SelectedItems; counting upwards would skip every other item. Each device's tree
				// node, keyed by its hardware address string, is removed along with its list item.
				for(int i = deviceListView.SelectedItems.Count - 1; i >= 0; i--)
				{
					ListViewItem item = deviceListView.SelectedItems[i];
					
					Device dvc = (Device)item.Tag;

					deviceTreeView.RemoveDeviceNode(dvc.HardwareAddress.ToString());

					deviceListView.Items.Remove(item);
				}
			}
		}
		
		private void Exit_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void AddDevice_Click(object sender, EventArgs e)
		{
			bool ipparsedok = false;
			if( ! NetworkTest() ) return;

			
			// Shows the dialog again until an address both parses and is added, or until the user
			// cancels. An exception from AddDevice is caught here too, and also produces the
			// InvalidIP message.
			while(! ipparsedok)
			{
				FormAddDevice form = new FormAddDevice();			
	            
				DialogResult result = form.ShowDialog();

	            if (result != DialogResult.OK)
				{
					return;
	            }
			
				try
				{
					IPAddress address = IPAddress.Parse(form.textBox1.Text);

					deviceTreeView.AddDevice(address);
					ipparsedok = true;
				}
				catch
				{
					MessageBox.Show(this, LtxResource.GetString("Error", "InvalidIP"));
				}
			}
		}
				
		private void deviceListView_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Determine if clicked column is already the column that is being sorted.
			if ( e.Column == m_objComparer.SortColumn )
			{
				// Reverse the current sort direction for this column.
				if (m_objComparer.Order == SortOrder.Ascending)
				{
					m_objComparer.Order = SortOrder.Descending;
				}
				else
				{
					m_objComparer.Order = SortOrder.Ascending;
				}
			}
			else
			{
				// Set the column number that is to be sorted; default to ascending.
				m_objComparer.SortColumn = e.Column;
				m_objComparer.Order = SortOrder.Ascending;
			}

			// Perform the sort with these new sort options.
			deviceListView.Sort();
		}

		private void ShowWebPage(object sender, EventArgs e)
		{
		}

		private void About_Click(object sender, EventArgs e)
		{
			FormAbout form = new FormAbout(Activation.DeviceInstallerID, Activation.Activated);
			form.ShowDialog();
		}

		private void SelectAll_Click(object sender, EventArgs e)
		{
			// Focus is moved back to the list so that the selection made from the menu is active
			// for keyboard use.
			for( int i = 0; i < deviceListView.Items.Count; i++ )
			{
				deviceListView.Items[i].Selected = true;
			}
			deviceListView.Focus();
		}

		private void SelectNone_Click(object sender, EventArgs e)
		{
			deviceListView.SelectedItems.Clear();
			deviceListView.Focus();
		}

		private void ViewIcons_Click(object sender, EventArgs e)
		{
			// The two view menu items are kept as a pair, so exactly one of them carries the check
			// mark.
			deviceListView.View = View.LargeIcon;
			detailsToolStripMenuItem.Checked = false;
			iconsToolStripMenuItem.Checked = true;
		}

		private void ViewDetails_Click(object sender, EventArgs e)
		{
			deviceListView.View = View.Details;
			detailsToolStripMenuItem.Checked = true;
			iconsToolStripMenuItem.Checked = false;
		}

		private void HelpContents_Click(object sender, EventArgs e)
		{
			// The file name is appended straight onto ApplicationBase, so the help file is looked
			// for in the application folder. Any failure from Process.Start, such as a missing
			// file, produces the HelpFileNotFound message.
			string basedir = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;

			try
			{
				System.Diagnostics.Process.Start(basedir + "DeviceInstaller Online Help.chm");
			}
			catch
			{
				MessageBox.Show(this, LtxResource.GetString("Message", "HelpFileNotFound"),
					LtxResource.GetString("Caption", "HelpFileNotFound"));
			}
		}

		private void ReleaseNotes_Click(object sender, EventArgs e)
		{
			string basedir = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
			// Built the same way as the help path, and any failure leads to the
			// ReleaseNotesNotFound message.
			string path = basedir + "Release.txt";

			try
			{
				System.Diagnostics.Process.Start(path);
			}
			catch
			{
				MessageBox.Show(this, LtxResource.GetString("Message", "ReleaseNotesNotFound"),
					LtxResource.GetString("Caption", "ReleaseNotesNotFound"));
			}
		}

		/// <summary>
		/// Each line is split on commas: field 0 is the IP, field 1 the hardware address and field
		/// 2 the name, each with quotes trimmed from both ends, and any further fields are ignored.
		/// This matches the first three fields written by FileSave_Click. Example: "a","b","c","x"
		/// gives ip a, mac b, name c.
		/// </summary>
		private void LoadFile(string path)
		{
			try
			{
				// Open device list
				StreamReader fStream = new StreamReader(path);
				DeviceImportCollection importItems = new DeviceImportCollection();
		        importItems.DisplayWarnings = WarnImportDevices;

			    string readLine;
			    bool error = false;

			    readLine = fStream.ReadLine();

			    while (readLine != null) 
			    {
				    try
				    {
						string [] tokens = readLine.Split(',');
					    string mac = tokens[1].Trim('\"');
					    string ip = tokens[0].Trim('\"');
					    string name = tokens[2].Trim('\"');

					    DeviceImportItem item = new DeviceImportItem(mac, ip, name);
					    importItems.Add(item);

				    } 
				    catch (Exception)
				    {
					    // If a line has fewer than three fields, the indexing throws and reading
					    // stops. Nothing from the file is imported, not even earlier good lines,
					    // because FilteredRefresh is skipped.
					    error = true;
						break;
				    }
		
				    readLine = fStream.ReadLine();
			    }
			    fStream.Close();
			
				if(error)
				{
					MessageBox.Show(this, LtxResource.GetString("Message", "BadFileFormat"),
						LtxResource.GetString("Caption", "BadFileFormat"));
				}
				else
				{
					deviceTreeView.FilteredRefresh(importItems);
				}
			}
			catch(Exception x) 
			{
				// Failures outside the per-line parsing, such as opening the file, show the
				// exception message with its Source as the caption.
				MessageBox.Show(this, x.Message, x.Source);
			}
		}

		/// <summary>
		/// Draws one page per call. Column headers are redrawn at the top of every page, 70 units
		/// inside the page edge, and rows sit 12 units apart starting 15 below the headers. Each
		/// column is placed at the running sum of the on-screen column widths. Example: PageBounds
		/// is in hundredths of an inch, so a Letter page is 1100 high. Rows start at y = 85, y
		/// after n rows is 85 + 12n, and the page breaks once that exceeds 1030, which is after 79
		/// rows.
		/// </summary>
		private void PrintListView(ListView listview, PrintPageEventArgs e)
		{
		    Font boldFont = new Font("Arial", 8, FontStyle.Bold);
		    Font regularFont = new Font("Arial", 8, FontStyle.Regular);
		    float left,x,y;
		    int i,j;
		    ListViewItem item;

		    left = e.PageBounds.Left + 70;
		    x = left;
		    y = e.PageBounds.Top + 70;
		
		    //draw column headers.
		    for(i = 0; i < listview.Columns.Count; i++)
		    {
			    e.Graphics.DrawString(listview.Columns[i].Text, boldFont, Brushes.Black, x, y);
			    x += listview.Columns[i].Width;
		    }
		    y += 15; //move down for drawing row items.

		    //draw row items.
		    for(i = listViewItemNumber; i < listview.Items.Count; i++)
		    {
				// Counted before drawing, so the row that triggers a page break is already counted
				// and the next page starts at the row after it.
				listViewItemNumber++;
			    x = left;
			    item = listview.Items[i];
			    for(j = 0; j < listview.Columns.Count; j++)
			    {
				    e.Graphics.DrawString(item.SubItems[j].Text, regularFont, Brushes.Black, x, y);
				    x += listview.Columns[j].Width;
			    }
			    y += 12; //move down for drawing row items.

				//if passed the bottom of the page, print more
				if (y > (e.PageBounds.Bottom - 70))
				{
					// HasMorePages makes the PrintDocument raise PrintPage again, and drawing
					// resumes from listViewItemNumber.
					e.HasMorePages = true;
					boldFont.Dispose();
					regularFont.Dispose();
					return;
				}
		    }
			boldFont.Dispose();
			regularFont.Dispose();
			// Reset once the last row is drawn, so the next print or preview starts at the top.
			listViewItemNumber = 0;
		}

		private void printDocDeviceList_PrintPage(Object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
	        //the print area of the printout page should be inside
	        //the page margins.
	        Rectangle printArea = new Rectangle(
		        e.PageBounds.Left + 50,
		        e.PageBounds.Top + 50,
		        e.PageBounds.Width - 100,
		        e.PageBounds.Height - 100);
    		
	        try
	        {
		        Pen pen1 = new Pen(Color.Black);
		        e.Graphics.DrawRectangle(pen1, printArea);
		        pen1.Dispose();

				PrintListView(deviceListView, e);
	        }
	        catch(Exception x)
	        {
		        MessageBox.Show(this, string.Format(LtxResource.GetString("Message", "Error"), x.Message),  
			        LtxResource.GetString("Caption", "Error"));
	        }
		}

		/// <summary>
		/// The document printed depends on the visible view: the device list (which must not be
		/// empty), or the selected tab, where tab 0 prints details and tab 2 prints the telnet
		/// text. Tab 1 and any other index do nothing. Each row counter is reset just before Print,
		/// so pagination starts at the first row.
		/// </summary>
		private void FilePrint_Click(object sender, EventArgs e)
		{
			if (deviceListView.Visible == true)
			{
				if(deviceListView.Items.Count == 0)
				{
					MessageBox.Show(this, LtxResource.GetString("Message", "PrintError"),
						LtxResource.GetString("Caption", "PrintError"));
					return;
				}

				try
				{
					DialogResult result = printDialogDeviceList.ShowDialog(this);
					if (result != DialogResult.OK)
					{
						return;
					}

					listViewItemNumber = 0;
					printDocDeviceList.Print();
				}
				catch(Exception x)
				{
					MessageBox.Show(this, string.Format(LtxResource.GetString("Message", "Error"), x.Message),
						LtxResource.GetString("Caption", "Error"));
				}
			}
			else if (tabControl1.Visible == true)
			{
				switch(tabControl1.SelectedIndex)
				{
					case 0:
						try
						{
							DialogResult result = printDialogDetails.ShowDialog(this);
							if (result != DialogResult.OK)
							{
								return;
							}

							listViewItemNumber = 0;
							printDocDetails.Print();
						}
						catch(Exception x)
						{
							MessageBox.Show(this, string.Format(LtxResource.GetString("Message", "Error"), x.Message),
								LtxResource.GetString("Caption", "Error"));
						}
						break;
					case 1:
						break;
					case 2:
						try
						{
							DialogResult result = printDialogTelnet.ShowDialog(this);
							if (result != DialogResult.OK)
							{
								return;
							}

							telnetLineNumber = 0;
							printDocTelnet.Print();
						}
						catch(Exception x)
						{
							MessageBox.Show(this, string.Format(LtxResource.GetString("Message", "Error"), x.Message),
								LtxResource.GetString("Caption", "Error"));
						}
						break;
					default:
						break;
				}
				return;
			}
		}

		/// <summary>
		/// Each preview gets a new BugFixPrintDocument with the matching page handler attached. The
		/// handler is therefore attached once per document and never piles up on an object reused
		/// across previews. Unlike printing, previewing the device list does not check for an empty
		/// list first.
		/// </summary>
		private void PrintPreview_Click(object sender, EventArgs e)
		{
			if (deviceListView.Visible == true)
			{
				try
				{
					listViewItemNumber = 0;
					printPreviewDeviceList.Document = new BugFixPrintDocument();
					printPreviewDeviceList.Document.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocDeviceList_PrintPage);
					printPreviewDeviceList.ShowDialog(this);
				}
				catch(Exception x)
				{
					MessageBox.Show(this, string.Format(LtxResource.GetString("Message", "Error"), x.Message),
						LtxResource.GetString("Caption", "Error"));
				}
			}
			else if (tabControl1.Visible == true)
			{
				switch(tabControl1.SelectedIndex)
				{
					case 0:
						try
						{
							listViewItemNumber = 0;
							printPreviewDetails.Document = new BugFixPrintDocument();
							printPreviewDetails.Document.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocDetails_PrintPage);
							printPreviewDetails.ShowDialog(this);
						}
						catch(Exception x)
						{
							MessageBox.Show(this, string.Format(LtxResource.GetString("Message", "Error"), x.Message),
								LtxResource.GetString("Caption", "Error"));
						}
						break;
					case 1:
						break;
					case 2:
						try
						{
							telnetLineNumber = 0;
							printPreviewTelnet.Document = new BugFixPrintDocument();
							printPreviewTelnet.Document.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocTelnet_PrintPage);
							printPreviewTelnet.ShowDialog(this);
						}
						catch(Exception x)
						{
							MessageBox.Show(this, string.Format(LtxResource.GetString("Message", "Error"), x.Message),
								LtxResource.GetString("Caption", "Error"));
						}
						break;
					default:
						break;
				}
				return;
			}
		}
			

		/// <summary>
		/// Uses the same busy gate as Config: m_cancelAllPings is set even when the busy warning
		/// turns the reset away. Otherwise it switches back to the list view, forgets the selected
		/// device and the file path, empties the list and the tree, and resets the title.
		/// </summary>
		private void FileNew_Click(object sender, EventArgs e)
		{
			m_cancelAllPings = true;

			if(m_worker.Busy)
			{
				processBusyWarning();
				return;
			}
			
			tabControl1.Visible = false;
			tabControl1.SelectedIndex = 0;
			deviceListView.Visible = true;
			currentlySelectedDevice = null;
			m_filepath = null;
			deviceListView.Items.Clear();
			deviceTreeView.DeviceTree.SelectedNode = null;
			deviceTreeView.DeleteDeviceNode(deviceTreeView.DeviceTree.Nodes, "");

			processToolBarAndMenu(0, null, false);

			UpdateWindowTitle();
		}

		private void FileSaveAs_Click(object sender, EventArgs e)
		{
			DialogResult result = saveFileDialogSaveAs.ShowDialog(this);

			if (result != DialogResult.OK)
			{
				return;
			}

			// The path is set before FileSave_Click is called, so that call writes the file
			// instead of coming back here. Cancelling the dialog ends the Save/Save As cycle with
			// nothing written.
			m_filepath = saveFileDialogSaveAs.FileName;

			UpdateWindowTitle();

			FileSave_Click(sender, e);
		}

		private void FileSave_Click(object sender, EventArgs e)
		{
			if(deviceListView.Items.Count == 0)
			{
				MessageBox.Show(this, LtxResource.GetString("Message", "NoDevicesToSave"),
					LtxResource.GetString("Caption", "NoDevicesToSave"));

				return;
			}
			
			// Without a path, Save As asks for one and then calls back into this method.
			if(m_filepath == null)
			{
				FileSaveAs_Click(sender, e);
				return;
			}

			try
			{
				// Open device list
				StreamWriter fStream = new StreamWriter(m_filepath, false); //overwrite file
				IEnumerator myEnumerator = deviceListView.Items.GetEnumerator();
				while ( myEnumerator.MoveNext() )
				{
					ListViewItem temp;
					temp = (ListViewItem) myEnumerator.Current;
					Device dvc = (Device) temp.Tag;
					string platformID = "";

					if(dvc.FirmwareType != null)
						platformID = dvc.FirmwareType.ID;

					// Writes eight quoted fields per device: address, hardware address, name,
					// group, firmware version, platform ID (empty when FirmwareType is null), an
					// empty field and comment. LoadFile reads back only the first three.
					fStream.WriteLine("\"{0}\",\"{1}\",\"{2}\",\"{3}\",\"{4}\",\"{5}\",\"{6}\",\"{7}\"", 
						dvc.Address, dvc.HardwareAddress, dvc.m_name, 
						dvc.m_group, dvc.FirmwareVersion, platformID, "", dvc.m_comment);
				} 
				fStream.Flush();
				fStream.Close();
			}
			catch(Exception ex) 
			{
				MessageBox.Show(this, ex.Message);
				// After a failed write the path is cleared, so the next Save asks for a file name
				// again.
				m_filepath = null;
				UpdateWindowTitle();
			}
		}

		private void FileOpen_Click(object sender, EventArgs e)
		{
			DialogResult result = openFileDialogOpen.ShowDialog(this);

			if (result != DialogResult.OK)
			{
				return;
			}

			// FileNew_Click clears m_filepath, so the new path is stored only after it has run.
			FileNew_Click(sender, e);

			LoadFile(openFileDialogOpen.FileName);

			m_filepath = openFileDialogOpen.FileName;

			UpdateWindowTitle();
		}

		/// <summary>
		/// Example: a path ending in list.dil gives the title "list.dil - " followed by m_appname;
		/// with no path, the title is m_appname alone.
		/// </summary>
		private void UpdateWindowTitle()
		{
			if(m_filepath != null)
			{
				this.Text = Path.GetFileName(m_filepath)+ " - ";
				this.Text += m_appname;
			}
			else
			{
				this.Text = m_appname;
			}
		}
		
		private void menuItemRefresh_Click(object sender, System.EventArgs e)
		{
		}

		private bool IsGordianSetTask(TaskSetConfig taskSet)
		{
			// IsInstanceOfType also matches subclasses of these four types. A null argument
			// matches none of them, so the result is false.
			if(typeof(TaskSetGordianAuthenticate).IsInstanceOfType(taskSet) ||
				typeof(TaskSetGordianWaitForReboot).IsInstanceOfType(taskSet) ||
				typeof(TaskSetGordianUpgradeFirmware).IsInstanceOfType(taskSet) ||
				typeof(TaskSetWaitForNewBoot).IsInstanceOfType(taskSet))
				return true;
			else
				return false;
		}
		
		/// <summary>
		/// A non-null argument shows its text, icon and progress style. A null argument means "back
		/// to idle" and switches to Ready, except in two cases: a set m_tempRedDevice is cleared
		/// and skips exactly one such reset, and m_forceBusy keeps the current text. Every path
		/// that completes refreshes the strip and logs the text. Any exception, such as an
		/// IconIndex outside the image list, is swallowed and leaves the strip partly updated.
		/// </summary>
		public void OnStatus(Object obj, StatusEventArgs e)
		{
			try
			{
				if (e != null)
				{
					tsStatusText.Text = e.Status;
					tsStatusText.Image = statusStrip1.ImageList.Images[e.IconIndex];
					tsProgress.Style = e.ProgressStyle;
					if(e.ShowProgress)
					{
						tsProgress.Visible = true;
					}
					else
					{
						tsProgress.Visible = false;
						// Reset so that the next time the bar is shown, it starts empty.
						tsProgress.ProgressBar.Value = 0;
					}
				}
				else
				{
					if(m_tempRedDevice)
					{
						m_tempRedDevice = false;
					}
					else
					{
						// look at m_forceBusy - if this is set, don't switch to Ready message
						if(! m_forceBusy)
						{
							tsStatusText.Text = LtxResource.GetString("Status", "Ready");
							tsStatusText.Image = statusStrip1.ImageList.Images[(int) StatusEventArgs.TaskImages.Done];
							tsProgress.Visible = false;
							tsProgress.ProgressBar.Value = 0;
						}
					}
				}
				statusStrip1.Refresh();

				XToolResource.WriteToLogFile("Status: " + tsStatusText.Text, false);
			}
			catch
			{
			}
		}


		private void OnProgress(Object obj, ProgressEventArgs e)
		{
			try
			{
				// Maximum is set before Value because ProgressBar rejects a Value outside
				// Minimum..Maximum. Example: Max 10 and Step 4 show 40 percent. A Step above Max
				// throws, and the exception is swallowed, leaving the bar as it was.
				tsProgress.ProgressBar.Maximum = e.Max;
				tsProgress.ProgressBar.Value = e.Step;
				tsProgress.Visible = true;
				tsProgress.ProgressBar.Update();
			}
			catch
			{
			}
		}
	}
}
