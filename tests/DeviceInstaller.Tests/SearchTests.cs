/*
 * Holds search, details, add, refresh, tree, list and configuration tests, plus helpers that the
 * print, telnet and web tests reuse. Started opens the app and waits for the seven simulated
 * devices to appear in the list. Item and Node find a device's list row or tree node by address,
 * and Details selects that node and reads the details rows through Rows. Find asks the simulator
 * for a device over the network, without going through the app, so tests can compare what the app
 * shows or writes with what the device holds. Tests that pause the simulator resume it in finally
 * so later tests find devices again.
 */
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Lormerio.Platforms;
using Lormerio.Windows.Forms;
using Xunit;

namespace DeviceInstaller.Tests
{
	/// <summary>Search, device details, add device, refresh, tree and list commands, get and set configuration.</summary>
	public class SearchTests : IClassFixture<SimFixture>
	{
		/// <summary>The device as the stand-in has it now.</summary>
		public static Device Find(string ip)
		{
			// Sockets are released in finally, even when FindDevice throws.
			DeviceFinder finder = new DeviceFinder(true);
			try
			{
				return finder.FindDevice(IPAddress.Parse(ip));
			}
			finally
			{
				finder.ReleaseSockets();
			}
		}

		public static ListViewItem Item(App app, string ip)
		{
			// Sub-item 3 is the IP column, as the column check in SearchShowsDevicesInTreeAndList
			// shows. Callers run this on the UI thread, and it returns null when no row matches.
			foreach (ListViewItem item in app.Get<ListView>("deviceListView").Items)
			{
				if (item.SubItems[3].Text == ip)
					return item;
			}
			return null;
		}

		public static App Started()
		{
			App app = new App();
			// Seven is the number of devices the simulator answers with in these tests.
			app.UIWait(() => app.Get<ListView>("deviceListView").Items.Count == 7, 30, "the search at load");
			return app;
		}

		public static DeviceTreeNode Node(App app, string ip)
		{
			return app.UI(() =>
			{
				DeviceExplorer explorer = app.Get<DeviceExplorer>("deviceTreeView");
				// The tree runs root > host > category > device, so only the first host's devices
				// are searched.
				foreach (TreeNode category in explorer.DeviceTree.Nodes[0].Nodes[0].Nodes)
				{
					foreach (DeviceTreeNode node in category.Nodes)
					{
						if (node.Device.Address.ToString() == ip)
							return node;
					}
				}
				return null;
			});
		}

		/// <summary>Selects the device's node as a click does and returns the Device Details rows as "property=value".</summary>
		public static string Details(App app, string ip)
		{
			DeviceTreeNode node = Node(app, ip);
			// Setting SelectedNode raises the tree's selection handling as a click does, and the
			// rows are read right after that.
			app.UI(() => app.Get<DeviceExplorer>("deviceTreeView").DeviceTree.SelectedNode = node);
			return Rows(app);
		}

		public static string Rows(App app)
		{
			return app.UI(() =>
			{
				// An empty details list gives "". Each row adds "name=value\n", taken from the row
				// text and sub-item 1.
				string rows = "";
				foreach (ListViewItem row in app.Get<ListView>("listViewDetails").Items)
					rows += row.Text + "=" + row.SubItems[1].Text + "\n";
				return rows;
			});
		}

		[Fact]
		public void SearchShowsDevicesInTreeAndList()
		{
			using (App app = Started())
			{
				ListView list = app.Get<ListView>("deviceListView");
				// Emptying the list first means a count of 7 can only come from the F5 search.
				app.UI(() => list.Items.Clear());
				app.Key(Keys.F5);
				// Read straight after F5, while the search is still running.
				Assert.Equal(App.Lang("Status", "SearchingAll"), app.UI(() => app.Get<ToolStripStatusLabel>("tsStatusText").Text));
				app.UIWait(() => list.Items.Count == 7 && app.Get<ToolStripStatusLabel>("tsStatusText").Text == App.Lang("Status", "Ready"), 30, "F5's search");
				ListViewItem xport = app.UI(() => Item(app, "10.77.0.10"));
				// Column order is name, two empty columns, IP address, hardware address, online
				// status.
				Assert.Equal(new string[] { "XPort-03", "", "", "10.77.0.10", "00-20-4A-10-00-01", App.Lang("OnlineStatus", "Online") },
					app.UI(() => new string[] { xport.SubItems[0].Text, xport.SubItems[1].Text, xport.SubItems[2].Text, xport.SubItems[3].Text, xport.SubItems[4].Text, xport.SubItems[5].Text }));
				TreeNode root = app.UI(() => app.Get<DeviceExplorer>("deviceTreeView").DeviceTree.Nodes[0]);
				// A host node's text is its name followed by its address in brackets.
				Assert.Equal("di-host (10.77.0.1)", app.UI(() => root.Nodes[0].Text));
				Assert.Equal("10.77.0.10", app.UI(() => root.Nodes[0].Nodes[0].Nodes[0].Text));
				// Device nodes are counted over all category nodes under the host, for 7 in total.
				Assert.Equal(7, app.UI(() => { int n = 0; foreach (TreeNode category in root.Nodes[0].Nodes) n += category.Nodes.Count; return n; }));
			}
		}

