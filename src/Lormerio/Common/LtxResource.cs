using System;
using System.Resources;

namespace Lormerio.Common
{
	/// <summary>
	/// Looks up the program's strings, kept in the resource as "Category.Name".
	/// </summary>
	public class LtxResource
	{
		private static ResourceManager m_resourceManager;

		public static ResourceManager ResourceManager
		{
			get { return m_resourceManager; }
			set { m_resourceManager = value; }
		}

		public static string GetString(string category, string name)
		{
			string key = category + "." + name;
			string text = null;
			if (m_resourceManager != null)
			{
				text = m_resourceManager.GetString(key, Lormerio.Windows.Forms.XToolResource.Culture);
			}
			// A missing resource or an unset manager gives back the key itself, such as
			// "Button.Next", so callers never get null.
			return (text != null) ? text : key;
		}
	}
}
