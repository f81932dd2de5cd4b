using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DeviceInstaller.Tests
{
	/// <summary>The device stand-in (stubs/devicesim), started fresh for each test class that asks for it.</summary>
	public static class Sim
	{
		/// <summary>
		/// Assumes the tests run somewhere below the folder that holds DeviceInstaller.sln. The
		/// walk goes up one folder at a time until it finds that file.
		/// </summary>
		public static string Root
		{
			get
			{
				string dir = AppDomain.CurrentDomain.BaseDirectory;
				while (!File.Exists(Path.Combine(dir, "DeviceInstaller.sln")))
					dir = Path.GetDirectoryName(dir.TrimEnd('/'));
				return dir;
			}
		}

		public static void Start()
		{
			Run("start.sh");
		}

		public static void Stop()
		{
			Run("stop.sh");
		}

		/// <summary>Stops the simulated devices from answering, until Resume.</summary>
		public static void Pause()
		{
			Process.Start("sh", "-c 'kill -STOP $(cat /tmp/devicesim.pid)'").WaitForExit();
		}

		public static void Resume()
		{
			Process.Start("sh", "-c 'kill -CONT $(cat /tmp/devicesim.pid)'").WaitForExit();
		}

		private static void Run(string script)
		{
			ProcessStartInfo info = new ProcessStartInfo("sh", Path.Combine(Root, "stubs/devicesim/" + script));
			info.UseShellExecute = false;
			// DI_WORKDIR gives the scripts the test output folder.
			info.EnvironmentVariables["DI_WORKDIR"] = AppDomain.CurrentDomain.BaseDirectory;
			using (Process p = Process.Start(info))
			{
				p.WaitForExit();
				// A script that exits with anything but 0 fails the test, or the fixture that
				// called it.
				Assert.Equal(0, p.ExitCode);
			}
		}
	}

	/// <summary>Starts the stand-in for a test class and stops it afterwards.</summary>
	public class SimFixture : IDisposable
	{
		public SimFixture()
		{
			Sim.Start();
		}

		public void Dispose()
		{
			Sim.Stop();
		}
	}

	/// <summary>
	/// The program as Main starts it: Form1 shown on a UI thread with a message loop. All of them share one
	/// UI thread, as Mono's WinForms posts every thread's events through the first UI thread it saw.
	/// Tests click its menu items and answer its dialogs through this.
	/// </summary>
	public class App : IDisposable
	{
		public Form1 Form;
		private static Control s_host;

		/// <summary>
		/// Runs once per test run. Every App uses this one STA thread. It is a background thread,
		/// so its endless message loop does not keep the test process alive.
		/// </summary>
		static App()
		{
			ManualResetEvent ready = new ManualResetEvent(false);
			Control host = null;
			Thread ui = new Thread(delegate()
			{
				Application.EnableVisualStyles();
				host = new Control();
				// CreateControl forces the handle into existence. Invoke and BeginInvoke on s_host
				// need that handle, so ready is set only after this call.
				host.CreateControl();
				ready.Set();
				Application.Run();
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.IsBackground = true;
			ui.Start();
			ready.WaitOne();
			s_host = host;
		}

		public App()
		{
			ManualResetEvent ready = new ManualResetEvent(false);
			s_host.BeginInvoke(new Action(delegate
			{
				Form = new Form1();
				Form.Shown += delegate { ready.Set(); };
				Form.Show();
			}));
			// Blocks for up to 60 s until the form raises Shown.
			Assert.True(ready.WaitOne(60000), "main window did not show");
		}

		public T Get<T>(string field)
		{
			// Reads the field on the calling thread, not the UI thread. It reads public or private
			// instance fields; an unknown name makes GetField return null, which then throws.
			return (T)typeof(Form1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(Form);
		}

		public object Call(string method, params object[] args)
		{
			return UI(delegate { return typeof(Form1).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(Form, args); });
		}

		public T UI<T>(Func<T> f)
		{
			return (T)s_host.Invoke(f);
		}

		public void UI(Action a)
		{
			s_host.Invoke(a);
		}

		/// <summary>Clicks a menu item or toolbar button without waiting, so that a dialog it opens can be answered.</summary>
		public void Click(string item)
		{
			ToolStripItem control = Get<ToolStripItem>(item);
			// Posted rather than invoked, so a modal dialog opened by the click does not block the
			// test thread that has to answer it.
			s_host.BeginInvoke(new Action(control.PerformClick));
		}

		public void Key(Keys key)
		{
			// Calls the form's KeyDown handler directly, with the form as sender, instead of
			// sending a real key press.
			s_host.BeginInvoke(new Action(delegate { typeof(Form1).GetMethod("Form1_KeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, new object[] { Form, new KeyEventArgs(key) }); }));
		}

		public static void WaitFor(Func<bool> condition, int seconds, string what)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			// The condition is checked before the first sleep, so one that already holds returns
			// at once. Otherwise it is polled every 100 ms until the deadline.
			while (!condition())
			{
				Assert.True(DateTime.Now < end, "timed out waiting for " + what);
				Thread.Sleep(100);
			}
		}

		public bool UIWait(Func<bool> condition, int seconds, string what)
		{
			WaitFor(delegate { return UI(condition); }, seconds, what);
			// Always returns true; a timeout shows up as a failed assertion, not as false.
			return true;
		}

		/// <summary>Waits for a window of the type to open and returns it.</summary>
		public T Dialog<T>(int seconds = 30, Func<T, bool> which = null) where T : Form
		{
			T found = null;
			WaitFor(delegate
			{
				found = UI(delegate
				{
					foreach (Form f in Application.OpenForms)
					{
						// Only visible forms count. The first match in OpenForms order wins.
						if (f is T && f.Visible && (which == null || which((T)f)))
							return (T)f;
					}
					return null;
				});
				return found != null;
			}, seconds, typeof(T).Name);
			return found;
		}

		/// <summary>Waits for a message box, answers it and returns its text.</summary>
		public string MessageBox(DialogResult answer = DialogResult.OK, int seconds = 30)
		{
			Form box = null;
			WaitFor(delegate
			{
				box = UI(delegate
				{
					foreach (Form f in Application.OpenForms)
					{
						// Mono's message box is found by its internal type name, and its text is
						// read from the private msgbox_text field.
						if (f.GetType().FullName == "System.Windows.Forms.MessageBox+MessageBoxForm")
							return f;
					}
					return null;
				});
				return box != null;
			}, seconds, "a message box");
			string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
			// Setting DialogResult on a modal form closes it with that answer.
			UI(delegate { box.DialogResult = answer; });
			App.WaitFor(delegate { return !UI(delegate { return box.Visible; }); }, 10, "the message box to close");
			return text;
		}

		public static string Lang(string category, string name)
		{
			return Lormerio.Common.LtxResource.GetString(category, name);
		}

		/// <summary>Closes the main window, as the user would, answering what it asks first.</summary>
		public void Dispose()
		{
			// Nothing to do if the test already closed the window.
			if (UI(() => Form.IsDisposed))
				return;
			// Close is posted because it may open modal prompts. The loop then answers every other
			// visible form with OK every 200 ms, for up to 30 s.
			Form.BeginInvoke(new Action(Form.Close));
			DateTime end = DateTime.Now.AddSeconds(30);
			while (!UI(() => Form.IsDisposed) && DateTime.Now < end)
			{
				Thread.Sleep(200);
				s_host.BeginInvoke(new Action(delegate
				{
					// A copy is taken because closing forms changes OpenForms during the
					// enumeration.
					foreach (Form f in new System.Collections.ArrayList(Application.OpenForms))
					{
						if (f != Form && f.Visible)
							f.DialogResult = DialogResult.OK;
					}
				}));
			}
		}
	}
}
