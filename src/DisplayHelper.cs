/*
 * Queries the current display targets through the Windows display APIs and turns each target that
 * reports a monitor into a DisplayProperties record. GetWindowsMonitors works out the ratio from
 * the raw native pixel size. It passes that ratio, with the native size, to
 * GetSupportedResolutions, which picks candidate resolutions from fixed tables and returns them
 * sorted by pixel count.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Windows.Devices.Display;
using Windows.Devices.Display.Core;
using CalbeRix.Configuration;

namespace JalmeDor
{
  public struct DisplayProperties
  {
    public string DisplayName { get; set; }
    public string ConnectionType { get; set; }
    public Dimensions NativeResolution { get; set; }
    public float AspectRatio { get; set; }
    public List<Dimensions> SupportedResolutions { get; set; }
    public bool bIsConnected { get; set; }

    /// <summary>
    /// Gives e.g. "Name (Hdmi)" for a connected target and "Name (Hdmi DISCONNECTED)" otherwise.
    /// </summary>
    public override string ToString()
    {
      return DisplayName + " (" + ConnectionType + (bIsConnected ? "" : " DISCONNECTED") + ")";
    }
  }

  public static class DisplayHelper
  {
    public static List<DisplayProperties> GetWindowsMonitors()
    {
      IReadOnlyList<DisplayTarget> targets = DisplayManager.Create(DisplayManagerOptions.None).GetCurrentTargets();
      // One struct is reused for every target. List.Add stores a copy of the value, so later
      // writes do not change entries already added, and each pass assigns every field afresh.
      DisplayProperties display = new DisplayProperties();
      List<DisplayProperties> displays = new List<DisplayProperties>();

      foreach (DisplayTarget target in targets)
      {
        DisplayMonitor monitor = target.TryGetMonitor();
        if (monitor != null)
        { 
          display.DisplayName = monitor.DisplayName;
          display.ConnectionType = Enum.GetName(typeof(DisplayMonitorPhysicalConnectorKind), monitor.PhysicalConnector);
          display.NativeResolution = new Dimensions(monitor.NativeResolutionInRawPixels.Width, monitor.NativeResolutionInRawPixels.Height);
          // Float division of the raw size, e.g. 2560x1440 gives about 1.778; without the cast
          // this would be integer division giving 1.
          display.AspectRatio = (float)monitor.NativeResolutionInRawPixels.Width / monitor.NativeResolutionInRawPixels.Height;
          display.SupportedResolutions = GetSupportedResolutions(display.NativeResolution, display.AspectRatio);
          display.bIsConnected = target.IsConnected;
          displays.Add(display);
        }
      }
      return displays;
    }

    public static List<Dimensions> GetSupportedResolutions(Dimensions NativeResolution, float AspectRatio)
    {
      List<Dimensions> resolutions = new List<Dimensions>();
      
      // The tiers add up rather than exclude each other. A ratio of about 1.778 passes 1.25, 1.33
      // and 1.77 and gets all three sets, 3440x1440 (about 2.39) also gets the wide set, and a
      // ratio under 1.25 leaves the list empty. 5/(float)4 forces float division.
      if (AspectRatio >= (5/(float)4))
      {
        resolutions.Add(new Dimensions(1280, 1024, NativeResolution));   // SXGA
        resolutions.Add(new Dimensions(1800, 1440, NativeResolution));   // SXGA-FS
        resolutions.Add(new Dimensions(2560, 2048, NativeResolution));   // QSXGA
      }
      if (AspectRatio >= 1.33)
      {
        resolutions.Add(new Dimensions(960, 720, NativeResolution));     // NVGA
        resolutions.Add(new Dimensions(1024, 768, NativeResolution));    // XGA
        resolutions.Add(new Dimensions(1280, 960, NativeResolution));    // SXGA 4/3
        resolutions.Add(new Dimensions(1440, 1080, NativeResolution));   // SXGA+
        resolutions.Add(new Dimensions(1920, 1440, NativeResolution));   // 1440p
        resolutions.Add(new Dimensions(2560, 1920, NativeResolution));   // QXGA        
      }
      if (AspectRatio >= 1.77)
      {
        resolutions.Add(new Dimensions(1280, 720, NativeResolution));    // 720p
        resolutions.Add(new Dimensions(1600, 900, NativeResolution));    // 900p+
        resolutions.Add(new Dimensions(1920, 1080, NativeResolution));   // 1080p
        resolutions.Add(new Dimensions(2048, 1152, NativeResolution));   // 2K
        resolutions.Add(new Dimensions(2560, 1440, NativeResolution));   // 1440p+
        resolutions.Add(new Dimensions(3840, 2160, NativeResolution));   // 4k
      }
      if (AspectRatio >= 2.0f)
      {
        resolutions.Add(new Dimensions(2560, 1080, NativeResolution));   // UW2560 1080p
        resolutions.Add(new Dimensions(3440, 1440, NativeResolution));   // UW3440 1440p
        resolutions.Add(new Dimensions(3840, 1600, NativeResolution));   // UW3840 1600p
      }
      // Sorted ascending by area. 1920x1440 and 2560x1080 both have 2,764,800 pixels, and
      // List.Sort is not stable, so their relative order is not guaranteed.
      resolutions.Sort((s1, s2) => (s1.Height * s1.Width).CompareTo((s2.Height * s2.Width)));

      return resolutions;
    }
  }
}
