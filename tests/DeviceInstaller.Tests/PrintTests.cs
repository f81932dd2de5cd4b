/*
 * Checks printing and print preview against a PDF printer that writes into the Personal folder's
 * PDF directory. The print test clears that directory, prints the device list and waits for
 * exactly one non-empty PDF. It then extracts the PDF's text with pdftotext and expects the column
 * header and each of the seven simulated addresses. The preview test checks that the list document
 * is previewed with no device selected and the details document once a device is selected, and
 * that printing after New is refused with a message.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace DeviceInstaller.Tests
{
	/// <summary>Print and print preview, to the PDF printer that stands in for a real one.</summary>
	public class PrintTests : IClassFixture<SimFixture>
	{
		/// <summary>
		/// Output folder of the PDF printer; the print test empties it so that the one-file wait
		/// can only be met by the new PDF.
		/// </summary>
		private static string PdfDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PDF");

		private static void Answer(App app, string dialog, string button)
		{
			// Waits for an open form whose title equals the given text, passing 30 as the wait
			// limit.
			Form form = app.Dialog<Form>(30, f => f.Text == dialog);
			// The click runs on the UI thread that owns the controls; every direct child button
			// with the given text is clicked, and nothing is clicked if none matches.
			app.UI(() =>
			{
				foreach (Control c in form.Controls)
				{
					if (c is Button && c.Text == button)
						((Button)c).PerformClick();
				}
			});
		}

		[Fact]
		public void PrintingTheDeviceListGivesARowPerDevice()
		{
			Directory.CreateDirectory(PdfDirectory);
			// Removing leftovers keeps the later Length == 1 check true only for this run's file.
			foreach (string old in Directory.GetFiles(PdfDirectory))
				File.Delete(old);
			using (App app = SearchTests.Started())
			{
				app.Click("printToolStripMenuItem");
				Answer(app, "Print", "OK");
				// Needs one .pdf file of non-zero length, then one more second before the file is
				// read.
				App.WaitFor(() => Directory.GetFiles(PdfDirectory, "*.pdf").Length == 1 && new FileInfo(Directory.GetFiles(PdfDirectory, "*.pdf")[0]).Length > 0, 60, "the PDF");
				System.Threading.Thread.Sleep(1000);
				// "-layout" keeps the table columns in line, and the "-" output name sends the
				// text to standard output. That output is read to the end before WaitForExit.
				Process p = Process.Start(new ProcessStartInfo("pdftotext", "-layout " + Directory.GetFiles(PdfDirectory, "*.pdf")[0] + " -") { UseShellExecute = false, RedirectStandardOutput = true });
				string text = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				Assert.Contains("IP Address", text);
				foreach (string ip in new string[] { "10.77.0.10", "10.77.0.11", "10.77.0.12", "10.77.0.13", "10.77.0.14", "10.77.0.15", "10.77.0.16" })
					Assert.Contains(ip, text);
			}
		}

		[Fact]
		public void PreviewShowsTheListAndTheDetailsAndAnEmptyListIsRefused()
		{
			using (App app = SearchTests.Started())
			{
				app.Click("printPreviewToolStripMenuItem");
				PrintPreviewDialog preview = app.Dialog<PrintPreviewDialog>();
				// Assert.Same shows which of the two preview dialogs was shown.
				Assert.Same(preview, app.Get<PrintPreviewDialog>("printPreviewDeviceList"));
				app.UI(() => preview.Close());
				SearchTests.Details(app, "10.77.0.10");
				app.Click("printPreviewToolStripMenuItem");
				preview = app.Dialog<PrintPreviewDialog>();
				Assert.Same(preview, app.Get<PrintPreviewDialog>("printPreviewDetails"));
				app.UI(() => preview.Close());
				// New empties the device list, so the print that follows gets the PrintError
				// message box.
				app.Click("newToolStripMenuItem");
				app.Click("printToolStripMenuItem");
				Assert.Equal(App.Lang("Message", "PrintError"), app.MessageBox());
			}
		}
	}
}
