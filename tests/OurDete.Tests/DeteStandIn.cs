using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace OurDete.Tests
{
    /// <summary>
    /// Starts the stand-in detector of stubs/DeteDevice behind socat, on a pseudo-terminal linked in a temporary folder
    /// </summary>
    public sealed class DeteStandIn : IDisposable
    {
        /// <summary>
        /// A fresh folder each time, so the ttyDete link of one run never meets another's.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory().FullName;
        private readonly List<string> _received = new List<string>();
        private readonly Process _socat;

        public DeteStandIn(string model, int channels)
        {
            Port = Path.Combine(_folder, "ttyDete");
            var info = new ProcessStartInfo("socat") { RedirectStandardError = true };
            // raw with echo=0 stops the terminal echoing commands back or changing line ends.
            info.ArgumentList.Add($"pty,raw,echo=0,link={Port}");
            info.ArgumentList.Add($"EXEC:dotnet {Path.Combine(AppContext.BaseDirectory, "DeteDevice.dll")} {model} {channels},pty,raw,echo=0");
            _socat = Process.Start(info);
            _socat.ErrorDataReceived += (sender, e) =>
            {
                lock (_received)
                {
                    _received.Add(e.Data);
                    Monitor.PulseAll(_received);
                }
            };
            _socat.BeginErrorReadLine();
            // Blocks until DeteDevice has written its ready line, so it runs before anyone
            // connects.
            Received("DeteDevice");
        }

        public string Port { get; }

        /// <summary>
        /// What the stand-in wrote to standard error, each command it received among it, once a line starting with the given text is there
        /// </summary>
        public List<string> Received(string line)
        {
            lock (_received)
            {
                while (!_received.Exists(l => l.StartsWith(line)))
                {
                    // Wait gives false after 20 s with no new line, failing the test instead of
                    // hanging.
                    Assert.True(Monitor.Wait(_received, 20000), "the stand-in did not write " + line);
                }

                // A copy, so callers read it without the lock while lines keep arriving.
                return new List<string>(_received);
            }
        }

        public void Dispose()
        {
            // Kill(true) ends the whole tree, the dotnet child of socat too.
            _socat.Kill(true);
            _socat.WaitForExit();
            Directory.Delete(_folder, true);
        }
    }
}
