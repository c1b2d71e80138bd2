/*
 * Checks a locally running service for its installed version, compares it with a remote JSON
 * manifest, and downloads any newer installers into downloadPath. The caller sets downloadPath
 * before calling CheckForUpdates, which fills versionNumber and leaves required.exe,
 * recomended.exe, both or neither in that folder. ApplyUpdate then runs one of those files through
 * StartSigned. Cleanup stops the Windows service and kills the client processes. Manifest and
 * VersionBundle are the shapes the manifest JSON is deserialized into.
 */
namespace WaterLinkConnectPatcher
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.ServiceProcess;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using Microsoft.Win32;

    /// <summary>
    /// The property names match the manifest's JSON keys, so "recomended" must be spelled the same
    /// way in the manifest.
    /// </summary>
    class Manifest
    {
        public VersionBundle required { get; set; }
        public VersionBundle recomended { get; set; }
    }
    class VersionBundle
    {
        public string version { get; set; }
        public string file { get; set; }
    }
    public class WLCPatcher
    {


        public String downloadPath;
        public Version versionNumber;
        /// <summary>
        /// Uses the UPDATESERVER registry value when it exists; GetValue returns null for a missing
        /// key or value, which selects the built-in manifest URL.
        /// </summary>
        private string updateServer = Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\ALLATEC\WLC", "UPDATESERVER", null) as String ?? "https://updates.example/manifest.json";

        public void Cleanup()
        {
            using (ServiceController service = new ServiceController("WaterLinkConnect"))
            {
                // Stop is only requested while the service is running, and it returns without
                // waiting for the service to reach the stopped state.
                if (service.Status == ServiceControllerStatus.Running)
                {
                    service.Stop();

                }

            }

            System.Diagnostics.Process[] procs = System.Diagnostics.Process.GetProcessesByName("WaterLinkConnectClient");
            foreach (Process proc in procs)
            {
                proc.Kill();
            }
        }
        public void ApplyUpdate(bool OptionalUpdates = false)
        {
            // The recomended installer is chosen only when optional updates are asked for and that
            // file exists. Otherwise required.exe is used, and if neither file exists nothing
            // runs.
            if (OptionalUpdates && File.Exists(Path.Combine(downloadPath, "recomended.exe")))
            {

                StartSigned(Path.Combine(downloadPath, "recomended.exe"));
            }
            else if (File.Exists(Path.Combine(downloadPath, "required.exe")))
            {

                StartSigned(Path.Combine(downloadPath, "required.exe"));
            }
        }

        /// <summary>
        /// Starts a downloaded installer only when it carries a code signature whose certificate chain is trusted
        /// </summary>
        private static void StartSigned(string installer)
        {
            // CreateFromSignedFile throws for an unsigned file. Verify checks the certificate
            // chain under default policy, and a false result stops the installer from being
            // started.
            if (!new X509Certificate2(X509Certificate.CreateFromSignedFile(installer)).Verify())
            {
                throw new CryptographicException(installer + " is not signed by a trusted publisher.");
            }
            System.Diagnostics.Process.Start(installer);
        }
   
        public bool CheckForUpdates()
        {

            
            // The port comes from the PORT registry value and falls back to 80.
            var request = WebRequest.Create(String.Format("http://localhost:{0}/wlc/about/", Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\ALLATEC\WLC", "PORT", 80) ?? 80));
            using var response = request.GetResponse();




            using var reader = new StreamReader(response.GetResponseStream());
            var content = reader.ReadToEnd();

            var jsDeserializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            // The response must be a flat JSON object whose values are all strings.
            Dictionary<string, string> execResult = jsDeserializer.Deserialize<Dictionary<string, string>>(content);
            reader.Close();
            response.Close();
            if (execResult.ContainsKey("version"))
            {
                versionNumber = System.Version.Parse(execResult["version"]);
                if (!Directory.Exists(downloadPath))
                {
                    Directory.CreateDirectory(downloadPath);
                }
                else
                {
                    // Clears installers left by an earlier check so the result below reflects only
                    // this run. File.Delete does not throw when the file is absent.
                    File.Delete(Path.Combine(downloadPath, "required.exe"));
                    File.Delete(Path.Combine(downloadPath, "recomended.exe"));
                }
                using (StreamReader manifestReader = new StreamReader(WebRequest.Create(updateServer).GetResponse().GetResponseStream()))
                {

                    Manifest Updates = new System.Web.Script.Serialization.JavaScriptSerializer().Deserialize<Manifest>(manifestReader.ReadToEnd());
                    using (WebClient Client = new WebClient())
                    {
                        // Versions compare component by component. For example, installed 2.1.0
                        // against required 2.0.5 skips the download, while recomended 2.2 triggers
                        // one.
                        if (versionNumber < Version.Parse(Updates.required.version))
                        {
                            Client.DownloadFile(new Uri(Updates.required.file), Path.Combine(downloadPath, "required.exe"));
                        }
                        if (versionNumber < Version.Parse(Updates.recomended.version))
                        {
                            Client.DownloadFile(new Uri(Updates.recomended.file), Path.Combine(downloadPath, "recomended.exe"));
                        }
                    }
                }
                // True when at least one installer is present after the downloads.
                return File.Exists(Path.Combine(downloadPath, "required.exe")) | File.Exists(Path.Combine(downloadPath, "recomended.exe"));
            }
            else
            {
                return false;
            }


        }

    }
}
