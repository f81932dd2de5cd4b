/*
 * Tests the Telnet and Web configuration tabs of the device details view. Tab selects a device,
 * switches to a tab page and returns that page's first control. Type feeds characters through the
 * Telnet display's private key-press handler by reflection. NotOnline marks a device offline and
 * expects the tab to refuse it with a message. The Telnet test connects to a simulated device,
 * works its setup menu and disconnects. The web test checks how the address box is built and
 * corrected.
 */
using System.Reflection;
using System.Windows.Forms;
using Lormerio.Platforms;
using Xunit;

namespace DeviceInstaller.Tests
{
	/// <summary>The Telnet Configuration and Web Configuration tabs.</summary>
	public class TelnetWebTests : IClassFixture<SimFixture>
	{
		public static T Tab<T>(App app, string ip, int index) where T : Control
		{
			SearchTests.Details(app, ip);
			app.UI(() => app.Get<TabControl>("tabControl1").SelectedIndex = index);
			// The configuration control is taken to be the first control on the tab page.
			return app.UI(() => (T)app.Get<TabControl>("tabControl1").TabPages[index].Controls[0]);
		}

		private static void Type(App app, TelnetConfig telnet, string text)
		{
			foreach (char c in text)
				app.UI(() => typeof(TelnetConfig).GetMethod("txtDisplay_KeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(telnet, new object[] { telnet.txtDisplay, new KeyPressEventArgs(c) }));
		}

		/// <summary>The device is no longer online: the tab refuses it with the message given.</summary>
		private static void NotOnline(App app, string ip, int index, string message)
		{
			SearchTests.Details(app, ip);
			// Marks the tree node's device Offline after its details are shown, so opening the tab
			// meets an offline device.
			app.UI(() => { ((Device)SearchTests.Node(app, ip).Device).OnlineStatus = OnlineStatus.Offline; });
			// Posted with BeginInvoke so the message box doesn't block the test thread that reads
			// it.
			app.Form.BeginInvoke(new System.Action(() => app.Get<TabControl>("tabControl1").SelectedIndex = index));
			Assert.Equal(App.Lang("Message", message), app.MessageBox());
		}

		[Fact]
		public void TelnetSessionShowsTheDeviceAndSendsWhatIsTyped()
		{
			using (App app = SearchTests.Started())
			{
				TelnetConfig telnet = Tab<TelnetConfig>(app, "10.77.0.13", 2);
				ToolStripButton connect = OptionsTests.Field<ToolStripButton>(telnet, "tsbConnect");
				app.UI(() => connect.PerformClick());
				app.UIWait(() => telnet.txtDisplay.Text.Contains("Press Enter for Setup Mode") && connect.Text == App.Lang("Button", "Disconnect"), 20, "the device's banner");
				Assert.Contains("MAC address 00204A300001", app.UI(() => telnet.txtDisplay.Text));
				// The screen is cleared before waiting, so "Your choice ?" can only come from the
				// setup menu that follows.
				app.UI(() => OptionsTests.Field<ToolStripButton>(telnet, "tsbClear").PerformClick());
				app.UIWait(() => telnet.txtDisplay.Text.Contains("Your choice ?"), 20, "the setup menu");
				app.UI(() => OptionsTests.Field<ToolStripButton>(telnet, "tsbClear").PerformClick());
				// Choice 7 followed by Enter; the device's echo should appear after the prompt.
				Type(app, telnet, "7\r");
				app.UIWait(() => telnet.txtDisplay.Text.Contains("Your choice ? 7"), 20, "the echo after the menu: " + app.UI(() => telnet.txtDisplay.Text));
				app.UI(() => connect.PerformClick());
				app.UIWait(() => connect.Text == App.Lang("Button", "Connect") && telnet.txtDisplay.Text.Contains(App.Lang("Text", "UserDisconnected")), 20, "the session closed");
				// 32000 'x' with the caret at 10, then DisplayData gets 1000 'y'. The text is
				// expected to start with the 1000 'y' followed by 'x'.
				app.UI(() => { telnet.txtDisplay.Text = new string('x', 32000); telnet.txtDisplay.SelectionStart = 10; typeof(TelnetConfig).GetMethod("DisplayData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(telnet, new object[] { new string('y', 1000) }); });
				Assert.StartsWith(new string('y', 1000) + "x", app.UI(() => telnet.txtDisplay.Text));
				NotOnline(app, "10.77.0.10", 2, "TelnetNotOnline");
			}
		}

		[Fact]
		public void WebTabAddressesTheDevicesWebServer()
		{
			using (App app = SearchTests.Started())
			{
				WebConfig web = Tab<WebConfig>(app, "10.77.0.11", 1);
				ToolStripComboBox address = OptionsTests.Field<ToolStripComboBox>(web, "tscbAddress");
				// By default the address is built from the device's IP and port 80.
				Assert.Equal("http://10.77.0.11:80", app.UI(() => address.Text));
				app.UI(() => { address.Text = "10.77.0.11/setup"; OptionsTests.Field<ToolStripButton>(web, "tsbGo").PerformClick(); });
				Assert.Equal("http://10.77.0.11/setup", app.UI(() => address.Text));
				app.UI(() => OptionsTests.Field<ToolStripButton>(web, "tsbHome").PerformClick());
				Assert.Equal("http://10.77.0.11:80", app.UI(() => address.Text));
				// A port that isn't a number gives an error message box. BeginInvoke keeps the
				// test thread free to read it.
				app.Form.BeginInvoke(new System.Action(() => { address.Text = "http://10.77.0.11:port"; OptionsTests.Field<ToolStripButton>(web, "tsbGo").PerformClick(); }));
				Assert.StartsWith(string.Format(App.Lang("Message", "Error"), ""), app.MessageBox());
				// Progress values of -1 and 150 out of 100 must pass through the handler without
				// an exception.
				foreach (long progress in new long[] { -1, 150 })
					app.UI(() => typeof(WebConfig).GetMethod("webBrowser1_ProgressChanged", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(web, new object[] { null, new WebBrowserProgressChangedEventArgs(progress, 100) }));
				NotOnline(app, "10.77.0.12", 1, "WebNotOnline");
			}
		}
	}
}
