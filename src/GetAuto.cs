/*
 * Enumerates all devices and keeps those named LHR whose id contains LHR after its first
 * character. It returns their ids and enabled flags as JSON with two arrays, PucksID and
 * PucksStatus.
 */
using JalmeDor;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Text.Json;
using System.Threading.Tasks;
using Windows.Devices.Enumeration;

namespace JalmeDor
{
  class GetAuto
  {
    /// <summary>
    /// Static lists persist for the life of the process. Both are cleared on each run, so a second
    /// Execute lists each tracker once.
    /// </summary>
    private static List<string> s_puckIDs = new List<string>();
    private static List<PuckConnection> s_pucksConnection = new List<PuckConnection>();

    public static async Task<string> Execute()
    {
      AutoGetPucks(await DeviceInformation.FindAllAsync());
      var dto = new
      {
        PucksID = s_puckIDs,
        PucksStatus = s_pucksConnection
      };
      return JsonSerializer.Serialize(dto);
    }


    private static void AutoGetPucks(DeviceInformationCollection deviceInfoCollection)
    {
      s_puckIDs.Clear();
      s_pucksConnection.Clear();
      foreach (var device in deviceInfoCollection)
      {
        if (device.Name == "LHR" && device.Id.IndexOf("LHR") > 0)
        {
          // Takes the 12 characters starting at LHR as the id. Enabled devices go to the front of
          // PucksID and disabled ones to the back, so enabled A, disabled B, enabled C yields [C,
          // A, B], while PucksStatus keeps discovery order.
          string puckID = device.Id.Substring(device.Id.IndexOf("LHR"), 12);
          if (device.IsEnabled)
          {
            s_puckIDs.Insert(0, puckID);
          }
          else
          {
            s_puckIDs.Add(puckID);
          }

          s_pucksConnection.Add(new PuckConnection()
          {
            DeviceId = puckID,
            IsEnabled = device.IsEnabled
          });
        }
      }
    }
  }
}
