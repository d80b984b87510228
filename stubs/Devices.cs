// Stand-in for the WinRT device enumeration API (Windows.Devices.Enumeration), which Mono lacks. The
// devices are read from the text file that the environment variable STUB_DEVICES names, one a line:
// name|id|enabled, for example "LHR|\\?\HID#VID_28DE&PID_2300#LHR-1A2B3C4D#{4d1e55b2}|true".
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;

namespace Windows.Devices.Enumeration
{
    /// <summary>
    /// One device known to the system.
    /// </summary>
    public class DeviceInformation
    {
        public string Name { get; private set; }
        public string Id { get; private set; }
        public bool IsEnabled { get; private set; }

        /// <summary>
        /// No variable or no file gives an empty collection.
        /// </summary>
        public static Task<DeviceInformationCollection> FindAllAsync()
        {
            List<DeviceInformation> devices = new List<DeviceInformation>();
            string file = Environment.GetEnvironmentVariable("STUB_DEVICES");
            if (!string.IsNullOrEmpty(file) && File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] fields = line.Split('|');
                    if (fields.Length == 3)
                    {
                        devices.Add(new DeviceInformation { Name = fields[0], Id = fields[1], IsEnabled = bool.Parse(fields[2]) });
                    }
                }
            }
            return Task.FromResult(new DeviceInformationCollection(devices));
        }
    }

    /// <summary>
    /// The devices found by one enumeration.
    /// </summary>
    public class DeviceInformationCollection : ReadOnlyCollection<DeviceInformation>
    {
        internal DeviceInformationCollection(IList<DeviceInformation> devices) : base(devices)
        {
        }
    }
}
