/*
 * Supplies the comparer a ListView uses to sort rows by the chosen column and direction: column 3
 * by each device's IPv4 address as a number, other columns by case-insensitive text. A
 * PrintDocument subclass lowers the printing thread's priority at the first page-settings query of
 * a job, then restores it on later queries and at the end of the job.
 */
using System;
using System.Collections;
using System.Drawing.Printing;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using System.Threading;
using System.Security.Principal;

using System.Windows.Forms;

using Lormerio.Common;
using Lormerio.Platforms;
using Lormerio.Windows.Forms;

namespace DeviceInstaller
{
	public class ListViewColumnSorter : IComparer
	{
		#region Comparing
		/// <summary>
		/// With sort order None, every pair compares as equal (0).
		/// </summary>
		public int Compare(object x, object y)
		{
			ListViewItem lvix = (ListViewItem)x;
			ListViewItem lviy = (ListViewItem)y;

			int compareResult;

			if (m_intSortColumn == 3)
			{
				Device deviceX = (Device)(lvix).Tag;
				Device deviceY = (Device)(lviy).Tag;

				byte[] ipx = deviceX.Address.GetAddressBytes();
				byte[] ipy = deviceY.Address.GetAddressBytes();

				byte tempM;
				tempM = ipx[0];
				ipx[0] = ipx[3];
				ipx[3] = tempM;
				tempM = ipx[1];
				ipx[1] = ipx[2];
				ipx[2] = tempM;

				tempM = ipy[0];
				ipy[0] = ipy[3];
				ipy[3] = tempM;
				tempM = ipy[1];
				ipy[1] = ipy[2];
				ipy[2] = tempM;

				uint valueX = BitConverter.ToUInt32(ipx, 0);  // Convert byte[4] to 32-bit number
				uint valueY = BitConverter.ToUInt32(ipy, 0);  // Convert byte[4] to 32-bit number

				// Compare - result should be normal compare.
				compareResult = valueX.CompareTo(valueY);
			}
			else
			{
				// compare
				compareResult = m_objCompare.Compare
					(
						lvix.SubItems[m_intSortColumn].Text,
						lviy.SubItems[m_intSortColumn].Text
						);
			}

			// Calculate correct return value based on object comparison
			if (m_enmSortOrder == System.Windows.Forms.SortOrder.Ascending)
				// ascending
				return compareResult;
			
			else if (m_enmSortOrder == System.Windows.Forms.SortOrder.Descending)
				// descending
				return -compareResult;
			
			else
				// default
				return 0;

		}
		#endregion


		#region Public Properties
		public int SortColumn
		{
			set
			{
				m_intSortColumn = value;
			}
			get
			{
				return m_intSortColumn;
			}
		}

		public SortOrder Order
		{
			set
			{
				m_enmSortOrder = value;
			}
			get
			{
				return m_enmSortOrder;
			}
		}
		#endregion


		#region Private Variables
		/// <summary>
		/// Index into each row's SubItems; the value 3 selects the address comparison.
		/// </summary>
		private int m_intSortColumn;
		private SortOrder m_enmSortOrder;
		private CaseInsensitiveComparer m_objCompare = new CaseInsensitiveComparer();
		#endregion
	}

	public class BugFixPrintDocument : PrintDocument
	{
		protected override void OnBeginPrint(PrintEventArgs e)
		{
			// m_wait arms the priority drop for the next page-settings query of this job.
			m_wait = true;
			base.OnBeginPrint(e);
		}

		protected override void OnQueryPageSettings(QueryPageSettingsEventArgs e)
		{
			// The first query saves the current priority, drops to Lowest and yields with
			// Sleep(0). Each later query restores the saved priority while m_reset is set.
			if (m_wait)
			{
				m_priority = System.Threading.Thread.CurrentThread.Priority;
				System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.Lowest;
				System.Threading.Thread.Sleep(0);
				m_wait = false;
				m_reset = true;
			}
			else if (m_reset)
			{
				System.Threading.Thread.CurrentThread.Priority = m_priority;
			}
			base.OnQueryPageSettings(e);
		}

		protected override void OnEndPrint(PrintEventArgs e)
		{
			// Restores the saved priority if it was lowered, and clears m_reset so the next job
			// starts fresh.
			if (m_reset)
			{
				System.Threading.Thread.CurrentThread.Priority = m_priority;
				m_reset = false;
			}
			base.OnEndPrint(e);
		}

		bool m_reset;
		bool m_wait = true;
		System.Threading.ThreadPriority m_priority;
	}
}
