// TEMPORARY compile stubs; replaced by the real dialogs.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lormerio.Common;
using Lormerio.Platforms;

namespace DeviceInstaller
{
	public class FormSaveRec : Form { public FormSaveRec(string dir) { } public bool SaveRecords(Device d) { return false; } }
	public class FormResetByType : Form { public FormResetByType(string adapter) { } }
	public class FormCfgBrowse : Form { public bool FirmwareTypeChanged; public FormCfgBrowse(Products p, string f, EvletixApplication a, bool g, bool acs) { } }
	public class FormRecover : Form
	{
		public bool Persist; public List<FirmwareType> FirmwareTypes; public ComboBox comboBoxPort = new ComboBox(), comboBoxModel = new ComboBox();
		public TextBox textBoxFile = new TextBox(); public CheckBox chkEraseAll = new CheckBox();
		public FirmwareType GetFirmwareType { get { return null; } } public string DevicePort { get { return ""; } }
		public FormRecover(List<FirmwareType> types, bool persist) { }
	}
}
