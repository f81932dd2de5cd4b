// Stand-in for Dart.PowerTCP.Telnet (not served by any registry): a small telnet client with the
// members DeviceInstaller uses. It negotiates the options it is given and strips telnet commands
// from the data it hands on.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Dart.PowerTCP.Telnet
{
	public enum OptionCode : byte
	{
		Echo = 1,
		SuppressGoAhead = 3,
		TerminalType = 24,
		WindowSize = 31
	}

	/// <summary>Active: asked for at connect; Accepted: agreed to when the other side asks.</summary>
	public enum OptionState
	{
		Inactive,
		Accepted,
		Active
	}

	public class Option
	{
		public OptionCode Code;
		public byte[] Data;
		public OptionState State;

		public Option(OptionCode code) : this(code, null, OptionState.Inactive)
		{
		}

		public Option(OptionCode code, byte[] data, OptionState state)
		{
			Code = code;
			Data = data;
			State = state;
		}
	}

	public class OptionList : List<Option>
	{
		internal Option Find(byte code)
		{
			return Find(delegate(Option o) { return (byte)o.Code == code && o.State != OptionState.Inactive; });
		}
	}

	public class Segment
	{
		private byte[] m_data;

		public Segment(byte[] data)
		{
			m_data = data;
		}

		public override string ToString()
		{
			return Encoding.Default.GetString(m_data);
		}
	}

	public class SegmentEventArgs : EventArgs
	{
		private Segment m_segment;

		public SegmentEventArgs(Segment segment)
		{
			m_segment = segment;
		}

		public Segment Segment { get { return m_segment; } }
	}

	public class OptionEventArgs : EventArgs
	{
	}

	public delegate void SegmentEventHandler(object sender, SegmentEventArgs e);
	public delegate void OptionEventHandler(object sender, OptionEventArgs e);

	public class Telnet : Component
	{
		private const byte IAC = 255, DONT = 254, DO = 253, WONT = 252, WILL = 251, SB = 250, SE = 240;

		public event SegmentEventHandler EndReceive;
		public event EventHandler ConnectedChanged;
		public event OptionEventHandler ClientOptionChanged;
		public event OptionEventHandler ServerOptionChanged;

		private OptionList m_clientOptions = new OptionList();
		private OptionList m_serverOptions = new OptionList();
		private Size m_windowSize = new Size(80, 24);
		private int m_receiveTimeout;
		private TcpClient m_client;
		private NetworkStream m_stream;
		private SynchronizationContext m_context;

		public Telnet()
		{
		}

		public Telnet(IContainer container)
		{
			container.Add(this);
		}

		/// <summary>Options this side performs (answered WILL).</summary>
		public OptionList ClientOptions { get { return m_clientOptions; } }

		/// <summary>Options the server is asked to perform (answered DO).</summary>
		public OptionList ServerOptions { get { return m_serverOptions; } }

		public Size WindowSize
		{
			get { return m_windowSize; }
			set { m_windowSize = value; }
		}

		/// <summary>Milliseconds Receive waits; 0 waits for ever.</summary>
		public int ReceiveTimeout
		{
			get { return m_receiveTimeout; }
			set { m_receiveTimeout = value; }
		}

		public bool Connected
		{
			get { return m_client != null && m_client.Connected; }
		}

		public void Connect(string host, string port)
		{
			Close();
			m_context = SynchronizationContext.Current;
			m_client = new TcpClient(host, int.Parse(port));
			m_stream = m_client.GetStream();
			m_state = 0;
			foreach (Option option in m_clientOptions)
			{
				if (option.State == OptionState.Active)
					Write(IAC, WILL, (byte)option.Code);
			}
			foreach (Option option in m_serverOptions)
			{
				if (option.State == OptionState.Active)
					Write(IAC, DO, (byte)option.Code);
			}
			OnConnectedChanged();
		}

		/// <summary>Waits for data and returns it without the telnet commands.</summary>
		public Segment Receive()
		{
			m_client.ReceiveTimeout = m_receiveTimeout;
			byte[] buffer = new byte[1024];
			while (true)
			{
				int count = m_stream.Read(buffer, 0, buffer.Length);
				if (count == 0)
					throw new IOException("Connection closed");
				byte[] data = Interpret(buffer, count);
				if (data.Length > 0)
					return new Segment(data);
			}
		}

		/// <summary>Receives on a worker thread and raises EndReceive on the caller's thread.</summary>
		public void BeginReceive(byte[] buffer)
		{
			m_context = SynchronizationContext.Current;
			NetworkStream stream = m_stream;
			Thread thread = new Thread(delegate()
			{
				try
				{
					while (true)
					{
						int count = stream.Read(buffer, 0, buffer.Length);
						if (count == 0)
							break;
						byte[] data = Interpret(buffer, count);
						if (data.Length > 0)
						{
							Post(delegate { if (EndReceive != null) EndReceive(this, new SegmentEventArgs(new Segment(data))); });
							return;
						}
					}
				}
				catch (Exception)
				{
				}
				if (stream == m_stream)
					Post(delegate { Close(); });
			});
			thread.IsBackground = true;
			thread.Start();
		}

		public void Send(string text)
		{
			byte[] data = Encoding.Default.GetBytes(text);
			MemoryStream escaped = new MemoryStream();
			foreach (byte b in data)
			{
				escaped.WriteByte(b);
				if (b == IAC)
					escaped.WriteByte(IAC);
			}
			Write(escaped.ToArray());
		}

		public void Close()
		{
			if (m_client == null)
				return;
			m_client.Close();
			m_client = null;
			m_stream = null;
			OnConnectedChanged();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Close();
			base.Dispose(disposing);
		}

		private void OnConnectedChanged()
		{
			if (ConnectedChanged != null)
				ConnectedChanged(this, EventArgs.Empty);
		}

		private void Post(ThreadStart action)
		{
			if (m_context != null)
				m_context.Post(delegate { action(); }, null);
			else
				action();
		}

		private void Write(params byte[] data)
		{
			if (m_stream != null)
				m_stream.Write(data, 0, data.Length);
		}

		private int m_state;
		private byte m_verb;
		private List<byte> m_sub = new List<byte>();

		/// <summary>Answers the telnet commands in the data and returns the rest.</summary>
		private byte[] Interpret(byte[] buffer, int count)
		{
			List<byte> data = new List<byte>();
			for (int i = 0; i < count; i++)
			{
				byte b = buffer[i];
				switch (m_state)
				{
					case 0:
						if (b == IAC)
							m_state = 1;
						else
							data.Add(b);
						break;
					case 1:
						if (b == IAC)
						{
							data.Add(b);
							m_state = 0;
						}
						else if (b >= WILL && b <= DONT)
						{
							m_verb = b;
							m_state = 2;
						}
						else if (b == SB)
						{
							m_sub.Clear();
							m_state = 3;
						}
						else
							m_state = 0;
						break;
					case 2:
						Negotiate(m_verb, b);
						m_state = 0;
						break;
					case 3:
						if (b == IAC)
							m_state = 4;
						else
							m_sub.Add(b);
						break;
					case 4:
						if (b == SE)
						{
							SubNegotiate(m_sub.ToArray());
							m_state = 0;
						}
						else
						{
							m_sub.Add(b);
							m_state = 3;
						}
						break;
				}
			}
			return data.ToArray();
		}

		private void Negotiate(byte verb, byte code)
		{
			if (verb == DO || verb == DONT)
			{
				Option option = m_clientOptions.Find(code);
				bool agree = verb == DO && option != null;
				Write(IAC, agree ? WILL : WONT, code);
				if (agree && option.Code == OptionCode.WindowSize)
					Write(IAC, SB, code, 0, (byte)m_windowSize.Width, 0, (byte)m_windowSize.Height, IAC, SE);
				if (option != null && ClientOptionChanged != null)
					ClientOptionChanged(this, new OptionEventArgs());
			}
			else
			{
				Option option = m_serverOptions.Find(code);
				bool agree = verb == WILL && option != null;
				Write(IAC, agree ? DO : DONT, code);
				if (option != null && ServerOptionChanged != null)
					ServerOptionChanged(this, new OptionEventArgs());
			}
		}

		private void SubNegotiate(byte[] sub)
		{
			// Terminal type: the server sends SEND (1), the client answers IS (0) and its type.
			if (sub.Length >= 2 && sub[0] == (byte)OptionCode.TerminalType && sub[1] == 1)
			{
				Option option = m_clientOptions.Find(sub[0]);
				byte[] name = Encoding.ASCII.GetBytes(option != null && option.Data != null && option.Data.Length > 1 ? Encoding.ASCII.GetString(option.Data, 1, option.Data.Length - 1) : "tty");
				List<byte> reply = new List<byte>(new byte[] { IAC, SB, sub[0], 0 });
				reply.AddRange(name);
				reply.Add(IAC);
				reply.Add(SE);
				Write(reply.ToArray());
			}
		}
	}
}
