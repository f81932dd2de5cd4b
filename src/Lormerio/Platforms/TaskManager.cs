using System;
using System.Collections.Generic;
using System.Threading;

namespace Lormerio.Platforms
{
	/// <summary>
	/// Runs queued tasks one at a time on a worker thread and raises their events
	/// on the thread that created it.
	/// </summary>
	public class TaskManager
	{
		public event StatusEventHandler Status;
		public event ProgressEventHandler Progress;
		public event TaskEventHandler Complete;
		public event CancelEventHandler Cancel;

		private class Entry
		{
			public Task Task;
			public DateTime Due;
		}

		private List<Entry> m_queue = new List<Entry>();
		private SynchronizationContext m_context;
		private Thread m_thread;
		private volatile Task m_current;
		private volatile bool m_enabled = true;

		public TaskManager()
		{
			m_context = SynchronizationContext.Current;
			m_thread = new Thread(new ThreadStart(Worker));
			m_thread.IsBackground = true;
			m_thread.Name = "TaskManager";
			m_thread.Start();
		}

		public void AddTask(Task task)
		{
			AddTask(task, 0);
		}

		/// <summary>Queues a task to run no sooner than the given number of seconds from now.</summary>
		public void AddTask(Task task, int delaySeconds)
		{
			lock (m_queue)
			{
				Entry entry = new Entry();
				entry.Task = task;
				entry.Due = DateTime.Now.AddSeconds(delaySeconds);
				task.Manager = this;
				m_queue.Add(entry);
				Monitor.PulseAll(m_queue);
			}
		}

		/// <summary>True while tasks wait in the queue.</summary>
		public bool Busy
		{
			get { lock (m_queue) { return m_queue.Count > 0; } }
		}

		public bool CurrentTaskRunning
		{
			get { return m_current != null; }
		}

		/// <summary>Setting it false stops the worker once the running task ends.</summary>
		public bool Enabled
		{
			get { return m_enabled; }
			set
			{
				lock (m_queue)
				{
					m_enabled = value;
					Monitor.PulseAll(m_queue);
				}
			}
		}

		/// <summary>Empties the queue and cancels the running task; waits for it to end when asked.</summary>
		public void CancelAllTasks(bool wait)
		{
			Task current;
			lock (m_queue)
			{
				m_queue.Clear();
				current = m_current;
			}
			if (current != null)
			{
				current.Cancel();
				while (wait && m_current == current)
					Thread.Sleep(50);
			}
		}

		private void Worker()
		{
			while (true)
			{
				Task task = null;
				lock (m_queue)
				{
					while (m_enabled && task == null)
					{
						DateTime now = DateTime.Now;
						Entry next = null;
						foreach (Entry entry in m_queue)
						{
							if (next == null || entry.Due < next.Due)
								next = entry;
						}
						if (next != null && next.Due <= now)
						{
							m_queue.Remove(next);
							task = next.Task;
							m_current = task;
						}
						else if (next != null)
							Monitor.Wait(m_queue, next.Due - now);
						else
							Monitor.Wait(m_queue);
					}
					if (!m_enabled)
						return;
				}
				bool completed = task.Execute();
				m_current = null;
				if (completed)
					Raise(delegate { if (Complete != null) Complete(this, new TaskEventArgs(task)); });
				else
					Raise(delegate { if (Cancel != null) Cancel(this, new CancelEventArgs(task.CancelText)); });
				Raise(delegate { if (Status != null && !Busy && !CurrentTaskRunning) Status(this, null); });
			}
		}

		internal void RaiseStatus(object sender, StatusEventArgs e)
		{
			Raise(delegate { if (Status != null) Status(sender, e); });
		}

		internal void RaiseProgress(object sender, ProgressEventArgs e)
		{
			Raise(delegate { if (Progress != null) Progress(sender, e); });
		}

		/// <summary>Runs the delegate on the thread that created the manager.</summary>
		internal void Raise(ThreadStart raise)
		{
			if (m_context != null)
				m_context.Post(delegate { raise(); }, null);
			else
				raise();
		}
	}
}
