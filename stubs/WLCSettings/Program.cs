// Stand-in for WLCSettings.exe, the service settings program that the client's start-service
// button opens beside itself. That program is not part of this source; this one only says what
// it is and shows the service port the client and the service read from the registry.
using System;
using System.Windows.Forms;

namespace WLCSettings
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            object port = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\ALLATEC\WLC", "PORT", 80);
            MessageBox.Show(string.Format("WLCSettings stand-in: the WaterLink Connect service settings program is not part of this source.\n\nService port (HKLM\\SOFTWARE\\ALLATEC\\WLC PORT): {0}", port ?? 80), "WLCSettings");
        }
    }
}
