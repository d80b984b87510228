using JalmeDor;
using Microsoft.WindowsAPICodePack.Shell;
using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using System.Windows;

namespace JalmeDor
{
  class Launch
  {
    static string s_projectPath = string.Empty;
    static string s_gameExePath = string.Empty;
    static string s_configPath = string.Empty;
    static string s_startPath = Directory.GetCurrentDirectory();

    /// <summary>
    /// On success the process exits with code 1 right after starting the game, so the empty-string
    /// return is reached only if exiting does not end the process.
    /// </summary>
    public static string Execute(string path)
    {
      s_startPath = path;
      // A new path is resolved afresh, not from the project found for an earlier one.
      s_projectPath = string.Empty;
      s_gameExePath = string.Empty;

      // The result is ignored; a failed resolve shows up only as an empty executable path.
      ResolveDirs();

      if (!string.IsNullOrEmpty(s_gameExePath))
      {
        Process.Start(s_gameExePath);
        Environment.Exit(1);
      }
      else
      {
        return "Cannot find executable!";
      }

      return string.Empty;
    }

    private static bool ResolveDirs()
    {
      if (string.IsNullOrEmpty(s_projectPath))
      {
        // Attempt to find the Unreal .uproject file and resolve up to get the Project Directory
        foreach (string currentBaseDir in ProjectFinder.GetDirectories(s_startPath, "*", SearchOption.TopDirectoryOnly))
        {
          // The project folder is the first immediate subfolder that holds exactly one "Content"
          // child and is not named Engine.
          if ((ProjectFinder.GetDirectories(currentBaseDir, "Content", SearchOption.TopDirectoryOnly).Count == 1) && !currentBaseDir.EndsWith(Path.DirectorySeparatorChar + "Engine"))
          {
            // One directory must be named Content to be considered a valid Project
            s_projectPath = currentBaseDir;
            break;
          }
        }

        // Do not continue until we've found the path
        if (string.IsNullOrEmpty(s_projectPath))
        {
          return false;
        }
      }

      DirectoryInfo dirinfo = new DirectoryInfo(s_projectPath);
      string projectName = dirinfo.Name;

      // Find the exe, revert to the main exe if the bootstrap is missing
      foreach (string file in ProjectFinder.GetFiles(s_projectPath, "*.exe", SearchOption.TopDirectoryOnly))
      {
        // File names from GetFiles are already full paths, so Path.Combine returns them unchanged.
        using ShellObject shellFile = ShellObject.FromParsingName(Path.Combine(s_startPath, file));
        if (shellFile.Properties.System.Company.Value?.Contains("Epic Games") == true && shellFile.Properties.System.FileDescription.Value?.Contains("Bootstrap") == true)
        {
          s_gameExePath = Path.Combine(s_startPath, file);
          break;
        }
      }

      // Falls back to the Binaries/Win64 executable only when no top-level bootstrap was matched.
      if (string.IsNullOrEmpty(s_gameExePath))
      {
        foreach (string file in ProjectFinder.GetFiles(Path.Combine(s_projectPath, "Binaries", "Win64"), "*.exe", SearchOption.TopDirectoryOnly))
        {
          using ShellObject shellFile = ShellObject.FromParsingName(Path.Combine(s_projectPath, "Binaries", "Win64", file));
          if (shellFile.Properties.System.Company.Value?.Contains("Epic Games") == true && shellFile.Properties.System.FileDescription.Value?.Contains("UE4") == true)
          {
            s_gameExePath = Path.Combine(s_projectPath, "Binaries", "Win64", file);
            break;
          }
        }
      }

      // The config folder is named after the project folder.
      s_configPath = Path.Combine(Environment.GetEnvironmentVariable("LocalAppData"), projectName, "Saved", "Config", "WindowsNoEditor");
      try
      {
        Directory.CreateDirectory(s_configPath);
      }
      catch (UnauthorizedAccessException)
      {
        return false;
      }

      return true;
    }
  }
}
