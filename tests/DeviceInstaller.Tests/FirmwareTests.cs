/*
 * Drives the firmware upgrade wizard and the serial recovery dialog of a running main window
 * through the App harness, against the simulated devices that SimFixture starts for this class.
 * Image writes a small firmware file. Upgrade selects list items and opens the wizard. Run feeds
 * the wizard a file, waits for the run to end and returns the result text. Each test then checks
 * the simulated device's firmware version, so the device state carries over between steps in one
 * test.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;
using Lormerio.Installer;
using Lormerio.Platforms.Firmware;
using Xunit;

namespace DeviceInstaller.Tests
{
	/// <summary>Upgrade and recover firmware.</summary>
	public class FirmwareTests : IClassFixture<SimFixture>
	{
		public static string Image(string id, string version)
		{
			string path = Path.Combine(Path.GetTempPath(), id + "-" + version + ".rom");
			File.WriteAllBytes(path, Encoding.ASCII.GetBytes("LORMERIO-FW " + id + " " + version + "\n" + new string('x', 1500)));
			return path;
		}

		private static FormInstallWizard Upgrade(App app, params string[] ips)
		{
			// Items are only set to selected, never cleared here, so a caller must deselect
			// anything left over from an earlier step.
			app.UI(() => { foreach (string ip in ips) SearchTests.Item(app, ip).Selected = true; });
			// Click posts the click without waiting, so the wizard's modal loop doesn't block this
			// thread. Dialog then polls until the wizard is visible.
			app.Click("upgradeToolStripMenuItem");
			return app.Dialog<FormInstallWizard>();
		}

		/// <summary>Runs the wizard with the file; a device that refuses it gives its error in a message box first.</summary>
		private static string Run(App app, FormInstallWizard wizard, string file, string error = null)
		{
			// Filling in the file and pressing Next happen in one UI call, so the wizard sees the
			// path before it starts.
			app.UI(() => { OptionsTests.Field<TextBox>(wizard, "textBoxFile").Text = file; OptionsTests.Field<Button>(wizard, "buttonNext").PerformClick(); });
			// A refusing device raises its message box before the wizard finishes, so the box has
			// to be answered (OK, up to 60 s) before the wait below can succeed.
			if (error != null)
				Assert.Equal(error, app.MessageBox(DialogResult.OK, 60));
			// Next being enabled again marks the end of the upgrade run. A slow device has up to
			// 120 s.
			app.UIWait(() => OptionsTests.Field<Button>(wizard, "buttonNext").Enabled, 120, "the upgrade");
			// The result label is read before the last Next click, which this helper uses to move
			// off the result step.
			string result = app.UI(() => OptionsTests.Field<Label>(wizard, "labelResult").Text);
			app.UI(() => OptionsTests.Field<Button>(wizard, "buttonNext").PerformClick());
			return result;
		}

		[Fact]
		public void UpgradeSendsTheFirmwareToEachDeviceOfOneType()
		{
			using (App app = SearchTests.Started())
			{
				// Two devices of one type go through a single wizard run, so the result must count
				// 2 successes.
				string result = Run(app, Upgrade(app, "10.77.0.10", "10.77.0.11"), Image("X5", "6.9.0.0"));
				Assert.Contains(App.Lang("Label", "NumSucceeded") + " 2", result);
				Assert.Contains(App.Lang("Label", "InstallSuccess"), result);
				// One device is checked against the simulator's own state and the other against
				// the details pane, so both sides show the new version.
				Assert.Equal("6.9.0.0", SearchTests.Find("10.77.0.11").FirmwareVersion);
				Assert.Contains(App.Lang("Details", "FirmwareVersion") + "=6.9.0.0", SearchTests.Details(app, "10.77.0.10"));
				// Moves the tree selection to the first child of the first node before the second
				// upgrade.
				app.UI(() => app.Get<Lormerio.Windows.Forms.DeviceExplorer>("deviceTreeView").DeviceTree.SelectedNode = app.Get<Lormerio.Windows.Forms.DeviceExplorer>("deviceTreeView").DeviceTree.Nodes[0].Nodes[0]);
				// A second firmware type (XA) on a single device gives a count of 1.
				result = Run(app, Upgrade(app, "10.77.0.14"), Image("XA", "1.4.0.0"));
				Assert.Contains(App.Lang("Label", "NumSucceeded") + " 1", result);
				Assert.Equal("1.4.0.0", SearchTests.Find("10.77.0.14").FirmwareVersion);
			}
		}

		[Fact]
		public void UpgradeRefusesMixedTypesAndReportsFailuresAndCancelling()
		{
			using (App app = SearchTests.Started())
			{
				// the menu item is off for a mixed selection: the handler itself refuses one too
				app.UI(() => { SearchTests.Item(app, "10.77.0.10").Selected = true; SearchTests.Item(app, "10.77.0.12").Selected = true; });
				// The check on the disabled menu item alone would not reach the handler's own
				// refusal, so the handler is called directly below.
				Assert.False(app.UI(() => app.Get<ToolStripMenuItem>("upgradeToolStripMenuItem").Enabled));
				// Posted with BeginInvoke because the handler shows a modal box, which the next
				// line answers.
				app.Form.BeginInvoke(new System.Action(() => app.Call("Upgrade_Click", null, System.EventArgs.Empty)));
				Assert.Equal(App.Lang("Error", "NotSameType"), app.MessageBox());
				app.UI(() => SearchTests.Item(app, "10.77.0.10").Selected = false);
				FormInstallWizard wizard = Upgrade(app, "10.77.0.12");
				Assert.Contains(App.Lang("Label", "NumFailed") + " 1", Run(app, wizard, Image("X5", "6.9.0.0"), "Wrong firmware type"));
				Assert.Equal("6.6.0.2", SearchTests.Find("10.77.0.12").FirmwareVersion);
				wizard = Upgrade(app, "10.77.0.12");
				// Cancelling the wizard before any file is given must leave the UpgradeCancelled
				// text in the status bar within 10 s.
				app.UI(() => OptionsTests.Field<Button>(wizard, "buttonCancel").PerformClick());
				app.UIWait(() => app.Get<ToolStripStatusLabel>("tsStatusText").Text == App.Lang("Status", "UpgradeCancelled"), 10, "the cancelled status");
			}
		}

		/// <summary>
		/// F8 is posted through the key handler, so FormRecover opens without blocking. The model
		/// is the entry whose firmware type is XA; if several match, the last one wins. Setting
		/// DialogResult to OK closes the dialog as accepted.
		/// </summary>
		private static void Recover(App app, string port, string file)
		{
			app.Key(Keys.F8);
			FormRecover form = app.Dialog<FormRecover>();
			app.UI(() =>
			{
				form.comboBoxPort.SelectedItem = port;
				foreach (DevicePair pair in form.comboBoxModel.Items)
				{
					if (pair.FirmwareType.ID == "XA")
						form.comboBoxModel.SelectedItem = pair;
				}
				form.textBoxFile.Text = file;
				form.DialogResult = DialogResult.OK;
			});
		}

		[Fact]
		public void RecoverySendsTheFirmwareThroughTheSerialPort()
		{
			// Makes the test output directory the current directory before the program starts, so
			// relative paths resolve against it.
			Directory.SetCurrentDirectory(System.AppDomain.CurrentDomain.BaseDirectory);
			using (App app = SearchTests.Started())
			{
				Recover(app, "COM1", Image("XA", "1.5.0.0"));
				// The first box comes before the transfer. Answering it OK lets the recovery run,
				// and success is awaited for up to 60 s.
				Assert.Equal(App.Lang("Message", "EvolutionSerialRecovery"), app.MessageBox());
				Assert.Equal(App.Lang("Message", "RecoverySuccessful"), app.MessageBox(DialogResult.OK, 60));
				// After recovery the device is gone from the simulator until it boots again, so
				// the version is read only once it reappears.
				App.WaitFor(() => SearchTests.Find("10.77.0.14") != null, 30, "the device after its boot");
				Assert.Equal("1.5.0.0", SearchTests.Find("10.77.0.14").FirmwareVersion);
				Recover(app, "COM1", Image("XA", "1.6.0.0"));
				// Answering the first box with Cancel stops the recovery, and a RecoveryCancelled
				// message follows.
				app.MessageBox(DialogResult.Cancel);
				Assert.Equal(App.Lang("Message", "RecoveryCancelled"), app.MessageBox());
				Recover(app, "COM3", Image("XA", "1.6.0.0"));
				// With a different port, the message must name COM3. Afterwards the first menu has
				// to be enabled again, so a failed recovery does not leave the window locked.
				Assert.Contains("COM3", app.MessageBox());
				Assert.True(app.UI(() => app.Get<MenuStrip>("menuStrip1").Items[0].Enabled));
			}
		}
	}
}
