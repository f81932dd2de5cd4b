/*
 * Runs a five-page wizard dialog that gives a network device its IP settings, either a fixed
 * address, subnet and gateway or a set of automatic methods, and then queues a task that writes
 * them. The current page is held in m_nStep: 0 asks for a hardware address and finds the device, 1
 * picks automatic or manual, 2 shows and checks the matching settings, 3 asks for credentials and
 * 4 runs the assignment. UpdateUI shows the panel for the current step after every move. Next and
 * Back move the step, InitDevice fills the controls from the device, and buttonAssign_Click builds
 * one of three task types from the device kind and whether it answers a ping. Task events come
 * back from the task manager; completion is invoked on the UI thread into OnReady, which either
 * returns the user to the password page or enables Finish, while the main window's status is set
 * and cleared through Mediator.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using Lormerio.Platforms;
using Lormerio.Platforms.Evolution.XPort;
using Lormerio.Net;
using Lormerio.Windows.Forms;
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace DeviceInstaller
{
	/// <summary>
	/// Form that assigns IP addresses to the device.
	/// </summary>
	public class FormAssign : System.Windows.Forms.Form
	{
		/// <summary>
		/// Current wizard page, 0 to 4; Next on page 4 takes it to 5, which closes the dialog with
		/// OK. Page 3 is skipped in both directions while m_bPasswordRequired is false.
		/// </summary>
		private int m_nStep;
		/// <summary>
		/// Lowest page Back may reach: 0 when the dialog must find the device by hardware address,
		/// 1 when a device was handed to the constructor.
		/// </summary>
		private int m_nStepMin;
		private System.Windows.Forms.Label labelGateway;
		private System.Windows.Forms.Label labelIP;
		private System.Windows.Forms.Label labelSubnet;
		/// <summary>
		/// Set by InitDevice when the device is a Gordian.Device; selects the TaskAssignGordian
		/// path in buttonAssign_Click and is the only case where RARP can be ticked on page 1.
		/// </summary>
		public bool m_bGordian;
		/// <summary>
		/// Set by InitDevice for an XPortARDevice; hides the AutoIP, RARP and clear-gateway
		/// options, and buttonAssign_Click then uses TaskSetConfig with function 15 regardless of
		/// the ping result.
		/// </summary>
		public bool m_bXPortAR;
		public System.Windows.Forms.TextBox textBoxIPAddress;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.Button buttonNext;
		private System.Windows.Forms.Button buttonBack;
		public System.Windows.Forms.RadioButton radioButtonAuto;
		public System.Windows.Forms.RadioButton radioButtonManual;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Panel panelSpecific;
		private System.Windows.Forms.Panel panelAuto;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		public System.Windows.Forms.TextBox textBoxHardwareAddress;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Panel panelHardware;
		private System.Windows.Forms.Panel panelIP;
		private System.Windows.Forms.Panel panelPassword;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox textBoxPassword;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Panel panelTasks;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.ListView listViewTasksCobos;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Button buttonAssign;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Button buttonCancel;
		/// <summary>
		/// Device being configured; null until page 0 finds it when none was passed in. Its
		/// IPAddress, Subnet and Gateway are overwritten just before a task is built.
		/// </summary>
		private Device m_device;
		/// <summary>
		/// Receives the assignment task in buttonAssign_Click; its Busy and CurrentTaskRunning
		/// flags also decide whether SetStatusToReady clears the main status.
		/// </summary>
		private TaskManager m_taskmgr;
		/// <summary>
		/// Finder that located the device, taken from the device in the constructor or created on
		/// page 0; page 2 reads the host interface address and subnet from it.
		/// </summary>
		private DeviceFinder m_finder;
		public System.Windows.Forms.CheckBox checkBoxDHCP;
		public System.Windows.Forms.CheckBox checkBoxRARP;
		public System.Windows.Forms.CheckBox checkBoxBOOTP;
		public System.Windows.Forms.TextBox textBoxGateway;
		public System.Windows.Forms.TextBox textBoxSubnet;
		public System.Windows.Forms.CheckBox checkBoxAutoIP;
		private System.Windows.Forms.Label labelSuccess;
		private System.Windows.Forms.TextBox textBoxUsername;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		public System.Windows.Forms.CheckBox checkBoxClearGateway;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.Label labelNoConfig;
		private System.Windows.Forms.Label labelInfo;
		/// <summary>
		/// Becomes true only when a finished task reports icon index 0 to OnReady; from then on
		/// page 3 is shown and the typed credentials are sent.
		/// </summary>
		private bool m_bPasswordRequired;
		private Button buttonTutorial;
		/// <summary>
		/// Adapter caption supplied by the caller in the form "Description (address)", matched
		/// against the finder's interfaces on page 0.
		/// </summary>
		private string m_adapterText;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Constructs a new FormAssign.
		/// </summary>
		/// <param name="taskmgr">The TaskManager to use to assign the device.</param>
		/// <param name="device">The selected device.</param>
		public FormAssign( TaskManager taskmgr, Device device, string adapterText )
		{
			// Must run first: every control touched below is created here.
			InitializeComponent();

			m_adapterText = adapterText;

			// Only resize for Japanese
			CultureInfo ci = CultureInfo.CurrentCulture;
			if ( ci.TwoLetterISOLanguageName == "ja" )
			{
				// BUG 2150: the labels don't show
				// up correctly in Japanese, so here
				// we widen the labels manually.

				// Resize the labels.
				Size sizeLabel = labelGateway.Size;
				// The gateway label is widened to 145 pixels for the Japanese caption, and the
				// three text boxes are then moved to X = 168 so they don't overlap it.
				sizeLabel.Width = 145;
				labelGateway.Size = sizeLabel;

				// Move the text boxes.
				Point location = textBoxIPAddress.Location;
				location.X = 168;
				textBoxIPAddress.Location = location;

				location = textBoxSubnet.Location;
				location.X = 168;
				textBoxSubnet.Location = location;

				location = textBoxGateway.Location;
				location.X = 168;
				textBoxGateway.Location = location;
			}


			// Help is only offered when the help resource is supported.
			buttonHelp.Visible = XToolResource.HelpSupported;

			// Starts blank; OnReady may fill it after an automatic assignment.
			labelInfo.Text = "";
			m_bPasswordRequired = false;

			m_taskmgr = taskmgr;
			// BUG 2270: If the user canceled the wizard, the m_finder gets destroyed
			// as both FormAssign object and FormAssignAdvanced object reference it.
			if ( device != null )
				m_finder = device.Finder;
			// The finder is only taken from a given device; without one, page 0 creates a new
			// finder.
			m_device = device;
			m_bGordian = false;
			m_bXPortAR = false;

			// Default start is the hardware address page, reachable by Back.
			m_nStep = 0;
			m_nStepMin = 0;

			// If they specified a device, start at the beginning
			if ( m_device != null )
			{
				// With a known device the hardware page is skipped, and raising m_nStepMin too
				// keeps Back from returning to it.
				m_nStep = 1;
				m_nStepMin = 1;
				// Fills the controls and sets m_bGordian and m_bXPortAR, which the following calls
				// read.
				InitDevice();
			}

			// Order matters: UpdateAutoIP may tick AutoIP, and UpdateClearGateway then shows or
			// hides the clear-gateway box from that state.
			UpdateAutoIP();
			UpdateClearGateway();
			UpdateUI();
			// Clears the main window status only if no task or ping is active.
			SetStatusToReady();
		}


		/// <summary>
		/// Cleans up.
		/// </summary>
		/// <param name="disposing">Whether managed resources
		/// should be disposed as well.</param>
		protected override void Dispose( bool disposing )
		{
			// Only the container's components (error provider, image list, timer) are released
			// here; child controls are disposed by the base Form.
			if( disposing && components != null ) 
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Initializes the form's components.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAssign));
			this.textBoxIPAddress = new System.Windows.Forms.TextBox();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonNext = new System.Windows.Forms.Button();
			this.buttonBack = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.panelHardware = new System.Windows.Forms.Panel();
			this.label22 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.textBoxHardwareAddress = new System.Windows.Forms.TextBox();
			this.panelIP = new System.Windows.Forms.Panel();
			this.buttonTutorial = new System.Windows.Forms.Button();
			this.label8 = new System.Windows.Forms.Label();
			this.radioButtonAuto = new System.Windows.Forms.RadioButton();
			this.radioButtonManual = new System.Windows.Forms.RadioButton();
			this.label5 = new System.Windows.Forms.Label();
			this.checkBoxRARP = new System.Windows.Forms.CheckBox();
			this.checkBoxBOOTP = new System.Windows.Forms.CheckBox();
			this.checkBoxDHCP = new System.Windows.Forms.CheckBox();
			this.labelGateway = new System.Windows.Forms.Label();
			this.textBoxGateway = new System.Windows.Forms.TextBox();
			this.labelSubnet = new System.Windows.Forms.Label();
			this.labelIP = new System.Windows.Forms.Label();
			this.textBoxSubnet = new System.Windows.Forms.TextBox();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.panelSpecific = new System.Windows.Forms.Panel();
			this.lblStaticActive = new System.Windows.Forms.Label();
			this.cboStaticInterface = new System.Windows.Forms.ComboBox();
			this.lblStaticInterface = new System.Windows.Forms.Label();
			this.labelNoConfig = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.panelAuto = new System.Windows.Forms.Panel();
			this.lblDynamicActive = new System.Windows.Forms.Label();
			this.cboDynamicInterface = new System.Windows.Forms.ComboBox();
			this.lblDynamicInterface = new System.Windows.Forms.Label();
			this.label19 = new System.Windows.Forms.Label();
			this.checkBoxClearGateway = new System.Windows.Forms.CheckBox();
			this.checkBoxAutoIP = new System.Windows.Forms.CheckBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label16 = new System.Windows.Forms.Label();
			this.panelPassword = new System.Windows.Forms.Panel();
			this.label12 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.textBoxUsername = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.panelTasks = new System.Windows.Forms.Panel();
			this.labelSuccess = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.listViewTasksCobos = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.buttonAssign = new System.Windows.Forms.Button();
			this.label13 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.labelInfo = new System.Windows.Forms.Label();
			this.label17 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.tmrFinishButton = new System.Windows.Forms.Timer(this.components);
			this.panelHardware.SuspendLayout();
			this.panelIP.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.panelSpecific.SuspendLayout();
			this.panelAuto.SuspendLayout();
			this.panelPassword.SuspendLayout();
			this.panelTasks.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			this.SuspendLayout();
			// 
			// textBoxIPAddress
			// 
			resources.ApplyResources(this.textBoxIPAddress, "textBoxIPAddress");
			this.textBoxIPAddress.Name = "textBoxIPAddress";
			this.textBoxIPAddress.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxIPAddress_Validating);
			// 
			// buttonHelp
			// 
			resources.ApplyResources(this.buttonHelp, "buttonHelp");
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			// 
			// buttonNext
			// 
			resources.ApplyResources(this.buttonNext, "buttonNext");
			this.buttonNext.Name = "buttonNext";
			this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
			// 
			// buttonBack
			// 
			resources.ApplyResources(this.buttonBack, "buttonBack");
			this.buttonBack.Name = "buttonBack";
			this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// panelHardware
			// 
			this.panelHardware.BackColor = System.Drawing.Color.White;
			this.panelHardware.Controls.Add(this.label22);
			this.panelHardware.Controls.Add(this.label9);
			this.panelHardware.Controls.Add(this.label4);
			this.panelHardware.Controls.Add(this.textBoxHardwareAddress);
			resources.ApplyResources(this.panelHardware, "panelHardware");
			this.panelHardware.Name = "panelHardware";
			// 
			// label22
			// 
			resources.ApplyResources(this.label22, "label22");
			this.label22.Name = "label22";
			// 
			// label9
			// 
			this.label9.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// textBoxHardwareAddress
			// 
			resources.ApplyResources(this.textBoxHardwareAddress, "textBoxHardwareAddress");
			this.textBoxHardwareAddress.Name = "textBoxHardwareAddress";
			this.textBoxHardwareAddress.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxHardwareAddress_Validating);
			// 
			// panelIP
			// 
			this.panelIP.BackColor = System.Drawing.Color.White;
			this.panelIP.Controls.Add(this.buttonTutorial);
			this.panelIP.Controls.Add(this.label8);
			this.panelIP.Controls.Add(this.radioButtonAuto);
			this.panelIP.Controls.Add(this.radioButtonManual);
			this.panelIP.Controls.Add(this.label5);
			resources.ApplyResources(this.panelIP, "panelIP");
			this.panelIP.Name = "panelIP";
			// 
			// buttonTutorial
			// 
			resources.ApplyResources(this.buttonTutorial, "buttonTutorial");
			this.buttonTutorial.Name = "buttonTutorial";
			this.buttonTutorial.Click += new System.EventHandler(this.buttonTutorial_Click);
			// 
			// label8
			// 
			this.label8.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// radioButtonAuto
			// 
			resources.ApplyResources(this.radioButtonAuto, "radioButtonAuto");
			this.radioButtonAuto.Name = "radioButtonAuto";
			this.radioButtonAuto.CheckedChanged += new System.EventHandler(this.radioButtonAuto_CheckedChanged);
			// 
			// radioButtonManual
			// 
			this.radioButtonManual.Checked = true;
			resources.ApplyResources(this.radioButtonManual, "radioButtonManual");
			this.radioButtonManual.Name = "radioButtonManual";
			this.radioButtonManual.TabStop = true;
			this.radioButtonManual.CheckedChanged += new System.EventHandler(this.radioButtonManual_CheckedChanged);
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// checkBoxRARP
			// 
			resources.ApplyResources(this.checkBoxRARP, "checkBoxRARP");
			this.checkBoxRARP.Name = "checkBoxRARP";
			// 
			// checkBoxBOOTP
			// 
			resources.ApplyResources(this.checkBoxBOOTP, "checkBoxBOOTP");
			this.checkBoxBOOTP.Name = "checkBoxBOOTP";
			// 
			// checkBoxDHCP
			// 
			this.checkBoxDHCP.Checked = true;
			this.checkBoxDHCP.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this.checkBoxDHCP, "checkBoxDHCP");
			this.checkBoxDHCP.Name = "checkBoxDHCP";
			this.checkBoxDHCP.CheckedChanged += new System.EventHandler(this.checkBoxDHCP_CheckedChanged);
			// 
			// labelGateway
			// 
			this.labelGateway.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.labelGateway, "labelGateway");
			this.labelGateway.Name = "labelGateway";
			// 
			// textBoxGateway
			// 
			resources.ApplyResources(this.textBoxGateway, "textBoxGateway");
			this.textBoxGateway.Name = "textBoxGateway";
			this.textBoxGateway.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxGateway_Validating);
			// 
			// labelSubnet
			// 
			this.labelSubnet.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.labelSubnet, "labelSubnet");
			this.labelSubnet.Name = "labelSubnet";
			// 
			// labelIP
			// 
			this.labelIP.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.labelIP, "labelIP");
			this.labelIP.Name = "labelIP";
			// 
			// textBoxSubnet
			// 
			resources.ApplyResources(this.textBoxSubnet, "textBoxSubnet");
			this.textBoxSubnet.Name = "textBoxSubnet";
			this.textBoxSubnet.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxSubnet_Validating);
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			resources.ApplyResources(this.errorProvider1, "errorProvider1");
			// 
			// panelSpecific
			// 
			this.panelSpecific.BackColor = System.Drawing.Color.White;
			this.panelSpecific.Controls.Add(this.lblStaticActive);
			this.panelSpecific.Controls.Add(this.cboStaticInterface);
			this.panelSpecific.Controls.Add(this.lblStaticInterface);
			this.panelSpecific.Controls.Add(this.labelNoConfig);
			this.panelSpecific.Controls.Add(this.label7);
			this.panelSpecific.Controls.Add(this.label1);
			this.panelSpecific.Controls.Add(this.labelSubnet);
			this.panelSpecific.Controls.Add(this.labelIP);
			this.panelSpecific.Controls.Add(this.textBoxSubnet);
			this.panelSpecific.Controls.Add(this.textBoxIPAddress);
			this.panelSpecific.Controls.Add(this.labelGateway);
			this.panelSpecific.Controls.Add(this.textBoxGateway);
			resources.ApplyResources(this.panelSpecific, "panelSpecific");
			this.panelSpecific.Name = "panelSpecific";
			// 
			// lblStaticActive
			// 
			resources.ApplyResources(this.lblStaticActive, "lblStaticActive");
			this.lblStaticActive.Name = "lblStaticActive";
			// 
			// cboStaticInterface
			// 
			this.cboStaticInterface.FormattingEnabled = true;
			resources.ApplyResources(this.cboStaticInterface, "cboStaticInterface");
			this.cboStaticInterface.Name = "cboStaticInterface";
			this.cboStaticInterface.SelectedIndexChanged += new System.EventHandler(this.cboStaticInterface_SelectedIndexChanged);
			// 
			// lblStaticInterface
			// 
			resources.ApplyResources(this.lblStaticInterface, "lblStaticInterface");
			this.lblStaticInterface.Name = "lblStaticInterface";
			// 
			// labelNoConfig
			// 
			resources.ApplyResources(this.labelNoConfig, "labelNoConfig");
			this.labelNoConfig.Name = "labelNoConfig";
			// 
			// label7
			// 
			this.label7.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// panelAuto
			// 
			this.panelAuto.BackColor = System.Drawing.Color.White;
			this.panelAuto.Controls.Add(this.lblDynamicActive);
			this.panelAuto.Controls.Add(this.cboDynamicInterface);
			this.panelAuto.Controls.Add(this.lblDynamicInterface);
			this.panelAuto.Controls.Add(this.label19);
			this.panelAuto.Controls.Add(this.checkBoxClearGateway);
			this.panelAuto.Controls.Add(this.checkBoxAutoIP);
			this.panelAuto.Controls.Add(this.label6);
			this.panelAuto.Controls.Add(this.label3);
			this.panelAuto.Controls.Add(this.checkBoxRARP);
			this.panelAuto.Controls.Add(this.checkBoxBOOTP);
			this.panelAuto.Controls.Add(this.checkBoxDHCP);
			resources.ApplyResources(this.panelAuto, "panelAuto");
			this.panelAuto.Name = "panelAuto";
			// 
			// lblDynamicActive
			// 
			resources.ApplyResources(this.lblDynamicActive, "lblDynamicActive");
			this.lblDynamicActive.Name = "lblDynamicActive";
			// 
			// cboDynamicInterface
			// 
			this.cboDynamicInterface.FormattingEnabled = true;
			resources.ApplyResources(this.cboDynamicInterface, "cboDynamicInterface");
			this.cboDynamicInterface.Name = "cboDynamicInterface";
			this.cboDynamicInterface.SelectedIndexChanged += new System.EventHandler(this.cboDynamicInterface_SelectedIndexChanged);
			// 
			// lblDynamicInterface
			// 
			resources.ApplyResources(this.lblDynamicInterface, "lblDynamicInterface");
			this.lblDynamicInterface.Name = "lblDynamicInterface";
			// 
			// label19
			// 
			resources.ApplyResources(this.label19, "label19");
			this.label19.Name = "label19";
			// 
			// checkBoxClearGateway
			// 
			resources.ApplyResources(this.checkBoxClearGateway, "checkBoxClearGateway");
			this.checkBoxClearGateway.Name = "checkBoxClearGateway";
			// 
			// checkBoxAutoIP
			// 
			resources.ApplyResources(this.checkBoxAutoIP, "checkBoxAutoIP");
			this.checkBoxAutoIP.Name = "checkBoxAutoIP";
			this.checkBoxAutoIP.CheckedChanged += new System.EventHandler(this.checkBoxAutoIP_CheckedChanged);
			// 
			// label6
			// 
			this.label6.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label16
			// 
			resources.ApplyResources(this.label16, "label16");
			this.label16.Name = "label16";
			// 
			// panelPassword
			// 
			this.panelPassword.BackColor = System.Drawing.Color.White;
			this.panelPassword.Controls.Add(this.label12);
			this.panelPassword.Controls.Add(this.label11);
			this.panelPassword.Controls.Add(this.textBoxPassword);
			this.panelPassword.Controls.Add(this.textBoxUsername);
			this.panelPassword.Controls.Add(this.label2);
			this.panelPassword.Controls.Add(this.label10);
			resources.ApplyResources(this.panelPassword, "panelPassword");
			this.panelPassword.Name = "panelPassword";
			// 
			// label12
			// 
			resources.ApplyResources(this.label12, "label12");
			this.label12.Name = "label12";
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// textBoxPassword
			// 
			resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxPassword_Validating);
			// 
			// textBoxUsername
			// 
			resources.ApplyResources(this.textBoxUsername, "textBoxUsername");
			this.textBoxUsername.Name = "textBoxUsername";
			this.textBoxUsername.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxUsername_Validating);
			// 
			// label2
			// 
			this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// panelTasks
			// 
			this.panelTasks.BackColor = System.Drawing.Color.White;
			this.panelTasks.Controls.Add(this.labelSuccess);
			this.panelTasks.Controls.Add(this.label15);
			this.panelTasks.Controls.Add(this.progressBar1);
			this.panelTasks.Controls.Add(this.listViewTasksCobos);
			this.panelTasks.Controls.Add(this.buttonAssign);
			this.panelTasks.Controls.Add(this.label13);
			this.panelTasks.Controls.Add(this.label14);
			this.panelTasks.Controls.Add(this.labelInfo);
			resources.ApplyResources(this.panelTasks, "panelTasks");
			this.panelTasks.Name = "panelTasks";
			// 
			// labelSuccess
			// 
			resources.ApplyResources(this.labelSuccess, "labelSuccess");
			this.labelSuccess.Name = "labelSuccess";
			// 
			// label15
			// 
			resources.ApplyResources(this.label15, "label15");
			this.label15.Name = "label15";
			// 
			// progressBar1
			// 
			resources.ApplyResources(this.progressBar1, "progressBar1");
			this.progressBar1.Name = "progressBar1";
			// 
			// listViewTasksCobos
			// 
			this.listViewTasksCobos.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeader1,
			this.columnHeader2});
			this.listViewTasksCobos.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
			((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewTasksCobos.Items"))),
			((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewTasksCobos.Items1"))),
			((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewTasksCobos.Items2"))),
			((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewTasksCobos.Items3"))),
			((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewTasksCobos.Items4"))),
			((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewTasksCobos.Items5")))});
			resources.ApplyResources(this.listViewTasksCobos, "listViewTasksCobos");
			this.listViewTasksCobos.Name = "listViewTasksCobos";
			this.listViewTasksCobos.SmallImageList = this.imageList1;
			this.listViewTasksCobos.UseCompatibleStateImageBehavior = false;
			this.listViewTasksCobos.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// columnHeader2
			// 
			resources.ApplyResources(this.columnHeader2, "columnHeader2");
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "");
			this.imageList1.Images.SetKeyName(1, "");
			// 
			// buttonAssign
			// 
			resources.ApplyResources(this.buttonAssign, "buttonAssign");
			this.buttonAssign.Name = "buttonAssign";
			this.buttonAssign.Click += new System.EventHandler(this.buttonAssign_Click);
			// 
			// label13
			// 
			this.label13.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.label13, "label13");
			this.label13.Name = "label13";
			// 
			// label14
			// 
			resources.ApplyResources(this.label14, "label14");
			this.label14.Name = "label14";
			// 
			// labelInfo
			// 
			resources.ApplyResources(this.labelInfo, "labelInfo");
			this.labelInfo.Name = "labelInfo";
			// 
			// label17
			// 
			resources.ApplyResources(this.label17, "label17");
			this.label17.Name = "label17";
			// 
			// label18
			// 
			resources.ApplyResources(this.label18, "label18");
			this.label18.Name = "label18";
			// 
			// pictureBox2
			// 
			resources.ApplyResources(this.pictureBox2, "pictureBox2");
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.TabStop = false;
			// 
			// tmrFinishButton
			// 
			this.tmrFinishButton.Interval = 2500;
			this.tmrFinishButton.Tick += new System.EventHandler(this.tmrFinishButton_Tick);
			// 
			// FormAssign
			// 
			this.AcceptButton = this.buttonNext;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonNext);
			this.Controls.Add(this.buttonBack);
			this.Controls.Add(this.panelTasks);
			this.Controls.Add(this.panelHardware);
			this.Controls.Add(this.panelAuto);
			this.Controls.Add(this.panelPassword);
			this.Controls.Add(this.panelSpecific);
			this.Controls.Add(this.panelIP);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormAssign";
			this.ShowInTaskbar = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormAssign_FormClosing);
			this.panelHardware.ResumeLayout(false);
			this.panelHardware.PerformLayout();
			this.panelIP.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.panelSpecific.ResumeLayout(false);
			this.panelSpecific.PerformLayout();
			this.panelAuto.ResumeLayout(false);
			this.panelAuto.PerformLayout();
			this.panelPassword.ResumeLayout(false);
			this.panelPassword.PerformLayout();
			this.panelTasks.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Declared after the designer region but still created and laid out in
		/// InitializeComponent.
		/// </summary>
		private System.Windows.Forms.Label label22;
		private System.Windows.Forms.PictureBox pictureBox2;
		/// <summary>
		/// The interface combo boxes and their labels are hidden by InitDevice whenever a device is
		/// present.
		/// </summary>
		private System.Windows.Forms.ComboBox cboDynamicInterface;
		private System.Windows.Forms.Label lblDynamicInterface;
		private System.Windows.Forms.ComboBox cboStaticInterface;
		private System.Windows.Forms.Label lblStaticInterface;
		private System.Windows.Forms.Label lblStaticActive;
		private System.Windows.Forms.Label lblDynamicActive;
		/// <summary>
		/// Designer gives a 2500 ms interval; its Tick handler turns the timer off after enabling
		/// Next, so it fires once per start.
		/// </summary>
		private System.Windows.Forms.Timer tmrFinishButton;

		/// <summary>
		/// Gets the lowest address attached to the device that isn't 0.0.0.0.
		/// </summary>
		/// <returns>The lowest non-zero IP address attached to the device.</returns>
		private IPAddress GetNonZeroAddress()
		{
			// BUG 2025: Get address of device, not local host.
			byte[] anAddress = m_device.IPAddress.GetAddressBytes();
			if ( anAddress[0] == 0 )
				return ( m_device.Address );
			else
				return ( m_device.IPAddress );
		}

		/// <summary>
		/// Fills the dialog elements with values from the device.
		/// </summary>
		private void InitDevice()
		{
			// Nothing to fill when the wizard starts on the hardware page.
			if ( m_device == null )
				return;

			// Hidden for every kind of device.
			lblDynamicInterface.Visible = false;
			cboDynamicInterface.Visible = false;
			lblStaticInterface.Visible = false;
			cboStaticInterface.Visible = false;
			lblStaticActive.Visible = false;
			lblDynamicActive.Visible = false;

			// Get the IP address.
			IPAddress ip = GetNonZeroAddress();
			textBoxIPAddress.Text = ip.ToString();
			textBoxHardwareAddress.Text = m_device.HardwareAddress;
			// After this, a text address starting with 169.254 (link-local) preselects the
			// automatic page; anything else preselects manual.
			textBoxGateway.Text = m_device.Gateway.ToString();

            // Check based on IP address.
            if (textBoxIPAddress.Text.StartsWith("169.254"))
                radioButtonAuto.Checked = true;
            else
                radioButtonManual.Checked = true;

			// Get the subnet mask.
			IPAddress aNet = m_finder.NetworkInterface.Subnet;
			IPAddress ani = m_finder.NetworkInterface.Address;

			if ( textBoxSubnet.Text == null || textBoxSubnet.Text == "" || textBoxSubnet.Text == "0.0.0.0")
			{
				// Set a default
				IPAddress subnetMask = CalculateSubnet( ip );
				textBoxSubnet.Text = subnetMask.ToString();
			}

			// One of three branches runs: Gordian devices report DHCP, BOOTP and RARP flags,
			// XPortAR devices report DHCP and BOOTP, and other devices may encode their method
			// switches in the address itself.
			if ( m_device is Lormerio.Platforms.Gordian.Device )
			{
				Lormerio.Platforms.Gordian.Device device = (Lormerio.Platforms.Gordian.Device) m_device;
				m_bGordian = true;
				checkBoxDHCP.Checked = device.DHCP;
				checkBoxBOOTP.Checked = device.BOOTP;
				checkBoxRARP.Checked = device.RARP;
				// AutoIP starts unticked here, and UpdateUI also disables it on page 1 for these
				// devices.
				checkBoxAutoIP.Checked = false;

			}
			else if ( m_device is Lormerio.Platforms.Evolution.XPort.XPortARDevice )
			{
				Lormerio.Platforms.Evolution.XPort.XPortARDevice device = (Lormerio.Platforms.Evolution.XPort.XPortARDevice) m_device;
				m_bXPortAR = true;
				checkBoxDHCP.Checked = device.m_DHCP;
				checkBoxBOOTP.Checked = device.m_Bootp;
				checkBoxRARP.Checked = false;
				checkBoxAutoIP.Checked = false;
				// Only DHCP and BOOTP are offered for this type, so the other method boxes are
				// hidden.
				checkBoxAutoIP.Visible = false;
				checkBoxClearGateway.Visible = false;
				checkBoxRARP.Visible = false;
			}
			else
			{
				byte[] anAddress = ip.GetAddressBytes();
				// Only an empty address or one whose text starts with '0' is decoded.
				if ( textBoxIPAddress.Text == null || textBoxIPAddress.Text == ""
					|| textBoxIPAddress.Text[0] == '0' )
				{
					if ( anAddress[0] == 0 && anAddress[1] == 0 && anAddress[3] == 0 )
					{
						byte nSwitch = anAddress[2];
						checkBoxAutoIP.Checked =	( nSwitch & 1 ) == 0;
						checkBoxDHCP.Checked = ( nSwitch & 2 ) == 0;
						checkBoxBOOTP.Checked = ( nSwitch & 4 ) == 0;

						// The coded value is not a usable address, so both boxes show 0.0.0.0.
						textBoxIPAddress.Text = "0.0.0.0";
						textBoxSubnet.Text = "0.0.0.0";
					}
				}
			}
		}

		/// <summary>
		/// Updates the UI according to the current step.
		/// </summary>
		private void UpdateUI()
		{
			// Back is disabled on the first allowed page, 0 or 1 depending on how the form was
			// opened.
			buttonBack.Enabled = (m_nStep != m_nStepMin);
			// Every panel is hidden first so exactly one is visible after the switch below.
			panelIP.Visible = false;
			panelHardware.Visible = false;
			panelAuto.Visible = false;
			panelSpecific.Visible = false;
			panelPassword.Visible = false;
			panelTasks.Visible = false;
								
			// On the last page Next becomes Finish and stays disabled until OnReady or the timer
			// enables it.
			if ( m_nStep == 4 )
			{
				buttonNext.Text = Lormerio.Common.LtxResource.GetString("Button", "Finish");
				buttonNext.Enabled = false;
			}
			else
			{
				buttonNext.Text = Lormerio.Common.LtxResource.GetString("Button", "Next");
				buttonNext.Enabled = true;
			}

			switch ( m_nStep )
			{
				case 0:
					panelHardware.Visible = true;
					break;
				case 1:
					panelIP.Visible = true;
					// RARP can only be chosen for Gordian devices and AutoIP is disabled for them;
					// XPortAR devices keep the state InitDevice gave the hidden AutoIP box.
					checkBoxRARP.Enabled = m_bGordian;
					if ( !( m_device is XPortARDevice ) )
					{
						checkBoxAutoIP.Enabled = !m_bGordian;
					}
					break;
				case 2:
					if ( radioButtonAuto.Checked )
					{
						panelAuto.Visible = true;
					}
					else
					{
						panelSpecific.Visible = true;
						// Subnet and gateway are only editable when a device is reported online;
						// otherwise they are greyed and labelNoConfig is shown.
						bool enabled = m_device != null 
							&& m_device.OnlineStatus == OnlineStatus.Online;

						labelSubnet.Enabled = enabled;
						labelGateway.Enabled = enabled;
						textBoxSubnet.Enabled = enabled;
						textBoxGateway.Enabled = enabled;
						labelNoConfig.Visible = !enabled;
					}
					break;
				case 3:
					panelPassword.Visible = true;
					break;
				case 4:
					panelTasks.Visible = true;
					break;
			}
		}


		/// <summary>
		/// Called when the "Next" button is pressed.
		/// </summary>
		private void buttonNext_Click(object sender, System.EventArgs e)
		{
			// Every early return below restores the default cursor, and the step only advances
			// when all checks of the current page pass.
			this.Cursor = Cursors.WaitCursor;

			switch ( m_nStep )
			{
				case 0:
					// A hardware address that HardwareAddress.Parse rejects leaves an error icon
					// on the box and keeps the user on page 0.
					if ( ValidateMAC( textBoxHardwareAddress, null ) == null )
					{
						this.Cursor = Cursors.Default;
						return;
					}

					// Flags from a previously found device are cleared before searching again.
					m_bGordian = false;
					m_bXPortAR = false;
					m_finder = new DeviceFinder( true );
					// With no network interface there is nothing to search on.
					if (m_finder == null || m_finder.InterfaceList.Length == 0)
					{
						MessageBox.Show(this, Lormerio.Common.LtxResource.GetString("Message","NoNetwork"),Lormerio.Common.LtxResource.GetString("Caption","NoNetwork"));
						Cursor = Cursors.Default;
						return;
					}

					// Set the interface that this PC is connected to.
					for (int i=0;i<m_finder.InterfaceList.Length;i++)
					{
						// Each interface caption is rebuilt in the same "Description (address)"
						// form as m_adapterText; if none matches, the finder keeps its own
						// interface.
						if (m_finder.InterfaceList[i].Description + 
							" (" +	m_finder.InterfaceList[i].Address.ToString() + ")" == m_adapterText)
						{
							m_finder.NetworkInterface = m_finder.InterfaceList[i];
							break;
						}
					}

                    // Any exception from FindDevice counts as not found, and the finder's sockets
                    // are released whether or not the search succeeded.
                    try
                    {
                        try
                        {
                            // The typed hardware address is upper-cased before the lookup.
                            m_device = m_finder.FindDevice(textBoxHardwareAddress.Text.ToUpper());
                        }
                        catch
                        {
                            m_device = null;
                        }
                    }
                    finally
                    {
                        // BUG 2270: Release
                        // sockets on cancel
                        m_finder.ReleaseSockets();
                    }

					if ( m_device == null )
					{
						MessageBox.Show( this, Lormerio.Common.LtxResource.GetString("Message","AssignNoDevice") );
						this.Cursor = Cursors.Default;
						return;
					}
					else
					{
						try
						{
							// Reads the device's current settings so InitDevice can show them; a
							// failure keeps the user on page 0 with the exception text.
							m_device.GetConfiguration();
						}
						catch(Exception x)
						{
							MessageBox.Show( this, x.Message + Lormerio.Common.LtxResource.GetString("Message","CheckNetConnection"), x.Source );
							this.Cursor = Cursors.Default;
							return;
						}
					}

					InitDevice();
					break;
				// Page 1 only chooses a radio button, so there is nothing to check.
				case 1:
					break;
				case 2:
					if ( radioButtonManual.Checked )
					{
						IPAddress ipHost = null;
						IPAddress subnetHost = null;
						IPAddress ipDevice = null;
						IPAddress subnetDevice = null;
						IPAddress gatewayDevice = null;

						if (m_finder == null || m_finder.InterfaceList.Length == 0)
						{
							MessageBox.Show(this, Lormerio.Common.LtxResource.GetString("Message","NoNetwork"),Lormerio.Common.LtxResource.GetString("Caption","NoNetwork"));
							Cursor = Cursors.Default;
							return;
						}

						ipHost = m_finder.NetworkInterface.Address;
						subnetHost = m_finder.NetworkInterface.Subnet;
						ipDevice = ValidateIP( textBoxIPAddress, true );
						gatewayDevice = ValidateIP( textBoxGateway, false );
						subnetDevice = ValidateIP( textBoxSubnet, false );

						// Results are checked in the order IP, gateway, subnet, and the first
						// failing box gets focus with its text selected.
						if ( ipDevice == null )
						{
							textBoxIPAddress.Focus();
							textBoxIPAddress.Select( 0, textBoxIPAddress.Text.Length );
							this.Cursor = Cursors.Default;
							return;
						}
						if ( gatewayDevice == null )
						{
							textBoxGateway.Focus();
							textBoxGateway.Select( 0, textBoxGateway.Text.Length );
							this.Cursor = Cursors.Default;
							return;
						}
						if ( subnetDevice == null )
						{
							textBoxSubnet.Focus();
							textBoxSubnet.Select( 0, textBoxSubnet.Text.Length );
							this.Cursor = Cursors.Default;
							return;
						}

						byte[] a = ipDevice.GetAddressBytes();
						if((a[0]>255 || a[0]<0) || (a[1]>255 || a[1]<0) || (a[2]>255 || a[2]<0) || (a[3]>255 || a[3]<0))
						{
							MessageBox.Show( this,Lormerio.Common.LtxResource.GetString("Message","InvalidAddress"),Lormerio.Common.LtxResource.GetString("Caption","BusyWarning"));
							this.Cursor = Cursors.Default;
							return;
						}
                        // Check for 0 in the fourth octet, not just 255.
                        if (a[3] == 255 || a[3] == 0)
                        {
                            MessageBox.Show(this, Lormerio.Common.LtxResource.GetString("Message", "No_0or255"), Lormerio.Common.LtxResource.GetString("Caption", "BusyWarning"));
                            this.Cursor = Cursors.Default;
                            return;
                        }
                        if (a[0] == 0)
                        {
                            MessageBox.Show(this, Lormerio.Common.LtxResource.GetString("Message", "InvalidAddress"), Lormerio.Common.LtxResource.GetString("Caption", "BusyWarning"));
                            this.Cursor = Cursors.Default;
                            return;
                        }

						// BUG 2084: Warn the user if the new IP address can't be reached.
						if ( Util.MaskIP( ipHost, subnetHost ) != Util.MaskIP( ipDevice, subnetHost ) )
						{
							// Not pingable with current settings.
							string msg = "";
							
							// BUG 2332: Autoconfigured IP Addresses
							// Let the user know that the device was assigned a 169 address
							if (m_finder.NetworkInterface != null && m_finder.NetworkInterface.Address != null &&
								m_finder.NetworkInterface.Address.GetAddressBytes()[0] == 169)
							{
								// A host address beginning with 169 adds a note that the PC itself
								// has an automatic address.
								msg = "\n" + Lormerio.Common.LtxResource.GetString("Message","AssignAutoIP");
							}

							msg += "\n\n";
							msg = Lormerio.Common.LtxResource.GetString("Message","AssignNotSubnet") + msg;
							msg = msg + String.Format( Lormerio.Common.LtxResource.GetString("Message","AssignIPSubnet"), ipHost, subnetHost );
							msg = msg + "\n\n" + Lormerio.Common.LtxResource.GetString("Message","ContinueAssignment");
							// No is the default button; Yes carries on to the in-use check and the
							// next page.
							DialogResult result = MessageBox.Show(
								this,
								msg,
								Lormerio.Common.LtxResource.GetString("Title","AddressUnreachable"),
								MessageBoxButtons.YesNo,
								MessageBoxIcon.Question,
								MessageBoxDefaultButton.Button2
								);

							// Answering No keeps the user on page 2 and offers the tutorial topic
							// of the help file.
							if ( result == DialogResult.No )
							{
								msg = Lormerio.Common.LtxResource.GetString("Message","AssignIPTutorial");
								result = MessageBox.Show(this, msg, "Tutorial", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
								if ( result == DialogResult.Yes )
								{
									string strPage = "Tutorial.htm";
									string installPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
									try 
									{
										// hh.exe opens the compiled help file in the application
										// folder at the topic named after "::/".
										Process.Start("hh.exe ", installPath + 
											"DeviceInstaller Online Help.chm::/" + strPage);
									}
									catch
									{
										MessageBox.Show(this,Lormerio.Common.LtxResource.GetString("Message","HelpFileNotFound"),Lormerio.Common.LtxResource.GetString("Caption","HelpFileNotFound"));
									}
								}
								this.Cursor = Cursors.Default;
								return;
							}
						}
						
						// BUG 2013: Warn the user if the IP address being used is in use.
						// If it's a new IP address, the device wouldn't have ever been
						// pinged, hence m_device.IPAddress wouldn't be the same as
						// the new IP.  Only do this if the IPs are different,
						// as it wouldn't make any sense to assign the IP if it's
						// in use (when the IPs are the same)
						if ( m_device != null && m_device.Address.ToString() != ipDevice.ToString() )
						{
							// The main window shows a progress status during the ping and it is
							// cleared again on both outcomes.
							Form1 frm = (Form1) Mediator.GetForm("FormMain");

							if (frm != null)
								frm.OnStatus(this, new StatusEventArgs("Verifying the host is reachable.", 5, false, ProgressBarStyle.Continuous));

							// A reply from the new address means another host already answers
							// there, so the user stays on page 2.
							if ( Lormerio.Net.Ping.IsHostReachable(textBoxIPAddress.Text) )
							{
								// Ping success.  IP address in use
								MessageBox.Show(
									this,
									Lormerio.Common.LtxResource.GetString("Message","InUseError"),
									Lormerio.Common.LtxResource.GetString("Caption","InUseError")
									);
								this.Cursor = Cursors.Default;

								if (frm != null)
									frm.OnStatus(this, null);
								return;
							}

							if (frm != null)
								frm.OnStatus(this, null);
						}
					}
					else
					{
						// Automatic mode needs at least one method ticked.
						if ( !checkBoxDHCP.Checked
							&& !checkBoxBOOTP.Checked
							&& !checkBoxRARP.Checked
							&& !checkBoxAutoIP.Checked
							)
						{
							// This is no good.  No method was set!
							MessageBox.Show( Lormerio.Common.LtxResource.GetString("Message","MustSelect"), "" );
							this.Cursor = Cursors.Default;
							return;
						}
					}
					// Without a password requirement this increment plus the one below jumps from
					// page 2 straight to 4.
					if ( !m_bPasswordRequired )
					{
						// Skip the password page
						m_nStep++;
					}
					break;
				case 3:
					break;
				default:
					break;
			}

			m_nStep++;

			// Next on the Finish page takes the step to 5, which closes the dialog with OK.
			if ( m_nStep > 4 )
			{
				DialogResult = DialogResult.OK;
				Close();
			}
			this.Cursor = Cursors.Default;
			UpdateUI();
		}


		/// <summary>
		/// Called when the "Back" button is pressed.
		/// </summary>
		private void buttonBack_Click(object sender, System.EventArgs e)
		{
			// BUG 2125: If we skipped the password page, update accordingly.
			if ( m_nStep == 4 && !m_bPasswordRequired )
				m_nStep--;

			// Mirrors the skip in buttonNext_Click: from page 4 without a password the step goes
			// back to 2; the result is clamped to m_nStepMin.
			m_nStep--;
			if ( m_nStep < m_nStepMin )
				m_nStep = m_nStepMin;

			UpdateUI();
		}


		/// <summary>
		/// Called when the "Automatically" radio button
		/// is toggled.
		/// </summary>
		private void radioButtonAuto_CheckedChanged(object sender, System.EventArgs e)
		{
		}


		/// <summary>
		/// Called when the "Manually" radio button
		/// is toggled.
		/// </summary>
		private void radioButtonManual_CheckedChanged(object sender, System.EventArgs e)
		{
			// Automatic mode leaves the IP box disabled.
			textBoxIPAddress.Enabled = radioButtonManual.Checked;
		}


		/// <summary>
		/// Validates an IP Address.
		/// </summary>
		/// <param name="textbox">The textbox that contains the
		/// IP address.</param>
		/// <param name="testEnding">If the last octet should be checked to
		/// make sure it's not 0 or 255.</param>
		/// <returns>The validated IP Address, or null if the address
		/// is not valid.</returns>
		private IPAddress ValidateIP( System.Windows.Forms.TextBox textbox, bool testEnding )
		{
			IPAddress ret = null;

			try
			{
				// Any earlier error on the box is cleared first, so a passing value removes the
				// icon.
				errorProvider1.SetError(
					textbox,
					""
					);


				// Exactly four dot-separated parts are required, so "10.0.1" or "10.0.0.1.5" fail
				// without parsing.
				string[] parts = textbox.Text.Split( '.' );
				if ( parts == null || parts.Length != 4 )
				{
					errorProvider1.SetError(
						textbox,
						Lormerio.Common.LtxResource.GetString("Message","InvalidAddress")
						);
					ret = null;
				}
				else
				{
					// Scrap whitespace.
					for ( int i = 0; i < parts.Length; i++ )
					{
						parts[i] = parts[i].Trim();
						if ( parts[i].Length > 1 )
							parts[i] = parts[i].TrimStart( '0' );
					}

					// Calculate the IP address.
					string str = String.Format( "{0}.{1}.{2}.{3}", parts[0], parts[1], parts[2], parts[3] );
					// A parse failure, such as a non-numeric part, falls to the catch block, which
					// shows the exception message on the box.
					ret = IPAddress.Parse( str );


					byte[] bytes= ret.GetAddressBytes();
					if((bytes[0]>255 || bytes[0]<0) || (bytes[1]>255 || bytes[1]<0) || (bytes[2]>255 || bytes[2]<0) || (bytes[3]>255 || bytes[3]<0))
					{
						errorProvider1.SetError(
							textbox,
							Lormerio.Common.LtxResource.GetString("Message","InvalidAddress")
							);
						ret = null;
					}

					// testEnding also rejects a last octet of 0 or 255 and, after that, a first
					// octet of 0, each with its own message.
					if ( testEnding && ret != null )
					{
						// BUG 2030: Deal with semi-valid addresses!
                        // Check the 4th octet for 255 or 0, not just 0.
                        if ((bytes[3] == 255) || (bytes[3] == 0)) {
                            errorProvider1.SetError(
                                textbox,
                                Lormerio.Common.LtxResource.GetString("Message", "No_0or255")
                                );
                            ret = null;
                        }
                        else if (bytes[0] == 0) {
                            errorProvider1.SetError(
                                textbox,
                                Lormerio.Common.LtxResource.GetString("Message", "InvalidAddress")
                                );
                            ret = null;
                        }
					}

					// On success the box is rewritten in plain dotted form, so later reads get
					// exactly what was validated.
					if ( ret != null )
						textbox.Text = String.Format( "{0}.{1}.{2}.{3}", bytes[0], bytes[1], bytes[2], bytes[3] );
				}
			}
			catch ( Exception ex )
			{
				errorProvider1.SetError(
					textbox,
					ex.Message
					);
				ret = null;
			}

			return ret;
		}


		/// <summary>
		/// Validates a hardware (MAC) address from a textbox.
		/// </summary>
		/// <param name="sender">The object that called the function.</param>
		/// <param name="e">The parameters passed in.</param>
		/// <returns>The validated hardware address.</returns>
		private byte[] ValidateMAC( object sender, System.ComponentModel.CancelEventArgs e )
		{
			// sender must be a TextBox; buttonNext_Click passes textBoxHardwareAddress with a null
			// e.
			TextBox tb = (TextBox) sender;
			HardwareAddress hwAddress = null;
			try
			{
				hwAddress = HardwareAddress.Parse( tb.Text );
				errorProvider1.SetError( tb, "" );
			}
			catch
			{
				// e is null on a direct call, so Cancel is only set when used as a Validating
				// handler.
				if ( e != null )
					e.Cancel = true;
				tb.Select( 0, tb.Text.Length );
				errorProvider1.SetError(
					tb,
					Lormerio.Common.LtxResource.GetString("Error","HWAddrFormat")
					);
			}
			// Null means the text could not be parsed; callers treat it as invalid.
			if ( hwAddress == null )
				return null;

			// Valid.
			return ( hwAddress.GetAddressBytes() );
		}


		/// <summary>
		/// Called when we're validating the IP address
		/// textbox.
		/// </summary>
		/// <param name="sender">The object that called the function.</param>
		/// <param name="e">The event parameters passed in.</param>
		private void textBoxIPAddress_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Validate the IP address.
			IPAddress ip = ValidateIP( sender as TextBox, true );
			// An invalid address leaves the subnet box untouched.
			if ( ip == null )
				return;

			// Set a default
			IPAddress subnet = CalculateSubnet( ip );
			// Unlike InitDevice, leaving the IP box always overwrites the subnet with the class
			// default, replacing any mask typed earlier.
			textBoxSubnet.Text = subnet.ToString();
		}


		/// <summary>
		/// Calculates the subnet mask based on the IP address.
		/// </summary>
		/// <param name="ipAddress">The IP address to use in the calculation.</param>
		/// <returns>The subnet mask.</returns>
		private IPAddress CalculateSubnet( IPAddress ipAddress )
		{
			IPAddress ret;

			// Set a default
			byte[] abIP = ipAddress.GetAddressBytes();
			if ( ( abIP[0] & 0xC0 ) == 0xC0 )
				ret = new IPAddress( 0xFFFFFF );
			else if ( ( abIP[0] & 0x80 ) == 0x80 )
				ret = new IPAddress( 0xFFFF );
			else
				ret = new IPAddress( 0xFF );
			return ret;
		}


		/// <summary>
		/// Called when we're validating the hardware address
		/// textbox.
		/// </summary>
		/// <param name="sender">The object that called the function.</param>
		/// <param name="e">The event parameters passed in.</param>
		private void textBoxHardwareAddress_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Only clears the error; the address is really checked when Next is pressed.
			errorProvider1.SetError(
				textBoxHardwareAddress,
				""
				);
		}


		/// <summary>
		/// Called when we're validating the subnet mask
		/// textbox.
		/// </summary>
		/// <param name="sender">The object that called the function.</param>
		/// <param name="e">The event parameters passed in.</param>
		private void textBoxSubnet_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The result is discarded; only the error icon and the rewritten text remain.
			ValidateIP( sender as TextBox, false );
		}


		/// <summary>
		/// Called when we're validating the gateway
		/// textbox.
		/// </summary>
		/// <param name="sender">The object that called the function.</param>
		/// <param name="e">The event parameters passed in.</param>
		private void textBoxGateway_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			ValidateIP( sender as TextBox, false );
		}


		/// <summary>
		/// Called when the assign button is pressed.
		/// </summary>
		/// <param name="sender">The object that called the function.</param>
		/// <param name="e">The event parameters passed in.</param>
		private void buttonAssign_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Assign, Back and Cancel are hidden while the task runs; task_OnCancel brings
				// Cancel back and OnReady brings Assign back when credentials are needed.
				buttonAssign.Visible = false;
				buttonBack.Visible = false;
				buttonCancel.Visible = false;

				if ( radioButtonManual.Checked )
				{
					// BUG 2337:  If this is an assign to a fixed address,
					// make sure that all DHCP/BOOTP options are turned off,
					// as if the user had just not changed them from the first
					// assign dialog, they'd be set to true.
					checkBoxDHCP.Checked = false;
					checkBoxBOOTP.Checked = false;
					checkBoxAutoIP.Checked = false;
					checkBoxRARP.Checked = false;
				}

				IPAddress ipDevice = null;
				IPAddress subnetDevice = null;
				IPAddress gatewayDevice = null;

				if ( radioButtonAuto.Checked )
				{
					ipDevice = new IPAddress( 0 );
					subnetDevice = new IPAddress( 0 );
					if ( checkBoxClearGateway.Checked )
						gatewayDevice = new IPAddress( 0 );
				}
				else
				{
					// Manual values were validated and rewritten on page 2; any parse exception
					// still lands in the catch below.
					ipDevice = IPAddress.Parse( textBoxIPAddress.Text );
					subnetDevice = IPAddress.Parse( textBoxSubnet.Text );
					gatewayDevice = IPAddress.Parse( textBoxGateway.Text );
				}

				label15.Visible = true;
				progressBar1.Visible = true;
				
				Lormerio.Platforms.Task task = null;

				if ( m_bGordian )
				{
					string strUser = null;
					// Until a password is required, no user name and a fixed default password are
					// passed; a blank typed user name is sent as null.
					string strPswd = "system";
					if ( m_bPasswordRequired )
					{
						strUser = textBoxUsername.Text;
						if ( strUser == string.Empty )
							strUser = null;
						strPswd = textBoxPassword.Text;
					}
					// Automatic assignment passes the method flags; manual assignment first stores
					// the new address on the device and passes address, mask and gateway.
					if ( radioButtonAuto.Checked )
					{
						task = new TaskAssignGordian(
							m_device, 
							m_finder, 
							textBoxHardwareAddress.Text,
							checkBoxDHCP.Checked,
							checkBoxBOOTP.Checked,
							checkBoxRARP.Checked,
							strUser, 
							strPswd );
					}
					else
					{
						m_device.IPAddress = ipDevice;
						task = new TaskAssignGordian(
							m_device, 
							m_finder, 
							textBoxHardwareAddress.Text, 
							ipDevice, 
							subnetDevice, 
							gatewayDevice,
							strUser, 
							strPswd );
					}
				}
				else
				{
					// Function code 6 is used for a manual assignment, and 15 for XPortAR devices
					// and for automatic mode.
					int systemFunction = 6;
					if ( m_bXPortAR )
					{
						Lormerio.Platforms.Evolution.XPort.XPortARDevice device = (Lormerio.Platforms.Evolution.XPort.XPortARDevice) m_device;
						device.m_DHCP = checkBoxDHCP.Checked;
						device.m_Bootp = checkBoxBOOTP.Checked;
						systemFunction = 15;
					}
					else if ( radioButtonAuto.Checked )
					{
						byte nLowByte = 0;
						systemFunction = 15;
						if ( !checkBoxAutoIP.Checked )
							nLowByte |= 0x01;
						if ( !checkBoxDHCP.Checked )
							nLowByte |= 0x02;
						if ( !checkBoxBOOTP.Checked )
							nLowByte |= 0x04;
						// Note that bit 3 is RARP isn't valid anymore,
						// since the device does not respond to RARP requests.
						ipDevice = new IPAddress( ( (long) nLowByte ) << 16 );
					}

					Util.m_taskDevice = m_device; // Hack to tell the ping class to ignore dhcp packets
					
					Form1 frm = (Form1) Mediator.GetForm("FormMain");
					
					if (frm != null)
						frm.OnStatus(this, new StatusEventArgs("Verifying the host is reachable.", 5, false, ProgressBarStyle.Continuous));
					
					// Reachability is tested on the device's current address, before any new
					// setting is applied.
					bool bHostIsReachable = Lormerio.Net.Ping.IsHostReachable( m_device.Address.ToString() );					
					
					// If routes were added and the ping failed, a successful GetConfiguration
					// through those routes counts as reachable; an exception there is ignored and
					// leaves it unreachable.
					bool bRouted = IpRoute.AddRoutes(m_device);

					if (bRouted && (!bHostIsReachable))
					{
						try
						{
							m_device.GetConfiguration();

							IpRoute.AddRoutes(m_device);
							
							bHostIsReachable = true;
						}
						catch {}
					}

					// A reachable device, or any XPortAR device, gets the new settings through
					// TaskSetConfig; otherwise TaskAssignCobos assigns the address by hardware
					// address.
					if ( m_device != null && ( m_bXPortAR || (bHostIsReachable) ) )
					{
						m_device.IPAddress = ipDevice;
						m_device.Subnet = subnetDevice;
						if ( gatewayDevice != null )
							m_device.Gateway = gatewayDevice;

						task = new TaskSetConfig( m_device, m_taskmgr, systemFunction );
					}
					else
					{
						if ( m_device != null )
						{
							m_device.IPAddress = ipDevice;							
							task = new TaskAssignCobos(
								m_device, 
								m_finder, 
								textBoxHardwareAddress.Text, 
								ipDevice );
						}
					}
				}
				// All four handlers are attached before AddTask queues the task.
				task.OnProgress += new Lormerio.Platforms.ProgressEventHandler( this.task_OnProgress );
				task.OnStatus += new Lormerio.Platforms.StatusEventHandler( this.task_OnStatus );
				task.OnComplete += new Lormerio.Platforms.CompleteEventHandler( this.task_OnComplete );
				task.OnCancel += new Lormerio.Platforms.CancelEventHandler( this.task_OnCancel );
				
				m_taskmgr.AddTask( task );
			}
			catch ( Exception ex )
			{
				// Any exception here is shown with its full text.
				MessageBox.Show( this, ex.ToString() );
			}
		}


		/// <summary>
		/// Called when the task manager enqueues the
		/// complete event.
		/// </summary>
		/// <param name="sender">The object that called the function.</param>
		/// <param name="e">The event parameters passed in.</param>
		private void task_OnComplete( object sender, StatusEventArgs e )
		{
			// Pass the event to the GUI thread
			if (Visible)
				this.Invoke(new StatusEventHandler( this.OnReady ), new Object[]{sender,e});
		}


		/// <summary>
		/// Called when the task manager enqueues the
		/// progress event.
		/// </summary>
		/// <param name="sender">The object that called the function.</param>
		/// <param name="e">The event parameters passed in.</param>
		private void task_OnProgress( object sender, ProgressEventArgs e )
		{
			// Set our progress bar values.
			progressBar1.Minimum = 0;
			// Maximum is set before Value so that a step up to Max stays in range.
			progressBar1.Maximum = e.Max;
			progressBar1.Value = e.Step;
		}


		/// <summary>
		/// Called when the task manager enqueues the
		/// status event.
		/// </summary>
		/// <param name="sender">The object that called the function.</param>
		/// <param name="e">The event parameters passed in.</param>
		private void task_OnStatus( object sender, StatusEventArgs e )
		{
		}


		/// <summary>
		/// Called when the task manager enqueues the
		/// cancel event.
		/// </summary>
		/// <param name="sender">The object that called the function.</param>
		/// <param name="e">The event parameters passed in.</param>
		private void task_OnCancel( object sender, Lormerio.Platforms.CancelEventArgs e )
		{
			// After a cancel only the Cancel button returns, so the user can close the dialog.
			buttonCancel.Enabled = true;
			buttonCancel.Visible = true;
		}


		/// <summary>
		/// Called from the progress, status, or
		/// complete events from the task manager.
		/// It's called via the Invoke() command
		/// so that it's called by the correct
		/// thread for a control.
		/// </summary>
		/// <param name="sender">The object that called the function.</param>
		/// <param name="e">The event parameters passed in.</param>
		private void OnReady( object sender, StatusEventArgs e )
		{
			// Icon index 0 means the device asked for credentials: the wizard returns to page 3
			// with Assign shown again. If credentials were already required, this is a second
			// refusal and both boxes get an invalid-credentials error.
			if ( e.IconIndex == 0 )
			{
				// The device requires a password.
				bool bBadPassword = m_bPasswordRequired;
				buttonAssign.Enabled = true;
				buttonAssign.Visible = true;
				progressBar1.Visible = false;
				m_bPasswordRequired = true;
				label15.Visible = false;
				// Goes from page 4 back to 3; Next from there returns to 4, where Assign starts a
				// new task with the typed credentials.
				m_nStep--;
				UpdateUI();
				if ( bBadPassword )
				{
					errorProvider1.SetError( textBoxUsername, Lormerio.Common.LtxResource.GetString("Error","InvalidUserPassword") );
					errorProvider1.SetError( textBoxPassword, Lormerio.Common.LtxResource.GetString("Error","InvalidUserPassword") );
				}
				return;
			}
			
			// A device that isn't online after an automatic assignment gets an extra note in
			// labelInfo.
			if (m_device != null && m_device.OnlineStatus != OnlineStatus.Online &&
				(radioButtonAuto.Checked))
			{
				labelInfo.Text = Lormerio.Common.LtxResource.GetString("Label","SetIpInfo");
			}
			
			labelInfo.Visible = true;
			labelSuccess.Visible = true;
			// Fills the bar by reporting step 1 of 1.
			task_OnProgress( this, new ProgressEventArgs(1, 1) );
			// Enables Finish; the next click moves past page 4 and closes the dialog.
			buttonNext.Enabled = true;
			buttonNext.Visible = true;
		}


		/// <summary>
		/// Enables Next and stops the timer so the tick runs only once per start.
		/// </summary>
		private void tmrFinishButton_Tick(object sender, EventArgs e)
		{
			buttonNext.Enabled = true;
			buttonNext.Visible = true;
			tmrFinishButton.Enabled = false;
		}


		/// <summary>
		/// Called when we're validating the username textbox.
		/// </summary>
		/// <param name="sender">The object that called the function.</param>
		/// <param name="e">The event parameters passed in.</param>
		private void textBoxUsername_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			errorProvider1.SetError( textBoxUsername, "" );
		}


		/// <summary>
		/// Called when we're validating the password textbox.
		/// </summary>
		/// <param name="sender">The object that called the function.</param>
		/// <param name="e">The event parameters passed in.</param>
		private void textBoxPassword_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			errorProvider1.SetError( textBoxPassword, "" );
		}


		/// <summary>
		/// Called when the assign wizard's help button is pressed.
		/// </summary>
		/// <param name="sender">The object that called the function.</param>
		/// <param name="e">The event parameters passed in.</param>
		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			// Default topic is the manual-IP page, also used on pages 0, 1 and 4.
			string strPage = "Set_IP_Manually.htm";
			switch(m_nStep)
			{
				case 2:
					if (radioButtonAuto.Checked)
					{
						strPage = "Set_IP_Address_Automatically.htm";
					}
					else
					{
						strPage = "Set_IP_Manually.htm";
					}
					break;
				case 3:
					strPage = "Enter_a_Password_(if_applicable).htm";
					break;
				case 0:
				case 1:
				case 4:
				default:
					break;
			}

			string installPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
			try 
			{
				Process.Start("hh.exe ", installPath + 
					"DeviceInstaller Online Help.chm::/" + strPage);
			}
			catch
			{
				MessageBox.Show(this,Lormerio.Common.LtxResource.GetString("Message","HelpFileNotFound"),Lormerio.Common.LtxResource.GetString("Caption","HelpFileNotFound"));
			}
		}

		private void buttonTutorial_Click(object sender, EventArgs e)
		{
			// Same help launch as the tutorial offer in the unreachable-address prompt on page 2.
			string strPage = "Tutorial.htm";
			string installPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
			try 
			{
				Process.Start("hh.exe ", installPath + 
					"DeviceInstaller Online Help.chm::/" + strPage);
			}
			catch
			{
				MessageBox.Show(this,Lormerio.Common.LtxResource.GetString("Message","HelpFileNotFound"),Lormerio.Common.LtxResource.GetString("Caption","HelpFileNotFound"));
			}
		}

		private void UpdateClearGateway()
		{
			if (m_bGordian || m_bXPortAR)
			{
                // Gordian and XPortAR devices never use the clear-gateway option, so it is
                // unticked and hidden along with its caption label19.
                checkBoxClearGateway.Checked = false;
                checkBoxClearGateway.Visible = false;
				label19.Visible = false;
			}
			else
			{
				// For other devices the box follows AutoIP: ticking AutoIP shows it already
				// ticked, so an automatic assignment clears the gateway unless the user unticks
				// it.
				if (checkBoxAutoIP.Checked)
				{
                    checkBoxClearGateway.Checked = true;
                    checkBoxClearGateway.Visible = true;
				}
				else
				{
                    checkBoxClearGateway.Checked = false;
                    checkBoxClearGateway.Visible = false;
				}
			}
		}

		private void checkBoxAutoIP_CheckedChanged(object sender, EventArgs e)
		{
			UpdateClearGateway();
		}

		private void UpdateAutoIP()
		{
			// Ticking DHCP also ticks AutoIP, except on XPortAR devices; unticking DHCP leaves
			// AutoIP as it is. The AutoIP change then runs UpdateClearGateway through its handler.
			if (checkBoxDHCP.Checked && !(m_device is XPortARDevice))
			{
				checkBoxAutoIP.Checked = true;
			}
		}

		private void checkBoxDHCP_CheckedChanged(object sender, EventArgs e)
		{
			UpdateAutoIP();
		}

		private void cboDynamicInterface_SelectedIndexChanged(object sender, EventArgs e)
		{

		}

		private void cboStaticInterface_SelectedIndexChanged(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Get a string representation of an IP address.
		/// </summary>
		/// <param name="addr">The IP address to convert to string format.
		/// May be null, in which case 0.0.0.0 is returned.</param>
		/// <returns>The IP address in string form.</returns>
		private string GetAddressString( IPAddress addr )
		{
			string ipStr = "0.0.0.0";
			if ( addr != null )
				ipStr = addr.ToString();
			return ipStr;
		}


		/// <summary>
		/// Sets the app state to ready.
		/// </summary>
		private void SetStatusToReady()
		{
			// The main status is cleared only when the task manager is idle, no task is running
			// and Util has no device being pinged, so an operation in progress keeps its status
			// text.
			if (!m_taskmgr.Busy && !m_taskmgr.CurrentTaskRunning && Util.m_pingDevice == null)
			{
				Form1 frm = (Form1) Mediator.GetForm("FormMain");
				if (frm != null)
					frm.OnStatus(this, null);
			}
		}

		private void FormAssign_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Closing by any path, including Cancel, tries to clear the main status.
			SetStatusToReady();
		}
	}
}
