/*
 * Tests library classes directly, without the main window. DeviceFinder runs against the simulated
 * devices, and there are tests of HardwareAddress parsing, ListViewColumnSorter comparison and
 * TaskManager ordering, threading and cancelling. XToolResource holds static settings shared by
 * every finder, so the finder test sets them first and puts ExcludedIds back. This relies on tests
 * not running in parallel, which the Harness assembly attribute turns off. TaskManagerTests swaps
 * the thread's SynchronizationContext only while building a manager, so the manager's events can
 * be traced to a known thread.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Lormerio.Net;
using Lormerio.Platforms;
using Lormerio.Windows.Forms;
using Xunit;

namespace DeviceInstaller.Tests
{
	/// <summary>The finder's rules, against the stand-in.</summary>
	public class FinderTests : IClassFixture<SimFixture>
	{
		[Fact]
		public void FinderUsesTheAdapterOfTheSettingAndFindsByAddressOrHardwareAddress()
		{
			// Both wait times and the exclusion list are static, so they are set before any finder
			// is built, and they also affect later tests.
			XToolResource.UnicastWaitTime = XToolResource.BroadcastWaitTime = 10;
			XToolResource.ExcludedIds = "";
			XToolResource.Products = new Lormerio.Common.Products(Lormerio.Common.EvletixApplication.DEVICE_INSTALLER, "/nonexistent/", "Generic.pibx");
			DeviceFinder finder = new DeviceFinder(false);
			// The finder takes its adapter from the setting, and the simulated network is reached
			// through di-host.
			Assert.Equal("di-host (10.77.0.1)", finder.NetworkInterface.ToString());
			Assert.True(finder.IsAddressWithinSubnet(IPAddress.Parse("10.77.0.200")));
			Assert.False(finder.IsAddressWithinSubnet(IPAddress.Parse("10.78.0.10")));
			Device byHardware = finder.FindDevice("00:20:4a:30:00:01");
			Assert.Equal("10.77.0.13", byHardware.Address.ToString());
			Assert.IsType<Lormerio.Platforms.CobOS.XPort.WiPortDevice>(byHardware);
			Assert.Equal("00-20-4A-30-00-01", finder.FindDevice(IPAddress.Parse("10.77.0.13")).HardwareAddress);
			// An address no device answers for gives null, not an exception.
			Assert.Null(finder.FindDevice(IPAddress.Parse("10.77.0.99")));
			// The exclusion is put back right after Search, before any assert, so a failing assert
			// cannot leave X5 and G1 excluded for later tests.
			XToolResource.ExcludedIds = "X5, G1";
			Device[] found = finder.Search();
			XToolResource.ExcludedIds = "";
			// With X5 and G1 excluded, four devices remain, and neither type may appear among
			// them.
			Assert.Equal(4, found.Length);
			Assert.DoesNotContain(found, d => d.FirmwareType.ID == "X5" || d is Lormerio.Platforms.Gordian.Device);
			// Releases the finder's sockets so the next finder in this process can open its own.
			finder.ReleaseSockets();
		}

		[Fact]
		public void FinderWithoutAnAdapterSendsNothing()
		{
			DeviceFinder finder = new DeviceFinder(true);
			// With no adapter, the finder must neither search nor look up. It returns an empty
			// array and null instead.
			finder.NetworkInterface = null;
			Assert.Empty(finder.Search());
			Assert.Null(finder.FindDevice(IPAddress.Parse("10.77.0.10")));
		}

		[Fact]
		public void HardwareAddressesParseWithOrWithoutSeparatorsOnly()
		{
			// Twelve hex digits with no separators and the colon form give the same six bytes, and
			// case does not matter.
			Assert.Equal(new byte[] { 0, 0x20, 0x4A, 1, 2, 0xFF }, HardwareAddress.Parse("00204a0102ff").GetAddressBytes());
			Assert.Equal(new byte[] { 0, 0x20, 0x4A, 1, 2, 0xFF }, HardwareAddress.Parse("00:20:4A:01:02:FF").GetAddressBytes());
			// A hyphenated address with five groups and one with a non-hex group both throw
			// FormatException.
			Assert.Throws<FormatException>(() => HardwareAddress.Parse("00-20-4A-01-02"));
			Assert.Throws<FormatException>(() => HardwareAddress.Parse("00-20-4A-01-02-GG"));
		}
	}

	public class SorterTests
	{
		[Fact]
		public void IpColumnSortsByNumberOtherColumnsByText()
		{
			System.Windows.Forms.ListViewItem nine = new System.Windows.Forms.ListViewItem(new string[] { "b", "", "", "10.77.0.9" });
			System.Windows.Forms.ListViewItem ten = new System.Windows.Forms.ListViewItem(new string[] { "a", "", "", "10.77.0.10" });
			nine.Tag = new Device { Address = IPAddress.Parse("10.77.0.9") };
			ten.Tag = new Device { Address = IPAddress.Parse("10.77.0.10") };
			ListViewColumnSorter sorter = new ListViewColumnSorter { SortColumn = 3, Order = System.Windows.Forms.SortOrder.Ascending };
			Assert.True(sorter.Compare(nine, ten) < 0);
			// Descending order reverses it, so the same pair now compares positive.
			sorter.Order = System.Windows.Forms.SortOrder.Descending;
			Assert.True(sorter.Compare(nine, ten) > 0);
			// Column 0 compares "b" against "a" as text. That is positive when ascending, and
			// Order is still Descending here, so the result is negative.
			sorter.SortColumn = 0;
			Assert.True(sorter.Compare(nine, ten) < 0);
		}
	}

	/// <summary>The task manager's rules.</summary>
	public class TaskManagerTests
	{
		/// <summary>
		/// Logs "Name&gt;" on entry and "&lt;Name" only when it ends without throwing. A failed or
		/// cancelled step therefore leaves just its opening entry. Log is written from the
		/// manager's thread while the test reads it, hence the locks. ToString gives the name used
		/// in the events.
		/// </summary>
		private class Step : Task
		{
			public List<string> Log;
			public string Name;
			public int Sleep;
			public bool Fail;

			protected override void Run()
			{
				lock (Log)
					Log.Add(Name + ">");
				Wait(Sleep);
				if (Fail)
					throw new InvalidOperationException(Name + " failed");
				lock (Log)
					Log.Add("<" + Name);
			}

			public override string ToString()
			{
				return Name;
			}
		}

		/// <summary>Runs posted callbacks on a thread of its own, as the main window's message loop would.</summary>
		private class Context : SynchronizationContext
		{
			public Thread Thread;
			private List<SendOrPostCallback> m_queue = new List<SendOrPostCallback>();

			public Context()
			{
				Thread = new Thread(delegate()
				{
					while (true)
					{
						SendOrPostCallback callback = null;
						lock (m_queue)
						{
							if (m_queue.Count > 0)
							{
								callback = m_queue[0];
								m_queue.RemoveAt(0);
							}
						}
						if (callback != null)
							callback(null);
						else
							Thread.Sleep(5);
					}
				});
				Thread.IsBackground = true;
				Thread.Start();
			}

			public override void Post(SendOrPostCallback d, object state)
			{
				lock (m_queue)
					m_queue.Add(d);
			}
		}

		[Fact]
		public void TasksRunOneAtATimeByDueTimeWithEventsOnTheCreatingThread()
		{
			List<string> log = new List<string>();
			List<string> completed = new List<string>();
			Context context = new Context();
			// The context is current only while the manager is built, then cleared. Events that
			// still arrive on context.Thread prove the manager kept the context from its
			// construction.
			SynchronizationContext.SetSynchronizationContext(context);
			TaskManager manager = new TaskManager();
			SynchronizationContext.SetSynchronizationContext(null);
			bool onCreatingThread = true;
			manager.Complete += delegate(object sender, TaskEventArgs e)
			{
				onCreatingThread &= Thread.CurrentThread == context.Thread;
				lock (completed)
					completed.Add(e.Task.ToString());
			};
			// "later" is added first but with a due time of 1. "first" runs to its end before
			// "failing" starts, and the failure doesn't stop the queue. That gives the expected
			// log: first>, <first, failing>, later>, <later.
			manager.AddTask(new Step { Log = log, Name = "later", Sleep = 0 }, 1);
			manager.AddTask(new Step { Log = log, Name = "first", Sleep = 300 });
			manager.AddTask(new Step { Log = log, Name = "failing", Sleep = 0, Fail = true });
			// The manager reports Busy as soon as tasks are queued, before any has finished.
			Assert.True(manager.Busy);
			App.WaitFor(() => { lock (completed) return completed.Count == 3; }, 10, "three tasks");
			Assert.Equal(new string[] { "first>", "<first", "failing>", "later>", "<later" }, log.ToArray());
			Assert.True(onCreatingThread);
			Assert.False(manager.Busy || manager.CurrentTaskRunning);
			// Turns the manager off so its worker doesn't outlive the test.
			manager.Enabled = false;
		}

		[Fact]
		public void CancelEmptiesTheQueueAndStopsTheRunningTask()
		{
			List<string> log = new List<string>();
			List<string> events = new List<string>();
			TaskManager manager = new TaskManager();
			manager.Complete += delegate(object sender, TaskEventArgs e) { lock (events) events.Add("complete " + e.Task + " " + (e.Task.Exception == null ? "" : e.Task.Exception.Message)); };
			manager.Cancel += delegate(object sender, CancelEventArgs e) { lock (events) events.Add("cancel " + e.Str); };
			// The 30 s wait keeps the task running until the cancel. Only "running>" may appear in
			// the log, and the queued step never starts.
			Step running = new Step { Log = log, Name = "running", Sleep = 30000 };
			manager.AddTask(running);
			manager.AddTask(new Step { Log = log, Name = "queued", Sleep = 0 });
			App.WaitFor(() => manager.CurrentTaskRunning, 10, "the first task");
			// When CancelAllTasks returns, Busy and CurrentTaskRunning are already false. One
			// Cancel event follows with the running task's CancelText, and no Complete event is
			// raised.
			manager.CancelAllTasks(true);
			Assert.False(manager.Busy || manager.CurrentTaskRunning);
			App.WaitFor(() => { lock (events) return events.Count == 1; }, 10, "the cancel event");
			Assert.Equal("cancel " + running.CancelText, events[0]);
			Assert.Equal(new string[] { "running>" }, log.ToArray());
			// The manager still accepts work after a cancel. A failing task raises Complete with
			// its exception message, which gives "complete failing failing failed".
			manager.AddTask(new Step { Log = log, Name = "failing", Sleep = 0, Fail = true });
			App.WaitFor(() => { lock (events) return events.Count == 2; }, 10, "the failed task");
			Assert.Equal("complete failing failing failed", events[1]);
			manager.Enabled = false;
		}
	}
}
