/*
 * Hosts the service process; ServiceBase.Run blocks, dispatching Service1 until the service stops.
 */
namespace WLCService
{
    static class Program
    {
        static void Main()
        {
            System.ServiceProcess.ServiceBase.Run(new Service1());
        }
    }
}
