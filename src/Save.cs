/*
 * Writes a project's settings from a SavePayload into the game's ini files under the user's
 * LocalAppData config folder. Execute first sets the static project path and lets ResolveDirs
 * derive the config folder from it. It then makes sure Input.ini exists with its InputSettings
 * header. Game.ini gets the screen size and tracker serials, while Engine.ini and
 * GameUserSettings.ini get the same resolution and fullscreen keys, each through an IniParser
 * read, modify and write. Input.ini is rewritten as text in two passes, and the hotkeys'
 * bSaveNeeded flags link the passes: existing mapping lines are replaced and missing ones
 * appended.
 */
using IniParser;
using IniParser.Model;
using Microsoft.WindowsAPICodePack.Shell;
using JalmeDor;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace JalmeDor
{
    /// <summary>
    /// All paths live in static fields, so a value set by one call, such as the executable path, is
    /// still there on the next call.
    /// </summary>
    class Save
    {
        /// <summary>
        /// Returns an empty string when it runs to the end, the exception message if creating the
        /// config folder or Input.ini fails, or a fixed message when the project path is empty.
        /// Errors after that point are not caught here and leave as exceptions, for example a
        /// non-numeric screen size or a failing file write.
        /// </summary>
        public static string Execute(SavePayload payload)
        {
            // Doubled backslashes collapse to one, so C:\\Games\\Foo becomes C:\Games\Foo before
            // it is used as a path.
            s_projectPath = payload.s_projectPath.Replace("\\\\", "\\");

            // Sets s_configPath from the project path, so it must run before any config file path
            // below is built.
            ResolveDirs();

            if (!String.IsNullOrEmpty(s_projectPath))
            {
                try
                {
                    // Creating the folder again here means a failure is caught below and returned
                    // as text.
                    Directory.CreateDirectory(s_configPath);
                    // A missing or empty Input.ini is given the section header line, so the
                    // rewrite further down always finds the file and has a header to insert
                    // mappings after.
                    if (!File.Exists(Path.Combine(s_configPath, "Input.ini")))
                    {
                        StreamWriter sw = File.CreateText(Path.Combine(s_configPath, "Input.ini"));
                        sw.WriteLine("[/Script/Engine.InputSettings]");
                        sw.Close();
                    }
                    else if (new FileInfo(Path.Combine(s_configPath, "Input.ini")).Length == 0) //file exists but is empty
                    {
                        StreamWriter sw = File.AppendText(Path.Combine(s_configPath, "Input.ini"));
                        sw.WriteLine("[/Script/Engine.InputSettings]");
                        sw.Close();
                    }
                }
                catch (Exception ex)
                {
                    return ex.Message;
                }

                var iniParser = new FileIniDataParser();
                // Duplicate keys and sections are accepted instead of failing the read, and parse
                // errors do not raise exceptions.
                iniParser.Parser.Configuration.AllowDuplicateKeys = true;
                iniParser.Parser.Configuration.AllowDuplicateSections = true;
                iniParser.Parser.Configuration.ThrowExceptionsOnError = false;

                // Each file starts as empty data, so when a file is missing, WriteFile below
                // creates it with only the keys set here.
                IniData gameini_data = new IniData();
                IniData engineini_data = new IniData();
                IniData gameusersetting_data = new IniData();

                if (File.Exists(Path.Combine(s_configPath, "Game.ini")))
                {
                    gameini_data = iniParser.ReadFile(Path.Combine(s_configPath, "Game.ini"));
                }
                if (File.Exists(Path.Combine(s_configPath, "Engine.ini")))
                {
                    engineini_data = iniParser.ReadFile(Path.Combine(s_configPath, "Engine.ini"));
                }
                if (File.Exists(Path.Combine(s_configPath, "GameUserSettings.ini")))
                {
                    gameusersetting_data = iniParser.ReadFile(Path.Combine(s_configPath, "GameUserSettings.ini"));
                }

                // Each null check skips its whole block, including the write, so that file is left
                // untouched when no data came back from the read.
                if (!(gameini_data is null))
                {
                    // Unit index 0 means centimetres, and any other index means inches. Both
                    // branches store metres. For example, 120 cm becomes 1.2, and 50 in becomes 50
                    // × 0.0254 = 1.27. The value goes to the C++ actor section and to the
                    // Blueprint section, so both read the same size. Numbers are read and written with
                    // a dot in any culture, and a non-numeric entry throws out of this method.
                    if (payload.s_selectedUnitIndex == 0 && !String.IsNullOrEmpty(payload.s_screenHeightValue) && !String.IsNullOrEmpty(payload.s_screenWidthValue))
                    {
                        //write in meters, which is unit expected by UE4
                        gameini_data["/Script/QuaroRex.QuaroRexCameraActor"]["ScreenWidth"] = ((float.Parse(payload.s_screenWidthValue, CultureInfo.InvariantCulture)) / 100d).ToString(CultureInfo.InvariantCulture);
                        gameini_data["/Script/QuaroRex.QuaroRexCameraActor"]["ScreenHeight"] = ((float.Parse(payload.s_screenHeightValue, CultureInfo.InvariantCulture)) / 100d).ToString(CultureInfo.InvariantCulture);
                        gameini_data["/Game/QuaroRex/Blueprints/BP_QuaroRexCamera.BP_QuaroRexCamera_C"]["BPScreenWidth"] = ((float.Parse(payload.s_screenWidthValue, CultureInfo.InvariantCulture)) / 100d).ToString(CultureInfo.InvariantCulture);
                        gameini_data["/Game/QuaroRex/Blueprints/BP_QuaroRexCamera.BP_QuaroRexCamera_C"]["BPScreenHeight"] = ((float.Parse(payload.s_screenHeightValue, CultureInfo.InvariantCulture)) / 100d).ToString(CultureInfo.InvariantCulture);
                    }
                    else if (!String.IsNullOrEmpty(payload.s_screenHeightValue) && !String.IsNullOrEmpty(payload.s_screenWidthValue))
                    {
                        //convert inches to meters (what expected by UE4)
                        gameini_data["/Script/QuaroRex.QuaroRexCameraActor"]["ScreenWidth"] = ((float.Parse(payload.s_screenWidthValue, CultureInfo.InvariantCulture)) * 0.0254).ToString(CultureInfo.InvariantCulture);
                        gameini_data["/Script/QuaroRex.QuaroRexCameraActor"]["ScreenHeight"] = ((float.Parse(payload.s_screenHeightValue, CultureInfo.InvariantCulture)) * 0.0254).ToString(CultureInfo.InvariantCulture);
                        gameini_data["/Game/QuaroRex/Blueprints/BP_QuaroRexCamera.BP_QuaroRexCamera_C"]["BPScreenWidth"] = ((float.Parse(payload.s_screenWidthValue, CultureInfo.InvariantCulture)) * 0.0254).ToString(CultureInfo.InvariantCulture);
                        gameini_data["/Game/QuaroRex/Blueprints/BP_QuaroRexCamera.BP_QuaroRexCamera_C"]["BPScreenHeight"] = ((float.Parse(payload.s_screenHeightValue, CultureInfo.InvariantCulture)) * 0.0254).ToString(CultureInfo.InvariantCulture);
                    }

                    // The serials are written whether or not a screen size was given; index 0
                    // holds the camera puck and index 1 the calibration puck.
                    gameini_data["/Script/QuaroRex.QuaroRexTrackingComponentSteamVR"]["SerialNumber[0]"] = payload.s_cameraPuckIDValue;
                    gameini_data["/Script/QuaroRex.QuaroRexTrackingComponentSteamVR"]["SerialNumber[1]"] = payload.s_calibrationPuckIDValue;

                    // Writing back the parsed data keeps the sections and keys this method did not
                    // set.
                    iniParser.WriteFile(Path.Combine(s_configPath, "Game.ini"), gameini_data);
                }

                if (!(engineini_data is null))
                {

                    // Engine.ini and GameUserSettings.ini get the same five keys in the same
                    // section, so the resolution and fullscreen values match in both files.
                    engineini_data["/Script/Engine.GameUserSettings"]["ResolutionSizeX"] = payload.s_selectedResolution.Width.ToString();
                    engineini_data["/Script/Engine.GameUserSettings"]["ResolutionSizeY"] = payload.s_selectedResolution.Height.ToString();
                    engineini_data["/Script/Engine.GameUserSettings"]["FullscreenMode"] = "2";
                    engineini_data["/Script/Engine.GameUserSettings"]["PreferredFullscreenMode"] = "2";
                    engineini_data["/Script/Engine.GameUserSettings"]["bUseDesktopResolutionForFullscreen"] = "False";

                    iniParser.WriteFile(Path.Combine(s_configPath, "Engine.ini"), engineini_data);
                }

                if (!(gameusersetting_data is null))
                {

                    gameusersetting_data["/Script/Engine.GameUserSettings"]["ResolutionSizeX"] = payload.s_selectedResolution.Width.ToString();
                    gameusersetting_data["/Script/Engine.GameUserSettings"]["ResolutionSizeY"] = payload.s_selectedResolution.Height.ToString();
                    gameusersetting_data["/Script/Engine.GameUserSettings"]["FullscreenMode"] = "2";
                    gameusersetting_data["/Script/Engine.GameUserSettings"]["PreferredFullscreenMode"] = "2";
                    gameusersetting_data["/Script/Engine.GameUserSettings"]["bUseDesktopResolutionForFullscreen"] = "False";

                    iniParser.WriteFile(Path.Combine(s_configPath, "GameUserSettings.ini"), gameusersetting_data);
                }

                // Input.ini is edited as plain text, not through the ini parser, in two passes
                // over one reader. The first pass only records what the file holds, and the second
                // builds the new content in newText.
                if (File.Exists(Path.Combine(s_configPath, "Input.ini")))
                {
                    StringBuilder newText = new StringBuilder();
                    using (StreamReader reader = new StreamReader(Path.Combine(s_configPath, "Input.ini")))
                    {
                        string line;
                        // These record whether the InputSettings header and a CloseApp line appear
                        // anywhere in the file, and they decide what the second pass inserts.
                        bool bHeaderFound = false;
                        bool bExitFound = false;

                        while ((line = reader.ReadLine()) != null)
                        {
                            //mark hotkeys already present in the file
                            if (line.Contains("Engine.InputSettings"))
                            {
                                bHeaderFound = true;
                            }
                            else if (line.Contains("CloseApp"))
                            {
                                bExitFound = true;
                            }

                            // A line marks a hotkey when it holds the command in quotes and its
                            // kind matches. Action keys need ActionMappings and axis keys need
                            // AxisMappings, and a Key=Gamepad_ value must be present exactly when
                            // the hotkey is a gamepad one. The break lets one line mark at most
                            // one hotkey, and a hotkey that arrives already flagged counts as
                            // present in the file.
                            foreach (var hotkey in payload.s_hotkeys)
                            {
                                if (line.Contains("\"" + hotkey.Command + "\"") && !hotkey.bAxisKey && !hotkey.bGamepad && line.Contains("ActionMappings") && !line.Contains("Key=Gamepad_") && !hotkey.bSaveNeeded)
                                {
                                    hotkey.bSaveNeeded = true;
                                    break;
                                }
                                else if (line.Contains("\"" + hotkey.Command + "\"") && !hotkey.bAxisKey && hotkey.bGamepad && line.Contains("ActionMappings") && line.Contains("Key=Gamepad_") && !hotkey.bSaveNeeded)
                                {
                                    hotkey.bSaveNeeded = true;
                                    break;
                                }
                                else if (line.Contains("\"" + hotkey.Command + "\"") && hotkey.bAxisKey && !hotkey.bGamepad && line.Contains("AxisMappings") && !line.Contains("Key=Gamepad_") && !hotkey.bSaveNeeded)
                                {
                                    hotkey.bSaveNeeded = true;
                                    break;
                                }
                                else if (line.Contains("\"" + hotkey.Command + "\"") && hotkey.bAxisKey && hotkey.bGamepad && line.Contains("AxisMappings") && line.Contains("Key=Gamepad_") && !hotkey.bSaveNeeded)
                                {
                                    hotkey.bSaveNeeded = true;
                                    break;
                                }
                            }
                        }
                        // Without discarding the buffer, the reader could return text it had
                        // already buffered instead of rereading from the start of the file.
                        reader.DiscardBufferedData();
                        reader.BaseStream.Seek(0, SeekOrigin.Begin);

                        while ((line = reader.ReadLine()) != null)
                        {
                            // This branch runs for every header line, and once for the first line
                            // of a file that has no header at all.
                            if (line.Contains("Engine.InputSettings") || !bHeaderFound)
                            {
                                // With no header in the file, the header is written in place of
                                // that first line, which is not copied. Setting bHeaderFound sends
                                // the later lines down the normal path.
                                if (!bHeaderFound)
                                {
                                    newText.AppendLine("[/Script/Engine.InputSettings]");
                                    bHeaderFound = true;
                                }
                                else
                                {
                                    newText.AppendLine(line);
                                }

                                // A default CloseApp mapping on Escape goes directly after the
                                // header when the file had none. This pass never sets bExitFound,
                                // so a file holding the header twice gets the mapping after each
                                // header.
                                if (!bExitFound)
                                {
                                    line = "ActionMappings=(ActionName=\"CloseApp\",bShift=False,bCtrl=False,bAlt=False,bCmd=False,Key=Escape)";
                                    newText.AppendLine(line);
                                }

                                //add hotkeys not yet in the file
                                foreach (var hotkey in payload.s_hotkeys)
                                {
                                    // Hotkeys that the first pass did not find and that have a key
                                    // assigned are appended here, and the gamepad flag plays no
                                    // part. For example, Command Jump and Hotkey SpaceBar, with
                                    // bUseShift printing True and the other two False, give
                                    // ActionMappings=(ActionName="Jump",bShift=True,bCtrl=False,bAlt=False,bCmd=False,Key=SpaceBar).
                                    if (!hotkey.bSaveNeeded && !String.IsNullOrEmpty(hotkey.Hotkey) && !hotkey.bAxisKey)
                                    {
                                        line = "ActionMappings=(ActionName=\"" + hotkey.Command + "\",bShift=" + hotkey.bUseShift.ToString() + ",bCtrl=" + hotkey.bUseCtrl.ToString() + ",bAlt=" + hotkey.bUseAlt.ToString() + ",bCmd=False,Key=" + hotkey.Hotkey + ")";
                                        newText.AppendLine(line);
                                    }
                                    else if (!hotkey.bSaveNeeded && !String.IsNullOrEmpty(hotkey.Hotkey) && hotkey.bAxisKey)
                                    {
                                        // Scale is the AxisValue text followed by .000000, so an
                                        // AxisValue of -1 gives Scale=-1.000000.
                                        line = "AxisMappings=(AxisName=\"" + hotkey.Command + "\",Scale=" + hotkey.AxisValue + ".000000,Key=" + hotkey.Hotkey + ")";
                                        newText.AppendLine(line);
                                    }
                                }
                                // The header line was already added above, so continue keeps it
                                // from being appended a second time at the end of the loop.
                                continue;
                            }

                            //replace hotkeys already in the file
                            foreach (var hotkey in payload.s_hotkeys)
                            {
                                // An existing line is rewritten only for a hotkey flagged in the
                                // first pass, using the same kind checks. Clearing the flag means
                                // only the first matching line per hotkey is replaced, and later
                                // matches are copied unchanged.
                                if (line.Contains("\"" + hotkey.Command + "\"") && !hotkey.bAxisKey && !hotkey.bGamepad && line.Contains("ActionMappings") && !line.Contains("Key=Gamepad_") && hotkey.bSaveNeeded)
                                {
                                    line = "ActionMappings=(ActionName=\"" + hotkey.Command + "\",bShift=" + hotkey.bUseShift.ToString() + ",bCtrl=" + hotkey.bUseCtrl.ToString() + ",bAlt=" + hotkey.bUseAlt.ToString() + ",bCmd=False,Key=" + hotkey.Hotkey + ")";
                                    hotkey.bSaveNeeded = false;
                                    break;
                                }
                                else if (line.Contains("\"" + hotkey.Command + "\"") && !hotkey.bAxisKey && hotkey.bGamepad && line.Contains("ActionMappings") && line.Contains("Key=Gamepad_") && hotkey.bSaveNeeded)
                                {
                                    line = "ActionMappings=(ActionName=\"" + hotkey.Command + "\",bShift=" + hotkey.bUseShift.ToString() + ",bCtrl=" + hotkey.bUseCtrl.ToString() + ",bAlt=" + hotkey.bUseAlt.ToString() + ",bCmd=False,Key=" + hotkey.Hotkey + ")";
                                    hotkey.bSaveNeeded = false;
                                    break;
                                }
                                else if (line.Contains("\"" + hotkey.Command + "\"") && hotkey.bAxisKey && !hotkey.bGamepad && line.Contains("AxisMappings") && !line.Contains("Key=Gamepad_") && hotkey.bSaveNeeded)
                                {
                                    line = "AxisMappings=(AxisName=\"" + hotkey.Command + "\",Scale=" + hotkey.AxisValue + ".000000,Key=" + hotkey.Hotkey + ")";
                                    hotkey.bSaveNeeded = false;
                                    break;
                                }
                                else if (line.Contains("\"" + hotkey.Command + "\"") && hotkey.bAxisKey && hotkey.bGamepad && line.Contains("AxisMappings") && line.Contains("Key=Gamepad_") && hotkey.bSaveNeeded)
                                {
                                    line = "AxisMappings=(AxisName=\"" + hotkey.Command + "\",Scale=" + hotkey.AxisValue + ".000000,Key=" + hotkey.Hotkey + ")";
                                    hotkey.bSaveNeeded = false;
                                    break;
                                }
                            }
                            // Every non-header line is kept, rewritten or not, so mappings the
                            // payload does not mention stay in the file.
                            newText.AppendLine(line);
                        }
                    }
                    // The writer opens only after the reader's using block has closed the file,
                    // and it replaces the whole file with newText.
                    using (StreamWriter writer = new StreamWriter(Path.Combine(s_configPath, "Input.ini")))
                    {
                        writer.Write(newText.ToString());
                    }
                }
            }
            else
            {
                // No ini file is read or written when the project path is still empty after
                // ResolveDirs.
                return "No project path set!";
            }
            return string.Empty;
        }

        /// <summary>
        /// Fills the static path fields from s_projectPath. Returns false when no project is found
        /// or when access to the config folder is denied.
        /// </summary>
        private static bool ResolveDirs()
        {
            // When no project path is set, the first top-level directory with exactly one Content
            // subfolder becomes the project, skipping one whose path ends in \Engine. With no
            // match, false is returned and no other field changes.
            if (String.IsNullOrEmpty(s_projectPath))
            {
                List<string> assets = ProjectFinder.GetDirectories(s_projectPath, "*", SearchOption.TopDirectoryOnly);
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


            // The project folder's name picks the config folder: a project at C:\Games\Foo gives
            // %LocalAppData%\Foo\Saved\Config\WindowsNoEditor.
            string folderName = new DirectoryInfo(s_projectPath).Name;

            List<string> files = ProjectFinder.GetFiles(s_projectPath, "*.exe", SearchOption.TopDirectoryOnly);
            foreach (var file in files)
            {
                // The executable is first looked for as a bootstrap exe that names the engine's
                // publisher as its company. When none is found, the Binaries\Win64 folder is
                // searched. A file without a Company or FileDescription property is skipped.
                using ShellObject shell = ShellObject.FromParsingName(Path.Combine(s_startPath, file));
                if (shell.Properties.System.Company.Value?.Contains("Epic Games") == true && shell.Properties.System.FileDescription.Value?.Contains("Bootstrap") == true)
                {
                    s_gameExePath = Path.Combine(s_startPath, file);
                    break;
                }
            }

            // Because s_gameExePath is static, a path found on an earlier call also skips this
            // Win64 search.
            if (String.IsNullOrEmpty(s_gameExePath))
            {
                files = ProjectFinder.GetFiles(Path.Combine(s_projectPath, "Binaries", "Win64"), "*.exe", SearchOption.TopDirectoryOnly);
                foreach (var file in files)
                {
                    using ShellObject shell = ShellObject.FromParsingName(Path.Combine(s_projectPath, "Binaries", "Win64", file));
                    // Here the description must contain UE4 instead of Bootstrap.
                    if (shell.Properties.System.Company.Value?.Contains("Epic Games") == true && shell.Properties.System.FileDescription.Value?.Contains("UE4") == true)
                    {
                        s_gameExePath = Path.Combine(s_projectPath, "Binaries", "Win64", file);
                        break;
                    }
                }
            }


            s_configPath = Path.Combine(Environment.GetEnvironmentVariable("LocalAppData"), folderName, "Saved", "Config", "WindowsNoEditor");

            //check for permissions
            try
            {
                // Creating the folder doubles as the access check. Only
                // UnauthorizedAccessException turns into false, and other errors still throw.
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
