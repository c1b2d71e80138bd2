/*
 * Defines the abstract base that each concrete meter type derives from, so callers can drive any
 * meter through one set of status, test, maintenance and measurement calls, with one logger shared
 * across all instances.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Linq;
using System.Security.Principal;
using WLCTypes.Server.V2;

namespace WaterLinkConnectServer.DeviceAPI
{
    public abstract class AllaTecMeter : IDisposable
    {
        /// <summary>
        /// Static, so a single logger is shared by every derived meter instance.
        /// </summary>
        public static WLCLogger Log { get; set; }

        private static bool FWUpdatePending = false;

        /// <summary>
        /// Get the status of the current device
        /// </summary>
        public abstract WLCTypes.Server.V2.MeterStateV2 Ping();
        public abstract WaterTestOptions GetWaterTestOptions(string Market);

        public abstract WLCTypes.Server.V2.APIActionResponseV2 DoWaterTest(int Sample, int Reagent);
        public abstract WLCTypes.Server.V2.APIActionResponseV2 GetLog();
        /// <summary>
        /// The firmware type defaults to All when the caller passes none.
        /// </summary>
        public abstract WLCTypes.Server.V2.APIActionResponseV2 UpdateDevice(WLCTypes.Server.FWType type = WLCTypes.Server.FWType.All);
        public abstract WLCTypes.Server.V2.APIActionResponseV2 CalibrateDevice();

        public abstract void SetMotorSpeed(int rpm);

        public abstract WLCTypes.Server.MesurmentGrid Mesure();

        public abstract void Dispose();
    }
}
