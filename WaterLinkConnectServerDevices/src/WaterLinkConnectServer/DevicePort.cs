/*
 * Builds, at construction, a list of the serial port names the system reports, for callers to read
 * through COM.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace WaterLinkConnectServer
{
    class DevicePort
    {
        public const Int32 USB = 0;

        public List<String> COM { get; set; }

        public DevicePort()
        {
            this.COM = new List<String>();
            // The list is filled once here, so ports that appear or disappear later are not
            // reflected until a new instance is made.
            foreach (String PortName in SerialPort.GetPortNames())
            {
                this.COM.Add(PortName);
            }
        }
    }
}
