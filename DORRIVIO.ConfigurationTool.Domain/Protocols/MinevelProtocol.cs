using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DORRIVIO.ConfigurationTool.Domain.Entities;
using DORRIVIO.ConfigurationTool.Domain.Enums;
using DORRIVIO.ConfigurationTool.Domain.EventArgs;
using DORRIVIO.ConfigurationTool.Domain.ValidationRules;
using Velretor.Framework.DomainModel.Comms;

namespace DORRIVIO.ConfigurationTool.Domain.Protocols
{
	/// <summary>
	/// MINEVEL protocol over the framework's serial port. A frame is STX, CMD, DATA, ETX, CRC, EOT:
	/// CMD is 'A' plus the ProtocolCommand, DATA is ASCII text and CRC is the XOR of CMD, DATA and
	/// ETX. Each exchange opens the port, sends one frame, waits for ACK or a reply frame, and
	/// closes the port.
	/// </summary>
	public class MinevelProtocol : IMinevelProtocol
	{
		private const byte Stx = 0x02;
		private const byte Etx = 0x03;
		private const byte Eot = 0x04;
		private const byte Ack = 0x06;
		private const byte Nak = 0x15;

		private readonly IComm comm = new SerialComm();
		private BoardConfiguration lastGottenConfiguration;

		public event EventHandler Connecting = delegate { };

		public event EventHandler Connected = delegate { };

		public event EventHandler Disconnecting = delegate { };

		public event EventHandler<ErrorOccurredEventArgs> Disconnected = delegate { };

		public string Port { get; set; }

		public int MaxTerminalQuantityAllowed { get; private set; }

		/// <summary>
		/// Sends the controllers and terminals; the board answers ACK once they are burned, which
		/// makes the maximum terminal quantity asked before stale (0 until asked again).
		/// </summary>
		public void SendConfiguration(BoardConfiguration config)
		{
			Validate(config);
			Exchange(ProtocolCommand.SendConfiguration, string.Join(";", config.Controllers.Select(c =>
				string.Join(",", c.ControllerId, c.Type, c.Port, c.Baud, c.DataBits, c.Parity, c.StopBits,
					string.Join("/", c.Terminals.Select(t => t.TerminalId + ":" + t.WiredId + ":" + t.IsAlphaKey))))));
			MaxTerminalQuantityAllowed = 0;
		}

		/// <summary>
		/// Sends the keyboard of every terminal as TerminalId=Keyboard; the board answers ACK.
		/// </summary>
		public void SendKeyboardLayout(BoardConfiguration config)
		{
			Validate(config);
			Exchange(ProtocolCommand.SendKeyboard, string.Join(";", Terminals(config).Select(t => t.TerminalId + "=" + t.Keyboard)));
		}

		/// <summary>
		/// Asks for the keyboards of the terminals of config and sets them; config is then the last
		/// gotten configuration.
		/// </summary>
		public void GetKeyboardLayout(BoardConfiguration config)
		{
			string reply = Exchange(ProtocolCommand.GetKeyboard, string.Join(",", Terminals(config).Select(t => t.TerminalId)));
			Dictionary<string, string> keyboards = reply.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
				.ToDictionary(k => k.Split('=')[0], k => k.Substring(k.IndexOf('=') + 1));

			foreach (Terminal terminal in Terminals(config))
			{
				string keyboard;
				if (!keyboards.TryGetValue(terminal.TerminalId.ToString(), out keyboard))
				{
					throw new IOException("The board sent no keyboard for the terminal " + terminal.TerminalId);
				}

				terminal.Keyboard = keyboard;
			}

			lastGottenConfiguration = config;
		}

		public BoardConfiguration GetLastGottenConfiguration()
		{
			return lastGottenConfiguration;
		}

		public void GetMaxTerminalQuantityAllowed()
		{
			string reply = Exchange(ProtocolCommand.GetMaxTerminalQuantityAllowed, string.Empty);
			int quantity;
			if (!int.TryParse(reply, out quantity))
			{
				throw new IOException("The board sent no number as the maximum terminal quantity: " + reply);
			}

			MaxTerminalQuantityAllowed = quantity;
		}

		/// <summary>
		/// The frame that asks the board for its configuration.
		/// </summary>
		public byte[] RequestBoardConfigurationCommand()
		{
			return Frame(ProtocolCommand.GetConfiguration, string.Empty);
		}

		/// <summary>
		/// Builds a new board configuration from a configuration reply frame. The keyboards stay
		/// empty until GetKeyboardLayout fills them.
		/// </summary>
		public BoardConfiguration GetBoardConfiguration(byte[] response)
		{
			string payload = ReadFrame(response, ProtocolCommand.GetConfiguration);
			BoardConfiguration config = new BoardConfiguration
			{
				Id = Guid.NewGuid(),
				Name = "Gotten from the Board " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
			};

			try
			{
				foreach (string[] fields in payload.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Split(',')))
				{
					if (fields.Length != 8)
					{
						throw new FormatException("A controller has " + fields.Length + " fields instead of 8");
					}

					Controller controller = Controller.CreateController(Guid.NewGuid(), int.Parse(fields[0]), fields[1], fields[2],
						int.Parse(fields[3]), fields[5], int.Parse(fields[4]), fields[6]);
					foreach (string[] ids in fields[7].Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Split(':')))
					{
						controller.Terminals.Add(Terminal.CreateTerminal(Guid.NewGuid(), int.Parse(ids[1]), int.Parse(ids[0]), string.Empty, int.Parse(ids[2])));
					}

					config.Controllers.Add(controller);
				}
			}
			catch (Exception ex)
			{
				throw new IOException("The configuration sent by the board is not well formed", ex);
			}

