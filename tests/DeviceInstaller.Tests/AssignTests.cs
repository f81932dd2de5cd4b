/*
 * xUnit tests that drive the running application through its UI to assign addresses, ping devices
 * and reset them, then check the outcome on the devices themselves through SearchTests.Find or the
 * device log. Each test starts the application with SearchTests.Started, reaches a dialog by key
 * or menu item, and works it through the App helpers, answering message boxes as they appear.
 * Dialog controls are reached by name with OptionsTests.Field. Clicks that open a modal message
 * box are queued rather than waited on, so the test thread stays free to answer the box.
 */
using System.IO;
using System.Windows.Forms;
using Lormerio.Platforms;
using Microsoft.Win32;
using Xunit;

namespace DeviceInstaller.Tests
{
	/// <summary>Assign IP address, ping, reset, reset by device type.</summary>
	public class AssignTests : IClassFixture<SimFixture>
	{
		/// <summary>Each test moves devices: each starts with the stand-in as it was.</summary>
		public AssignTests()
		{
			// xUnit makes a new instance for each test, so this runs before every test, while the
			// one SimFixture instance is shared by the class.
			Sim.Start();
		}

		private static FormAssign OpenWizard(App app, string ip)
		{
			// With ip null nothing is selected here; the manual test then types the hardware
			// address itself.
			if (ip != null)
				app.UI(() => SearchTests.Item(app, ip).Selected = true);
			app.Key(Keys.F7);
			return app.Dialog<FormAssign>();
		}

		/// <summary>Clicks a dialog's button; without waiting when it opens a message box.</summary>
		private static void Press(App app, Form form, string button, bool wait = true)
		{
			if (wait)
				app.UI(() => OptionsTests.Field<Button>(form, button).PerformClick());
			else
				form.BeginInvoke(new System.Action(OptionsTests.Field<Button>(form, button).PerformClick));
		}

		private static void Finish(App app, FormAssign wizard)
		{
			// Next is queued without waiting, and the wizard counts as finished only once it is
			// hidden.
			app.UIWait(() => OptionsTests.Field<Label>(wizard, "labelSuccess").Visible, 30, "the assignment");
			Press(app, wizard, "buttonNext", false);
			app.UIWait(() => !wizard.Visible, 10, "the wizard to close");
		}

		[Fact]
		public void ManualAssignmentChecksTheAddressAndMovesTheDevice()
		{
			using (App app = SearchTests.Started())
			{
				FormAssign wizard = OpenWizard(app, null);
				TextBox hardware = OptionsTests.Field<TextBox>(wizard, "textBoxHardwareAddress");
				app.UI(() => hardware.Text = "00-20-4A-40-00-01");
				Press(app, wizard, "buttonNext");
				Press(app, wizard, "buttonBack");
				app.UI(() => hardware.Text = "00-20-4A-20-00-01");
				Press(app, wizard, "buttonNext");
				app.UI(() => wizard.radioButtonManual.Checked = true);
				Press(app, wizard, "buttonNext");
				// Each address, one with a last octet of 255 and one with a letter, must leave an
				// error on the address box.
				foreach (string bad in new string[] { "10.77.0.255", "10.77.x.5" })
				{
					app.UI(() => wizard.textBoxIPAddress.Text = bad);
					Press(app, wizard, "buttonNext");
					Assert.NotEqual("", app.UI(() => OptionsTests.Field<ErrorProvider>(wizard, "errorProvider1").GetError(wizard.textBoxIPAddress)));
				}
				// Setting the text and clicking in one UI call reads the error left by that very
				// click; a last octet of 0 must give exactly the No_0or255 text.
				Assert.Equal(App.Lang("Message", "No_0or255"), app.UI(() => { wizard.textBoxIPAddress.Text = "10.77.0.0"; OptionsTests.Field<Button>(wizard, "buttonNext").PerformClick(); return OptionsTests.Field<ErrorProvider>(wizard, "errorProvider1").GetError(wizard.textBoxIPAddress); }));
				app.UI(() => wizard.textBoxIPAddress.Text = "10.78.0.5");
				// An address outside 10.77 must bring two message boxes in turn, each answered No.
				Press(app, wizard, "buttonNext", false);
				Assert.StartsWith(App.Lang("Message", "AssignNotSubnet"), app.MessageBox(DialogResult.No));
				Assert.Equal(App.Lang("Message", "AssignIPTutorial"), app.MessageBox(DialogResult.No));
				app.UI(() => wizard.textBoxIPAddress.Text = "10.77.0.13");
				Press(app, wizard, "buttonNext", false);
				Assert.Equal(App.Lang("Message", "InUseError"), app.MessageBox());
				app.UI(() => wizard.textBoxIPAddress.Text = "10.77.0.40");
				Press(app, wizard, "buttonNext");
				app.UIWait(() => OptionsTests.Field<Panel>(wizard, "panelTasks").Visible, 10, "the task page");
				Press(app, wizard, "buttonAssign", false);
				Finish(app, wizard);
				// The status text in the description is read once, when the arguments are built,
				// so a timeout reports the status bar as it was at the start of the wait.
				app.UIWait(() => SearchTests.Item(app, "10.77.0.40") != null, 60, "the device at its new address: " + app.UI(() => app.Get<ToolStripStatusLabel>("tsStatusText").Text));
				// The device at the new address must be the one whose hardware address was typed.
				Assert.Equal("00-20-4A-20-00-01", SearchTests.Find("10.77.0.40").HardwareAddress);
			}
		}

