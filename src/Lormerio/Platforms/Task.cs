using System;
using System.Threading;
using System.Windows.Forms;
using Lormerio.Common;

namespace Lormerio.Platforms
{
	/// <summary>
	/// A piece of work that the TaskManager runs on its worker thread.
	/// </summary>
	public abstract class Task
	{
		public event StatusEventHandler OnStatus;
		public event ProgressEventHandler OnProgress;
		public event CompleteEventHandler OnComplete;
		public event CancelEventHandler OnCancel;

		private Exception m_exception;
		private bool m_logErrors;
		private Device m_device;
		/// <summary>
		/// Cancel sets this from another thread, and the worker thread reads it.
		/// </summary>
		private volatile bool m_cancelled;
		private StatusEventArgs m_result;
		internal TaskManager Manager;

		public Exception Exception
		{
			get { return m_exception; }
			set { m_exception = value; }
		}

		/// <summary>True when an error is only logged and not shown.</summary>
		public bool LogErrors
		{
			get { return m_logErrors; }
			set { m_logErrors = value; }
		}

		public Device Device
		{
			get { return m_device; }
			set { m_device = value; }
		}

		/// <summary>Does the work; throws to fail.</summary>
		protected abstract void Run();

		/// <summary>Sets what OnComplete reports.</summary>
		protected void SetResult(string text, int iconIndex)
		{
			m_result = new StatusEventArgs(text, iconIndex, false, ProgressBarStyle.Continuous);
		}

		internal virtual void Cancel()
		{
			m_cancelled = true;
		}

		/// <summary>What the Cancel event says when the task has been cancelled.</summary>
		public virtual string CancelText
		{
			get { return ToString() + ": " + LtxResource.GetString("Task", "Cancelled"); }
		}

		/// <summary>Throws when the task has been cancelled.</summary>
		protected void CheckCancel()
		{
			if (m_cancelled)
				throw new OperationCanceledException(CancelText);
		}

		/// <summary>Runs the task and raises its own events; returns false when it was cancelled.</summary>
		internal bool Execute()
		{
			// The default result names the task with the Done image; a SetResult call in Run
			// replaces it.
			m_result = new StatusEventArgs(ToString(), (int)StatusEventArgs.TaskImages.Done, false, ProgressBarStyle.Continuous);
			try
			{
				Run();
			}
			catch (Exception e)
			{
				// Any exception after Cancel counts as a cancellation. OnCancel is raised instead
				// of OnComplete, and the exception is not kept.
				if (m_cancelled)
				{
					if (OnCancel != null)
						OnCancel(this, new CancelEventArgs(CancelText));
					return false;
				}
				m_exception = e;
				m_result = new StatusEventArgs(e.Message, (int)StatusEventArgs.TaskImages.Cancel, false, ProgressBarStyle.Continuous);
			}
			// OnComplete comes for success and failure alike; a failure carries the message with
			// the Cancel image.
			if (OnComplete != null)
				OnComplete(this, m_result);
			return true;
		}

		protected void Status(string text, int iconIndex)
		{
			// Both the task's own listeners and its manager's get each status.
			StatusEventArgs e = new StatusEventArgs(text, iconIndex, true, ProgressBarStyle.Continuous);
			if (OnStatus != null)
				OnStatus(this, e);
			if (Manager != null)
				Manager.RaiseStatus(this, e);
		}

		protected void Progress(int step, int max)
		{
			ProgressEventArgs e = new ProgressEventArgs(step, max);
			if (OnProgress != null)
				OnProgress(this, e);
			if (Manager != null)
				Manager.RaiseProgress(this, e);
		}

		/// <summary>Waits, waking early when the task is cancelled.</summary>
		protected void Wait(int milliseconds)
		{
			// Cancellation is noticed within 100 ms, and the wait is rounded up to a multiple of
			// 100 ms.
			for (int waited = 0; waited < milliseconds && !m_cancelled; waited += 100)
				Thread.Sleep(100);
			CheckCancel();
		}
	}

	/// <summary>
	/// Tasks run one after the other as one task.
	/// </summary>
	public class TaskGroup : Task
	{
		private string m_name;
		private Task[] m_tasks;

		public TaskGroup(string name, Task[] tasks)
		{
			m_name = name;
			m_tasks = tasks;
		}

		protected override void Run()
		{
			// A failed task does not stop the group. The first exception is thrown only after all
			// tasks have run.
			Exception first = null;
			for (int i = 0; i < m_tasks.Length; i++)
			{
				Task task = m_tasks[i];
				if (task == null)
					continue;
				CheckCancel();
				Status(m_name, (int)StatusEventArgs.TaskImages.Done);
				// Null entries count too, so progress is i out of the full array length.
				Progress(i, m_tasks.Length);
				// Each member gets the group's manager so that its status and progress reach the
				// manager as well.
				task.Manager = Manager;
				// A cancelled member returns false here. The group notices at its own next
				// CheckCancel, because Cancel reaches the group and its members together.
				task.Execute();
				if (task.Exception != null && first == null)
					first = task.Exception;
			}
			Progress(m_tasks.Length, m_tasks.Length);
			if (first != null)
				throw first;
		}

		internal override void Cancel()
		{
			base.Cancel();
			foreach (Task task in m_tasks)
			{
				if (task != null)
					task.Cancel();
			}
		}

		public override string ToString()
		{
			return m_name;
		}
	}
}
