// TEMPORARY compile stubs; replaced by the real dialogs.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lormerio.Common;
using Lormerio.Platforms;

namespace DeviceInstaller
{
	public class FormDiag : Form { }
	public class FormAddDevice : Form { public TextBox textBox1 = new TextBox(); }
	public class FormPing : Form { public TextBox textBoxIPAddress = new TextBox(); }
	public class FormAbout : Form { public FormAbout(string id, bool activated) { } }
	public class FormTextEntry : Form { public TextBox txtEnteredText = new TextBox(); public FormTextEntry(string text, string prompt, int top, int left) { } }
	public class FormNames : Form { public string DeviceName = "", Port1Name = "", Port2Name = ""; }
	public class FormSupported : Form { }
	public class FormExcludeDevices : Form { public string ExcludedIds; public FormExcludeDevices(string ids) { ExcludedIds = ids; } }
}
