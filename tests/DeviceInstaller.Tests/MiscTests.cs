/*
 * Exercises main-window features end to end: cancelling pending tasks, the log file viewer, About
 * and activation, supported devices, switching the product information base, the language and help
 * menus, and exit. Settings are prepared or checked in the current user's registry key, and files
 * go under the personal folder's GenData tree. Where a task must still be running when the window
 * acts, Sim.Pause freezes the simulated devices, and a finally block resumes them so later tests
 * see answering devices.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Lormerio.Common;
using Lormerio.Platforms;
using Lormerio.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace DeviceInstaller.Tests
{
	/// <summary>Cancel, log file, about, supported devices, product information base, language, help, exit.</summary>
	public class MiscTests : IClassFixture<SimFixture>
	{
		/// <summary>
		/// The program keeps its log and product files under this folder, in GenData.
		/// </summary>
		private static string Home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

		[Fact]
		public void CancelPendingTasksCancelsWhatIsQueued()
		{
			using (App app = SearchTests.Started())
			{
				// With nothing queued, F3 reports NoTasksPending instead of cancelling.
				app.Key(Keys.F3);
				Assert.Equal(App.Lang("Message", "NoTasksPending"), app.MessageBox());
				// Pausing the simulator keeps the task started below from finishing, so there is
				// something to cancel.
				Sim.Pause();
				try
				{
					app.Click("selectAllToolStripMenuItem");
					// Clicks menuItem6 for the whole selection. The wait below makes sure the task
					// manager is actually running a task before Cancel is clicked.
					app.UI(() => app.Get<MenuItem>("menuItem6").PerformClick());
					App.WaitFor(() => app.Get<TaskManager>("m_worker").CurrentTaskRunning, 10, "the task to start");
					app.Click("cancelPendingTasksToolStripMenuItem");
					Assert.EndsWith(App.Lang("Task", "Cancelled"), app.MessageBox());
					// After the cancel message, the manager must be neither busy nor running.
					Assert.False(app.Get<TaskManager>("m_worker").Busy || app.Get<TaskManager>("m_worker").CurrentTaskRunning);
				}
				finally
				{
					Sim.Resume();
				}
			}
		}

		[Fact]
		public void LogFileOpensInTheViewerSetInOptions()
		{
			string log = Path.Combine(Home, "GenData/DeviceInstaller4.2/DeviceInstaller.log");
			string viewer = Path.Combine(Path.GetTempPath(), "viewer.sh");
			// The viewer script writes its first argument to viewer.sh.out, which shows what path
			// the program passed it.
			File.WriteAllText(viewer, "#!/bin/sh\necho \"$1\" > " + viewer + ".out\n");
			System.Diagnostics.Process.Start("chmod", "+x " + viewer).WaitForExit();
			File.Delete(viewer + ".out");
			File.Delete(log);
			// The viewer setting points at a path that does not exist, which gives the
			// NotePadNotFound case further down.
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\DeviceInstaller4.2"))
				key.SetValue("LogFileViewer", viewer + ".missing");
			using (App app = SearchTests.Started())
			{
				app.Click("logFileToolStripMenuItem");
				// With no log written yet, the menu reports LogFileNotFound before it tries the
				// viewer.
				Assert.Equal(App.Lang("Message", "LogFileNotFound"), app.MessageBox());
				// Logging is turned on only for one F5 search, which creates the log file. It is
				// turned off again so later tests don't log.
				XToolResource.LogUpgrade = true;
				app.Key(Keys.F5);
				App.WaitFor(() => File.Exists(log), 30, "the log");
				XToolResource.LogUpgrade = false;
				app.Click("logFileToolStripMenuItem");
				// With the log present but the viewer missing, the message names the missing
				// viewer path.
				Assert.Equal(string.Format(App.Lang("Message", "NotePadNotFound"), viewer + ".missing"), app.MessageBox());
				app.Click("optionsToolStripMenuItem");
				XTool.FormOptions options = app.Dialog<XTool.FormOptions>();
				app.UI(() => options.LogFileViewer = viewer);
				// Posted so that the confirmation box the options dialog raises can be answered
				// with Yes on the next line.
				options.BeginInvoke(new Action(() => options.DialogResult = DialogResult.OK));
				app.MessageBox(DialogResult.Yes);
				app.Click("logFileToolStripMenuItem");
				// The viewer must receive exactly the log's full path.
				App.WaitFor(() => File.Exists(viewer + ".out") && File.ReadAllText(viewer + ".out").Trim() == log, 10, "the viewer");
			}
		}

		[Fact]
		public void AboutShowsTheIdAndThatTheProgramIsNotActivated()
		{
			// A key value is stored before the program starts, so the About box has a stored key
			// to check. The test expects the program still to report itself as not activated.
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\DeviceInstaller4.2"))
				key.SetValue("DeviceInstallerKey", "0123456789ABCDEF0123456789ABCDEF");
			using (App app = SearchTests.Started())
			{
				Assert.False(Activation.Activated);
				// The ID is five groups of four upper-case hex digits joined by hyphens.
				Assert.Matches("^[0-9A-F]{4}(-[0-9A-F]{4}){4}$", Activation.DeviceInstallerID);
				app.Click("aboutToolStripMenuItem");
				FormAbout about = app.Dialog<FormAbout>();
				Assert.Contains(Activation.DeviceInstallerID, app.UI(() => OptionsTests.Field<Label>(about, "labelID").Text));
				Assert.Equal("Activation: Not activated", app.UI(() => OptionsTests.Field<Label>(about, "labelActivation").Text));
				app.UI(() => about.Close());
			}
			// Validation takes the ID without hyphens. With "00" as the key, it must fail.
			Assert.False(Activation.ValidateActivationKey(Activation.DeviceInstallerID.Replace("-", ""), "00"));
		}

		[Fact]
		public void SupportedDevicesAndTheProductInformationBase()
		{
			string pibx = Path.Combine(Home, "GenData/PIBX/Generic.pibx");
			string newer = Path.Combine(Path.GetTempPath(), "Newer.pibx");
			// Builds a copy of the product file with one extra device, Z9, inserted just before
			// the closing tag.
			File.WriteAllText(newer, File.ReadAllText(pibx).Replace("</ProductInformationBase>", "<Device ID=\"Z9\" Name=\"Zeta\" Category=\"Zeta\" Platform=\"CobOS\" /></ProductInformationBase>"));
			try
			{
				using (App app = SearchTests.Started())
				{
					app.Click("supportedDeviceServersToolStripMenuItem");
					FormSupported supported = app.Dialog<FormSupported>();
					// The supported-devices list shows 7 entries for the product file in use.
					Assert.Equal(7, app.UI(() => OptionsTests.Field<ListView>(supported, "listView1").Items.Count));
					app.UI(() => supported.Close());
					Assert.True(app.UI(() => app.Get<ToolStripMenuItem>("productInformationBaseToolStripMenuItem").Available || app.Get<ToolStripMenuItem>("productInformationBaseToolStripMenuItem").Visible));
					app.Click("productInformationBaseToolStripMenuItem");
					FormCfgBrowse browse = app.Dialog<FormCfgBrowse>();
					app.UI(() => { OptionsTests.Field<TextBox>(browse, "textBoxFile").Text = newer; OptionsTests.Field<Button>(browse, "buttonOK").PerformClick(); });
					// Switching product files asks for confirmation. Answering Yes loads the file,
					// so Z9 becomes a known type.
					Assert.Equal(App.Lang("Message", "ProductInfoBaseChange"), app.MessageBox(DialogResult.Yes));
					Assert.NotNull(XToolResource.Products.GetFirmwareType("Z9"));
					// Loading the new file starts a new search. It counts as done once 7 devices
					// are listed and the status reads Ready.
					app.UIWait(() => app.Get<ListView>("deviceListView").Items.Count == 7 && app.Get<ToolStripStatusLabel>("tsStatusText").Text == App.Lang("Status", "Ready"), 30, "the new search");
				}
			}
			finally
			{
				// The finally block always deletes the product file in the data folder, whether or
				// not the test passed.
				File.Delete(pibx);
			}
		}

		[Fact]
		public void LanguageAndHelpMenus()
		{
			using (App app = SearchTests.Started())
			{
				app.Click("languageInformationToolStripMenuItem");
				Assert.StartsWith("CurrentCulture:", app.MessageBox());
				Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Release.txt")));
				app.Click("releaseNotesToolStripMenuItem");
				// The release notes menu must report ReleaseNotesNotFound, even though the line
				// above checks that Release.txt is in the base directory.
				Assert.Equal(App.Lang("Message", "ReleaseNotesNotFound"), app.MessageBox());
				Assert.False(app.UI(() => app.Get<ToolStripMenuItem>("contentsToolStripMenuItem").Available));
				Assert.False(app.UI(() => app.Get<ToolStripMenuItem>("lormerioSupportWebsiteToolStripMenuItem").Available));
				// F2 is called synchronously through reflection, so the handler's exception comes
				// back wrapped in a TargetInvocationException whose base is a Win32Exception.
				TargetInvocationException e = Assert.Throws<TargetInvocationException>(() => app.Call("Form1_KeyDown", app.Form, new KeyEventArgs(Keys.F2)));
				Assert.IsType<System.ComponentModel.Win32Exception>(e.GetBaseException());
			}
		}

		[Fact]
		public void ExitAsksAboutModifiedDevicesAndOutstandingTasksAndSavesSettings()
		{
			using (App app = SearchTests.Started())
			{
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\DeviceInstaller4.2"))
					key.DeleteValue("View", false);
				TelnetConfig telnet = TelnetWebTests.Tab<TelnetConfig>(app, "10.77.0.13", 2);
				app.UI(() => OptionsTests.Field<ToolStripButton>(telnet, "tsbConnect").PerformClick());
				app.UIWait(() => telnet.TelnetSession.Connected, 20, "the telnet session");
				app.UI(() => app.Get<DeviceExplorer>("deviceTreeView").DeviceTree.SelectedNode = app.Get<DeviceExplorer>("deviceTreeView").DeviceTree.Nodes[0]);
				app.UI(() => ((Device)SearchTests.Item(app, "10.77.0.10").Tag).Gateway = System.Net.IPAddress.Parse("10.77.0.9"));
				app.Click("exitToolStripMenuItem");
				// Even with the exit cancelled, the telnet session is closed and View is saved,
				// while the window stays open.
				Assert.Equal(App.Lang("Message", "UncommittedItems"), app.MessageBox(DialogResult.Cancel));
				Assert.False(app.UI(() => telnet.TelnetSession.Connected));
				Assert.True(app.UI(() => app.Form.Visible));
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\DeviceInstaller4.2"))
					Assert.Equal("Details", key.GetValue("View"));
				Sim.Pause();
				try
				{
					app.Click("selectAllToolStripMenuItem");
					app.UI(() => app.Get<MenuItem>("menuItem6").PerformClick());
					App.WaitFor(() => app.Get<TaskManager>("m_worker").CurrentTaskRunning, 10, "the task to start");
					app.Click("exitToolStripMenuItem");
					// With a task running, exit asks about uncommitted items and then about
					// outstanding tasks. OK to both closes the window, so App.Dispose returns at
					// once.
					Assert.Equal(App.Lang("Message", "UncommittedItems"), app.MessageBox(DialogResult.OK));
					Assert.Equal(App.Lang("Message", "OutstandingTasks"), app.MessageBox(DialogResult.OK));
					app.UIWait(() => app.Form.IsDisposed, 10, "the window to close");
				}
				finally
				{
					Sim.Resume();
				}
			}
		}
	}
}
