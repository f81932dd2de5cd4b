using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Lormerio.Platforms;
using Lormerio.Platforms.Firmware;

namespace Lormerio.Common
{
	public enum EvletixApplication
	{
		DEVICE_INSTALLER
	}

	/// <summary>
	/// What a product information base says about the program itself.
	/// </summary>
	public class PibInformation
	{
		public string ExtraTitle = "";
		public string PibDownloadFile = "";
		public bool AllowDiBrowse;
		public string IconFile = "";
	}

	/// <summary>
	/// The device types of a product information base (.pibx) file.
	/// </summary>
	public class Products
	{
		private string m_directory;
		private string m_filename;
		private List<FirmwareType> m_firmwareTypes = new List<FirmwareType>();
		private PibInformation m_pibInformation = new PibInformation();

		public Products(EvletixApplication application, string directory, string filename)
		{
			m_directory = directory;
			m_filename = filename;
			string path = File.Exists(PibxPath) ? PibxPath : ShippedPath;
			if (File.Exists(path))
				Load(path);
		}

		public string PibxPath
		{
			get { return m_directory + m_filename; }
		}

		private string ShippedPath
		{
			get { return Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, m_filename); }
		}

		public List<FirmwareType> FirmwareTypes
		{
			get { return m_firmwareTypes; }
		}

		public PibInformation PibInformation
		{
			get { return m_pibInformation; }
		}

		public FirmwareType GetFirmwareType(string id)
		{
			foreach (FirmwareType type in m_firmwareTypes)
			{
				if (type.ID == id)
					return type;
			}
			return null;
		}

		private void Load(string path)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(path);
			XmlElement root = doc.DocumentElement;
			m_pibInformation.ExtraTitle = root.GetAttribute("ExtraTitle");
			m_pibInformation.PibDownloadFile = root.GetAttribute("PibDownloadFile");
			m_pibInformation.AllowDiBrowse = root.GetAttribute("AllowDiBrowse") == "true";
			m_pibInformation.IconFile = root.GetAttribute("Icon");
			foreach (XmlElement e in root.GetElementsByTagName("Device"))
			{
				FirmwareType type = new FirmwareType(e.GetAttribute("ID"), e.GetAttribute("Name"), e.GetAttribute("Category"), e.GetAttribute("Platform"));
				if (e.HasAttribute("EraseType"))
					type.EraseType = (EraseType)Enum.Parse(typeof(EraseType), e.GetAttribute("EraseType"));
				m_firmwareTypes.Add(type);
			}
		}

		/// <summary>
		/// Copies the shipped product information base into the data folder when it is missing there or older.
		/// </summary>
		public bool CopyPibx()
		{
			if (!File.Exists(ShippedPath))
				return false;
			if (File.Exists(PibxPath) && File.GetLastWriteTimeUtc(PibxPath) >= File.GetLastWriteTimeUtc(ShippedPath))
				return false;
			Directory.CreateDirectory(m_directory);
			File.Copy(ShippedPath, PibxPath, true);
			return true;
		}

		/// <summary>
		/// Gives the form the icon that the product information base names.
		/// </summary>
		public static void GetIcon(Form form, PibInformation info)
		{
			if (info == null || info.IconFile.Length == 0)
				return;
			string path = Path.Combine(Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "Graphics"), info.IconFile);
			if (File.Exists(path))
				form.Icon = new Icon(path);
		}

		/// <summary>
		/// Says whether the time has come to look for a newer product information base.
		/// </summary>
		public static DialogResult CheckPrompt(ref bool prompt, ref DateTime promptDate, int promptDays)
		{
			if (!prompt || DateTime.Now < promptDate.AddDays(promptDays))
				return DialogResult.Cancel;
			promptDate = DateTime.Now;
			return DialogResult.OK;
		}
	}
}
