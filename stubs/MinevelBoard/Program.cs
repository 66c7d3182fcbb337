using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;

namespace MinevelBoard
{
    /// <summary>
    /// Stand-in for the DORRIVIO board: plays the board's side of the MINEVEL protocol on a serial
    /// port (one end of a socat pseudo-terminal pair). It keeps the burned configuration and the
    /// keyboards in memory, none at start, and prints one line for each command it handles.
    /// Arguments: the port path, and the maximum terminal quantity it reports once a configuration
    /// is burned (12 when not given).
    /// </summary>
    public static class Program
    {
        private const byte Stx = 0x02, Etx = 0x03, Eot = 0x04, Ack = 0x06, Nak = 0x15;

        private static string configuration;
        private static readonly Dictionary<string, string> keyboards = new Dictionary<string, string>();

        public static void Main(string[] args)
        {
            int maxTerminals = args.Length > 1 ? int.Parse(args[1]) : 12;
            using (var port = new SerialPort(args[0], 9600, Parity.None, 8, StopBits.One))
            {
                port.Open();
                Console.WriteLine("Board ready on " + args[0]);
                while (true)
                {
                    byte[] answer = Answer(ReadFrame(port), maxTerminals);
                    // One write per answer, so that the host reads all of it at once.
                    port.Write(answer, 0, answer.Length);
                }
            }
        }

        /// <summary>
        /// Skips bytes up to STX, then reads CMD and DATA up to ETX, the CRC and EOT. Returns CMD
        /// and DATA, or null when the CRC is wrong or EOT is missing.
        /// </summary>
        private static List<byte> ReadFrame(SerialPort port)
        {
            while (port.ReadByte() != Stx)
            {
            }

            var body = new List<byte>();
            for (int b = port.ReadByte(); b != Etx; b = port.ReadByte())
            {
                body.Add((byte)b);
            }

            int crc = port.ReadByte();
            bool ended = port.ReadByte() == Eot;
            return ended && body.Count > 0 && crc == Crc(body) ? body : null;
        }

        private static byte Crc(List<byte> body)
        {
            byte crc = Etx;
            foreach (byte b in body)
            {
                crc ^= b;
            }

            return crc;
        }

        private static byte[] Answer(List<byte> frame, int maxTerminals)
        {
            if (frame == null)
            {
                Console.WriteLine("Bad frame: NAK");
                return new[] { Nak };
            }

            char command = (char)frame[0];
            string data = Encoding.ASCII.GetString(frame.ToArray(), 1, frame.Count - 1);
            switch (command)
            {
                case 'A':
                    if (!data.Split(';').All(c => c.Split(',').Length == 8 && c.Split(',')[7].Split('/').All(t => t == "" || t.Split(':').Length == 3)))
                    {
                        Console.WriteLine("A: configuration not well formed: NAK");
                        return new[] { Nak };
                    }

                    configuration = data;
                    Console.WriteLine("A: configuration burned: " + data);
                    return new[] { Ack };
                case 'B':
                    if (!data.Split(';').All(k => k.Contains('=')))
                    {
                        Console.WriteLine("B: keyboards not well formed: NAK");
                        return new[] { Nak };
                    }

                    foreach (string keyboard in data.Split(';'))
                    {
                        keyboards[keyboard.Substring(0, keyboard.IndexOf('='))] = keyboard.Substring(keyboard.IndexOf('=') + 1);
                    }

                    Console.WriteLine("B: keyboards burned: " + data);
                    return new[] { Ack };
                case 'C':
                    Console.WriteLine("C: configuration asked: " + (configuration ?? "none burned"));
                    return configuration == null ? new[] { Eot } : Frame(command, configuration);
                case 'D':
                    Console.WriteLine("D: keyboards asked for terminals " + data);
                    return Frame(command, string.Join(";", data.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(id => id + "=" + (keyboards.ContainsKey(id) ? keyboards[id] : ""))));
                case 'E':
                    int quantity = configuration == null ? 2 : maxTerminals;
                    Console.WriteLine("E: maximum terminal quantity asked: " + quantity);
                    return Frame(command, quantity.ToString());
                default:
                    Console.WriteLine("Unknown command " + command + ": NAK");
                    return new[] { Nak };
            }
        }

        private static byte[] Frame(char command, string data)
        {
            var body = new List<byte> { (byte)command };
            body.AddRange(Encoding.ASCII.GetBytes(data));
            var frame = new List<byte> { Stx };
            frame.AddRange(body);
            frame.Add(Etx);
            frame.Add(Crc(body));
            frame.Add(Eot);
            return frame.ToArray();
        }
    }
}
