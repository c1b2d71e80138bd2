/*
 * Holds an internal class whose only member is an empty constructor.
 */
namespace WaterLinkConnectServer
{
    internal class LogGridcell
    {
        public LogGridcell()
        {

        }
    }
}