		[Fact]
		public void AutomaticAssignmentTurnsOnDhcpAndKeepsTheDeviceFound()
		{
			using (App app = SearchTests.Started())
			{
				FormAssign wizard = OpenWizard(app, "10.77.0.11");
				app.UI(() => wizard.radioButtonAuto.Checked = true);
				Press(app, wizard, "buttonNext");
				// With all three methods cleared, Next must refuse with MustSelect.
				app.UI(() => { wizard.checkBoxDHCP.Checked = false; wizard.checkBoxBOOTP.Checked = false; wizard.checkBoxAutoIP.Checked = false; });
				Press(app, wizard, "buttonNext", false);
				Assert.Equal(App.Lang("Message", "MustSelect"), app.MessageBox());
				app.UI(() => wizard.checkBoxDHCP.Checked = true);
				Press(app, wizard, "buttonNext");
				Press(app, wizard, "buttonAssign");
				Finish(app, wizard);
				Device device = null;
				// device is assigned inside the condition so that the found device can be checked
				// after the wait.
				App.WaitFor(() => (device = SearchTests.Find("10.77.0.11")) != null, 30, "the device back after its restart");
				Assert.True(device.DynamicIP);
				Assert.Equal(0, device.IPAddress.GetAddressBytes()[2] & 2);
				// Checks the application's own list too: the item's Tag device must show the
				// dynamic address.
				app.UIWait(() => SearchTests.Item(app, "10.77.0.11") != null && ((Device)SearchTests.Item(app, "10.77.0.11").Tag).DynamicIP, 30, "the device found again");
			}
		}

		[Fact]
		public void GordianDeviceThatWantsAPasswordGoesThroughThePasswordPage()
		{
			using (App app = SearchTests.Started())
			{
				FormAssign wizard = OpenWizard(app, "10.77.0.15");
				app.UI(() => wizard.radioButtonManual.Checked = true);
				Press(app, wizard, "buttonNext");
				app.UI(() => wizard.textBoxIPAddress.Text = "10.77.0.41");
				Press(app, wizard, "buttonNext");
				Press(app, wizard, "buttonAssign");
				// This device answers the first Assign with the password page; after the
				// credentials are entered, Assign is pressed again.
				app.UIWait(() => OptionsTests.Field<Panel>(wizard, "panelPassword").Visible, 30, "the password page");
				app.UI(() => { OptionsTests.Field<TextBox>(wizard, "textBoxUsername").Text = "admin"; OptionsTests.Field<TextBox>(wizard, "textBoxPassword").Text = "secret"; });
				Press(app, wizard, "buttonNext");
				Press(app, wizard, "buttonAssign");
				Finish(app, wizard);
				// Find asks the devices directly, so the address can be confirmed before the list
				// shows it.
				Assert.Equal("00-20-4A-50-00-01", SearchTests.Find("10.77.0.41").HardwareAddress);
				app.UIWait(() => SearchTests.Item(app, "10.77.0.41") != null, 60, "the device at its new address: " + app.UI(() => app.Get<ToolStripStatusLabel>("tsStatusText").Text));
			}
		}

