using System;
using System.Collections;
using System.Windows.Forms;

namespace Lormerio.Windows.Forms
{
	/// <summary>
	/// Lets one form find another by name.
	/// </summary>
	public class Mediator
	{
		private static Hashtable m_forms = new Hashtable();

		public static void Add(string name, Form form)
		{
			m_forms[name] = form;
		}

		public static Form GetForm(string name)
		{
			return (Form)m_forms[name];
		}
	}
}
