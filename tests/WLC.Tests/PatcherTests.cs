/*
 * Tests of WLCPatcher's update check and download, plus the bootstrapper's driver installers. The
 * constructor points Mono's registry at a temp store unless one is already set, writes the update
 * server URL and service port there, and starts an UpdateServer that serves dir/updates. Publish
 * writes a manifest and two setup files for the patcher to read. The service side is either a real
 * WLCServer in this process or an HttpListener that returns a fixed JSON body.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Win32;
using WaterLinkConnectPatcher;
using WaterLinkConnectServer;
using WLCStubs;
using Xunit;

namespace WLC.Tests
{
    /// <summary>The patcher against the service's /wlc/about/ and the stand-in update server, both found
    /// through the settings under HKEY_LOCAL_MACHINE\Software\ALLATEC\WLC (in a registry store of the tests' own).
    /// The service runs in this process and sets up the emulated meters, hence the collection.</summary>
    [Collection("Emulated meter")]
    public class PatcherTests : IDisposable
    {
        const string Key = @"HKEY_LOCAL_MACHINE\Software\ALLATEC\WLC";
        readonly string dir = Path.Combine(Path.GetTempPath(), "wlcpatch-" + Guid.NewGuid().ToString("N"));
        readonly UpdateServer updates;
        HttpListener service;

        public PatcherTests()
        {
            // The store is named by process id, so every test instance in one run shares it. A
            // store path that is already set in the environment is kept.
            if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "wlc-registry-" + Process.GetCurrentProcess().Id));
            Directory.CreateDirectory(Path.Combine(dir, "updates"));
            int updatesPort = FreePort();
            // The patcher reads this URL. UpdateServer below serves the same port's root, where
            // Publish puts manifest.json.
            Registry.SetValue(Key, "UPDATESERVER", $"http://127.0.0.1:{updatesPort}/manifest.json");
            Registry.SetValue(Key, "PORT", FreePort());
            updates = new UpdateServer(Path.Combine(dir, "updates"), $"http://127.0.0.1:{updatesPort}/");
            updates.Start();
        }

        public void Dispose()
        {
            updates.Stop();
            // The service listener exists only in tests that call StartServiceAnswering.
            service?.Close();
            Directory.Delete(dir, true);
        }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>Answers the service's /wlc/ routes with a fixed body: a service that reports no version (the real one always does).</summary>
        void StartServiceAnswering(string json)
        {
            service = new HttpListener();
            // Reads back the port written to the registry in the constructor. The default of 80 is
            // used only if the value is missing.
            service.Prefixes.Add($"http://localhost:{Registry.GetValue(Key, "PORT", 80)}/wlc/");
            service.Start();
            // The body bytes travel as the async state, so Answer needs no field of its own for
            // them.
            service.BeginGetContext(Answer, Encoding.UTF8.GetBytes(json));
        }

        void Answer(IAsyncResult r)
        {
            try
            {
                var context = service.EndGetContext(r);
                // Listening again before writing the response keeps the listener ready for the
                // patcher's next request. Closing the listener in Dispose ends the chain with
                // ObjectDisposedException, which is swallowed.
                service.BeginGetContext(Answer, r.AsyncState);
                context.Response.OutputStream.Write((byte[])r.AsyncState, 0, ((byte[])r.AsyncState).Length);
                context.Response.Close();
            }
            catch (ObjectDisposedException) { }
        }

        void Publish(string required, string recomended)
        {
            File.WriteAllText(Path.Combine(dir, "updates", "setup-required.exe"), "required " + required);
            File.WriteAllText(Path.Combine(dir, "updates", "setup-recomended.exe"), "recomended " + recomended);
            // The manifest lists required and recomended, each with a version and a file name,
            // under those exact keys. Each setup file's text names its version so a download can
            // be told apart.
            File.WriteAllText(Path.Combine(dir, "updates", "manifest.json"),
                $"{{\"required\":{{\"version\":\"{required}\",\"file\":\"setup-required.exe\"}},\"recomended\":{{\"version\":\"{recomended}\",\"file\":\"setup-recomended.exe\"}}}}");
        }

        [Fact]
        public void CheckForUpdates_DownloadsRequiredOnlyWhenTheServiceIsOlder()
        {
            // The service writes its logs into the test folder, which Dispose deletes.
            Registry.SetValue(Key, "LOGDIR", Path.Combine(dir, "logs"));
            var server = new WLCServer();
            server.Start();
            try
            {
                Version running = typeof(WLCServer).Assembly.GetName().Version;
                var patcher = new WLCPatcher { downloadPath = Path.Combine(dir, "download") };
                string required = Path.Combine(patcher.downloadPath, "required.exe");

                // For a service assembly at version 1.x, required becomes 2.0, newer than the
                // service, while recomended 0.1 is older. So only required.exe is downloaded,
                // holding "required 2.0".
                Publish(new Version(running.Major + 1, 0).ToString(), "0.1");
                Assert.True(patcher.CheckForUpdates());
                Assert.Equal(running, patcher.versionNumber);
                Assert.Equal("required " + new Version(running.Major + 1, 0), File.ReadAllText(required));
                Assert.False(File.Exists(Path.Combine(patcher.downloadPath, "recomended.exe")));
                // The download carries no code signature, so it is not started.
                Assert.Throws<System.Security.Cryptography.CryptographicException>(() => patcher.ApplyUpdate());

                // With required equal to the running version no update is needed. The check
                // returns false and removes the earlier required.exe.
                Publish(running.ToString(), "0.1");
                Assert.False(patcher.CheckForUpdates());
                Assert.False(File.Exists(required));
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void CheckForUpdates_ReturnsFalseWhenTheServiceReportsNoVersion()
        {
            // The body has no version field, so the patcher returns false even though 99.0 is
            // published, and it never creates the download folder.
            StartServiceAnswering("{\"RequiredAPIVersion\":\"1.7\"}");
            Publish("99.0", "99.0");
            var patcher = new WLCPatcher { downloadPath = Path.Combine(dir, "download") };
            Assert.False(patcher.CheckForUpdates());
            Assert.False(Directory.Exists(patcher.downloadPath));
        }

        [Fact]
        public void Bootstrapper_StartsTheThreeDriverInstallersSilently()
        {
            string product = TestPaths.CopyProductTo("bootdrv");
            string log = Path.Combine(dir, "programs.log");
            var psi = new ProcessStartInfo("mono", "WLCBootstrapper.exe -database -service") { WorkingDirectory = product, UseShellExecute = false };
            // The programs started by the bootstrapper in the copy write their command lines to
            // this file, one per line.
            psi.EnvironmentVariables["WLC_STUB_LOG"] = log;
            using (var p = Process.Start(psi))
                Assert.True(p.WaitForExit(60000));

            var installers = File.ReadAllLines(log).Where(l => l.Contains("Install")).ToList();
            Assert.Equal(3, installers.Count);
            // The installer name follows the OS bitness: Install64.exe or Install86.exe.
            string exe = Environment.Is64BitOperatingSystem ? "Install64.exe" : "Install86.exe";
            // The installers start in this order: WLS, then SpinTouch, then Smart3BT. Each runs
            // its Driver folder's installer with /SW /SE.
            Assert.Contains(@"/Drivers/WLS/", installers[0]);
            Assert.Contains(@"/Drivers/SpinTouch/", installers[1]);
            Assert.EndsWith("/Drivers/Smart3BT/Driver/" + exe + " /SW /SE", installers[2]);
            Assert.All(installers, l => Assert.EndsWith("/Driver/" + exe + " /SW /SE", l));
            Directory.Delete(product, true);
        }
    }
}
