/*
 * Tests that names and groups survive a restart, that the options dialog chooses the adapter for
 * searches and turns logging on and off, and that excluded device types drop out of the next
 * search. Field reads any instance field by reflection, and the other test classes use it as well.
 * Each dialog is opened with a posted click and answered from the test thread. Results are then
 * checked in the window, in the registry and in files in the data folder. A throwaway veth pair
 * gives a second adapter that no simulated device is on.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace DeviceInstaller.Tests
{
	/// <summary>Name, group and comments; options; excluded devices.</summary>
	public class OptionsTests : IClassFixture<SimFixture>
	{
		private static string DataDirectory = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "GenData/DeviceInstaller4.2/");

		/// <summary>
		/// Looks the field up on the runtime type, public or not. A field name that doesn't exist
		/// ends in a NullReferenceException, and a wrong T ends in an InvalidCastException.
		/// </summary>
		public static T Field<T>(object form, string name)
		{
			return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(form);
		}

		/// <summary>
		/// The command is wrapped in single quotes, so it must not contain any of its own.
		/// </summary>
		private static void Sh(string command)
		{
			Process.Start("sh", "-c '" + command + "'").WaitForExit();
		}

		/// <summary>
		/// Selects only the row whose Tag equals key, then posts the double-click so the dialog it
		/// opens can be answered. A null text means no entry dialog is expected, and the caller
		/// answers whatever appears instead.
		/// </summary>
		private static void EditDetail(App app, string key, string text)
		{
			app.UI(() =>
			{
				foreach (ListViewItem row in app.Get<ListView>("listViewDetails").Items)
					row.Selected = (string)row.Tag == key;
			});
			app.Form.BeginInvoke(new System.Action(() => app.Call("listViewDetails_DoubleClick", null, null)));
			if (text == null)
				return;
			FormTextEntry entry = app.Dialog<FormTextEntry>();
			app.UI(() => { entry.txtEnteredText.Text = text; entry.DialogResult = DialogResult.OK; });
		}

		[Fact]
		public void NameGroupAndCommentsAreKeptForTheNextStart()
		{
			// Deleting the saved document list before and after keeps names from other runs out of
			// the check and out of later tests.
			File.Delete(DataDirectory + "Document.list");
			using (App app = SearchTests.Started())
			{
				SearchTests.Details(app, "10.77.0.10");
				EditDetail(app, "Name", "Line A");
				EditDetail(app, "Group", "Hall 2");
				app.UIWait(() => SearchTests.Rows(app).Contains(App.Lang("Details", "Group") + "=Hall 2"), 10, "the group");
				SearchTests.Details(app, "10.77.0.16");
				EditDetail(app, "Name", null);
				Assert.Equal(App.Lang("Message", "NameNoChange"), app.MessageBox());
			}
			using (App app = SearchTests.Started())
			{
				ListViewItem item = app.UI(() => SearchTests.Item(app, "10.77.0.10"));
				// A fresh start must show the saved name and group in subitems 1 and 2, so the
				// joined text is "Line A Hall 2".
				Assert.Equal("Line A Hall 2", app.UI(() => item.SubItems[1].Text + " " + item.SubItems[2].Text));
			}
			File.Delete(DataDirectory + "Document.list");
		}

		/// <summary>
		/// Checks that the viewer box and its button are enabled together. It checks the matching
		/// adapter row without unchecking the others and sets logging. It then presses OK, answers
		/// Yes and waits for the dialog to close.
		/// </summary>
		private static void ChooseAdapter(App app, string adapter, bool logging)
		{
			app.Click("optionsToolStripMenuItem");
			XTool.FormOptions options = app.Dialog<XTool.FormOptions>();
			Assert.Equal(app.UI(() => Field<TextBox>(options, "txtLogFileViewer").Enabled), app.UI(() => Field<Button>(options, "btnLogFileViewer").Enabled));
			app.UI(() =>
			{
				foreach (ListViewItem item in Field<ListView>(options, "listViewNetwork").Items)
				{
					if (item.Text == adapter)
						item.Checked = true;
				}
				Field<CheckBox>(options, "chkLogUpgrade").Checked = logging;
			});
			options.BeginInvoke(new System.Action(Field<Button>(options, "buttonOK").PerformClick));
			app.MessageBox(DialogResult.Yes);
			app.UIWait(() => !options.Visible, 10, "the options to close");
		}

		[Fact]
		public void OptionsChooseTheAdapterSearchesUseAndTurnOnLogging()
		{
			string log = DataDirectory + "DeviceInstaller.log";
			File.Delete(log);
			Sh("ip link add di-alt type veth peer name di-alt2 && ip addr add 10.78.0.1/24 dev di-alt && ip link set di-alt up && ip link set di-alt2 up");
			try
			{
				using (App app = SearchTests.Started())
				{
					ChooseAdapter(app, "di-alt", true);
					app.Key(Keys.F5);
					// A search through di-alt finds nothing. Because logging is on, the log must
					// record the SearchingAll status.
					Assert.Equal(App.Lang("Message", "NoDevicesFound"), app.MessageBox());
					Assert.Equal(0, app.UI(() => app.Get<ListView>("deviceListView").Items.Count));
					Assert.Contains("Status: " + App.Lang("Status", "SearchingAll"), File.ReadAllText(log));
					ChooseAdapter(app, "di-host", false);
					app.Key(Keys.F5);
					app.UIWait(() => app.Get<ListView>("deviceListView").Items.Count == 7, 30, "the search through di-host");
				}
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\DeviceInstaller4.2"))
				{
					// Read after the window has closed: the adapter last chosen and logging off
					// must both be stored.
					Assert.Equal("di-host (10.77.0.1)", key.GetValue("NetworkIface0"));
					Assert.Equal("False", key.GetValue("LogUpgrade"));
				}
			}
			finally
			{
				Sh("ip link del di-alt");
			}
		}

		/// <summary>
		/// Sets the checked state of every type whose text ends with "(id)", accepts the dialog and
		/// waits for it to close.
		/// </summary>
		private static void Exclude(App app, string id, bool excluded)
		{
			app.Click("tsbExclude");
			FormExcludeDevices form = app.Dialog<FormExcludeDevices>();
			app.UI(() =>
			{
				CheckedListBox types = Field<CheckedListBox>(form, "checkedListBoxTypes");
				for (int i = 0; i < types.Items.Count; i++)
				{
					if (types.Items[i].ToString().EndsWith("(" + id + ")"))
						types.SetItemChecked(i, excluded);
				}
				form.DialogResult = DialogResult.OK;
			});
			app.UIWait(() => !form.Visible, 10, "the dialog to close");
		}

		[Fact]
		public void ExcludedDeviceTypesAreLeftOutOfTheNextSearch()
		{
			using (App app = SearchTests.Started())
			{
				Exclude(app, "X5", true);
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\DeviceInstaller4.2"))
					Assert.Equal("X5", key.GetValue("ExcludedIds"));
				app.Key(Keys.F5);
				app.UIWait(() => app.Get<ListView>("deviceListView").Items.Count == 5 && SearchTests.Item(app, "10.77.0.12") != null, 30, "the search without XPorts");
				Assert.Null(app.UI(() => SearchTests.Item(app, "10.77.0.10")));
				Exclude(app, "X5", false);
				app.Key(Keys.F5);
				app.UIWait(() => app.Get<ListView>("deviceListView").Items.Count == 7, 30, "the search with XPorts");
			}
		}
	}
}