		[Fact]
		public void PingShowsRepliesAndTimeouts()
		{
			using (App app = SearchTests.Started())
			{
				app.UI(() => SearchTests.Item(app, "10.77.0.16").Selected = true);
				app.Key(Keys.F4);
				FormPing ping = app.Dialog<FormPing>();
				Assert.Equal("10.77.0.16", app.UI(() => ping.textBoxIPAddress.Text));
				TextBox output = OptionsTests.Field<TextBox>(ping, "textBoxOutput");
				Press(app, ping, "buttonPing");
				// Waits for at least four output lines and a reply from the device.
				app.UIWait(() => output.Lines.Length >= 4 && output.Text.Contains("Reply from 10.77.0.16"), 20, "the replies");
				app.UI(() => { ping.textBoxIPAddress.Text = "10.77.0.99"; output.Text = ""; });
				Press(app, ping, "buttonPing");
				app.UIWait(() => output.Text.Contains("Request timed out."), 20, "a timeout");
				app.UI(() => ping.Close());
			}
		}

		[Fact]
		public void ResetAndResetByTypeReachTheDevices()
		{
			// The test sets AllowReset before the application starts and expects the reset item to
			// be available; the finally sets it to False whether the test passes or not.
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\DeviceInstaller4.2"))
				key.SetValue("AllowReset", "True");
			try
			{
				using (App app = SearchTests.Started())
				{
					Assert.True(app.UI(() => app.Get<ToolStripMenuItem>("resetToolStripMenuItem").Available));
					int before = File.ReadAllText("/tmp/devicesim.log").Split('\n').Length;
					app.UI(() => SearchTests.Item(app, "10.77.0.13").Selected = true);
					app.Click("resetToolStripMenuItem");
					Assert.Equal(App.Lang("Message", "ToReset"), app.MessageBox(DialogResult.Yes));
					app.UIWait(() => app.Get<ToolStripStatusLabel>("tsStatusText").Text == App.Lang("Status", "ResetAndRebooted"), 30, "the reset");
					// The device log must record the reboot of the device selected.
					Assert.Contains("W1/00-20-4A-30-00-01 reboots", File.ReadAllText("/tmp/devicesim.log"));
					app.Click("resetByDeviceTypeToolStripMenuItem");
					FormResetByType form = app.Dialog<FormResetByType>();
					// Picks the type by its exact text in the combo box.
					app.UI(() => OptionsTests.Field<ComboBox>(form, "comboBoxType").SelectedIndex = OptionsTests.Field<ComboBox>(form, "comboBoxType").FindStringExact("XPort"));
					Press(app, form, "buttonReset", false);
					Assert.Equal(App.Lang("Message", "ToReset"), app.MessageBox(DialogResult.Yes));
					// Waits for the second device's line, then expects the first one's to be there
					// already.
					App.WaitFor(() => File.ReadAllText("/tmp/devicesim.log").Contains("X5/00-20-4A-10-00-02 reboots"), 30, "the XPorts to reset");
					Assert.Contains("X5/00-20-4A-10-00-01 reboots", File.ReadAllText("/tmp/devicesim.log"));
					app.UI(() => form.Close());
				}
			}
			finally
			{
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\DeviceInstaller4.2"))
					key.SetValue("AllowReset", "False");
			}
		}
	}
}
