using JalmeDor;
using Microsoft.WindowsAPICodePack.Shell;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text.Json;

namespace JalmeDor
{
    /// <summary>
    /// Sets the search start path and reports, as JSON, whether a project could be resolved,
    /// together with the path that was given.
    /// </summary>
    class SetProject
    {
        public static String Execute(string path)
        {
            // This must be set before ResolveDirs, because the bootstrap executable search
            // combines file names with s_startPath.
            s_startPath = path;
            // A new path is resolved afresh, not from the project found for an earlier one.
            s_projectPath = string.Empty;
            s_gameExePath = string.Empty;

            // ResolveDirs runs first, and its result is paired with the original path for the UI.
            Tuple<bool, string> payload = new Tuple<bool, string>(ResolveDirs(), path);
            return JsonSerializer.Serialize(payload);
        }

        /// <summary>
        /// Same resolution rules as Save.ResolveDirs, but it keeps its own static state. A project
        /// found here is not seen by Save, which receives its path in the payload.
        /// </summary>
        private static bool ResolveDirs()
        {
            if (String.IsNullOrEmpty(s_projectPath))
            {
                List<string> assets = ProjectFinder.GetDirectories(s_startPath, "*", SearchOption.TopDirectoryOnly);
                foreach (var asset in assets)
                {
                    List<string> dirs = ProjectFinder.GetDirectories(asset, "Content", SearchOption.TopDirectoryOnly);
                    if (dirs.Count == 1 && !asset.EndsWith(Path.DirectorySeparatorChar + "Engine"))//in editor mode the Content folder may contain an Engine folder
                    {
                        s_projectPath = asset;
                        break;
                    }
                }

                if (String.IsNullOrEmpty(s_projectPath)) return false;
            }


            string folderName = new DirectoryInfo(s_projectPath).Name;

            List<string> files = ProjectFinder.GetFiles(s_projectPath, "*.exe", SearchOption.TopDirectoryOnly);
            foreach (var file in files)
            {
                using ShellObject shell = ShellObject.FromParsingName(Path.Combine(s_startPath, file));
                if (shell.Properties.System.Company.Value?.Contains("Epic Games") == true && shell.Properties.System.FileDescription.Value?.Contains("Bootstrap") == true)
                {
                    s_gameExePath = Path.Combine(s_startPath, file);
                    break;
                }
            }

            if (String.IsNullOrEmpty(s_gameExePath))
            {
                files = ProjectFinder.GetFiles(Path.Combine(s_projectPath, "Binaries", "Win64"), "*.exe", SearchOption.TopDirectoryOnly);
                foreach (var file in files)
                {
                    using ShellObject shell = ShellObject.FromParsingName(Path.Combine(s_projectPath, "Binaries", "Win64", file));
                    if (shell.Properties.System.Company.Value?.Contains("Epic Games") == true && shell.Properties.System.FileDescription.Value?.Contains("UE4") == true)
                    {
                        s_gameExePath = Path.Combine(s_projectPath, "Binaries", "Win64", file);
                        break;
                    }
                }
            }


            // The config folder comes from the project folder name, not from the executable, so a
            // renamed project folder points to a different settings location.
            s_configPath = Path.Combine(Environment.GetEnvironmentVariable("LocalAppData"), folderName, "Saved", "Config", "WindowsNoEditor");

            // The folder is created here, so a permission problem is reported through the returned
            // false and not later at save time.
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


        /// <summary>The absolute path to the currently active project.</summary>
        static string s_projectPath = string.Empty;

        /// <summary>The absolute path to the currently selected game/editor executable.</summary>
        static string s_gameExePath = string.Empty;

        /// <summary>The absolute path to the current configuration file.</summary>
        static string s_configPath = string.Empty;

        /// <summary>The start path is where the '.exe' file has been run/started from. Handy for searching for matching executable for an unreal project.</summary>
        static string s_startPath = Directory.GetCurrentDirectory();
    }
}
