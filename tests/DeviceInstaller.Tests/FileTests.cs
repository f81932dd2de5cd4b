/*
 * xUnit tests for the file features: a device list saved, edited on disk and opened again, setup
 * records saved and shown in the viewer, and names written to a device. The two file tests write
 * to unique temporary paths and delete them after the application closes. File dialogs are
 * answered by presetting their path and clicking the button of the dialog form that opens. Results
 * are checked in the file, in message boxes or on the device itself.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;
using Lormerio.Platforms;
using Xunit;

namespace DeviceInstaller.Tests
{
	/// <summary>Device list files, setup records, the setup record viewer, set names.</summary>
	public class FileTests : IClassFixture<SimFixture>
	{
		/// <summary>Answers the file dialog that the menu item opens with the path given.</summary>
		private static void ChooseFile(App app, FileDialog dialog, string item, string path)
		{
			app.UI(() => { dialog.InitialDirectory = Path.GetDirectoryName(path); dialog.FileName = Path.GetFileName(path); });
			app.Click(item);
			// Waits for a form whose type is named DialogForm and clicks its Save or Open button,
			// so the preset path is taken as chosen.
			Form form = app.Dialog<Form>(30, f => f.GetType().Name == "DialogForm");
			app.UI(() =>
			{
				foreach (Control c in form.Controls)
				{
					if (c is Button && (c.Text == "Save" || c.Text == "Open"))
						((Button)c).PerformClick();
				}
			});
		}

		[Fact]
		public void DeviceListIsSavedAndOpenedAgain()
		{
			// A fresh GUID name keeps runs from sharing a file.
			string path = Path.Combine(Path.GetTempPath(), "devices-" + System.Guid.NewGuid().ToString("N") + ".dil");
			using (App app = SearchTests.Started())
			{
				ChooseFile(app, app.Get<SaveFileDialog>("saveFileDialogSaveAs"), "saveAsToolStripMenuItem", path);
				App.WaitFor(() => File.Exists(path) && File.ReadAllLines(path).Length == 7, 10, "the saved list");
				Assert.Contains("\"10.77.0.13\",\"00-20-4A-30-00-01\",\"\",\"\",\"6.7.0.1\",\"W1\",\"\",\"\"", File.ReadAllLines(path));
				File.WriteAllLines(path, new string[] { File.ReadAllLines(path)[2], "\"10.77.0.99\",\"00-20-4A-99-00-01\",\"gone\",\"\",\"1.0\",\"X5\",\"\",\"\"" });
				app.Click("newToolStripMenuItem");
				app.UIWait(() => app.Get<ListView>("deviceListView").Items.Count == 0, 10, "the new list");
				app.Click("saveToolStripMenuItem");
				// Saving an empty list must be refused.
				Assert.Equal(App.Lang("Message", "NoDevicesToSave"), app.MessageBox());
				ChooseFile(app, app.Get<OpenFileDialog>("openFileDialogOpen"), "openToolStripMenuItem", path);
				// Opening must warn about the entry that was not found, naming its hardware
				// address, and then show the one device that was.
				Assert.Contains("00-20-4A-99-00-01", app.MessageBox());
				app.UIWait(() => app.Get<ListView>("deviceListView").Items.Count == 1 && SearchTests.Item(app, "10.77.0.12") != null, 30, "the listed device found");
				Assert.StartsWith(Path.GetFileName(path) + " - ", app.UI(() => app.Form.Text));
				// A line with only two fields must be refused as a bad format.
				File.WriteAllText(path, "\"10.77.0.12\",\"00-20-4A-20-00-01\"\n");
				ChooseFile(app, app.Get<OpenFileDialog>("openFileDialogOpen"), "openToolStripMenuItem", path);
				Assert.Equal(App.Lang("Message", "BadFileFormat"), app.MessageBox());
			}
			File.Delete(path);
		}

		[Fact]
		public void SetupRecordsAreSavedAndShownAsHex()
		{
			string path = Path.Combine(Path.GetTempPath(), "records-" + System.Guid.NewGuid().ToString("N") + ".rec");
			using (App app = SearchTests.Started())
			{
				app.UI(() => SearchTests.Item(app, "10.77.0.10").Selected = true);
				app.Click("saveSetupRecordsToolStripMenuItem");
				FormSaveRec save = app.Dialog<FormSaveRec>();
				app.UI(() => { OptionsTests.Field<TextBox>(save, "textBoxFile").Text = path; save.DialogResult = DialogResult.OK; });
				App.WaitFor(() => File.Exists(path) && new FileInfo(path).Length == 5 + 121 + 3 * 127, 10, "the record file");
				ChooseFile(app, app.Get<OpenFileDialog>("openFileDialogViewSetupRec"), "setupRecordFileToolStripMenuItem", path);
				FormViewSetupRec view = app.Dialog<FormViewSetupRec>();
				string text = app.UI(() => OptionsTests.Field<TextBox>(view, "txtDisplay").Text);
				Assert.Contains("Setup Record 2", text);
				Assert.Contains("50 6F 72 74 31 ", text);
				app.UI(() => view.Close());
				File.WriteAllText(path, "This text file is no setup record file. " + new string('-', 200));
				ChooseFile(app, app.Get<OpenFileDialog>("openFileDialogViewSetupRec"), "setupRecordFileToolStripMenuItem", path);
				// A plain text file must be refused as no setup record file.
				Assert.Contains(App.Lang("Error", "NotSetupRecFile"), app.MessageBox());
				File.WriteAllText(path, "");
				ChooseFile(app, app.Get<OpenFileDialog>("openFileDialogViewSetupRec"), "setupRecordFileToolStripMenuItem", path);
				// An empty file gives the general error message; only its start is compared, since
				// the test does not fix the rest of the text.
				Assert.StartsWith(string.Format(App.Lang("Message", "Error"), ""), app.MessageBox());
				// Opening with FileShare.None throws IOException if anything still holds the file
				// open, so this checks the viewer released it after each failure.
				File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
			}
			File.Delete(path);
		}

		[Fact]
		public void SetNamesWritesRecordTwoOfTheDevice()
		{
			using (App app = SearchTests.Started())
			{
				app.Key(Keys.ShiftKey | Keys.Shift | Keys.Control);
				app.Key(Keys.S | Keys.Shift | Keys.Control);
				app.UIWait(() => app.Get<ToolStripMenuItem>("setNamesToolStripMenuItem").Available || app.Get<ToolStripMenuItem>("setNamesToolStripMenuItem").Visible, 10, "Set Names shown");
				SearchTests.Details(app, "10.77.0.16");
				app.Click("setNamesToolStripMenuItem");
				Assert.Equal(App.Lang("Message", "SelectADevice"), app.MessageBox());
				SearchTests.Details(app, "10.77.0.13");
				app.Click("setNamesToolStripMenuItem");
				FormNames names = app.Dialog<FormNames>();
				// The dialog must show the device's current names.
				Assert.Equal("wiport-1 Port1 Port2", app.UI(() => names.DeviceName + " " + names.Port1Name + " " + names.Port2Name));
				app.UI(() => { names.DeviceName = "crane"; names.Port2Name = "scale"; names.DialogResult = DialogResult.OK; });
				App.WaitFor(() =>
				{
					byte[] record = new byte[126];
					((Lormerio.Platforms.CobOS.Device)SearchTests.Find("10.77.0.13")).GetConfigurationRecord(0xE2).Read(record, 0, 126);
					// Reads the record back from the device itself; each name must be stored
					// zero-terminated, "crane" as five letters and a zero byte at offset 93, and
					// "scale" the same way at offset 60.
					return Encoding.ASCII.GetString(record, 93, 6) == "crane\0" && Encoding.ASCII.GetString(record, 60, 6) == "scale\0";
				}, 10, "the names on the device");
			}
		}
	}
}
