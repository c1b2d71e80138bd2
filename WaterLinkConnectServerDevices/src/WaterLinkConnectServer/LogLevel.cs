/*
 * Log severities; INF, DBG and ERR are aliases sharing Monitor, Debug and Error values.
 */
namespace WaterLinkConnectServer
{
    public enum LogLevel
    {
        None = 0,
        Debug = 1,
        Warning = 2,
        Monitor = 3,
        Error = 4,
        INF = Monitor,
        DBG = Debug,
        ERR = Error
    }
}
