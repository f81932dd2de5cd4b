/*
 * Runs an interactive telnet terminal inside a Windows Forms control for one device, whose address
 * and telnet port fill read-only toolbar fields. The connect button toggles the session. On
 * connect it adds IP routes for the device, sets the server options, does one blocking receive
 * with a 10-second timeout, then switches to asynchronous receives. Each EndReceive displays its
 * segment and starts the next BeginReceive into the shared buffer. Incoming text flows through
 * DisplayData, which joins it with any tail held in prevData, normalizes line endings, acts on a
 * few escape sequences and control characters, trims the display near its length limit and
 * overwrites text at the caret. Typed characters, arrow keys and mouse-marked text go to the
 * session instead of being edited locally.
 */
namespace DeviceInstaller
{
  using System;
  using System.Drawing;
  using System.Threading;
  using System.Net;
  using System.Net.Sockets;
  using System.ComponentModel;
  using System.Windows.Forms;
  using System.Data;
  using System.Text;
  using System.Runtime.InteropServices;
  using Platforms = Lormerio.Platforms;
  using Lormerio.Common;
  using Lormerio.Platforms;
  using Dart.PowerTCP.Telnet;

  /// <summary>
  /// Telnet terminal for a device.
  /// </summary>
  public class TelnetConfig : System.Windows.Forms.UserControl
  {

