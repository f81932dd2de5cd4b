/*
 * Puts firmware on a device in three ways, each as a Task: a TFTP write over UDP, an anonymous FTP
 * upload, or a serial recovery through the device's boot monitor. The two network tasks read the
 * whole image file first, report status and progress, and then wait up to 60 seconds for the
 * device to be found again, throwing an IOException if it is not. The serial task pairs a
 * background thread, which copies every byte from the port into a shared buffer, with a Read
 * method that takes replies out of that buffer under a lock. Each command is written and then
 * checked against the text that came back.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Lormerio.Common;
using Lormerio.Windows.Forms;

namespace Lormerio.Platforms.Firmware
{
	/// <summary>
	/// TaskRecover raises this on the manager's thread when the user declines the recovery prompt;
	/// the task then blocks until it is cancelled.
	/// </summary>
	public delegate void RecoveryCancelEventHandler();

	/// <summary>What a recovery erases before it writes the firmware.</summary>
	public enum EraseType
	{
		/// <summary>
		/// TaskRecover sends this to the boot monitor as "EF" and EraseAll as "EA".
		/// </summary>
		EraseFirmware,
		EraseAll
	}

	/// <summary>A model in the recovery dialog's list.</summary>
	public class DevicePair
	{
		private FirmwareType m_type;

		public DevicePair(FirmwareType type)
		{
			m_type = type;
		}

		public FirmwareType FirmwareType
		{
			get { return m_type; }
		}

		public override string ToString()
		{
			// For example, name "A" and ID "1" give "A (1)".
			return m_type.Name + " (" + m_type.ID + ")";
		}
	}

	/// <summary>Writes a firmware image to a device by TFTP and waits for it to come back.</summary>
	public class TaskSetPartition : Task
	{
		/// <summary>
		/// These are the TFTP opcodes and the fixed block size; a data packet shorter than 512
		/// bytes tells the server the transfer is over.
		/// </summary>
		private const int WriteRequest = 2, Data = 3, Ack = 4, Error = 5, BlockSize = 512;
		private string m_file;
		private bool m_allowPingThread;

		public TaskSetPartition(Device device, string file, bool allowPingThread)
		{
			Device = device;
			m_file = file;
			m_allowPingThread = allowPingThread;
		}

		/// <summary>The main window looks for the device again when the task is done.</summary>
		public bool AllowPingThread
		{
			get { return m_allowPingThread; }
		}

		protected override void Run()
		{
			byte[] image = File.ReadAllBytes(m_file);
			Status(string.Format(LtxResource.GetString("Text", "UpdateFirmware"), Device.Address), 6);
			// Binding to the finder's adapter address makes the packets leave through the adapter
			// the device was found on; port 0 lets the system pick a free port.
			IPAddress local = Device.Finder != null && Device.Finder.NetworkInterface != null ? Device.Finder.NetworkInterface.Address : IPAddress.Any;
			using (UdpClient client = new UdpClient(new IPEndPoint(local, 0)))
			{
				// 69 is the TFTP port; only the write request is sent there.
				IPEndPoint server = new IPEndPoint(Device.Address, 69);
				// The write request is the opcode, the file name and the mode "octet" (binary),
				// each string ended by a zero byte.
				byte[] packet = Device.Concat(new byte[] { 0, WriteRequest }, Encoding.ASCII.GetBytes(Path.GetFileName(m_file) + "\0octet\0"));
				// The +1 always adds a final short packet. With 1000 bytes, blocks is 2: 512 and
				// 488 bytes. With 1024 bytes, blocks is 3, and block 3 is empty.
				int blocks = image.Length / BlockSize + 1;
				// block is the number whose ack is awaited; the write request is acknowledged as
				// block 0 and data block N as N.
				for (int block = 0; block <= blocks; )
				{
					CheckCancel();
					IPEndPoint from = null;
					byte[] reply = null;
					// The same packet is sent up to five times, with two seconds for each reply,
					// so a lost packet or ack is resent; five silences fail with CommError.
					for (int tries = 0; reply == null; tries++)
					{
						if (tries == 5)
							throw new IOException(LtxResource.GetString("Exception", "CommError"));
						client.Send(packet, packet.Length, server);
						reply = Device.Receive(client, out from, DateTime.Now.AddSeconds(2));
					}
					// An error packet carries its message from byte 4 on; the -5 drops the
					// trailing zero byte.
					if (reply[1] == Error)
						throw new IOException(Encoding.ASCII.GetString(reply, 4, reply.Length - 5));
					// A reply that is not the ack for the expected block, such as a late
					// duplicate, is dropped, and the loop sends the current packet again.
					if (reply[1] != Ack || ((reply[2] << 8) | reply[3]) != block)
						continue;
					// The server answers from its own transfer port, and every later packet goes
					// there.
					server = from;
					Progress(block, blocks);
					// The ack for the last block ends the transfer.
					if (++block > blocks)
						break;
					// For the empty final block of a 1024-byte image, offset is 1024 and the count
					// is 0.
					int offset = (block - 1) * BlockSize;
					packet = Device.Concat(new byte[] { 0, Data, (byte)(block >> 8), (byte)block }, Device.Slice(image, offset, Math.Min(BlockSize, image.Length - offset)));
				}
			}
			Status(LtxResource.GetString("Text", "WaitForNewBoot"), 9);
			// The device restarts into the new image, so it is looked for again for up to 60
			// seconds.
			if (!Device.WaitForDevice(60))
				throw new IOException(string.Format(LtxResource.GetString("Text", "DeviceNotFound"), Device.Address));
		}

		public override string ToString()
		{
			return LtxResource.GetString("Text", "UpgradeFirmware");
		}
	}

	/// <summary>Puts a firmware image on a device by FTP and waits for it to come back.</summary>
	public class TaskPutFileViaFTP : Task
	{
		private string m_file;

		public TaskPutFileViaFTP(Device device, string file)
		{
			Device = device;
			m_file = file;
			// Failures are logged rather than shown.
			LogErrors = true;
		}

		protected override void Run()
		{
			Status(string.Format(LtxResource.GetString("Text", "UpdateFirmware"), Device.Address), 6);
			// The file goes to the FTP root under its own name.
			FtpWebRequest request = (FtpWebRequest)WebRequest.Create("ftp://" + Device.Address + "/" + Path.GetFileName(m_file));
			request.Method = WebRequestMethods.Ftp.UploadFile;
			// This is an anonymous login with an empty password.
			request.Credentials = new NetworkCredential("anonymous", "");
			request.UseBinary = true;
			request.UsePassive = true;
			request.Timeout = XToolResource.FtpWriteTimeout;
			request.ReadWriteTimeout = XToolResource.FtpReadTimeout;
			byte[] image = File.ReadAllBytes(m_file);
			using (Stream stream = request.GetRequestStream())
				stream.Write(image, 0, image.Length);
			// Getting the response after the stream is closed finishes the upload; a server
			// refusal shows up here as a WebException.
			request.GetResponse().Close();
			// The image is written in one call, so progress is a single step.
			Progress(1, 1);
			Status(LtxResource.GetString("Text", "WaitForNewBoot"), 9);
			if (!Device.WaitForDevice(60))
				throw new IOException(string.Format(LtxResource.GetString("Text", "DeviceNotFound"), Device.Address));
		}

		public override string ToString()
		{
			return LtxResource.GetString("Text", "UpgradeFirmware");
		}
	}

	/// <summary>
	/// Writes a firmware image through a device's serial port with its boot monitor: ESC until it prompts '>',
	/// "EA" or "EF" to erase all or the firmware, "L" and the size, the image, then "G" to boot it.
	/// </summary>
	public class TaskRecover : Task
	{
		public event RecoveryCancelEventHandler RecoveryCancel;

		private int m_comPort;
		private string m_file;
		private EraseType m_erase;
		private bool m_persist;
		private FirmwareType m_type;
		private string m_version;
		private Stream m_port;
		/// <summary>
		/// ReadPort fills this buffer and Read empties it; both lock it.
		/// </summary>
		private StringBuilder m_input = new StringBuilder();

		/// <param name="persist">Keep waiting for the boot monitor until it answers or the user cancels.</param>
		public TaskRecover(int comPort, string file, EraseType erase, bool persist, FirmwareType type, string version)
		{
			m_comPort = comPort;
			m_file = file;
			m_erase = erase;
			m_persist = persist;
			m_type = type;
			m_version = version;
		}

		public override string CancelText
		{
			get { return LtxResource.GetString("Message", "RecoveryCancelled"); }
		}

		protected override void Run()
		{
			XToolResource.WriteToLogFile(string.Format("Recover: {0} through COM{1}, device port {2}, DeviceInstaller {3}", m_type.Name, m_comPort, m_type.DevicePort, m_version), true);
			byte[] image = File.ReadAllBytes(m_file);
			Status(LtxResource.GetString("Task", "Recover"), 6);
			// The port must be open before the reader thread starts, since ReadPort reads m_port.
			m_port = OpenPort("COM" + m_comPort);
			try
			{
				Thread reader = new Thread(ReadPort);
				// The thread is a background thread. It ends when the finally block closes the
				// port and ReadByte fails.
				reader.IsBackground = true;
				reader.Start();
				if (MessageBox.Show(LtxResource.GetString("Message", "EvolutionSerialRecovery"), LtxResource.GetString("Caption", "EvolutionSerialRecovery"), MessageBoxButtons.OKCancel) != DialogResult.OK)
				{
					// On any answer but OK, the RecoveryCancel handlers run on the manager's
					// thread. Wait(int.MaxValue) then holds the task until it is cancelled, and
					// Wait throws at that point.
					if (RecoveryCancel != null)
						Manager.Raise(delegate { RecoveryCancel(); });
					Wait(int.MaxValue);
				}
				// Each pass waits up to 200 ms for '>' and otherwise sends ESC; any text without
				// '>' is discarded. With m_persist, only cancelling ends this loop; otherwise it
				// fails after 30 seconds.
				DateTime end = DateTime.Now.AddSeconds(30);
				while (!Read(">", 200).EndsWith(">"))
				{
					CheckCancel();
					if (!m_persist && DateTime.Now > end)
						throw new IOException(LtxResource.GetString("Exception", "CommError"));
					Write(new byte[] { 0x1B }, 0, 1);
				}
				Command(m_erase == EraseType.EraseAll ? "EA\r" : "EF\r", ">");
				// For a 100000-byte image this sends "L100000\r"; the image is sent only after the
				// monitor answers "READY".
				Command("L" + image.Length + "\r", "READY\r\n");
				// The image goes in 1024-byte chunks, with a cancel check before each chunk.
				for (int offset = 0; offset < image.Length; offset += 1024)
				{
					CheckCancel();
					Write(image, offset, Math.Min(1024, image.Length - offset));
					Progress(offset, image.Length);
				}
				// The monitor has up to 30 seconds to take the image; a reply that does not begin
				// with "OK" becomes the exception message, without the prompt and line ends.
				string reply = Read(">", 30000);
				if (!reply.StartsWith("OK"))
					throw new IOException(reply.TrimEnd('>', '\r', '\n'));
				// "G" boots the new firmware; the monitor must answer "BOOT".
				Command("G\r", "BOOT\r\n");
			}
			finally
			{
				// Closing the port also stops the reader thread.
				m_port.Close();
			}
		}

		/// <summary>
		/// The serial port at 9600 8N1. Under Mono it is the device file the name links to: Mono's SerialPort
		/// cannot open a pseudo-terminal, whose modem lines cannot be set.
		/// </summary>
		private static Stream OpenPort(string name)
		{
			// Under Unix, a buffer of 1 passes bytes through one at a time; no line settings are
			// made on this path.
			if (Environment.OSVersion.Platform == PlatformID.Unix)
				return new FileStream(name, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
			SerialPort port = new SerialPort(name, 9600, Parity.None, 8, StopBits.One);
			port.Open();
			return port.BaseStream;
		}

		private void ReadPort()
		{
			try
			{
				int b;
				// -1 at the end of the stream ends the loop. Any exception, such as the port being
				// closed, ends the thread silently. Each byte is stored as the char with the same
				// code.
				while ((b = m_port.ReadByte()) >= 0)
				{
					lock (m_input)
						m_input.Append((char)b);
				}
			}
			catch (Exception)
			{
			}
		}

		private void Write(byte[] data, int offset, int count)
		{
			m_port.Write(data, offset, count);
			// Flushing after every write pushes each command or chunk out before its reply is
			// awaited.
			m_port.Flush();
		}

		private void Command(string command, string expected)
		{
			byte[] data = Encoding.ASCII.GetBytes(command);
			Write(data, 0, data.Length);
			// On timeout Read returns partial text, so EndsWith tells whether the expected ending
			// arrived within 5 seconds.
			if (!Read(expected, 5000).EndsWith(expected))
				throw new IOException(LtxResource.GetString("Exception", "CommError"));
		}

		/// <summary>Takes what the port sent up to the expected ending, or all of it when the time is up.</summary>
		private string Read(string ending, int milliseconds)
		{
			// Example: the buffer holds "\r\nOK\r\n>" and the ending is ">". found is 6 and length
			// is 7, so all 7 chars are removed and "OK\r\n>" is returned.
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (true)
			{
				lock (m_input)
				{
					string text = m_input.ToString();
					int found = text.IndexOf(ending);
					if (found >= 0 || DateTime.Now >= end)
					{
						// On timeout, everything received so far is taken, and the caller sees
						// that it lacks the ending.
						int length = found >= 0 ? found + ending.Length : text.Length;
						m_input.Remove(0, length);
						return text.Substring(0, length).TrimStart('\r', '\n');
					}
				}
				// The method sleeps outside the lock so the reader thread can append in the
				// meantime.
				Thread.Sleep(20);
			}
		}

		public override string ToString()
		{
			return LtxResource.GetString("Task", "Recover");
		}
	}
}
