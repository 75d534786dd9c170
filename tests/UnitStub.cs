/*
 * UnitStub starts a Python script as a fake main unit on a free loopback port, in its own
 * temporary folder, and points the program's shared connection settings at it. The constructor
 * finds the port, starts the script and waits for its banner line. Only then does it write the
 * address and port into ProgramBase._stInitSelect. Tests then drive the code under test against
 * the script and look for uploaded files through Ftp(). Dispose ends the process and removes the
 * folder, so each instance should sit in a using block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

using RALDETO.Base;

namespace RALDETO.Tests
{
    /// <summary>
    /// 本体装置の代替（stubs/unit.py）を一時フォルダで起動し、設定の接続先をそこに向ける
    /// </summary>
    public sealed class UnitStub : IDisposable
    {
        /// <summary>
        /// A fresh GUID folder under the temp path keeps parallel or repeated stubs from sharing
        /// files; Dispose deletes it recursively.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        public readonly int Port;
        private readonly Process _Process;

        public UnitStub(int mode = 2)
        {
            // Listening on port 0 makes the OS pick a free port, which is read back and released
            // so the script can bind it itself.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The script is found four directories above the test binaries' base directory, so
            // this depends on where the build puts its output.
            string script = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "unit.py"));
            _Process = Process.Start(new ProcessStartInfo("/usr/bin/python3", string.Format("\"{0}\" --root \"{1}\" --port {2} --mode {3}", script, Root, Port, mode))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            // ReadLine blocks until the script prints its first line; null means it exited first,
            // and then whatever it wrote to stderr becomes the exception text.
            string line = _Process.StandardOutput.ReadLine();
            if (line == null || !line.StartsWith("unit stand-in"))
            {
                throw new InvalidOperationException("unit stand-in: " + _Process.StandardError.ReadToEnd());
            }
            // Reading stderr asynchronously into an empty handler keeps draining it, so the child
            // cannot stall on a full error pipe.
            _Process.ErrorDataReceived += (s, e) => { };
            _Process.BeginErrorReadLine();
            // These writes go into shared static settings, so every connection made after this
            // point, in this test or the forms it opens, reaches the stub.
            ProgramBase._stInitSelect.IpAdr = "127.0.0.1";
            ProgramBase._stInitSelect.Port = Port;
        }

        public string Ftp(params string[] path)
        {
            // For example, Ftp("MESSAGE", "M001.wav") gives Root/ftp/MESSAGE/M001.wav, which is
            // where the tests expect the stub to keep uploaded files.
            return Path.Combine(Root, "ftp", Path.Combine(path));
        }

        public void Dispose()
        {
            if (!_Process.HasExited)
            {
                _Process.Kill();
            }
            // The wait is needed even after Kill, so that the process has released the folder
            // before the recursive delete.
            _Process.WaitForExit();
            Directory.Delete(Root, true);
        }
    }
}
