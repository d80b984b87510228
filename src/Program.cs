/*
 * Picks a command from the first argument and prints the string it returns to the console.
 * Project, launch and save read their input from the second argument. With no arguments it prints
 * GetConfigurations' result, and an unknown command prints nothing.
 */
using JalmeDor;
using Newtonsoft.Json;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;

namespace JalmeDor
{
  class Program
  {
    static async Task Main(string[] args)
    {
      try
      {
        if (args.Length > 0)
        {
          if (args[0] == "auto")
          {
            Console.WriteLine(await GetAuto.Execute());
          }
          else if (args[0] == "project")
          {
            Console.WriteLine(SetProject.Execute(args[1]));
          }
          else if (args[0] == "patch")
          {
            Console.WriteLine(PatchSteamVR.Execute());
          }
          else if (args[0] == "launch")
          {
            Console.WriteLine(Launch.Execute(args[1]));
          }
          else if (args[0] == "save")
          {
            string json = args[1];
            // Drops the first and last characters, e.g. wrapping quotes. Regex.Unescape then turns
            // escape sequences such as \" back into plain characters before deserializing.
            json = json.Substring(1, json.Length - 2);
            Console.WriteLine(Save.Execute(JsonConvert.DeserializeObject<SavePayload>(Regex.Unescape(json))));
          }
        }
        else
        {
          Console.WriteLine(await GetConfigurations.Execute());
        }
      }
      catch (Exception e)
      {
        // Any failure, including a missing second argument, is shown in a message box rather than
        // printed.
        MessageBox.Show(e.Message);
      }
    }
  }
}