		[Fact]
		public void SearchThatFindsNothingSaysSo()
		{
			using (App app = Started())
			{
				// While the simulator is paused no device answers, so the search finds nothing.
				Sim.Pause();
				try
				{
					app.Click("searchToolStripMenuItem");
					Assert.Equal(App.Lang("Message", "NoDevicesFound"), app.MessageBox());
					Assert.Equal(0, app.UI(() => app.Get<ListView>("deviceListView").Items.Count));
				}
				finally
				{
					Sim.Resume();
				}
			}
		}

		[Fact]
		public void ClosingTheWindowDuringASearchEndsQuietly()
		{
			System.Exception thrown = null;
			// The handler records the exception and then blocks its thread forever. This stops
			// that thread from going on, so the process stays alive and the test can still report
			// it.
			System.UnhandledExceptionEventHandler record = (s, e) => { thrown = (System.Exception)e.ExceptionObject; Thread.Sleep(Timeout.Infinite); };
			System.AppDomain.CurrentDomain.UnhandledException += record;
			App app = Started();
			Sim.Pause();
			try
			{
				app.Key(Keys.F5);
				// The window is disposed while the F5 search is still waiting on the paused
				// simulator.
				app.Dispose();
				Assert.True(app.UI(() => app.Form.IsDisposed));
				// Four seconds give the search thread time to end and throw, if it would.
				Thread.Sleep(4000);
				Assert.Null(thrown);
			}
			finally
			{
				Sim.Resume();
				System.AppDomain.CurrentDomain.UnhandledException -= record;
			}
		}

		[Fact]
		public void StatusReturnsToReadyWhenTheTasksEnd()
		{
			using (App app = Started())
			{
				ToolStripStatusLabel status = app.Get<ToolStripStatusLabel>("tsStatusText");
				app.UIWait(() => status.Text == App.Lang("Status", "Ready"), 30, "the search to end");
				// Clearing the status first means any later Ready comes from getting the
				// configuration, not from the search.
				app.UI(() => { status.Text = ""; Item(app, "10.77.0.10").Selected = true; });
				app.UI(() => app.Get<MenuItem>("menuItem6").PerformClick());
				app.UIWait(() => status.Text == App.Lang("Status", "Ready"), 30, "Ready after getting the configuration");
			}
		}

		[Fact]
		public void DetailsBranchPerDeviceFamily()
		{
			using (App app = Started())
			{
				// Each address is a different device family with its own details rows. .10 has one
				// port, keep-alive and a gateway, and .13 reports wired Ethernet. .14 has an
				// extended firmware version and no keep-alive, .15 has a company name, and .16 has
				// no Telnet port.
				string xport = Details(app, "10.77.0.10");
				Assert.Contains(App.Lang("Details", "NumPorts") + "=1", xport);
				Assert.Contains(App.Lang("Details", "TcpKeepAlive"), xport);
				Assert.Contains(App.Lang("Details", "Gateway") + "=10.77.0.1", xport);
				Assert.Contains(App.Lang("Details", "SupWiredEthernet") + "=" + App.Lang("Bool", "True"), Details(app, "10.77.0.13"));
				string ar = Details(app, "10.77.0.14");
				Assert.Contains(App.Lang("Details", "ExtFirmwareVersion"), ar);
				Assert.DoesNotContain(App.Lang("Details", "TcpKeepAlive"), ar);
				Assert.Contains(App.Lang("Details", "CompanyName") + "=Gordian", Details(app, "10.77.0.15"));
				Assert.DoesNotContain(App.Lang("Details", "TelnetPort"), Details(app, "10.77.0.16"));
				// a double-click on a list row shows that device's details
				app.UI(() => app.Get<DeviceExplorer>("deviceTreeView").DeviceTree.SelectedNode = app.Get<DeviceExplorer>("deviceTreeView").DeviceTree.Nodes[0].Nodes[0]);
				app.UI(() => Item(app, "10.77.0.12").Selected = true);
				// The handler is called directly with null sender and arguments.
				app.Call("deviceListView_DoubleClick", null, null);
				Assert.Contains(App.Lang("Details", "HardwareAddress") + "=00-20-4A-20-00-01", Rows(app));
			}
		}

