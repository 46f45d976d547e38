// Stand-in for the outside USB HID library used by com.dalrodor.comm.UsbTransport:
// only the members that transport calls, handing on to HidSharp.
using System;
using System.IO;
using System.Linq;
using HidSharp;

namespace usbGenericHidCommunications
{
    public class usbGenericHidCommunication
    {
        private readonly int vid;
        private readonly int pid;
        private HidDevice device = null;
        private HidStream stream = null;

        public usbGenericHidCommunication(int vid, int pid)
        {
            this.vid = vid;
            this.pid = pid;
        }

        // Looks up the HID device with this vendor and product id; throws when none is present.
        public void findTargetDevice()
        {
            device = DeviceList.Local.GetHidDevices(vid, pid).FirstOrDefault();
            if (device == null)
                throw new IOException("No USB HID device with VID " + vid + " and PID " + pid + " found");
        }

        // The open stream of the device found; one stream serves both directions.
        public Stream getFileStream()
        {
            if (stream == null)
                stream = device.Open();
            return stream;
        }
    }
}
