/*
 * Runs the app three times to check start-up and settings that persist. The first run checks the
 * title, the search at load, the 13 status icons and the Generic.pibx file. It then switches to
 * icon view, hardware-address node text and a 700 px wide window. After it closes, the registry
 * key must hold those settings, and a second run must load them before putting view and node text
 * back. A third start with a truncated Generic.pibx must report an error in a message box.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Lormerio.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace DeviceInstaller.Tests
{
	public class StartTests : IClassFixture<SimFixture>
	{
		[Fact]
		public void MainWindowStartsSearchesAndKeepsItsSettings()
		{
			using (App app = new App())
			{
				Assert.Equal(Form1.GetAppName() + " " + Form1.GetVersion(), app.UI(() => app.Form.Text));
				app.UIWait(() => app.Get<ListView>("deviceListView").Items.Count == 7, 30, "the search at load");
				Assert.Equal(13, app.UI(() => app.Get<ImageList>("statusImageListIcons").Images.Count));
				Assert.True(File.Exists(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "GenData/PIBX/Generic.pibx")));
				app.Click("iconsToolStripMenuItem");
				app.Click("hardwareAddressToolStripMenuItem");
				app.UI(() => app.Form.Size = new Size(700, 500));
			}
			// Opened after the first app is disposed, so the settings have been saved by then.
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\DeviceInstaller4.2"))
			{
				Assert.Equal("Icons", key.GetValue("View"));
				Assert.Equal("HardwareAddress", key.GetValue("DeviceNodeText"));
				Assert.Equal(700, key.GetValue("AppSizeWidth"));
			}
			using (App app = new App())
			{
				Assert.Equal(View.LargeIcon, app.UI(() => app.Get<ListView>("deviceListView").View));
				Assert.Equal(DeviceItem.HardwareAddress, app.UI(() => app.Get<DeviceExplorer>("deviceTreeView").DeviceNodeItem));
				Assert.Equal(700, app.UI(() => app.Form.Width));
				// Back to details view and IP node text so later tests start from these settings.
				app.Click("detailsToolStripMenuItem");
				app.Click("iPAddressToolStripMenuItem");
				string pibx = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "GenData/PIBX/Generic.pibx");
				// Truncated XML makes the next start fail while reading the product file.
				File.WriteAllText(pibx, "<Products");
				App broken = null;
				// The constructor runs on a pool thread so that this thread can read the error
				// box.
				System.Threading.Tasks.Task start = System.Threading.Tasks.Task.Run(() => broken = new App());
				try
				{
					Assert.StartsWith(string.Format(App.Lang("Message", "Error"), ""), app.MessageBox());
				}
				finally
				{
					start.Wait();
					// The broken file is deleted, and the third app is disposed only once its
					// start has returned.
					File.Delete(pibx);
					broken.Dispose();
				}
			}
		}
	}
}
