/*
 * Declares the delegate types and argument classes through which task progress reaches the user
 * interface. TaskManager raises Status, Progress, Complete and Cancel on the thread that created
 * it. Complete carries the finished Task and Cancel carries the task's CancelText. Status is also
 * raised with a null argument after a task ends, once the queue is empty and nothing is running,
 * so handlers must allow for that.
 */
using System;
using System.Windows.Forms;

namespace Lormerio.Platforms
{
	public delegate void StatusEventHandler(object sender, StatusEventArgs e);
	public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);
	public delegate void CompleteEventHandler(object sender, StatusEventArgs e);
	public delegate void CancelEventHandler(object sender, CancelEventArgs e);
	public delegate void TaskEventHandler(object sender, TaskEventArgs e);

	/// <summary>
	/// A status line with the index of its icon in the status bar's image list.
	/// </summary>
	public class StatusEventArgs : EventArgs
	{
		/// <summary>Indexes of the status bar icons, in the order the main window loads them.</summary>
		public enum TaskImages
		{
			Done = 10,
			Cancel = 11
		}

		private string m_status;
		private int m_iconIndex;
		private bool m_showProgress;
		private ProgressBarStyle m_progressStyle;

		/// <summary>
		/// The fields are set once here and afterwards only read through the properties.
		/// </summary>
		public StatusEventArgs(string status, int iconIndex, bool showProgress, ProgressBarStyle progressStyle)
		{
			m_status = status;
			m_iconIndex = iconIndex;
			m_showProgress = showProgress;
			m_progressStyle = progressStyle;
		}

		public string Status { get { return m_status; } }
		public int IconIndex { get { return m_iconIndex; } }
		public bool ShowProgress { get { return m_showProgress; } }
		public ProgressBarStyle ProgressStyle { get { return m_progressStyle; } }
	}

	public class ProgressEventArgs : EventArgs
	{
		private int m_step;
		private int m_max;

		/// <summary>
		/// Step and Max are stored as given, and nothing checks that Step lies between zero and
		/// Max.
		/// </summary>
		public ProgressEventArgs(int step, int max)
		{
			m_step = step;
			m_max = max;
		}

		public int Step { get { return m_step; } }
		public int Max { get { return m_max; } }
	}

	public class TaskEventArgs : EventArgs
	{
		private Task m_task;

		public TaskEventArgs(Task task)
		{
			m_task = task;
		}

		public Task Task { get { return m_task; } }
	}

	public class CancelEventArgs : EventArgs
	{
		private string m_str;

		public CancelEventArgs(string str)
		{
			m_str = str;
		}

		public string Str { get { return m_str; } }
	}
}
