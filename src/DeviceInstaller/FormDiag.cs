/*
 * Builds an empty window titled Diagnostics; its constructor only runs the layout setup below.
 */
using System.Windows.Forms;

namespace DeviceInstaller
{
	/// <summary>
	/// The hidden diagnostics window.
	/// </summary>
	public class FormDiag : Form
	{
		public FormDiag()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.Name = "FormDiag";
			this.Text = "Diagnostics";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
