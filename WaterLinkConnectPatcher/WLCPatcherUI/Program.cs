/*
 * Sets the download folder to Updates beside the executable; when CheckForUpdates reports true,
 * runs Cleanup first, then ApplyUpdate.
 */
using System;
using System.IO;

namespace WaterLinkConnectPatcher
{
    class Program
    {
        static void Main(string[] args)
        {
            WLCPatcher patcher = new WLCPatcher();
            patcher.downloadPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Updates");
            if (patcher.CheckForUpdates())
            {
                patcher.Cleanup();
                patcher.ApplyUpdate();
            }
        }
    }
}
