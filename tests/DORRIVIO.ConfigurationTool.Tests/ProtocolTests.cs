/*
 * Exercises MinevelProtocol over pseudo-terminal serial ports made by SerialPair. BoardJobTests
 * run each job against a board process started by SerialPair.Board and read the result back.
 * ProtocolErrorTests hold the far end of a socat pair themselves and answer each outgoing frame by
 * hand to force NAK, CRC, timeout and validation failures. ReplyTests hand byte arrays straight to
 * the parsing calls. The frames built here start with STX (2), close the payload with ETX (3), add
 * an XOR check byte, and end with EOT (4). xUnit builds a new class instance per test, so the two
 * disposable classes get a fresh port process and protocol each time and tear them down
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using DORRIVIO.ConfigurationTool.Domain.Comms;
using DORRIVIO.ConfigurationTool.Domain.Entities;
using DORRIVIO.ConfigurationTool.Domain.Enums;
using DORRIVIO.ConfigurationTool.Domain.EventArgs;
using DORRIVIO.ConfigurationTool.Domain.Exceptions;
using DORRIVIO.ConfigurationTool.Domain.Protocols;
using Velretor.Framework.DomainModel.Comms;
using Xunit;

namespace DORRIVIO.ConfigurationTool.Tests
{
    /// <summary>
    /// The board jobs against the board stand-in, a fresh one for each test.
    /// </summary>
    public class BoardJobTests : IDisposable
    {
        private const string Port = "COM201";
        /// <summary>
        /// The 7 is handed to the board process as its terminal limit; the burn test expects to
        /// read it back once a configuration is sent.
        /// </summary>
        private readonly SerialPair board = SerialPair.Board(Port, 7);
        private readonly MinevelProtocol protocol = new MinevelProtocol { Port = Port };

        public void Dispose()
        {
            board.Dispose();
        }

        /// <summary>
        /// Two controllers with three terminals; the keyboards keep empty keys.
        /// </summary>
        internal static BoardConfiguration Sample(bool withKeyboards = true, int secondWiredId = 2)
        {
            // Both controllers use different port settings, so a round trip that mixed them up
            // would show in Fields.
            var board = BoardConfiguration.CreateBoardConfiguration(Guid.NewGuid(), "Sample");
            var first = Controller.CreateController(Guid.NewGuid(), 1, "DORRIVIO2", "COM1", 9600, "None", 8, "One");
            first.Terminals.Add(Terminal.CreateTerminal(Guid.NewGuid(), 1, 1, withKeyboards ? "1,2,3,,,4,5,6,,,7,8,9,,,N,0,Y,," : "", 0));
            // Passing 1 for secondWiredId gives both terminals of the first controller the same
            // value, which ProtocolErrorTests expect to fail the Pump Terminal Id uniqueness rule.
            first.Terminals.Add(Terminal.CreateTerminal(Guid.NewGuid(), secondWiredId, 2, withKeyboards ? "0,1,A,B,,Z,N,Y" : "", 1));
            var second = Controller.CreateController(Guid.NewGuid(), 2, "DORRIVIO2", "COM2", 19200, "Even", 7, "Two");
            second.Terminals.Add(Terminal.CreateTerminal(Guid.NewGuid(), 1, 3, withKeyboards ? ",,,," : "", 0));
            board.Controllers.Add(first);
            board.Controllers.Add(second);
            return board;
        }

        /// <summary>
        /// Each controller becomes one comma string of its settings, with its terminals joined by
        /// "/" as TerminalId:WiredId:IsAlphaKey. Guids, names and keyboards are left out, so
        /// comparing two boards checks only what the configuration reply carries.
        /// </summary>
        private static IEnumerable<string> Fields(BoardConfiguration config)
        {
            return config.Controllers.Select(c => string.Join(",", c.ControllerId, c.Type, c.Port, c.Baud, c.DataBits, c.Parity, c.StopBits,
                string.Join("/", c.Terminals.Select(t => t.TerminalId + ":" + t.WiredId + ":" + t.IsAlphaKey))));
        }

        /// <summary>
        /// Asks for the configuration the way MainViewModel.GetConfiguration does.
        /// </summary>
        private byte[] RequestConfiguration()
        {
            // Opens its own connection rather than going through the protocol, and disposing it
            // closes the port before the protocol needs it again.
            using (var commSerial = new CommSerial { Port = Port })
            {
                commSerial.Connect();
                commSerial.Write(protocol.RequestBoardConfigurationCommand());
                return commSerial.Read();
            }
        }

        [Fact]
        public void Send_configuration_then_get_it_back()
        {
            var sent = Sample();
            protocol.SendConfiguration(sent);

            byte[] response = RequestConfiguration();
            // A framed reply starts with STX; a board with nothing burned answers EOT instead, as
            // the last test shows.
            Assert.Equal(2, response[0]);
            var gotten = protocol.GetBoardConfiguration(response);

            Assert.Equal(Fields(sent), Fields(gotten));
            Assert.StartsWith("Gotten from the Board ", gotten.Name);
            // The configuration reply carries no keyboards, so every parsed terminal comes back
            // with an empty one.
            Assert.All(gotten.Controllers.SelectMany(c => c.Terminals), t => Assert.Equal("", t.Keyboard));
            // The parsed board gets a new Id, not the one that was sent.
            Assert.DoesNotContain(gotten.Id, new[] { sent.Id });
        }

        [Fact]
        public void Send_keyboard_layout_then_get_it_back()
        {
            var sent = Sample();
            protocol.SendKeyboardLayout(sent);

            // The asked board starts with empty keyboards, so the comparison below passes only if
            // GetKeyboardLayout fills them into this same object.
            var asked = Sample(withKeyboards: false);
            protocol.GetKeyboardLayout(asked);

            Assert.Same(asked, protocol.GetLastGottenConfiguration());
            Assert.Equal(sent.Controllers.SelectMany(c => c.Terminals).Select(t => t.Keyboard),
                asked.Controllers.SelectMany(c => c.Terminals).Select(t => t.Keyboard));
        }

        [Fact]
        public void Max_terminal_quantity_is_not_available_until_a_configuration_is_burned()
        {
            // Before anything is burned the board reports 2.
            protocol.GetMaxTerminalQuantityAllowed();
            Assert.Equal(2, protocol.MaxTerminalQuantityAllowed);

            protocol.SendConfiguration(Sample());
            // Sending a configuration clears the cached value to 0 until it is asked for again,
            // which then returns the 7 given to SerialPair.Board.
            Assert.Equal(0, protocol.MaxTerminalQuantityAllowed);
            protocol.GetMaxTerminalQuantityAllowed();
            Assert.Equal(7, protocol.MaxTerminalQuantityAllowed);
        }

        [Fact]
        public void No_configuration_burned_answers_EOT()
        {
            byte[] response = RequestConfiguration();

            Assert.Equal(new byte[] { 4 }, response);
            // CheckResponse returns an empty string for a lone EOT.
            Assert.Equal("", protocol.CheckResponse(response));
        }
    }

    /// <summary>
    /// Error paths, the test answering from the other end of a pair.
    /// </summary>
    public class ProtocolErrorTests : IDisposable
    {
        private const string Port = "COM202";
        /// <summary>
        /// socat links COM202 to COM202.peer; the protocol uses the first and the test reads and
        /// writes the second.
        /// </summary>
        private readonly SerialPair pair = SerialPair.Peer(Port, "COM202.peer");
        /// <summary>
        /// With a 3000 ms read timeout, AnswerNextFrame throws a TimeoutException instead of
        /// hanging when no frame comes.
        /// </summary>
        private readonly SerialPort peer = new SerialPort("COM202.peer") { ReadTimeout = 3000 };
        private readonly MinevelProtocol protocol = new MinevelProtocol { Port = Port };

        public ProtocolErrorTests()
        {
            peer.Open();
        }

        public void Dispose()
        {
            peer.Close();
            pair.Dispose();
        }

        private void AnswerNextFrame(params byte[] answer)
        {
            // Discards everything up to and including the EOT that ends the protocol's outgoing
            // frame, so the answer goes out only after the request is complete.
            while (peer.ReadByte() != 4)
            {
            }

            peer.Write(answer, 0, answer.Length);
        }

        [Fact]
        public void Terminals_breaking_the_rules_are_not_sent()
        {
            var events = 0;
            protocol.Connecting += (s, e) => events++;

            // Validation fails before any connection is made, so no Connecting event fires and no
            // byte reaches the peer.
            var ex = Assert.Throws<ValidationException>(() => protocol.SendConfiguration(BoardJobTests.Sample(secondWiredId: 1)));

            // The rule's own reason is wrapped as the inner exception.
            Assert.Contains("Pump Terminal Id must be unique", ex.InnerException.Message);
            Assert.Equal(0, events);
            Assert.Equal(0, peer.BytesToRead);
        }

        [Fact]
        public void A_NAK_fails_a_send_and_a_question()
        {
            // The send blocks waiting for a reply, so it runs on another task while this thread
            // answers. GetAwaiter().GetResult() rethrows the task's own exception rather than an
            // AggregateException.
            var sending = Task.Run(() => protocol.SendConfiguration(BoardJobTests.Sample()));
            AnswerNextFrame(0x15);
            var ex = Assert.Throws<IOException>(() => sending.GetAwaiter().GetResult());
            Assert.Contains("NAK", ex.Message);

            // The same protocol instance is reused, so a failed send does not stop the next
            // command from using the port.
            var asking = Task.Run(() => protocol.GetMaxTerminalQuantityAllowed());
            AnswerNextFrame(0x15);
            ex = Assert.Throws<IOException>(() => asking.GetAwaiter().GetResult());
            Assert.Contains("NAK", ex.Message);
        }

        [Fact]
        public void A_reply_with_a_wrong_CRC_fails()
        {
            var asking = Task.Run(() => protocol.GetMaxTerminalQuantityAllowed());
            // The check byte is the XOR of every byte from the one after STX through ETX, the same
            // rule as in ReplyTests.
            byte crc = (byte)('E' ^ '1' ^ '2' ^ 3);
            // Flipping every bit with 0xFF guarantees the check byte is wrong while the frame
            // layout stays intact.
            AnswerNextFrame(2, (byte)'E', (byte)'1', (byte)'2', 3, (byte)(crc ^ 0xFF), 4);

            var ex = Assert.Throws<IOException>(() => asking.GetAwaiter().GetResult());
            Assert.Contains("CRC", ex.Message);
        }

        [Fact]
        public void SerialComm_reads_and_echoes_only_the_bytes_that_came()
        {
            using (var serialComm = new SerialComm { Port = Port, IsEchoEnabled = true })
            {
                serialComm.Connect();
                peer.Write(new byte[] { 65, 66, 67 }, 0, 3);

                // Read returns exactly the three bytes that arrived, with no padding.
                Assert.Equal(new byte[] { 65, 66, 67 }, serialComm.Read());
                Assert.Equal(new[] { 65, 66, 67 }, new[] { peer.ReadByte(), peer.ReadByte(), peer.ReadByte() });
                // The echo sends back only those three bytes and nothing more.
                Assert.Equal(0, peer.BytesToRead);
            }
        }

        [Fact]
        public void No_board_times_out_and_the_events_tell_it_in_order()
        {
            var events = new List<string>();
            ErrorOccurredEventArgs disconnected = null;
            protocol.Connecting += (s, e) => events.Add("Connecting");
            protocol.Connected += (s, e) => events.Add("Connected");
            protocol.Disconnecting += (s, e) => events.Add("Disconnecting");
            protocol.Disconnected += (s, e) => { events.Add("Disconnected"); disconnected = e; };

            // The peer is open but never answers, so the read times out.
            var ex = Assert.Throws<TimeoutException>(() => protocol.GetMaxTerminalQuantityAllowed());

            Assert.Equal(new[] { "Connecting", "Connected", "Disconnecting", "Disconnected" }, events);
            // The Disconnected arguments carry the failing command and the very exception that was
            // thrown.
            Assert.Equal(ProtocolCommand.GetMaxTerminalQuantityAllowed, disconnected.ProtocolCommand);
            Assert.Same(ex, disconnected.Exception);
        }
    }
}

namespace DORRIVIO.ConfigurationTool.Tests
{
    /// <summary>
    /// What MainViewModel.GetConfiguration does with a reply that is not a good configuration.
    /// </summary>
    public class ReplyTests
    {
        /// <summary>
        /// No Port is set, because these calls only parse byte arrays.
        /// </summary>
        private readonly MinevelProtocol protocol = new MinevelProtocol();

        [Theory]
        [InlineData(new byte[] { 0x15, 0, 0 }, "NAK")]
        [InlineData(new byte[] { 0, 0, 0 }, "nothing")]
        [InlineData(new byte[] { 0x41, 0x42, 0 }, "unknown bytes: 65 66")]
        public void CheckResponse_says_what_came_back(byte[] response, string text)
        {
            // A leading NAK reports "NAK" and all zeros report "nothing". Any other bytes are
            // listed in decimal, so 0x41 0x42 gives "65 66", and the trailing zero is not listed.
            Assert.Contains(text, protocol.CheckResponse(response));
        }

        /// <summary>
        /// The first payload has seven fields and no terminal list. The second gives "fast" as the
        /// baud rate.
        /// </summary>
        [Theory]
        [InlineData("1,DORRIVIO2,COM1,9600,8,None,One")]
        [InlineData("1,DORRIVIO2,COM1,fast,8,None,One,1:1:0")]
        public void A_configuration_that_is_not_well_formed_fails(string payload)
        {
            var frame = new List<byte> { 2, (byte)'C' };
            frame.AddRange(System.Text.Encoding.ASCII.GetBytes(payload));
            frame.Add(3);
            // The check byte is XORed over 'C', the payload and ETX, so it is correct and the
            // failure can come only from the content.
            frame.Add(frame.Skip(1).Aggregate((byte)0, (crc, b) => (byte)(crc ^ b)));
            frame.Add(4);

            var ex = Assert.Throws<IOException>(() => protocol.GetBoardConfiguration(frame.ToArray()));
            Assert.Contains("not well formed", ex.Message);
        }
    }
}
