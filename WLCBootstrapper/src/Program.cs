/*
 * Runs a fixed sequence of setup steps: it silently installs three driver packages, sets recovery
 * options on the WaterLinkConnect Windows service and then starts or restarts it, creates the
 * SQLite database file if it is missing, registers a scheduled update task, and can launch the
 * patcher. Each step has its own try with an empty catch, so an exception in one step is swallowed
 * and the next step still runs. A flag starting with "-" skips a step, and "+checkupdate" adds the
 * last one. Flags match only exactly, through LINQ Contains. All paths are built from the
 * application's base directory.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using System.Threading;

namespace WLCBootstrapper
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                // Passing exactly "-drivers" skips all three installers. "-Drivers" would not
                // match, because Contains compares the strings exactly.
                if (!args.Contains("-drivers"))
                {
                    var os = Environment.OSVersion;
                    Process wlsInstaller = new Process();
                    wlsInstaller.StartInfo.Arguments = "/SW /SE";

                    // Version 6.0 is Windows Vista, so only Vista gets the Vista folder. Windows 7
                    // (6.1) and every other version, newer ones included, get the XP-Win7 folder.
                    if(os.Version.Major == 6 && os.Version.Minor == 0)
                    {
                        wlsInstaller.StartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory + "\\Drivers\\WLS\\Vista\\Driver";
                        wlsInstaller.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "\\Drivers\\WLS\\Vista\\Driver";
                    }
                    else
                    {
                        wlsInstaller.StartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory + "\\Drivers\\WLS\\XP-Win7\\Driver";
                        wlsInstaller.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "\\Drivers\\WLS\\XP-Win7\\Driver";
                    }
                    
                    // The installer name is appended to the directory path, for example
                    // ...\Drivers\WLS\XP-Win7\Driver\Install64.exe on a 64-bit OS.
                    if(Environment.Is64BitOperatingSystem)
                        wlsInstaller.StartInfo.FileName += "\\Install64.exe";
                    else
                        wlsInstaller.StartInfo.FileName += "\\Install86.exe";

                    wlsInstaller.Start();
                    // Waiting makes the installers run one after another: WLS, then SpinTouch,
                    // then Smart3BT. If starting WLS throws, for example because the file is
                    // missing, the later two are skipped as well, since they share the same try.
                    wlsInstaller.WaitForExit();

                    Process spinTouchInstaller = new Process();
                    spinTouchInstaller.StartInfo.Arguments = "/SW /SE";

                    if (os.Version.Major == 6 && os.Version.Minor == 0)
                    {
                        spinTouchInstaller.StartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory + "\\Drivers\\SpinTouch\\Vista\\Driver";
                        spinTouchInstaller.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "\\Drivers\\SpinTouch\\Vista\\Driver";
                    }
                    else
                    {
                        spinTouchInstaller.StartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory + "\\Drivers\\SpinTouch\\XP-Win7\\Driver";
                        spinTouchInstaller.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "\\Drivers\\SpinTouch\\XP-Win7\\Driver";
                    }

                    if (Environment.Is64BitOperatingSystem)
                        spinTouchInstaller.StartInfo.FileName += "\\Install64.exe";
                    else
                        spinTouchInstaller.StartInfo.FileName += "\\Install86.exe";

                    spinTouchInstaller.Start();
                    spinTouchInstaller.WaitForExit();

                    Process smart3BTInstaller = new Process();
                    smart3BTInstaller.StartInfo.Arguments = "/SW /SE";
                    // Smart3BT has a single driver folder for all OS versions, so only the 32-bit
                    // or 64-bit choice applies.
                    smart3BTInstaller.StartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory + "\\Drivers\\Smart3BT\\Driver";
                    smart3BTInstaller.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "\\Drivers\\Smart3BT\\Driver";

                    if (Environment.Is64BitOperatingSystem)
                        smart3BTInstaller.StartInfo.FileName += "\\Install64.exe";
                    else
                        smart3BTInstaller.StartInfo.FileName += "\\Install86.exe";

                    smart3BTInstaller.Start();
                    smart3BTInstaller.WaitForExit();
                    

                }
            }
            catch { }

            try
            {
                if (!args.Contains("-service"))
                {
                    using (Process process = new Process())
                    {
                        // Sets the service's recovery actions to three restarts, each 6000 ms
                        // after a failure, with a reset period of 0 for the failure count. The
                        // command is awaited so the settings are in place before the service is
                        // started.
                        process.StartInfo = new ProcessStartInfo("cmd.exe", "/C sc failure \"WaterLinkConnect\" reset= 0 actions= restart/6000/restart/6000/restart/6000");
                        process.Start();
                        process.WaitForExit();
                    }

                    using (ServiceController sc = new ServiceController("WaterLinkConnect"))
                    {
                        // A service that is not running is started, and a running one is
                        // restarted.
                        if (sc.Status != ServiceControllerStatus.Running)
                        {
                            sc.Start();
                        }
                        else
                        {
                            sc.Stop();
                            // Stop() does not wait for the Stopped state, so Start() waits for it;
                            // a service still stopping would make Start() throw.
                            sc.WaitForStatus(ServiceControllerStatus.Stopped);
                            sc.Start();
                        }
                    }
                }                
            }
            catch { }

            try
            {

                // The database is created only when the file is absent, so this step never touches
                // an existing WLCDB.sqlite.
                if (!args.Contains("-database"))
                {
                    string dbDirectory = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
                    string dbFile = System.IO.Path.Combine(dbDirectory, "WLCDB.sqlite");

                    if (!System.IO.File.Exists(dbFile))
                    {
                        // The Data folder is created first because the database is created at a
                        // full path inside it.
                        if (!System.IO.Directory.Exists(dbDirectory))
                        {
                            System.IO.Directory.CreateDirectory(dbDirectory);
                        }

                        WaterLinkConnectClient.data.WLCDatabaseControler dbc = new WaterLinkConnectClient.data.WLCDatabaseControler(@"\data\WLCDB.sqlite");
                        dbc.CreateDatabse(dbFile);
                    }
                }
            }
            catch { }

            try
            {
                if (!args.Contains("-patcher"))
                {
                    try
                    {
                        Process process = new Process();
                        process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        process.StartInfo.FileName = "schtasks.exe";
                        // The escaped quotes make schtasks store the executable path in quotes, so
                        // a base directory containing spaces stays one command. The task runs
                        // WLCPatcherUI.exe every 6 hours with the highest privileges.
                        process.StartInfo.Arguments = string.Format("/Create /SC HOURLY /MO 6 /TN WaterLinkConnectUpdate /RL HIGHEST /TR \"\\\"{0}\\\"\"", System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WLCPatcherUI.exe"));
                        // The task must exist before the /Change below runs.
                        process.Start();
                        process.WaitForExit();

                    }
                    catch { }

                    // This second call has its own try, so it still runs when the create step
                    // throws.
                    try
                    {

                        Process process = new Process();
                        process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        process.StartInfo.Verb = "runas";
                        process.StartInfo.FileName = "schtasks.exe";
                        // A repetition interval of 360 minutes matches the 6-hour schedule. This
                        // process is started but not awaited.
                        process.StartInfo.Arguments = "/Change /RI 360 /TN WaterLinkConnectUpdate";
                        process.Start();
                    }
                    catch { }
                }
            }
            catch { }

            try
            {
                // Unlike the other flags, this one opts a step in. The patcher is launched and not
                // awaited, so the bootstrapper exits straight after starting it.
                if(args.Contains("+checkupdate"))
                {
                    Process process = new Process();
                    process.StartInfo.FileName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WLCPatcherUI.exe");
                    process.Start();
                }
            }
            catch { }
        }
    }
}
