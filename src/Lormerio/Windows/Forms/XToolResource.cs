/*
 * Static settings that the main window sets and the rest of the process reads, plus an append-only
 * log writer that threads may call at once, serialized by one lock.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Lormerio.Common;

namespace Lormerio.Windows.Forms
{
	/// <summary>
	/// The settings the main window hands to the library, and the log file.
	/// </summary>
	public class XToolResource
	{
		public static CultureInfo Culture;
		public static Products Products;
		public static int UnicastWaitTime = 20;
		public static int BroadcastWaitTime = 20;
		public static int FtpReadTimeout = 20000;
		public static int FtpWriteTimeout = 20000;
		public static bool PromptPIB = true;
		public static int PromptDays = 30;
		public static string ExcludedIds = "";
		public static string LogFile;
		public static string DocumentList;
		/// <summary>
		/// In megabytes: 1 stops logging at 1,048,576 bytes.
		/// </summary>
		public static int MaxLogFileSize = 1;
		public static bool LogUpgrade;
		public static bool LogSearch;
		public static bool MarkAsUnreachable = true;
		public static bool Persist = true;
		private static object m_logLock = new object();

		public static PibInformation PibInformation
		{
			// A new, default PibInformation on each read while Products is null.
			get { return (Products != null) ? Products.PibInformation : new PibInformation(); }
		}

		public static bool HelpSupported
		{
			get { return File.Exists(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "DeviceInstaller Online Help.chm"); }
		}

		public static void SetThreadCulture()
		{
			// Sets only the UI culture, not CurrentCulture; a null Culture leaves the thread
			// unchanged.
			if (Culture != null)
				Thread.CurrentThread.CurrentUICulture = Culture;
		}

		/// <summary>
		/// Appends a line to the log file while logging is on and the file is under MaxLogFileSize megabytes.
		/// </summary>
		public static void WriteToLogFile(string text, bool newSection)
		{
			// Only LogUpgrade turns this log on; LogSearch is not checked here.
			if (!LogUpgrade || LogFile == null || LogFile.Length == 0)
				return;
			lock (m_logLock)
			{
				try
				{
					FileInfo info = new FileInfo(LogFile);
					// The long cast keeps large limits from overflowing int, since 2048 megabytes
					// is 2^31 bytes. Lines stop once the file reaches the limit, and the last one
					// written may pass it.
					if (info.Exists && info.Length >= (long)MaxLogFileSize * 1024 * 1024)
						return;
					using (StreamWriter writer = File.AppendText(LogFile))
					{
						if (newSection)
							writer.WriteLine();
						writer.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text);
					}
				}
				catch
				{
				}
			}
		}
	}
}
