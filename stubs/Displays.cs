// Stand-in for the WinRT display device APIs (Windows.Devices.Display and Windows.Devices.Display.Core),
// which Mono lacks. The displays are read from the text file that the environment variable
// STUB_DISPLAYS names, one target a line: name|connector|width|height|connected, for example
// "DELL U2415|Hdmi|1920|1080|true". A line with an empty name is a target with no monitor.
using System;
using System.Collections.Generic;
using System.IO;
using Windows.Graphics;

namespace Windows.Devices.Display
{
    /// <summary>
    /// The kinds of plug a monitor is connected by.
    /// </summary>
    public enum DisplayMonitorPhysicalConnectorKind
    {
        Unknown,
        HD15,
        AnalogTV,
        Dvi,
        Hdmi,
        Lvds,
        Sdi,
        DisplayPort
    }

    /// <summary>
    /// A monitor attached to a display target.
    /// </summary>
    public class DisplayMonitor
    {
        public string DisplayName { get; internal set; }
        public DisplayMonitorPhysicalConnectorKind PhysicalConnector { get; internal set; }
        public SizeInt32 NativeResolutionInRawPixels { get; internal set; }
    }
}

namespace Windows.Devices.Display.Core
{
    public enum DisplayManagerOptions
    {
        None
    }

    /// <summary>
    /// One output of the display adapter, with or without a monitor.
    /// </summary>
    public class DisplayTarget
    {
        private readonly DisplayMonitor m_monitor;

        internal DisplayTarget(DisplayMonitor monitor, bool isConnected)
        {
            m_monitor = monitor;
            IsConnected = isConnected;
        }

        public bool IsConnected { get; }

        /// <summary>
        /// Returns null when no monitor is attached.
        /// </summary>
        public DisplayMonitor TryGetMonitor()
        {
            return m_monitor;
        }
    }

    /// <summary>
    /// Lists the display targets described by the STUB_DISPLAYS file.
    /// </summary>
    public class DisplayManager
    {
        public static DisplayManager Create(DisplayManagerOptions options)
        {
            return new DisplayManager();
        }

        /// <summary>
        /// No variable or no file gives no targets.
        /// </summary>
        public IReadOnlyList<DisplayTarget> GetCurrentTargets()
        {
            List<DisplayTarget> targets = new List<DisplayTarget>();
            string file = Environment.GetEnvironmentVariable("STUB_DISPLAYS");
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                return targets;
            }

            foreach (string line in File.ReadAllLines(file))
            {
                string[] fields = line.Split('|');
                if (fields.Length < 5)
                {
                    continue;
                }

                DisplayMonitor monitor = null;
                if (fields[0].Length > 0)
                {
                    monitor = new DisplayMonitor
                    {
                        DisplayName = fields[0],
                        PhysicalConnector = (DisplayMonitorPhysicalConnectorKind)Enum.Parse(typeof(DisplayMonitorPhysicalConnectorKind), fields[1], true),
                        NativeResolutionInRawPixels = new SizeInt32 { Width = int.Parse(fields[2]), Height = int.Parse(fields[3]) }
                    };
                }
                targets.Add(new DisplayTarget(monitor, bool.Parse(fields[4])));
            }
            return targets;
        }
    }
}
