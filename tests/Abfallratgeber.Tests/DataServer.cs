/*
 * Starts a Python script as a child process that serves a fresh folder under the temp path on a
 * loopback port. It then sets the environment variable named by
 * SyncDataService.RemoteFolderVariable to that server's URL, so a sync started afterwards talks to
 * it. Dispose kills the process and waits for it to exit; the folder itself is left in place.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Abfallratgeber.Services;

namespace Abfallratgeber.Tests
{
    /// <summary>Runs the stand-in data server (stubs/DataServer/serve.py) on a free loopback port and points the sync at it.</summary>
    public sealed class DataServer : IDisposable
    {
        private readonly Process _process;
        public string Folder { get; }
        public string Url { get; }

        public DataServer()
        {
            Folder = Path.Combine(Path.GetTempPath(), "abfall-files-" + Guid.NewGuid().ToString("N"));
            // Binding to port 0 lets the OS choose a free port. The listener is stopped at once so
            // the script can bind the same port, though another process could take it in between.
            var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var root = AppContext.BaseDirectory;
            // Walks up from the test binaries' folder until the solution file is found, because
            // the script path and working directory are relative to that root. Without it,
            // GetDirectoryName eventually returns null and Path.Combine throws.
            while (!File.Exists(Path.Combine(root, "Abfallratgeber.sln")))
                root = Path.GetDirectoryName(root);
            _process = Process.Start(new ProcessStartInfo("python3", $"stubs/DataServer/serve.py --port {port} --dir {Folder}")
            {
                WorkingDirectory = root,
                RedirectStandardOutput = true
            });
            // Blocks until the script writes its first line to standard output, used as the sign
            // that it is listening; nothing else is read from that stream.
            _process.StandardOutput.ReadLine();
            Url = $"http://127.0.0.1:{port}/";
            Environment.SetEnvironmentVariable(SyncDataService.RemoteFolderVariable, Url);
        }

        public void Dispose()
        {
            _process.Kill();
            _process.WaitForExit();
        }
    }
}
