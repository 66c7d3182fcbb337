using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace DORRIVIO.ConfigurationTool.Tests
{
    /// <summary>
    /// A process on a socat pseudo-terminal pair in the working directory: either the board
    /// stand-in (through its start script) or socat alone, the test then holding the other end.
    /// </summary>
    public sealed class SerialPair : IDisposable
    {
        private readonly Process process;

        private SerialPair(string file, string arguments, params string[] links)
        {
            process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            for (int i = 0; i < 100 && !Array.TrueForAll(links, File.Exists); i++)
            {
                Thread.Sleep(50);
            }
        }

        public static SerialPair Board(string port, int maxTerminals)
        {
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", ".."));
            var pair = new SerialPair("bash", Path.Combine(root, "stubs", "MinevelBoard", "start-board.sh") + " " + port + " " + maxTerminals);
            // The board prints a line once it holds its end of the pair.
            pair.process.StandardOutput.ReadLine();
            return pair;
        }

        public static SerialPair Peer(string port, string peer)
        {
            return new SerialPair("socat", "pty,raw,echo=0,link=" + port + " pty,raw,echo=0,link=" + peer, port, peer);
        }

        public void Dispose()
        {
            Process.Start("kill", "-TERM " + process.Id).WaitForExit();
            process.WaitForExit();
        }
    }
}
