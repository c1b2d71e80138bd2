/*
 * Defines a meter derived from AllaTecMeter that creates its result list, error list and
 * SerialPort in the constructor; Connect and Ping each return a new MeterState.
 */
using System.Collections.Generic;
using WLCTypes.Server;
using WLCTypes.UI;
using WaterLinkConnectServer.DeviceAPI;
using System.Resources;
using System.IO.Ports;

namespace WaterLinkConnectServer.Devices.SmartSpectro
{
    class SmartSpectroDevice : AllaTecMeter
    {
        List<TestResult> Results;
        List<ErrorList> Errors;
        SerialPort Port;
        public SmartSpectroDevice()
        {
            Results=new List<TestResult>();
            Errors = new List<ErrorList>();
            // The SerialPort is built with default settings and is not opened here.
            Port=new SerialPort();
        }
        public override MeterState Connect()
        {
           // GetPortNames returns the serial port names currently present on the machine.
           string[] ports = SerialPort.GetPortNames();
            return new MeterState();
        }

        public override MeterState Ping()
        {
            return new MeterState();
        }
    }
}