    //-----------------------------------------------------------------
    [DllImport("user32.dll")]
    public static extern bool MessageBeep(int type);
    #region Designer Code
    /// <summary>
    /// Terminal screen: read-only and silver while disconnected, editable and light while
    /// connected; the caret position is where incoming text is written.
    /// </summary>
    public System.Windows.Forms.TextBox txtDisplay;
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TelnetConfig));
      this.txtDisplay = new System.Windows.Forms.TextBox();
      this.telnetSession = new Dart.PowerTCP.Telnet.Telnet(this.components);
      this.toolStrip1 = new System.Windows.Forms.ToolStrip();
      this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
      this.tstIpAddress = new System.Windows.Forms.ToolStripTextBox();
      this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
      this.tstPort = new System.Windows.Forms.ToolStripTextBox();
      this.tsbConnect = new System.Windows.Forms.ToolStripButton();
      this.tsbClear = new System.Windows.Forms.ToolStripButton();
      this.toolStrip1.SuspendLayout();
      this.SuspendLayout();
      // 
      // txtDisplay
      // 
      this.txtDisplay.AcceptsTab = true;
      this.txtDisplay.AccessibleDescription = null;
      this.txtDisplay.AccessibleName = null;
      this.txtDisplay.AllowDrop = true;
      resources.ApplyResources(this.txtDisplay, "txtDisplay");
      this.txtDisplay.BackColor = System.Drawing.Color.Silver;
      this.txtDisplay.BackgroundImage = null;
      this.txtDisplay.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtDisplay.Name = "txtDisplay";
      this.txtDisplay.ReadOnly = true;
      this.txtDisplay.TextChanged += new System.EventHandler(this.txtDisplay_TextChanged);
      this.txtDisplay.MouseMove += new System.Windows.Forms.MouseEventHandler(this.txtDisplay_MouseMove);
      this.txtDisplay.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtDisplay_KeyDown);
      this.txtDisplay.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtDisplay_MouseDown);
      this.txtDisplay.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtDisplay_KeyPress);
      this.txtDisplay.MouseUp += new System.Windows.Forms.MouseEventHandler(this.txtDisplay_MouseUp);
      // 
      // telnetSession
      // 
      this.telnetSession.ClientOptions.AddRange(new Dart.PowerTCP.Telnet.Option[] {
            new Dart.PowerTCP.Telnet.Option(Dart.PowerTCP.Telnet.OptionCode.SuppressGoAhead, null, Dart.PowerTCP.Telnet.OptionState.Active),
            new Dart.PowerTCP.Telnet.Option(Dart.PowerTCP.Telnet.OptionCode.WindowSize, new byte[] {
                        0,
                        80,
                        0,
                        24}, Dart.PowerTCP.Telnet.OptionState.Active),
            new Dart.PowerTCP.Telnet.Option(Dart.PowerTCP.Telnet.OptionCode.TerminalType, new byte[] {
                        0,
                        116,
                        116,
                        121}, Dart.PowerTCP.Telnet.OptionState.Active)});
      this.telnetSession.ServerOptions.AddRange(new Dart.PowerTCP.Telnet.Option[] {
            new Dart.PowerTCP.Telnet.Option(Dart.PowerTCP.Telnet.OptionCode.SuppressGoAhead, null, Dart.PowerTCP.Telnet.OptionState.Active),
            new Dart.PowerTCP.Telnet.Option(Dart.PowerTCP.Telnet.OptionCode.Echo, null, Dart.PowerTCP.Telnet.OptionState.Active)});
      this.telnetSession.WindowSize = new System.Drawing.Size(80, 24);
      this.telnetSession.EndReceive += new Dart.PowerTCP.Telnet.SegmentEventHandler(this.telnetSession_EndReceive);
      this.telnetSession.ConnectedChanged += new System.EventHandler(this.telnetSession_ConnectedChanged);
      this.telnetSession.ClientOptionChanged += new Dart.PowerTCP.Telnet.OptionEventHandler(this.telnetSession_ClientOptionChanged);
      this.telnetSession.ServerOptionChanged += new Dart.PowerTCP.Telnet.OptionEventHandler(this.telnetSession_ServerOptionChanged);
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
            this.toolStripLabel1,
            this.tstIpAddress,
            this.toolStripLabel2,
            this.tstPort,
            this.tsbConnect,
            this.tsbClear});
      this.toolStrip1.Name = "toolStrip1";
      // 
      // toolStripLabel1
      // 
      this.toolStripLabel1.AccessibleDescription = null;
      this.toolStripLabel1.AccessibleName = null;
      resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
      this.toolStripLabel1.BackgroundImage = null;
      this.toolStripLabel1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
      this.toolStripLabel1.Name = "toolStripLabel1";
      // 
      // tstIpAddress
      // 
      this.tstIpAddress.AccessibleDescription = null;
      this.tstIpAddress.AccessibleName = null;
      resources.ApplyResources(this.tstIpAddress, "tstIpAddress");
      this.tstIpAddress.Margin = new System.Windows.Forms.Padding(1, 0, 15, 0);
      this.tstIpAddress.Name = "tstIpAddress";
      this.tstIpAddress.ReadOnly = true;
      // 
      // toolStripLabel2
      // 
      this.toolStripLabel2.AccessibleDescription = null;
      this.toolStripLabel2.AccessibleName = null;
      resources.ApplyResources(this.toolStripLabel2, "toolStripLabel2");
      this.toolStripLabel2.BackgroundImage = null;
      this.toolStripLabel2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
      this.toolStripLabel2.Name = "toolStripLabel2";
      // 
      // tstPort
      // 
      this.tstPort.AccessibleDescription = null;
      this.tstPort.AccessibleName = null;
      resources.ApplyResources(this.tstPort, "tstPort");
      this.tstPort.Margin = new System.Windows.Forms.Padding(1, 0, 15, 0);
      this.tstPort.Name = "tstPort";
      this.tstPort.ReadOnly = true;
      // 
      // tsbConnect
      // 
      this.tsbConnect.AccessibleDescription = null;
      this.tsbConnect.AccessibleName = null;
      resources.ApplyResources(this.tsbConnect, "tsbConnect");
      this.tsbConnect.BackgroundImage = null;
      this.tsbConnect.Margin = new System.Windows.Forms.Padding(0, 1, 10, 2);
      this.tsbConnect.Name = "tsbConnect";
      this.tsbConnect.Click += new System.EventHandler(this.tsbConnect_Click);
      // 
      // tsbClear
      // 
      this.tsbClear.AccessibleDescription = null;
      this.tsbClear.AccessibleName = null;
      resources.ApplyResources(this.tsbClear, "tsbClear");
      this.tsbClear.BackgroundImage = null;
      this.tsbClear.Name = "tsbClear";
      this.tsbClear.Click += new System.EventHandler(this.tsbClear_Click);
      // 
      // TelnetConfig
      // 
      this.AccessibleDescription = null;
      this.AccessibleName = null;
      resources.ApplyResources(this, "$this");
      this.BackgroundImage = null;
      this.Controls.Add(this.txtDisplay);
      this.Controls.Add(this.toolStrip1);
      this.Font = null;
      this.Name = "TelnetConfig";
      this.toolStrip1.ResumeLayout(false);
      this.toolStrip1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    #region Private Member Variables
    /// <summary>
    /// Supplies the address and port shown in the toolbar and is passed to IpRoute when routes are
    /// added and deleted.
    /// </summary>
    private Platforms.Device               m_device;
    private Telnet                         telnetSession;
    /// <summary>
    /// Caret position recorded on mouse move while no button is down and nothing is selected;
    /// MouseUp treats it as the start of text to send.
    /// </summary>
    private int                            mouseSelectStart;
    /// <summary>
    /// Mirrors the session state as last reported by ConnectedChanged and decides whether the
    /// toolbar button connects or disconnects.
    /// </summary>
    private bool                           connected;
    /// <summary>
    /// Reused by every BeginReceive; the next receive is only started from EndReceive, so one
    /// receive is outstanding at a time.
    /// </summary>
    private byte[]                         buffer = new byte[1024];
    /// <summary>
    /// Backspace (8), bell (7) and char 2, set in the constructor; any of them forces DisplayData
    /// onto its character-by-character path.
    /// </summary>
    private char[]                         m_specialChars;
    private ToolStrip toolStrip1;
    private ToolStripLabel toolStripLabel1;
    private ToolStripTextBox tstIpAddress;
    private ToolStripLabel toolStripLabel2;
    private ToolStripTextBox tstPort;
    private ToolStripButton tsbConnect;
    private ToolStripButton tsbClear;
    /// <summary>
    /// Tail carried from one segment into the next: either a lone trailing carriage return or an
    /// unfinished escape sequence. Emptied on each connect.
    /// </summary>
    private string prevData;
    /// <summary>
    /// Result of IpRoute.AddRoutes, handed back to IpRoute.DeleteRoutes when the connection fails
    /// or the user disconnects.
    /// </summary>
    private bool manualAdd;

    /// <summary>
    /// Values start at 1; only Up moves the caret in MoveCursor.
    /// </summary>
    private enum CursorDir { 
        Up = 1,
        Down,
        Left,
        Right
    }
    #endregion

    private string[] commands = new string[10];
    private byte[] command = new byte[250];
    private byte[] m_ch = new byte[1];

    //-----------------------------------------------------------------
      public TelnetConfig(Platforms.Device device)
    {
      // Must run first, because the following lines use the controls it creates.
      InitializeComponent();
      prevData = "";

      this.txtDisplay.BackColor = Color.Silver;
       
      this.Dock = DockStyle.Fill;
      this.m_device = device;
      // display some info on host
      this.tstIpAddress.Text = device.Address.ToString();
      // The port is kept as text and passed to Connect as a string.
      this.tstPort.Text = device.TelnetPort.ToString();

      m_specialChars = new char[3] {(char)8, (char)7, (char)2};
      // Starts disconnected, so the first button click takes the connect path.
      this.connected = false;
    }
    //-----------------------------------------------------------------
    public string         IPAddress
    {
      get { return this.tstIpAddress.Text; }
      set { this.tstIpAddress.Text = value; }
    }
    //-----------------------------------------------------------------
    public Platforms.Device Device
    {
      set { m_device = value; }
      get { return m_device; }
    }
    //-----------------------------------------------------------------
    public string         Port
    {
      set { this.tstPort.Text = value; }
      get { return this.tstPort.Text; }
    }
    //-----------------------------------------------------------------
    public virtual Telnet TelnetSession
    {
      get { return this.telnetSession; }
    }
    //-----------------------------------------------------------------
    public void           Disconnect()
    {
        // Does nothing when the session is not connected. Unlike the toolbar disconnect, it does
        // not call IpRoute.DeleteRoutes.
        if (telnetSession.Connected == true)
        {
            telnetSession.Close();
            telnetSession.Dispose();
        }
    }
    //-----------------------------------------------------------------
    private void tsbConnect_Click(object sender, System.EventArgs e)
    {
        // Saved so the wait cursor can be replaced by it once either path finishes.
        Cursor cur = this.Cursor;

        this.Cursor = Cursors.WaitCursor;

        if (!this.connected)
        {
            try
            {
                // Routes are added before connecting. The result is kept because every later
                // DeleteRoutes call needs it.
                manualAdd = IpRoute.AddRoutes(m_device);

                this.txtDisplay.Clear();
                // Removes the client and server options set in InitializeComponent, so this
                // connect uses only the three Accepted server options added below.
                telnetSession.ClientOptions.Clear();
                telnetSession.ServerOptions.Clear();
                this.txtDisplay.Text = LtxResource.GetString("Text", "Connecting");
                //--------------------------------------------------------------------
                //----Make sure the first display characters are the server echo
                Option option = new Option( OptionCode.TerminalType );
                option.State = OptionState.Accepted;
                telnetSession.ServerOptions.Add( option );

                option = new Option( OptionCode.Echo );
                option.State = OptionState.Accepted;
                telnetSession.ServerOptions.Add( option );

                option = new Option( OptionCode.SuppressGoAhead );
                option.State = OptionState.Accepted;
                telnetSession.ServerOptions.Add( option );

                // wait at most 10 secs before timing out
                this.telnetSession.ReceiveTimeout = 10000;
                // Throws on failure; the catch block shows the message, and the Connected check
                // below then takes the failure branch.
                this.telnetSession.Connect(this.tstIpAddress.Text, this.tstPort.Text);

                // Blocks for at most ReceiveTimeout; a timeout surfaces as an exception handled by
                // the catch block.
                string str = this.telnetSession.Receive().ToString();

                this.txtDisplay.Clear();
                // Cleared so a tail left from an earlier session is not prepended to the first
                // data.
                this.prevData = "";
                // this only happens once when connecting
                DisplayData(str);
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
                this.telnetSession.Close();
              }
              // The outcome is judged by Connected, not by whether an exception occurred. On
              // success the timeout is set to 0 and the asynchronous receive loop starts.
              if (this.telnetSession.Connected)
              {
                  this.txtDisplay.Focus();
                  this.telnetSession.ReceiveTimeout = 0;
                  this.telnetSession.BeginReceive(buffer);
              }
              else    // failed to connect
              {
                // Failure path: shows the unable-to-connect text and removes the routes added
                // above.
                this.txtDisplay.Clear();
                this.txtDisplay.Text = LtxResource.GetString("Text", "UnableToConnect");
                IpRoute.DeleteRoutes(m_device, manualAdd);
              }
        }
        else
        {
            // The message goes through DisplayData so it is written at the caret like received
            // text; connected is flipped back only in ConnectedChanged.
            DisplayData(LtxResource.GetString("Text", "UserDisconnected"));
            telnetSession.Close();
            IpRoute.DeleteRoutes(m_device, manualAdd);
        }

        this.Cursor = cur;
      }
    //-----------------------------------------------------------------
    private void telnetSession_EndReceive(object sender, Dart.PowerTCP.Telnet.SegmentEventArgs e)
    {
      try
      {
        // Re-arms the receive only while connected, so the loop stops once the session closes. Any
        // exception is shown in a message box.
        if (telnetSession.Connected==true)
        {
          DisplayData(e.Segment.ToString());
          telnetSession.BeginReceive(buffer);
        }
      }
      catch (Exception ex)
      {
            ShowError(ex.Message);
      }
    }
    //------------------------------------------------------------------------
    private void InsertText(string s)
    {
      // Selects from the caret to the end and replaces it with s plus that same text, which
      // inserts s without losing what follows. Example: "abcd" with caret 2 and s "XY" becomes
      // "abXYcd" with caret 4.
      this.txtDisplay.SelectionLength = this.txtDisplay.Text.Length - this.txtDisplay.SelectionStart;

      string afterText = this.txtDisplay.SelectedText;
      int pos = this.txtDisplay.SelectionStart;

      this.txtDisplay.SelectedText = s + afterText;
      this.txtDisplay.SelectionStart = pos + s.Length;
    }
    //------------------------------------------------------------------------
    private void OverWriteText(string s)
    {
        // Overwrites up to s.Length characters at the caret; where fewer remain, s extends the
        // text. Example: "abcd" with caret 1 and s "XY" becomes "aXYd" with caret 3.
        this.txtDisplay.SelectionLength = s.Length;
        int pos = this.txtDisplay.SelectionStart;

        this.txtDisplay.SelectedText = s;
        this.txtDisplay.SelectionStart = pos + s.Length;
        this.txtDisplay.SelectionLength = 0;
    }
    //------------------------------------------------------------------------
    private int WriteBlock(string s, int i)
    {
        int len;
        // Writes s from index i up to the next special character and returns an index that lands
        // on that special character after the caller's i++. Example: s "ab\bc" with i 0 finds
        // index 2, writes "ab" and returns 1; the loop then visits 2, the backspace. With no
        // special character left, it writes the rest and returns i + s.Length, which ends the
        // loop.
        string text = s.Substring(i);
        int index = text.IndexOfAny(m_specialChars, 0, s.Length - i);

        if (index == -1)
        {
            this.OverWriteText(text);
            len = s.Length;
        }
        else
        {
            this.OverWriteText(text.Substring(0, index));
            len = index - 1;
        }

        return i + len;
    }
    //------------------------------------------------------------------------
    private void DisplayData(string s)
    {
        //----Special Chars: (char)8 = cursor left
        //                   (char)7 = beep
        //                   (char)2 =  move curor before the previous char

        if (this.txtDisplay.Text.Length == 0 && s == "\n")
            return;

        // Prepends the held tail and may hold back a new one, so a carriage return or escape
        // sequence split across segments is handled whole.
        s = this.ProcessPrevData(s);

        // Order matters: "\n\r" becomes "\r\n", every "\r\n" collapses to "\n", and every "\n"
        // expands to "\r\n". Example: "a\n\rb\nc" becomes "a\r\nb\r\nc". A lone "\r" is left
        // unchanged.
        s = s.Replace("\n\r", "\r\n");
        s = s.Replace("\r\n", "\n");
        s = s.Replace("\n", "\r\n");
        s = s.Replace("\t", "     ");
        // Attribute-reset sequences are removed here because ProcessEscapeSequence has no case for
        // 'm' and would leave them in the text.
        s = s.Replace("\x1b[0m", "");
        s = s.Replace("\x1b[m", "");
        s = s.Replace("\0", "");  // null chars


        //-----------------------------
        // Process Escape Sequences if any
        int pos = s.IndexOf("\x1b[");

        // Cursor moves and screen clears act on the display as it is now, before any of s is
        // written.
        if (pos != -1)
            s = this.ProcessEscapeSequence(s, pos);

        if (s.Length == 0)
            return;

        int maxLength;

        // A MaxLength of 0 is treated as 32768. A margin of 200 is then subtracted, and the raw
        // MaxLength is used instead if the result goes negative.
        if (this.txtDisplay.MaxLength == 0)
            maxLength = 32768;
        else
            maxLength = this.txtDisplay.MaxLength;

        // there are stray cases when data grows enourmously so we are taking
        // necessary precautions here
        maxLength -= 200;  // this is to make sure it never exceeds the limit
        if (maxLength < 0)
            maxLength = this.txtDisplay.MaxLength;

        // Trimming keeps the caret the same distance from the end. If s alone exceeds the limit,
        // the display becomes the last maxLength characters of s. Otherwise the oldest s.Length +
        // 4000 characters are dropped, capped at Text.Length - 200. Example: 32600 shown, 100
        // incoming and limit 32568 drops 4100 characters and keeps 28500.
        if (this.txtDisplay.Text.Length + s.Length > maxLength)
        {
            int newLen = s.Length;
            int charsAfterCursor = this.txtDisplay.Text.Length - this.txtDisplay.SelectionStart;

            string keptText;

            if (newLen > maxLength)
                keptText = s.Substring(newLen - maxLength);
            else
            {
                int keepFrom = s.Length + 4000;

                if (keepFrom > this.txtDisplay.Text.Length)
                    keepFrom = this.txtDisplay.Text.Length - 200;

                keptText = this.txtDisplay.Text.Substring(keepFrom);
            }

            int newSelectionStart = Math.Max(0, keptText.Length - charsAfterCursor);
            this.txtDisplay.Text = keptText;
            this.txtDisplay.SelectionStart = newSelectionStart;
        }

        //-----------------------------
        // No special chars, so just add text to display
        //
        if (s.IndexOfAny(this.m_specialChars) == -1)
        {
            this.OverWriteText(s);
            return;
        }

        //---------------------------
        // We found some special chars to deal with...
        for (int i=0; i < s.Length; i++)
        {
            char c = s[i];

            // A backspace followed by " \b" is treated as one erase and consumes all three
            // characters.
            if (c == (char)8)
            {
                //----Erase char by replacing it with a space followed by (char)8
                //----Keep the cursor in the same position so any subsequent chars will be placed there
                //----When the display is in telnet mode and data comes faster than 2400, it is sent in
                //----broken packets. Here we are assuming that packet will have atleast 3 chars
                //----The following is what we are actually checking for and it is not easy to
                //----push complete packets

                if ( i+2 < s.Length && s[i+1]== ' ' && s[i+2] == (char)8)
                {
                    i+=2; // advance the loop;
                    string trailingText = "";   // in case of telnet mode, there is no text 
                                                // non-telnet mode, there can possibly be a text here

                    this.txtDisplay.SelectionStart = this.txtDisplay.SelectionStart - 1;
                    if (txtDisplay.SelectionStart + 1 < txtDisplay.Text.Length)
                    {
                        this.txtDisplay.SelectionLength = this.txtDisplay.Text.Length - 
                                                          this.txtDisplay.SelectionStart;

                        trailingText = this.txtDisplay.SelectedText;
                        this.txtDisplay.SelectionLength = this.txtDisplay.SelectionLength + 1;
                    }
                    else
                        this.txtDisplay.SelectionLength = 1;

                    int cursorPos = this.txtDisplay.SelectionStart;

                    this.txtDisplay.SelectedText = trailingText;
                    this.txtDisplay.SelectionStart = cursorPos;

                }
                else
                    this.txtDisplay.SelectionStart = this.txtDisplay.SelectionStart - 1;
            }
            else if (c == (char)7)
            {
                //----Beep
                try { MessageBeep(0); }
                catch { }
            }
            else if (c == (char)2)
            {
                //----Move cursor left 1 character
                this.txtDisplay.SelectionStart = this.txtDisplay.SelectionStart - 1;
            }
            else
            {
                // write the text starting at 'i' till the next special char 
                // and return the no. of chars written so far (excluding special char)

                i = this.WriteBlock(s, i);
            }
        }
    }
    /// <summary>
    /// Only one tail kind is held per call; a trailing carriage return takes precedence over an
    /// unfinished escape sequence.
    /// </summary>
    private string ProcessPrevData(string s)
    {
        if (this.prevData.Length > 0)
        {
            s = this.prevData + s;
        }

        // Save the whole data is the ESC charecter or a square brace open comes
        // in the last char
        this.prevData = "";

        // A trailing carriage return is held so that a "\n" opening the next segment is normalized
        // together with it as one line break.
        if (s[s.Length - 1] == (char)13)
        {
            this.prevData = "" + (char)13;
            s = s.Substring(0, s.Length - 1);
        }
        else
        {
            // From the last ESC, digits and '[' are scanned. Reaching the end means the sequence
            // has no command letter yet, so it is held. Example: "abc\x1b[1" shows "abc" and holds
            // "\x1b[1", while "abc\x1b[2J" holds nothing.
            int pos = s.LastIndexOf("\x1b");
 
            if (pos != -1)
            {
                int i = pos + 1;

                for (; i < s.Length; i++)
                {
                    if ( !(s[i] >= '0' && s[i] <= '9' || s[i] == '[') )
                        break;
                }

                if ( i >= s.Length )
                {
                    this.prevData = s.Substring(pos);
                    s = s.Substring(0, pos);
                }
            }
        }

        return s;
    }

    private string ProcessEscapeSequence(string s, int prevPos)
    {
        bool found = true;

        while (found)
        {
            // Searches from prevPos, which advances past sequences left in place, so the loop
            // ends.
            int pos = s.IndexOf("\x1b[", prevPos);

            if (pos == -1)
            {
                found = false;
                continue;
            }

            int repetitions = 0;

            int i = pos + 2;

            // Decimal count after "ESC[": "\x1b[12A" gives 12. A missing count or 0 becomes 1
            // below.
            for (; i < s.Length; i++)
            {
                if (!(s[i] >= '0' && s[i] <= '9'))
                    break;

                repetitions = repetitions * 10 + (s[i] - '0');
            }

            // Digits running to the end leave that sequence and all later text unprocessed.
            if ( i >= s.Length )
                break;

            char command = Char.ToUpper(s[i]);

            if (repetitions == 0) repetitions = 1;

            int lengthBefore = s.Length;

            switch(command)
            {
                // Removes the sequence and the rest of its line from the incoming string only;
                // already displayed text is untouched.
                case 'K':

                    s = this.ClearToEndOfLine(s, pos);
                    break;

                case 'A':
                    this.MoveCursor(CursorDir.Up, repetitions);
                    s = s.Substring(0, pos) + s.Substring(i + 1);
                    break;

                // Down, Right and Left reach MoveCursor, which returns without moving, but the
                // sequence is still removed.
                case 'B':
                    this.MoveCursor(CursorDir.Down, repetitions);
                    s = s.Substring(0, pos) + s.Substring(i + 1);
                    break;

                case 'C':
                    this.MoveCursor(CursorDir.Right, repetitions);
                    s = s.Substring(0, pos) + s.Substring(i + 1);
                    break;

                case 'D':
                    this.MoveCursor(CursorDir.Left, repetitions);
                    s = s.Substring(0, pos) + s.Substring(i + 1);
                    break;

                // Only a count of 2 clears the display and removes the sequence; other J sequences
                // stay in the text.
                case 'J':
                    if (repetitions == 2) // clear entire screen
                    {
                        this.txtDisplay.Text = "";
                        s = s.Substring(0, pos) + s.Substring(i + 1);
                    }
                    break;
                }

                // a sequence left in place is skipped so the search moves on
                if (s.Length == lengthBefore)
                    prevPos = pos + 1;
                else
                    prevPos = pos;
            }

        return s;
    }

    /// <summary>
    /// Cuts from pos up to the next "\r", or to the end if none. Example: "ab\x1b[Kxyz\r\nq" with
    /// pos 2 becomes "ab\r\nq".
    /// </summary>
    private string ClearToEndOfLine(string s, int pos)
    {
        int index = s.IndexOf("\r", pos);

        if (index != -1)
            s = s.Substring(0, pos) + s.Substring(index);
        else
            s = s.Substring(0, pos);

        return s;
    }

    private void MoveCursor(CursorDir cDir, int rep)
    {
        // Up searches backward for rep + 1 line breaks, because the first one found ends the line
        // above the last line. Example: "L1\r\nL2\r\nL3" with rep 1 puts the caret at the start of
        // L2. With too few breaks, the caret goes to 0.
        int start = this.txtDisplay.Text.Length-1;
        int i;

        switch (cDir)
        {
            case CursorDir.Up:
                rep++;
                for (i = 0; i < rep && start!=-1; i++)
                {
                    start = txtDisplay.Text.LastIndexOf("\r\n", start);
                }

                // first line requires a difference handling
                if (start == -1)
                    start = 0;
                else
                    start+=2;
                break;
            case CursorDir.Down:
                return;
            case CursorDir.Left:
                return;
            case CursorDir.Right:
                return;
            default:
                return;
        }

        // Pauses 200 ms on the calling thread before placing the caret.
        System.Threading.Thread.Sleep(200);
        this.txtDisplay.SelectionLength =  0;
        this.txtDisplay.SelectionStart = start;
    }

    /// <summary>
    /// Shows a modal box with the caption taken from LtxResource.
    /// </summary>
    private void ShowError(string msg)
    {
      MessageBox.Show(msg, LtxResource.GetString("Caption", "Error"), MessageBoxButtons.OK, 
        MessageBoxIcon.Exclamation);
    }
    //-----------------------------------------------------------------
    private void telnetSession_ConnectedChanged(object sender, System.EventArgs e)
    {
      // Enables typing and switches the button to Disconnect while connected; reverses both when
      // not.
      if ( this.telnetSession.Connected )
      {
        this.tsbConnect.Text = LtxResource.GetString("Button", "Disconnect");
        this.tsbConnect.ToolTipText = LtxResource.GetString("ToolTip", "Disconnect");
        this.txtDisplay.ReadOnly = false;
        this.txtDisplay.BackColor = Color.WhiteSmoke;
        this.connected = true;
      }
      else
      {
        this.tsbConnect.Text = LtxResource.GetString("Button", "Connect");
        this.tsbConnect.ToolTipText = LtxResource.GetString("ToolTip", "Connect");
        this.txtDisplay.ReadOnly = true;
        this.txtDisplay.BackColor = Color.Silver;
        this.connected = false;
      }
    }
    //-----------------------------------------------------------------
    private void telnetSession_ClientOptionChanged(object sender, Dart.PowerTCP.Telnet.OptionEventArgs e)
    {
    }
    //-----------------------------------------------------------------
    private void telnetSession_ServerOptionChanged(object sender, Dart.PowerTCP.Telnet.OptionEventArgs e)
    {
    }
    //-----------------------------------------------------------------
    private void txtDisplay_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      if ( this.telnetSession.Connected )
      {
        // Each character, including Enter's carriage return, is sent as a one-character string.
        this.telnetSession.Send( e.KeyChar.ToString() );
      }
      // Marking the key handled keeps the character out of the text box.
      e.Handled = true;              // do not handle this key twice
    }
    //-----------------------------------------------------------------
    private void txtDisplay_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
        if ( this.telnetSession.Connected )
        {
            // Only the four arrow keys send the matching "ESC[" cursor sequences; other keys send
            // nothing from here.
            switch (e.KeyCode)
            {
                case Keys.Up:
                    telnetSession.Send("\x1b[A"); 
                    break;
                case Keys.Down:
                    telnetSession.Send("\x1b[B"); 
                    break;
                case Keys.Right:
                    telnetSession.Send("\x1b[C"); 
                    break;
                case Keys.Left:
                    telnetSession.Send("\x1b[D"); 
                    break;
            }
        }
        e.Handled = true;              // do not handle this key twice
    }
    //-----------------------------------------------------------------
    private void txtDisplay_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        // A caret past the recorded start marks a typed or selected span. That span is cut from
        // the display, the display is truncated at the start, and the span is sent. Example: start
        // 10 with caret 15 sends characters 10 to 14. A plain click instead returns the caret to
        // the recorded start.
        if (txtDisplay.SelectionStart > mouseSelectStart)
        {
            if ( this.telnetSession.Connected )
            {
                string text = this.txtDisplay.Text.Substring(mouseSelectStart, 
                                                             this.txtDisplay.SelectionStart - mouseSelectStart);

                this.txtDisplay.Text = this.txtDisplay.Text.Substring(0, this.mouseSelectStart);
                this.txtDisplay.SelectionStart = this.mouseSelectStart;
                this.telnetSession.Send( text );
            }
        }
        else if ( this.txtDisplay.SelectionLength == 0 )
            this.txtDisplay.SelectionStart = this.mouseSelectStart;
    }
    //-----------------------------------------------------------------
    private void txtDisplay_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        if (e.Button == MouseButtons.None && this.txtDisplay.SelectionLength==0)
            this.mouseSelectStart = this.txtDisplay.SelectionStart;
    }
    //-----------------------------------------------------------------
    private void tsbClear_Click(object sender, System.EventArgs e)
    {
        // Sending a carriage return after clearing makes the server write a fresh prompt at the
        // top.
        this.txtDisplay.Text = "";
        this.txtDisplay.SelectionStart = 0;
        this.txtDisplay.Focus();
        // send <enter> key so the command prompt appears at the beginning
        if (this.telnetSession.Connected)
            this.telnetSession.Send("\r");
    }
    //-----------------------------------------------------------------
    private void pnlCommand_VisibleChanged(object sender, System.EventArgs e)
    {
        // Refills the fields from m_device, picking up a device set through the Device property.
        this.tstIpAddress.Text = m_device.Address.ToString();
        this.tstPort.Text = m_device.TelnetPort.ToString();
    }
    private void txtDisplay_TextChanged(object sender, System.EventArgs e)
    {

    }

    private void txtDisplay_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {

    }

  }
}
