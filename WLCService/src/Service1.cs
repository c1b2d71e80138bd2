using System;
using System.Runtime.InteropServices;

namespace WLCService
{
    public class Service1 : System.ServiceProcess.ServiceBase
    {

        [DllImport("libs\\STDLL.dll")]
        static extern void st_handleDeviceMessage(IntPtr eventData);
        [DllImport("libs\\WLSDLL.dll")]
        static extern void wls_handleDeviceMessage(IntPtr eventData);
        [DllImport("libs\\SM3DLL.dll")]
        static extern void sm3_handleDeviceMessage(IntPtr eventData);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern IntPtr RegisterServiceCtrlHandlerEx(
            string lpServiceName,
            ServiceControlHandlerEx cbex,
            IntPtr context);

        public delegate int ServiceControlHandlerEx(
            int control,
            int eventType,
            IntPtr eventData,
            IntPtr context);

        /// <summary>
        /// Kept in a field so the delegate stays alive while native code holds the callback
        /// registered in OnStart.
        /// </summary>
        private ServiceControlHandlerEx NewServiceControlHandler;

        public const int SERVICE_CONTROL_STOP = 0x00000001;
        public const int SERVICE_CONTROL_SHUTDOWN = 0x00000005;
        public const int SERVICE_CONTROL_DEVICEEVENT = 0x0000000B;

        public const int DBT_DEVICEARRIVAL = 0x8000;
        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        string logDir { get; set; }
        string arciveDir { get; set; }
        string LogFile { get; set; }
        System.TimeSpan LogTTL { get; set; }
        System.TimeSpan ArchiveTTL { get; set; }

        static WaterLinkConnectServer.WLCServer Server { get; set; }


        /// <summary>
        /// Service interface to logging system
        /// </summary>
        public static WaterLinkConnectServer.WLCLogger Log { get; set; }

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public Service1()
        {
            InitializeComponent();
            // Log is static, so each new Service1 replaces it. It is created here, before OnStart,
            // so every handler can log.
            Log = new WaterLinkConnectServer.WLCLogger();
        }

        protected override void OnStart(string[] args)
        {
            NewServiceControlHandler = new ServiceControlHandlerEx(ServiceControlHandler);
            // From here, control requests reach ServiceControlHandler, which has to handle stop
            // and shutdown itself.
            RegisterServiceCtrlHandlerEx(this.ServiceName, NewServiceControlHandler, IntPtr.Zero);
            // Set before the server is created and started, so the handle is in place when they
            // run.
            WaterLinkConnectServer.WLCServer.ServiceHandle = this.ServiceHandle;
            Server = new WaterLinkConnectServer.WLCServer();
            Server.Start();
        }

        protected override void OnStop()
        {
            Log.Write("+++ Service Stop +++",
                WaterLinkConnectServer.LogLevel.INF);
            // The exit code is 0 whether or not Server.Stop throws.
            try
            {
                Server.Stop();
                this.ExitCode = 0;
            }
            catch (Exception)
            {
                this.ExitCode = 0;
            }
        }
        protected override void OnPause()
        {
            Log.Write("+++ Service Pause +++",
                WaterLinkConnectServer.LogLevel.INF);

            base.OnPause();
        }
        protected override void OnContinue()
        {
            Log.Write("+++ Service Continue +++",
                WaterLinkConnectServer.LogLevel.INF);

            base.OnContinue();
        }
        protected override bool OnPowerEvent(System.ServiceProcess.PowerBroadcastStatus powerStatus)
        {
            Log.Write(string.Format("+++ Power Event: {0} +++", powerStatus.ToString()),
                WaterLinkConnectServer.LogLevel.DBG);
            return base.OnPowerEvent(powerStatus);
        }

        private int ServiceControlHandler(int control, int eventType, IntPtr eventData, IntPtr context)
        {
            // Stop and shutdown both go through Stop(), so OnStop runs for either.
            if (control == SERVICE_CONTROL_STOP || control == SERVICE_CONTROL_SHUTDOWN)
            {
                this.Stop();
            }
            else if (control == SERVICE_CONTROL_DEVICEEVENT)
            {
                // Only arrival and remove-complete are forwarded. Other device event types are
                // dropped without logging.
                if (eventType == DBT_DEVICEARRIVAL || eventType == DBT_DEVICEREMOVECOMPLETE)
                {
                    Log.Write("+++ Service Device Message +++",
                        WaterLinkConnectServer.LogLevel.INF);
                    // Each library gets the same eventData pointer, in the order st, wls, sm3.
                    // Each call has its own try, so one that throws still lets the rest run.
                    try
                    {
                        st_handleDeviceMessage(eventData);  
                    }
                    catch (Exception ex)
                    {
                        Log.Write(ex.Message, WaterLinkConnectServer.LogLevel.ERR);
                        Log.Write(ex.StackTrace, WaterLinkConnectServer.LogLevel.ERR);

                    }
                    try
                    {
                        wls_handleDeviceMessage(eventData);
                    }
                    catch (Exception ex)
                    {
                        Log.Write(ex.Message, WaterLinkConnectServer.LogLevel.ERR);
                        Log.Write(ex.StackTrace, WaterLinkConnectServer.LogLevel.ERR);
                    }
                    try
                    {
                        sm3_handleDeviceMessage(eventData);
                    }
                    catch (Exception ex)
                    {
                        Log.Write(ex.Message, WaterLinkConnectServer.LogLevel.ERR);
                        Log.Write(ex.StackTrace, WaterLinkConnectServer.LogLevel.ERR);
                    }
                }
            }
            // Returns 0 (NO_ERROR) for every control code, including ones not handled here.
            return 0;
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "WaterLinkConnect";
        }

        #endregion
    }
}