			return config;
		}

		/// <summary>
		/// Says what came back instead of a configuration: empty for a single EOT, the board having
		/// no configuration burned.
		/// </summary>
		public string CheckResponse(byte[] response)
		{
			byte[] received = response.TakeWhile(b => b != 0).ToArray();
			if (received.Length == 1 && received[0] == Eot)
			{
				return string.Empty;
			}

			if (received.Length == 0)
			{
				return "The board answered nothing.";
			}

			if (received[0] == Nak)
			{
				return "The board answered NAK.";
			}

			return "The board answered unknown bytes: " + string.Join(" ", received);
		}

		private static void Validate(BoardConfiguration config)
		{
			foreach (Controller controller in config.Controllers)
			{
				TerminalRules.Validate(controller.Terminals);
			}
		}

		private static IEnumerable<Terminal> Terminals(BoardConfiguration config)
		{
			return config.Controllers.SelectMany(c => c.Terminals);
		}

		private static byte[] Frame(ProtocolCommand command, string data)
		{
			List<byte> body = new List<byte> { (byte)('A' + (int)command) };
			body.AddRange(Encoding.ASCII.GetBytes(data));

			List<byte> frame = new List<byte> { Stx };
			frame.AddRange(body);
			frame.Add(Etx);
			frame.Add(Crc(body));
			frame.Add(Eot);
			return frame.ToArray();
		}

		private static byte Crc(IEnumerable<byte> body)
		{
			return body.Aggregate(Etx, (crc, b) => (byte)(crc ^ b));
		}

		/// <summary>
		/// Walks ProtocolState over the bytes up to EOT, checks the CRC and the command, and returns
		/// the DATA text. A NAK before the frame fails it; bytes after EOT are not read.
		/// </summary>
		private static string ReadFrame(IEnumerable<byte> bytes, ProtocolCommand command)
		{
			ProtocolState state = ProtocolState.Stx;
			List<byte> body = new List<byte>();
			byte crc = 0;

			using (IEnumerator<byte> reader = bytes.GetEnumerator())
			{
				while (state != ProtocolState.Ack && reader.MoveNext())
				{
					byte b = reader.Current;
					switch (state)
					{
						case ProtocolState.Stx:
							if (b == Nak)
							{
								throw new IOException("The board answered NAK to " + command);
							}

							state = b == Stx ? ProtocolState.Etx : ProtocolState.Stx;
							break;
						case ProtocolState.Etx:
							if (b == Etx)
							{
								state = ProtocolState.Crc;
							}
							else
							{
								body.Add(b);
							}

							break;
						case ProtocolState.Crc:
							crc = b;
							state = ProtocolState.Eot;
							break;
						case ProtocolState.Eot:
							if (b != Eot)
							{
								throw new IOException("The reply frame does not end with EOT");
							}

							state = ProtocolState.Ack;
							break;
					}
				}
			}

			if (state != ProtocolState.Ack)
			{
				throw new IOException("The reply frame is incomplete");
			}

			if (Crc(body) != crc)
			{
				throw new IOException("The reply frame fails its CRC");
			}

			if (body.Count == 0 || body[0] != (byte)('A' + (int)command))
			{
				throw new IOException("The reply frame is not the answer to " + command);
			}

			return Encoding.ASCII.GetString(body.ToArray(), 1, body.Count - 1);
		}

		private IEnumerable<byte> Incoming()
		{
			while (true)
			{
				yield return (byte)comm.ReadByte();
			}
		}

		/// <summary>
		/// Sends one command and waits for its answer: the DATA of the reply frame, which is then
		/// acknowledged, or ACK alone for the Send commands.
		/// </summary>
		private string Exchange(ProtocolCommand command, string data)
		{
			Exception error = null;
			try
			{
				Connecting(this, System.EventArgs.Empty);
				comm.Port = Port;
				comm.Connect();
				Connected(this, System.EventArgs.Empty);

				comm.Write(Frame(command, data));
				if (command == ProtocolCommand.SendConfiguration || command == ProtocolCommand.SendKeyboard)
				{
					int reply = comm.ReadByte();
					if (reply != Ack)
					{
						throw new IOException(reply == Nak ? "The board answered NAK to " + command : "The board answered " + reply + " instead of ACK to " + command);
					}

					return string.Empty;
				}

				string replyData = ReadFrame(Incoming(), command);
				comm.Write(new[] { Ack });
				return replyData;
			}
			catch (Exception ex)
			{
				error = ex;
				throw;
			}
			finally
			{
				Disconnecting(this, System.EventArgs.Empty);
				comm.Disconnect();
				Disconnected(this, new ErrorOccurredEventArgs(command, error));
			}
		}
	}
}