		[Fact]
		public void DetailsOfADeviceThatDoesNotAnswerShowTheConfigurationError()
		{
			using (App app = Started())
			{
				DeviceTreeNode node = Node(app, "10.77.0.11");
				// Shortens the unicast wait so the unanswered query fails quickly.
				XToolResource.UnicastWaitTime = 2;
				Sim.Pause();
				try
				{
					// BeginInvoke keeps the test thread free while the selection shows its message
					// box. The next line waits for that box.
					app.Form.BeginInvoke(new System.Action(() => app.Get<DeviceExplorer>("deviceTreeView").DeviceTree.SelectedNode = node));
					app.MessageBox();
					// The error shows up as the first details row.
					app.UIWait(() => Rows(app).StartsWith(App.Lang("Details", "ConfigErrorProperty")), 30, "the error row");
				}
				finally
				{
					Sim.Resume();
				}
			}
		}

		[Fact]
		public void AddDeviceFindsTheDeviceAtTheAddressTyped()
		{
			using (App app = Started())
			{
				app.UI(() => Item(app, "10.77.0.12").Selected = true);
				// The Delete key handler is called directly and removes the device from both the
				// list and the tree.
				app.Call("deviceListView_KeyDown", null, new KeyEventArgs(Keys.Delete));
				Assert.Null(app.UI(() => Item(app, "10.77.0.12")));
				Assert.Null(app.UI(() => app.Get<DeviceExplorer>("deviceTreeView").FindDeviceTreeNodeByHwAddress(app.Get<DeviceExplorer>("deviceTreeView").DeviceTree.Nodes, "00-20-4A-20-00-01")));
				app.Key(Keys.F6);
				FormAddDevice form = app.Dialog<FormAddDevice>();
				// "10.77.0" has only three parts, so it gets InvalidIP and the dialog is opened
				// again.
				app.UI(() => { form.textBox1.Text = "10.77.0"; form.DialogResult = DialogResult.OK; });
				Assert.Equal(App.Lang("Error", "InvalidIP"), app.MessageBox());
				form = app.Dialog<FormAddDevice>();
				// No simulated device is at .99, so the failure message names that address.
				app.UI(() => { form.textBox1.Text = "10.77.0.99"; form.DialogResult = DialogResult.OK; });
				Assert.Equal(string.Format(App.Lang("Message", "AddDeviceFail"), "10.77.0.99"), app.MessageBox());
				app.Click("addDeviceToolStripMenuItem");
				form = app.Dialog<FormAddDevice>();
				app.UI(() => { form.textBox1.Text = "10.77.0.12"; form.DialogResult = DialogResult.OK; });
				app.UIWait(() => Item(app, "10.77.0.12") != null, 30, "the added device in the list");
			}
		}

		[Fact]
		public void RefreshReadsTheSelectedDeviceAgain()
		{
			using (App app = Started())
			{
				Assert.Contains(App.Lang("Details", "Gateway") + "=10.77.0.1\n", Details(app, "10.77.0.11"));
				// Find returns a separate copy read from the simulator. SetConfiguration writes
				// the new gateway to the device, and finally writes .1 back.
				Device device = Find("10.77.0.11");
				device.Gateway = IPAddress.Parse("10.77.0.2");
				device.SetConfiguration(4, null, null);
				try
				{
					// The click is posted through the toolbar, so the test thread can poll the
					// rows while the refresh runs.
					app.Get<ToolStripButton>("tsbRefresh").Owner.BeginInvoke(new System.Action(app.Get<ToolStripButton>("tsbRefresh").PerformClick));
					app.UIWait(() => Rows(app).Contains(App.Lang("Details", "Gateway") + "=10.77.0.2\n"), 30, "the new gateway");
				}
				finally
				{
					device.Gateway = IPAddress.Parse("10.77.0.1");
					device.SetConfiguration(4, null, null);
				}
			}
		}

