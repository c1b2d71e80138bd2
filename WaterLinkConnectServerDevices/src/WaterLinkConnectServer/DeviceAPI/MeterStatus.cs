namespace WaterLinkConnectServer.DeviceAPI
{
    /// <summary>
    /// One value per meter state; the other names the drivers, server and client use are aliases.
    /// </summary>
    public enum MeterStatus
    {
        /// <summary>
        /// No meter attached.
        /// </summary>
        Init = 0,
        Offline = Init,
        OFFLINE = Init,
        Idle = Init,
        Ready = 1,
        READY = Ready,
        Complete = Ready,
        Busy = 2,
        BUSY = Busy,
        Updating = 3,
        UPDATING = Updating,
        /// <summary>
        /// Connected with an update on offer.
        /// </summary>
        RequiresUpdate = 4,
        UPTODATE = RequiresUpdate,
        Connected = RequiresUpdate,
        MeterError = 5,
        ERROR = MeterError,
        Error = MeterError,
        InProgress = 6
    }
}
