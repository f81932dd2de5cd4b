/*
 * Hosts an embedded web browser aimed at a device's web pages, with a toolbar for back, forward,
 * home, stop, reload, go and opening the page outside. The home address is built from the device
 * address and web port, and switches to https on port 443. Back, forward, reload, home and go
 * first call IpRoute.AddRoutes for the device and keep its result in manualAdd, which DeleteRoutes
 * receives whenever the control's visibility changes. Loaded pages are kept as ConfigUri entries
 * in the address combo box. The m_processIndexChanged flag stops selection changes made by code
 * from starting another navigation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

namespace DeviceInstaller
{
    public class WebConfig : UserControl
    {
        StatusBar statusBar;
        Panel pnlStatus;
        ProgressBar progressBar;
        System.ServiceProcess.ServiceController serviceController1;
        private Lormerio.Platforms.Device m_device;
        /// <summary>
        /// Page opened by the tsbLormerio button, which the constructor hides.
        /// </summary>
        private String lormerioSite = "http://www.devicevendor.example/support";
        WebBrowser webBrowser1;
        private ToolStrip toolStrip1;
        private ToolStripButton tsbGoBack;
        private ToolStripButton tsbGoForward;
        private ToolStripLabel toolStripLabel1;
        private ToolStripButton tsbGo;
        private ToolStripButton tsbReload;
        private ToolStripButton tsbStop;
        private ToolStripButton tsbExternal;
        private ToolStripButton tsbLormerio;
        private ToolStripComboBox tscbAddress;
        private ToolStripSeparator toolStripSeparator1;
        /// <summary>
        /// When true, ConstructWebAddress uses https on port 443 whatever the device port is; the
        /// constructor sets it false.
        /// </summary>
        private bool m_useSecure;
        /// <summary>
        /// Set by the first Go; after that, hovering over the address box shows its text in the
        /// status bar.
        /// </summary>
        private bool m_btnGoPressed;
        /// <summary>
        /// Width of the toolbar items other than the address box and the hidden button, plus 20
        /// pixels; toolStrip1_SizeChanged gives the address box the rest.
        /// </summary>
        private int m_otherWidth;
        /// <summary>
        /// Turned off around code that changes the combo selection, so
        /// tscbAddress_SelectedIndexChanged does not press Go and navigate again.
        /// </summary>
        private bool m_processIndexChanged = true;
        private ToolStripButton tsbHome;
        private Panel panel1;
        /// <summary>
        /// Result of the latest IpRoute.AddRoutes call, handed back to IpRoute.DeleteRoutes when
        /// visibility changes.
        /// </summary>
        private bool manualAdd;
        /// <summary>
        /// Status text to put back when the mouse leaves a toolbar button.
        /// </summary>
        private String prevStatus = "";
        /// <summary>
        /// History entry for the address box; its ToString is both what the box shows and what
        /// InItems compares.
        /// </summary>
        public class ConfigUri
        {
            System.Uri m_url;
            public ConfigUri(string uriString)
            {
                // Throws UriFormatException for text that is not an absolute URI.
                m_url = new System.Uri(uriString);
            }

            public ConfigUri(System.Uri url)
            {
                m_url = url;
            }
            public System.Uri url
            {
                get
                {
                    return m_url;
                }
            }

            public override string ToString()
            {
                return m_url.ToString();
            } 
        }

        /// <summary>
        /// m_device and m_useSecure must be set before ConstructWebAddress runs, because a null
        /// device gives an empty address.
        /// </summary>
        public WebConfig(Lormerio.Platforms.Device device)
        {
            m_processIndexChanged = false;
            InitializeComponent();
            String[] otherButtons = new String[1];
            tsbLormerio.Visible = false;
            otherButtons[0] = tsbLormerio.Name;
            webBrowser1.StatusTextChanged +=new EventHandler(webBrowser1_StatusTextChanged);
            m_useSecure = false;
            this.Dock = DockStyle.Fill;
            webBrowser1.Dock = DockStyle.Fill;
            m_device = device;
            this.tscbAddress.Items.Clear();
            tscbAddress.Text = ConstructWebAddress();
            SetGoAndHomeButtons();
            m_processIndexChanged = true;
            m_otherWidth = 0;
            // Sums every item except the address box and the names in otherButtons. For example,
            // 300 px of buttons makes m_otherWidth 320, so an 800 px strip leaves 480 px for the
            // address box.
            foreach (ToolStripItem tsButton in toolStrip1.Items)
            {
                if (tsButton.Name != tscbAddress.Name)
                {
                    Boolean found = false;
                    if (otherButtons != null)
                    {
                        foreach (String name in otherButtons)
                        {
                            if (name == tsButton.Name)
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                    if (!found)
                    {
                        m_otherWidth += tsButton.Width;
                    }
                }
            }
            m_otherWidth += 20;
            // Sizes the address box once now, before any resize event arrives.
            toolStrip1_SizeChanged(null, null);
            // Replaces the formatted tooltip that SetGoAndHomeButtons just set with the bare home
            // address.
            tsbHome.ToolTipText = ConstructWebAddress();

            prevStatus =  statusBar.Text;
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebConfig));
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.pnlStatus = new System.Windows.Forms.Panel();
            this.serviceController1 = new System.ServiceProcess.ServiceController();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbGoBack = new System.Windows.Forms.ToolStripButton();
            this.tsbGoForward = new System.Windows.Forms.ToolStripButton();
            this.tsbHome = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.tscbAddress = new System.Windows.Forms.ToolStripComboBox();
            this.tsbExternal = new System.Windows.Forms.ToolStripButton();
            this.tsbLormerio = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbStop = new System.Windows.Forms.ToolStripButton();
            this.tsbReload = new System.Windows.Forms.ToolStripButton();
            this.tsbGo = new System.Windows.Forms.ToolStripButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnlStatus.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusBar
            // 
            this.statusBar.AccessibleDescription = null;
            this.statusBar.AccessibleName = null;
            resources.ApplyResources(this.statusBar, "statusBar");
            this.statusBar.BackgroundImage = null;
            this.statusBar.Font = null;
            this.statusBar.Name = "statusBar";
            this.statusBar.SizingGrip = false;
            // 
            // progressBar
            // 
            this.progressBar.AccessibleDescription = null;
            this.progressBar.AccessibleName = null;
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.BackgroundImage = null;
            this.progressBar.Font = null;
            this.progressBar.Name = "progressBar";
            // 
            // pnlStatus
            // 
            this.pnlStatus.AccessibleDescription = null;
            this.pnlStatus.AccessibleName = null;
            resources.ApplyResources(this.pnlStatus, "pnlStatus");
            this.pnlStatus.BackgroundImage = null;
            this.pnlStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlStatus.Controls.Add(this.statusBar);
            this.pnlStatus.Controls.Add(this.progressBar);
            this.pnlStatus.Font = null;
            this.pnlStatus.Name = "pnlStatus";
            this.pnlStatus.SizeChanged += new System.EventHandler(this.pnlStatus_SizeChanged);
            // 
            // webBrowser1
            // 
            this.webBrowser1.AccessibleDescription = null;
            this.webBrowser1.AccessibleName = null;
            resources.ApplyResources(this.webBrowser1, "webBrowser1");
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ProgressChanged += new System.Windows.Forms.WebBrowserProgressChangedEventHandler(this.webBrowser1_ProgressChanged);
            this.webBrowser1.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser1_DocumentCompleted);
            this.webBrowser1.VisibleChanged += new System.EventHandler(this.webBrowser1_VisibleChanged);
            // 
            // toolStrip1
            // 
            this.toolStrip1.AccessibleDescription = null;
            this.toolStrip1.AccessibleName = null;
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.BackgroundImage = null;
            this.toolStrip1.Font = null;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbGoBack,
            this.tsbGoForward,
            this.tsbHome,
            this.toolStripLabel1,
            this.tscbAddress,
            this.tsbExternal,
            this.tsbLormerio,
            this.toolStripSeparator1,
            this.tsbStop,
            this.tsbReload,
            this.tsbGo});
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.SizeChanged += new System.EventHandler(this.toolStrip1_SizeChanged);
            // 
            // tsbGoBack
            // 
            this.tsbGoBack.AccessibleDescription = null;
            this.tsbGoBack.AccessibleName = null;
            resources.ApplyResources(this.tsbGoBack, "tsbGoBack");
            this.tsbGoBack.BackgroundImage = null;
            this.tsbGoBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbGoBack.Name = "tsbGoBack";
            this.tsbGoBack.MouseHover += new System.EventHandler(this.tsbMouseHover);
            this.tsbGoBack.MouseLeave += new System.EventHandler(this.tsbMouseLeave);
            this.tsbGoBack.DoubleClick += new System.EventHandler(this.tsbDoubleClick);
            this.tsbGoBack.Click += new System.EventHandler(this.btnGoBack_Click);
            // 
            // tsbGoForward
            // 
            this.tsbGoForward.AccessibleDescription = null;
            this.tsbGoForward.AccessibleName = null;
            resources.ApplyResources(this.tsbGoForward, "tsbGoForward");
            this.tsbGoForward.BackgroundImage = null;
            this.tsbGoForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbGoForward.Name = "tsbGoForward";
            this.tsbGoForward.MouseHover += new System.EventHandler(this.tsbMouseHover);
            this.tsbGoForward.MouseLeave += new System.EventHandler(this.tsbMouseLeave);
            this.tsbGoForward.DoubleClick += new System.EventHandler(this.tsbDoubleClick);
            this.tsbGoForward.Click += new System.EventHandler(this.btnGoForward_Click);
            // 
            // tsbHome
            // 
            this.tsbHome.AccessibleDescription = null;
            this.tsbHome.AccessibleName = null;
            resources.ApplyResources(this.tsbHome, "tsbHome");
            this.tsbHome.BackgroundImage = null;
            this.tsbHome.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbHome.DoubleClickEnabled = true;
            this.tsbHome.Name = "tsbHome";
            this.tsbHome.MouseHover += new System.EventHandler(this.tsbMouseHover);
            this.tsbHome.MouseLeave += new System.EventHandler(this.tsbMouseLeave);
            this.tsbHome.DoubleClick += new System.EventHandler(this.tsbDoubleClick);
            this.tsbHome.Click += new System.EventHandler(this.tsbHome_Click);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.AccessibleDescription = null;
            this.toolStripLabel1.AccessibleName = null;
            resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
            this.toolStripLabel1.BackgroundImage = null;
            this.toolStripLabel1.Name = "toolStripLabel1";
            // 
            // tscbAddress
            // 
            this.tscbAddress.AccessibleDescription = null;
            this.tscbAddress.AccessibleName = null;
            resources.ApplyResources(this.tscbAddress, "tscbAddress");
            this.tscbAddress.Name = "tscbAddress";
            this.tscbAddress.SelectedIndexChanged += new System.EventHandler(this.tscbAddress_SelectedIndexChanged);
            this.tscbAddress.Leave += new System.EventHandler(this.Address_Leave);
            this.tscbAddress.MouseEnter += new System.EventHandler(this.tscbAddress_MouseEnter);
            this.tscbAddress.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tscbAddress_KeyPress);
            // 
            // tsbExternal
            // 
            this.tsbExternal.AccessibleDescription = null;
            this.tsbExternal.AccessibleName = null;
            this.tsbExternal.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            resources.ApplyResources(this.tsbExternal, "tsbExternal");
            this.tsbExternal.BackgroundImage = null;
            this.tsbExternal.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbExternal.DoubleClickEnabled = true;
            this.tsbExternal.Name = "tsbExternal";
            this.tsbExternal.MouseHover += new System.EventHandler(this.tsbMouseHover);
            this.tsbExternal.MouseLeave += new System.EventHandler(this.tsbMouseLeave);
            this.tsbExternal.DoubleClick += new System.EventHandler(this.tsbDoubleClick);
            this.tsbExternal.Click += new System.EventHandler(this.btnUseExternal_Click);
            // 
            // tsbLormerio
            // 
            this.tsbLormerio.AccessibleDescription = null;
            this.tsbLormerio.AccessibleName = null;
            this.tsbLormerio.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            resources.ApplyResources(this.tsbLormerio, "tsbLormerio");
            this.tsbLormerio.BackgroundImage = null;
            this.tsbLormerio.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbLormerio.DoubleClickEnabled = true;
            this.tsbLormerio.Name = "tsbLormerio";
            this.tsbLormerio.MouseHover += new System.EventHandler(this.tsbMouseHover);
            this.tsbLormerio.MouseLeave += new System.EventHandler(this.tsbMouseLeave);
            this.tsbLormerio.DoubleClick += new System.EventHandler(this.tsbDoubleClick);
            this.tsbLormerio.Click += new System.EventHandler(this.tsbLormerio_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.AccessibleDescription = null;
            this.toolStripSeparator1.AccessibleName = null;
            this.toolStripSeparator1.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Margin = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // tsbStop
            // 
            this.tsbStop.AccessibleDescription = null;
            this.tsbStop.AccessibleName = null;
            this.tsbStop.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            resources.ApplyResources(this.tsbStop, "tsbStop");
            this.tsbStop.BackgroundImage = null;
            this.tsbStop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbStop.DoubleClickEnabled = true;
            this.tsbStop.Margin = new System.Windows.Forms.Padding(0, 1, 5, 2);
            this.tsbStop.Name = "tsbStop";
            this.tsbStop.MouseHover += new System.EventHandler(this.tsbMouseHover);
            this.tsbStop.MouseLeave += new System.EventHandler(this.tsbMouseLeave);
            this.tsbStop.DoubleClick += new System.EventHandler(this.tsbDoubleClick);
            this.tsbStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // tsbReload
            // 
            this.tsbReload.AccessibleDescription = null;
            this.tsbReload.AccessibleName = null;
            this.tsbReload.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            resources.ApplyResources(this.tsbReload, "tsbReload");
            this.tsbReload.BackgroundImage = null;
            this.tsbReload.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbReload.DoubleClickEnabled = true;
            this.tsbReload.Name = "tsbReload";
            this.tsbReload.MouseHover += new System.EventHandler(this.tsbMouseHover);
            this.tsbReload.MouseLeave += new System.EventHandler(this.tsbMouseLeave);
            this.tsbReload.DoubleClick += new System.EventHandler(this.tsbDoubleClick);
            this.tsbReload.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // tsbGo
            // 
            this.tsbGo.AccessibleDescription = null;
            this.tsbGo.AccessibleName = null;
            this.tsbGo.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            resources.ApplyResources(this.tsbGo, "tsbGo");
            this.tsbGo.BackgroundImage = null;
            this.tsbGo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbGo.DoubleClickEnabled = true;
            this.tsbGo.Name = "tsbGo";
            this.tsbGo.MouseHover += new System.EventHandler(this.tsbMouseHover);
            this.tsbGo.MouseLeave += new System.EventHandler(this.tsbMouseLeave);
            this.tsbGo.DoubleClick += new System.EventHandler(this.tsbDoubleClick);
            this.tsbGo.Click += new System.EventHandler(this.btnGo_Click);
            // 
            // panel1
            // 
            this.panel1.AccessibleDescription = null;
            this.panel1.AccessibleName = null;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackgroundImage = null;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.webBrowser1);
            this.panel1.Font = null;
            this.panel1.Name = "panel1";
            // 
            // WebConfig
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.pnlStatus);
            this.Font = null;
            this.Name = "WebConfig";
            this.Load += new System.EventHandler(this.WebConfig_Load);
            this.VisibleChanged += new System.EventHandler(this.WebConfig_VisibleChanged);
            this.pnlStatus.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void Status(String newStatus)
        {
            statusBar.Text = newStatus;
        }

        void webBrowser1_StatusTextChanged(object sender, EventArgs e)
        {
            Status(webBrowser1.StatusText);
        }

        /// <summary>
        /// Both tooltips fill the NavigateTo resource format with the current address text, so call
        /// this after changing tscbAddress.Text.
        /// </summary>
        private void SetGoAndHomeButtons()
        {
            String newToolTip = String.Format(Lormerio.Common.LtxResource.GetString("Status",
                "NavigateTo"), tscbAddress.Text);
            tsbHome.ToolTipText = newToolTip;
            tsbGo.ToolTipText = newToolTip;
        }

        private String ConstructWebAddress()
        {
            String webAddress = "";
            if (null != m_device)
            {
                if (m_useSecure || 443 == m_device.WebPort)
                {
                    webAddress = "https://" + m_device.Address.ToString() + ":" + 443;
                }
                else
                {
                    webAddress = "http://" + m_device.Address.ToString() + ":" + m_device.WebPort.ToString();
                }
            }
            return webAddress;
        }

        /// <summary>
        /// Getting returns the home address. Setting ignores the assigned value, rebuilds the
        /// address box from the device when one is set, and refreshes the tooltips.
        /// </summary>
        public String IPAddress
        {
            get
            {
                return ConstructWebAddress();
            }
            set
            {
                if (null != m_device)
                {
                    this.tscbAddress.Text = ConstructWebAddress();
                    SetGoAndHomeButtons();
                }
            }
        }

        /// <summary>
        /// Assigning does not refresh the address box; set IPAddress afterwards to do that.
        /// </summary>
        public Lormerio.Platforms.Device Device
        {
            get
            {
                return m_device;
            }
            set
            {
                m_device = value;
            }
        }


        public virtual WebBrowser WebBrowser
        {
            get
            {
                return this.webBrowser1;
            }
        }
        /// <summary>
        /// Resetting Dock to None and back makes the layout recompute the docked bounds. Runs on
        /// load and whenever the browser's visibility changes.
        /// </summary>
        public void ArrangePanels()
        {
            webBrowser1.Dock = DockStyle.None;
            webBrowser1.Dock = DockStyle.Fill;
            webBrowser1.BringToFront();

            pnlStatus.Dock = DockStyle.None;
            pnlStatus.Dock = DockStyle.Bottom;
        }

        private void btnGo_Click(object sender, EventArgs e)
        {
            m_btnGoPressed = true;
            Cursor csave = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                if (tscbAddress.Text.Length == 0)
                {
                    this.tscbAddress.Text = ConstructWebAddress();
                    SetGoAndHomeButtons();
                }
                manualAdd = Lormerio.Platforms.IpRoute.AddRoutes(m_device);
                if (tscbAddress.SelectedIndex == -1) // Clicked Go from a URL
                {
                    if (!tscbAddress.Text.StartsWith("http"))
                    {
                        tscbAddress.Text = "http://" + tscbAddress.Text;
                    }
                    // A malformed address throws here and is shown in the error box, and the
                    // cursor is still restored afterwards.
                    webBrowser1.Url = new System.Uri(tscbAddress.Text);
                }
                else // Clicked Go from a selected combobox item
                {
                    webBrowser1.Url = (tscbAddress.Items[tscbAddress.SelectedIndex] as ConfigUri).url;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, String.Format(Lormerio.Common.LtxResource.GetString("Message", "Error"), ex.Message), Lormerio.Common.LtxResource.GetString("Caption", "Error"));
            }
            this.Cursor = csave;
        }

        private void WebConfig_Load(object sender, EventArgs e)
        {
            ArrangePanels();
        }

        private void btnGoBack_Click(object sender, EventArgs e)
        {
            manualAdd = Lormerio.Platforms.IpRoute.AddRoutes(m_device);
            try
            {
                webBrowser1.GoBack();
            }
            catch { }
        }

        private void btnGoForward_Click(object sender, EventArgs e)
        {
            manualAdd = Lormerio.Platforms.IpRoute.AddRoutes(m_device);
            try
            {
                webBrowser1.GoForward();
            }
            catch { }
        }

        private void pnlStatus_SizeChanged(object sender, EventArgs e)
        {
            Size parentSize = pnlStatus.Size;
            Size progSize = progressBar.Size;
            Size statusSize = statusBar.Size;
            Point progLoc = progressBar.Location;

            // Keeps the progress bar 2 px from the right edge and gives the status bar the width
            // to its left. A 500 px panel with a 150 px bar puts the bar at x 348 and makes the
            // status bar 348 wide.
            progLoc.X = parentSize.Width - progSize.Width - 2;
            statusSize.Width = progLoc.X;
            statusBar.Size = statusSize;
            progressBar.Location = progLoc;
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            try
            {
                webBrowser1.Stop();
            }
            catch { }
        }

        private void btnUseExternal_Click(object sender, EventArgs e)
        {
            // Opens the device home address, not the address box text, with the system's default
            // handler.
            Process.Start(ConstructWebAddress());
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                manualAdd = Lormerio.Platforms.IpRoute.AddRoutes(m_device);
                webBrowser1.Refresh();
            }
            catch { }
        }

        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Only a fully completed document is recorded in the history; other completion events
            // only update the status.
            if (webBrowser1.ReadyState == WebBrowserReadyState.Complete)
            {
                // A known URL just becomes the selection. A new one is put at the top and selected
                // with index handling off, so the change does not trigger another Go.
                if (!InItems(webBrowser1.Url))
                {
                    tscbAddress.Items.Insert(0, new ConfigUri(webBrowser1.Url));
                    m_processIndexChanged = false;
                    tscbAddress.SelectedIndex = 0;
                    m_processIndexChanged = true;
                }
            }
            Status(webBrowser1.StatusText);
        }

        /// <summary>
        /// Compares by string form. On a match it selects that entry, with index handling off, and
        /// returns true.
        /// </summary>
        private Boolean InItems(System.Uri url)
        {
            String address = url.ToString();
            for (int i = 0; i < tscbAddress.Items.Count; i++)
            {
                // Had to add the ToString because the == operator is not
                // specified in the class WebConfig.ConfigUri
                if (address == (tscbAddress.Items[i] as ConfigUri).ToString())
                {
                    m_processIndexChanged = false;
                    tscbAddress.SelectedIndex = i;
                    m_processIndexChanged = true;
                    return true;
                }
            }
            return false;
        }

        private void webBrowser1_ProgressChanged(object sender, WebBrowserProgressChangedEventArgs e)
        {
            // Maximum is set first and the value is clamped into 0..Maximum, because ProgressBar
            // rejects values outside its range; a current of 150 against a maximum of 100 shows
            // 100.
            progressBar.Maximum = (int)e.MaximumProgress;
            progressBar.Minimum = 0;
            progressBar.Value = (int)Math.Max(0, Math.Min(e.CurrentProgress, e.MaximumProgress));
            prevStatus = webBrowser1.StatusText;
            Status(webBrowser1.StatusText);
        }

        private void webBrowser1_VisibleChanged(object sender, EventArgs e)
        {
            ArrangePanels();
        }

        /// <summary>
        /// Leaving the address box presses Go, just as Enter does, so moving focus away navigates
        /// to the typed text.
        /// </summary>
        private void Address_Leave(object sender, EventArgs e)
        {
            tsbGo.PerformClick();
        }

        private void WebConfig_VisibleChanged(object sender, EventArgs e)
        {
            // Runs on both show and hide; the next back, forward, reload, home or go adds routes
            // again.
            Lormerio.Platforms.IpRoute.DeleteRoutes(m_device, manualAdd);
        }

        private void tsbLormerio_Click(object sender, EventArgs e)
        {
            Cursor csave = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                webBrowser1.Url = new System.Uri(this.lormerioSite);
            }
            catch { }
            this.Cursor = csave;
        }

        private void tscbAddress_KeyPress(object sender, KeyPressEventArgs e)
        {
            if ('\r' == e.KeyChar)
            {
                tsbGo.PerformClick();
            }
        }

        private void tscbAddress_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_processIndexChanged)
            {
                tsbGo.PerformClick();
            }
        }

        private void tscbAddress_MouseEnter(object sender, EventArgs e)
        {
            if (m_btnGoPressed)
            {
                Status(tscbAddress.Text);
            }
        }

        private void toolStrip1_SizeChanged(object sender, EventArgs e)
        {
            // The address box takes whatever strip width the other items leave.
            tscbAddress.Width = toolStrip1.Width - m_otherWidth;
            if (!tsbLormerio.Visible)
            {
                toolStrip1.PerformLayout();
            }
        }

        private void tsbHome_Click(object sender, EventArgs e)
        {
            try
            {
                // Resets the address box to the device home address before navigating; any error
                // is ignored.
                this.tscbAddress.Text = ConstructWebAddress();
                SetGoAndHomeButtons();
                manualAdd = Lormerio.Platforms.IpRoute.AddRoutes(m_device);
                webBrowser1.Url = new System.Uri(this.tscbAddress.Text);

            }
            catch { }

        }

        private void tsbDoubleClick(object sender, EventArgs e)
        {
        }

        private void tsbMouseHover(object sender, EventArgs e)
        {
            try
            {
                ToolStripButton tsb = sender as ToolStripButton;
                // Saves the current status for tsbMouseLeave to restore. A sender that is not a
                // ToolStripButton leaves the status as it was.
                prevStatus = statusBar.Text;
                Status(tsb.ToolTipText);
            }
            catch { }
        }

        private void tsbMouseLeave(object sender, EventArgs e)
        {
            Status(prevStatus);
        }
    }
}