		[Fact]
		public void TreeAndListCommands()
		{
			using (App app = Started())
			{
				ListView list = app.Get<ListView>("deviceListView");
				TreeView tree = app.Get<DeviceExplorer>("deviceTreeView").DeviceTree;
				app.Click("hardwareAddressToolStripMenuItem");
				// Node text switches to the hardware address, and the next click sets it back to
				// the IP address.
				app.UIWait(() => tree.Nodes[0].Nodes[0].Nodes[0].Nodes[0].Text == "00-20-4A-10-00-01", 10, "hardware address node text");
				app.Click("iPAddressToolStripMenuItem");
				app.Click("collapseAllToolStripMenuItem");
				app.UIWait(() => !tree.Nodes[0].IsExpanded, 10, "collapse all");
				app.Click("expandAllToolStripMenuItem");
				app.UIWait(() => tree.Nodes[0].Nodes[0].Nodes[0].IsExpanded, 10, "expand all");
				app.Click("selectAllToolStripMenuItem");
				app.UIWait(() => list.SelectedItems.Count == 7, 10, "select all");
				app.Click("clearSelectionToolStripMenuItem");
				app.UIWait(() => list.SelectedItems.Count == 0, 10, "clear selection");
				app.Click("iconsToolStripMenuItem");
				app.UIWait(() => list.View == View.LargeIcon, 10, "icons view");
				app.Click("detailsToolStripMenuItem");
				app.UIWait(() => list.View == View.Details, 10, "details view");
				app.UI(() => Item(app, "10.77.0.16").Selected = true);
				app.Call("deviceListView_KeyPress", null, new KeyPressEventArgs('.'));
				// These selections add to .16's selection. Deleting the four selected rows from
				// seven leaves three.
				app.UI(() => { Item(app, "10.77.0.15").Selected = true; Item(app, "10.77.0.13").Selected = true; Item(app, "10.77.0.12").Selected = true; });
				app.Click("deleteToolStripMenuItem");
				app.UIWait(() => list.Items.Count == 3 && Item(app, "10.77.0.13") == null && Item(app, "10.77.0.15") == null && Item(app, "10.77.0.16") == null, 10, "four devices removed");
				// Two clicks on the hardware address column. The test expects the remaining row
				// with 00-20-4A-40-00-01 first.
				app.Call("deviceListView_ColumnClick", null, new ColumnClickEventArgs(4));
				app.Call("deviceListView_ColumnClick", null, new ColumnClickEventArgs(4));
				Assert.Equal("00-20-4A-40-00-01", app.UI(() => list.Items[0].SubItems[4].Text));
			}
		}

		[Fact]
		public void GetAndSetConfigurationReachTheDevices()
		{
			using (App app = Started())
			{
				// A row's Tag is its Device. The app writes that object's changed gateway to the
				// device, and reading the configuration updates the same object.
				Device device = app.UI(() => (Device)Item(app, "10.77.0.10").Tag);
				app.UI(() => Item(app, "10.77.0.10").Selected = true);
				device.Gateway = IPAddress.Parse("10.77.0.3");
				app.UI(() => app.Get<MenuItem>("menuItem7").PerformClick());
				App.WaitFor(() => Find("10.77.0.10").Gateway.ToString() == "10.77.0.3", 30, "the gateway written");
				// The gateway is changed on the device behind the app's back, so reading the
				// configuration should bring .1 back into the tagged object.
				Device copy = Find("10.77.0.10");
				copy.Gateway = IPAddress.Parse("10.77.0.1");
				copy.SetConfiguration(4, null, null);
				app.UI(() => app.Get<MenuItem>("menuItem6").PerformClick());
				App.WaitFor(() => device.Gateway.ToString() == "10.77.0.1", 30, "the gateway read again");
			}
		}
	}
}
