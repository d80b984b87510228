/*
 * Gathers a configuration front end's setup state and returns it as one JSON string. Execute first
 * applies saved choices from an XML settings file beside the executable and copies the chosen
 * monitor's resolution list. It then locates a project folder and its per-user config folder,
 * reads screen size, device IDs, resolution and key bindings from the project's ini files,
 * enumerates system devices, and serializes the result. All state lives in static fields shared by
 * the private helpers, so the order of calls in Execute matters: monitor, unit and paths must be
 * set before Load reads files against them. The hotkey table is built twice, once to be
 * overwritten from Input.ini and once kept as defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using SystemIOPath = System.IO.Path;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Input;
using Windows.Devices.Enumeration;
using IniParser;
using IniParser.Model;
using Microsoft.WindowsAPICodePack.Shell;
using CalbeRix.Configuration;
using Windows.Gaming.Input;
using Microsoft.Win32;

namespace JalmeDor
{
    /// <summary>
    /// Holds the saved monitor and unit choices and round-trips through XmlSerializer, which needs
    /// this public type and its implicit parameterless constructor; both public properties become
    /// XML elements.
    /// </summary>
    public class CalbeRixSettings
    {
        /// <summary>
        /// GetMonitorIndex matches this against display names by substring; Execute ignores it when
        /// it is empty.
        /// </summary>
        public string SelectedMonitorName { get; set; } = string.Empty;
        /// <summary>
        /// The default of -1 marks a unit that was never saved: Execute copies only values of 0 or
        /// more, and otherwise keeps its own default of 0.
        /// </summary>
        public int SelectedUnitIndex { get; set; } = -1;

        /// <summary>
        /// Writes this instance as XML, creating the file or replacing its earlier content; the
        /// using block closes the writer even when serialization throws.
        /// </summary>
        public void Save(string filename)
        {
            using (var writer = new System.IO.StreamWriter(filename))
            {
                var serializer = new XmlSerializer(typeof(CalbeRixSettings));
                serializer.Serialize(writer, this);
            }
        }

        /// <summary>
        /// Reads a file written by Save; malformed XML makes Deserialize throw rather than return,
        /// and the as cast yields null only when the result is not this type.
        /// </summary>
        public static CalbeRixSettings Read(string filename)
        {
            using (var reader = new System.IO.StreamReader(filename))
            {
                var serializer = new XmlSerializer(typeof(CalbeRixSettings));
                return serializer.Deserialize(reader) as CalbeRixSettings;
            }
        }
    }

    /// <summary>
    /// One record per matched device, kept in enumeration order and sent to the front end as
    /// puckConnection next to the reordered ID list.
    /// </summary>
    class PuckConnection
    {
        /// <summary>
        /// Holds the 12-character slice cut from the device ID in AutoGetPucks, not the full ID.
        /// </summary>
        public string DeviceId { get; set; }
        public bool IsEnabled { get; set; }
    }

    /// <summary>
    /// All members are static and share the fields below; field initializers run once per process,
    /// so the monitor list, start folder and default hotkeys are captured when the type is first
    /// used.
    /// </summary>
    class GetConfigurations
    {
        /// <summary>
        /// Read once at type initialization; Load may append a resolution to the selected monitor's
        /// own list, and that change lasts for the process.
        /// </summary>
        private static List<DisplayProperties> s_monitors = DisplayHelper.GetWindowsMonitors();
        /// <summary>
        /// Execute replaces this with a copy of one monitor's list, so appending here does not
        /// reach the monitor itself; Load adds to both.
        /// </summary>
        private static List<Dimensions> s_selectedResolutions = new List<Dimensions>();
        /// <summary>
        /// These are the bindings Load overwrites from Input.ini; each entry's bLoaded flag keeps a
        /// later line from overwriting it again.
        /// </summary>
        private static List<HotkeyHelper> s_hotkeys = GetHotkeys();
        /// <summary>
        /// Index into s_monitors; a failed name lookup sets it to -1, which makes Load skip
        /// resolution matching.
        /// </summary>
        private static int s_selectedMonitorIndex = 0;
        /// <summary>
        /// Stays -1 until Load finds or appends the ini resolution in s_selectedResolutions.
        /// </summary>
        private static int s_selectedResolutionIndex = -1;
        /// <summary>
        /// Acts as a flag: only the value 1 changes the screen size conversion in Load.
        /// </summary>
        private static int s_selectedUnitIndex = 0;
        /// <summary>
        /// Held as text and passed through unchanged when empty, so only a present value is
        /// converted.
        /// </summary>
        private static string s_screenWidthValue = string.Empty;
        private static string s_screenHeightValue = string.Empty;
        private static List<string> s_puckIDs = new List<string>();
        private static List<PuckConnection> s_pucksConnection = new List<PuckConnection>();
        /// <summary>
        /// Filled from the first and second SerialNumber entries of Game.ini; nothing compares them
        /// with the enumerated devices.
        /// </summary>
        private static string s_cameraPuckIDValue = string.Empty;
        private static string s_calibrationPuckIDValue = string.Empty;
        /// <summary>
        /// Empty until ResolveDirs finds a project; Load does nothing while it stays empty.
        /// </summary>
        private static string s_projectPath = string.Empty;
        private static string s_gameExePath = string.Empty;
        /// <summary>
        /// The per-user config folder derived from the project folder name; all three ini files are
        /// read from here.
        /// </summary>
        private static string s_configPath = string.Empty;
        /// <summary>
        /// Captured at type initialization, so a later change of working directory does not move
        /// the project search.
        /// </summary>
        private static string s_startPath = Directory.GetCurrentDirectory();
        /// <summary>
        /// Placed beside the entry assembly rather than in the working directory, so the same file
        /// is found however the program is started.
        /// </summary>
        private static string s_settingsPath = SystemIOPath.Combine(SystemIOPath.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), "settings.xml");

        /// <summary>
        /// Steps run in a fixed order: saved settings, resolution copy, path resolution, ini
        /// loading, device enumeration, then serialization. Loading has to follow the first three
        /// because it matches against the resolution list, converts with the unit and reads from
        /// the config folder.
        /// </summary>
        public static async Task<string> Execute()
        {
            // Without a settings file the defaults stay in place: first monitor and unit 0.
            if (File.Exists(s_settingsPath))
            {
                CalbeRixSettings settings = CalbeRixSettings.Read(s_settingsPath);
                // A name that matches no display gives -1; the copy below then falls back to the
                // first monitor through Math.Max, but Load will neither match nor add a
                // resolution.
                if (!string.IsNullOrEmpty(settings.SelectedMonitorName))
                    s_selectedMonitorIndex = GetMonitorIndex(settings.SelectedMonitorName);
                if (settings.SelectedUnitIndex >= 0)
                    s_selectedUnitIndex = settings.SelectedUnitIndex;
            }

            // The resolution list is a copy of the selected monitor's list, or of the first
            // monitor's when none is matched. With no monitors it stays empty.
            if (s_monitors.Count > 0)
            {
                DisplayProperties monitor = s_monitors[Math.Max(s_selectedMonitorIndex, 0)];
                s_selectedResolutions = new List<Dimensions>(monitor.SupportedResolutions);
            }

            // Its boolean result is not checked; Load guards itself by returning when no project
            // path was found.
            ResolveDirs();
            Load();

            // Enumerates every device the system reports, with no selector; this is the only
            // awaited step.
            var deviceInfoCollection = await DeviceInformation.FindAllAsync();

            AutoGetPucks(deviceInfoCollection);

            // A fresh default table, separate from s_hotkeys, so the JSON carries both the loaded
            // bindings as configKeys and the defaults as allKeys.
            List <HotkeyHelper> allHotkeys = GetHotkeys();

            // The anonymous type spells out the camelCase property names, and JsonSerializer emits
            // them as written; nested lists are serialized through their public properties.
            string result = JsonSerializer.Serialize(new
            {
                monitors = s_monitors,
                resolutions = s_selectedResolutions,
                configKeys = s_hotkeys,
                allKeys = allHotkeys,
                selectedMonitor = s_selectedMonitorIndex,
                selectedResolution = s_selectedResolutionIndex,
                selectedUnitIndex = s_selectedUnitIndex,
                screenWidth = s_screenWidthValue,
                screenHeight = s_screenHeightValue,
                availablePucks = s_puckIDs,
                puckConnection = s_pucksConnection,
                cameraPuckId = s_cameraPuckIDValue,
                calibrationPuckId = s_calibrationPuckIDValue,
                projectPath = s_projectPath
            });

            return result;
        }

        /// <summary>
        /// Fills shared fields from three ini files in the config folder; a file that is absent is
        /// skipped, and its fields keep their previous values.
        /// </summary>
        private static void Load()
        {
            if (string.IsNullOrEmpty(s_projectPath)) return;

            var parser = new FileIniDataParser();
            // With duplicates allowed and errors not thrown, a file with repeated keys or sections
            // still yields data instead of an exception.
            parser.Parser.Configuration.AllowDuplicateKeys = true;
            parser.Parser.Configuration.AllowDuplicateSections = true;
            parser.Parser.Configuration.ThrowExceptionsOnError = false;
            // Empty defaults stand in when a file is absent, so the reads below run against empty
            // data.
            IniData gameIniData = new IniData();
            IniData engineIniData = new IniData();
            if (File.Exists(SystemIOPath.Combine(s_configPath, "Game.ini")))
            {
                gameIniData = parser.ReadFile(SystemIOPath.Combine(s_configPath, "Game.ini"));
            }
            if (File.Exists(SystemIOPath.Combine(s_configPath, "Engine.ini")))
            {
                engineIniData = parser.ReadFile(SystemIOPath.Combine(s_configPath, "Engine.ini"));
            }

            if (gameIniData != null)
            {
                s_screenWidthValue = gameIniData["/Script/QuaroRex.QuaroRexCameraActor"]["ScreenWidth"];
                s_screenHeightValue = gameIniData["/Script/QuaroRex.QuaroRexCameraActor"]["ScreenHeight"];
                s_cameraPuckIDValue = gameIniData["/Script/QuaroRex.QuaroRexTrackingComponentSteamVR"]["SerialNumber[0]"];
                s_calibrationPuckIDValue = gameIniData["/Script/QuaroRex.QuaroRexTrackingComponentSteamVR"]["SerialNumber[1]"];
                // The stored value is multiplied by 100, then divided by 2.54 when unit 1 is
                // chosen; a stored 0.5 gives 50 for unit 0 and about 19.685 for unit 1. The float
                // product is widened to double for the division and written with invariant
                // culture, so the separator is a dot.
                if (!string.IsNullOrEmpty(s_screenWidthValue))
                    s_screenWidthValue = (float.Parse(s_screenWidthValue, CultureInfo.InvariantCulture) * 100f / (s_selectedUnitIndex == 1 ? 2.54d : 1.0d)).ToString(CultureInfo.InvariantCulture);
                // Same conversion for height; the empty check keeps a missing key away from
                // float.Parse.
                if (!string.IsNullOrEmpty(s_screenHeightValue))
                    s_screenHeightValue = (float.Parse(s_screenHeightValue, CultureInfo.InvariantCulture) * 100f / (s_selectedUnitIndex == 1 ? 2.54d : 1.0d)).ToString(CultureInfo.InvariantCulture);
            }

            if (engineIniData != null)
            {
                // Resolution
                var resX = engineIniData["/Script/Engine.GameUserSettings"]["ResolutionSizeX"];
                var resY = engineIniData["/Script/Engine.GameUserSettings"]["ResolutionSizeY"];
                // Needs both keys; a negative monitor index skips the whole block and leaves the
                // resolution index at -1.
                if (resX != null && resY != null && s_selectedMonitorIndex >= 0)
                {
                    bool b_found = false;
                    // Linear search that compares height, then width, and takes the first entry
                    // matching both; ResolutionSizeX=1920 with ResolutionSizeY=1080 picks the
                    // first 1920 by 1080 entry.
                    for (int i = 0; i < s_selectedResolutions.Count; i++)
                    {
                        if (s_selectedResolutions[i].Height == Int32.Parse(resY))
                        {
                            if (s_selectedResolutions[i].Width == Int32.Parse(resX))
                            {
                                s_selectedResolutionIndex = i;
                                b_found = true;
                                break;
                            }
                        }
                    }

                    // create
                    if (b_found == false)
                    {
                        // add to list
                        s_selectedResolutions.Add(new Dimensions(Int32.Parse(resX), Int32.Parse(resY), new Dimensions(), true));

                        // The same size goes into the monitor's own list as a separate instance,
                        // because the copy made in Execute does not share additions with the
                        // monitor.
                        s_monitors[s_selectedMonitorIndex].SupportedResolutions.Add(new Dimensions(Int32.Parse(resX), Int32.Parse(resY), new Dimensions(), true));

                        // The appended entry is last in the copy, so its index is Count - 1.
                        s_selectedResolutionIndex = s_selectedResolutions.Count - 1;
                    }
                }
            }

            // Input
            if (File.Exists(SystemIOPath.Combine(s_configPath, "Input.ini")))
            {
                string current;
                // Each line is offered to the hotkeys in list order, and the first one that fits
                // takes it. A line therefore fills at most one binding, and each binding keeps the
                // first line that fits it.
                using (StreamReader streamReader = new StreamReader(SystemIOPath.Combine(s_configPath, "Input.ini")))
                {
                    while ((current = streamReader.ReadLine()) != null)
                    {
                        foreach (HotkeyHelper config in s_hotkeys)
                        {
                            // Keyboard action case: the command must appear in quotes, so
                            // NextBookmark does not match a NextBookmark_Skip line. The line must
                            // be an action mapping without a gamepad key, and the entry must be
                            // neither an axis nor a gamepad entry.
                            if (current.Contains("\"" + config.Command + "\"") && current.Contains("ActionMappings") && !config.bAxisKey && !config.bGamepad && !current.Contains("Key=Gamepad_") && !config.bLoaded)
                            {
                                // Takes everything after the last Key= and drops closing
                                // parentheses; a line ending in Key=One) yields One.
                                string keyValue = current.Substring(current.LastIndexOf("Key=") + 4).Replace(")", "");
                                config.Hotkey = keyValue;
                                config.HotkeyLabel = HotkeyHelper.GetHotkeyLabel(keyValue);

                                // Reads five characters after each modifier name and drops a
                                // comma, so False stays False and "True," becomes True before
                                // bool.Parse.
                                keyValue = current.Substring(current.LastIndexOf("bShift=") + 7, 5).Replace(",", "");
                                config.bUseShift = bool.Parse(keyValue);

                                keyValue = current.Substring(current.LastIndexOf("bCtrl=") + 6, 5).Replace(",", "");
                                config.bUseCtrl = bool.Parse(keyValue);

                                keyValue = current.Substring(current.LastIndexOf("bAlt=") + 5, 5).Replace(",", "");
                                config.bUseAlt = bool.Parse(keyValue);

                                config.bLoaded = true;

                                break;
                            }
                            else if (current.Contains("\"" + config.Command + "\"") && current.Contains("ActionMappings") && !config.bAxisKey && config.bGamepad && current.Contains("Key=Gamepad_") && !config.bLoaded)
                            {
                                // Gamepad action case, parsed like the keyboard branch but only
                                // for gamepad entries and lines whose key starts with Gamepad_;
                                // this keeps a command's keyboard and gamepad entries apart.
                                string keyValue = current.Substring(current.LastIndexOf("Key=") + 4).Replace(")", "");
                                config.Hotkey = keyValue;
                                config.HotkeyLabel = HotkeyHelper.GetHotkeyLabel(keyValue);

                                keyValue = current.Substring(current.LastIndexOf("bShift=") + 7, 5).Replace(",", "");
                                config.bUseShift = bool.Parse(keyValue);

                                keyValue = current.Substring(current.LastIndexOf("bCtrl=") + 6, 5).Replace(",", "");
                                config.bUseCtrl = bool.Parse(keyValue);

                                keyValue = current.Substring(current.LastIndexOf("bAlt=") + 5, 5).Replace(",", "");
                                config.bUseAlt = bool.Parse(keyValue);

                                config.bLoaded = true;

                                break;
                            }

                            else if (current.Contains("\"" + config.Command + "\"") && current.Contains("AxisMappings") && config.bAxisKey && !config.bGamepad && !current.Contains("Key=Gamepad_") && float.Parse(current.Substring(current.LastIndexOf("Scale=") + 6, 5).Replace(",", ""), CultureInfo.InvariantCulture) == config.AxisValue && !config.bLoaded)
                            {
                                // Keyboard axis case: the line's Scale must also equal the entry's
                                // AxisValue, and this is how the + and - entries of one axis
                                // command pick different lines. Scale=-1.000000 reads five
                                // characters as -1.00, which parses to -1 and matches the (-)
                                // entry; Scale=1.000000 reads 1.000.
                                string keyValue = current.Substring(current.LastIndexOf("Key=") + 4).Replace(")", "");
                                config.Hotkey = keyValue;
                                config.HotkeyLabel = HotkeyHelper.GetHotkeyLabel(keyValue);

                                keyValue = current.Substring(current.LastIndexOf("Scale=") + 6, 5).Replace(",", "");
                                config.AxisValue = float.Parse(keyValue, CultureInfo.InvariantCulture);

                                config.bLoaded = true;

                                break;
                            }
                            else if (current.Contains("\"" + config.Command + "\"") && current.Contains("AxisMappings") && config.bAxisKey && config.bGamepad && current.Contains("Key=Gamepad_") && float.Parse(current.Substring(current.LastIndexOf("Scale=") + 6, 5).Replace(",", ""), CultureInfo.InvariantCulture) == config.AxisValue && !config.bLoaded)
                            {
                                // Gamepad axis case, parsed like the keyboard axis branch but
                                // limited to gamepad entries and Gamepad_ keys.
                                string keyValue = current.Substring(current.LastIndexOf("Key=") + 4).Replace(")", "");
                                config.Hotkey = keyValue;
                                config.HotkeyLabel = HotkeyHelper.GetHotkeyLabel(keyValue);

                                keyValue = current.Substring(current.LastIndexOf("Scale=") + 6, 5).Replace(",", "");
                                config.AxisValue = float.Parse(keyValue, CultureInfo.InvariantCulture);

                                config.bLoaded = true;

                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the index of the first monitor whose display name contains the given text, or
        /// -1. The test is a case-sensitive substring match, so a short saved name can match a
        /// longer display name that comes earlier in the list.
        /// </summary>
        private static int GetMonitorIndex(string MonitorName)
        {
            for (int i = 0; i < s_monitors.Count; i++)
            {
                if (s_monitors[i].DisplayName.Contains(MonitorName))
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Finds the project folder when none is set yet, looks for the game executable, then
        /// derives and creates the per-user config folder. Returns false when no project is found
        /// or the folder cannot be created.
        /// </summary>
        private static bool ResolveDirs()
        {
            if (string.IsNullOrEmpty(s_projectPath))
            {
                // A project is the first top-level folder holding exactly one Content folder,
                // skipping a folder named Engine.
                var candidates = ProjectFinder.GetDirectories(s_startPath, "*", SearchOption.TopDirectoryOnly);
                foreach (var c in candidates)
                {
                    var contentDirs = ProjectFinder.GetDirectories(c, "Content", SearchOption.TopDirectoryOnly);
                    if (contentDirs.Count == 1)
                    {
                        // The separator must come directly before Engine, so a path ending in
                        // \Engine is rejected while one ending in \GameEngine is accepted.
                        if (!c.EndsWith(SystemIOPath.DirectorySeparatorChar + "Engine"))
                        {
                            s_projectPath = c;
                            break;
                        }
                    }
                }

                if (string.IsNullOrEmpty(s_projectPath))
                    return false;
            }

            DirectoryInfo dirInfo = new DirectoryInfo(s_projectPath);
            // The project folder's last path segment names the per-user config folder built below.
            string projectName = dirInfo.Name;

            // First pass: executables directly in the project folder qualify when both the company
            // and the file description shell properties contain fixed marker texts. A missing
            // property gives null and fails through the ?. and == true comparison.
            var exeNames = ProjectFinder.GetFiles(s_projectPath, "*.exe", SearchOption.TopDirectoryOnly);
            foreach (var e in exeNames)
            {
                using ShellObject shellFile = ShellObject.FromParsingName(SystemIOPath.Combine(s_startPath, e));
                if (shellFile.Properties.System.Company.Value?.Contains("Epic Games") == true && shellFile.Properties.System.FileDescription.Value?.Contains("Bootstrap") == true)
                {
                    s_gameExePath = SystemIOPath.Combine(s_startPath, e);
                    break;
                }
            }

            // The second pass runs only when the first found nothing; it searches Binaries\Win64
            // and uses a different description marker.
            if (string.IsNullOrEmpty(s_gameExePath))
            {
                exeNames = ProjectFinder.GetFiles(SystemIOPath.Combine(s_projectPath, "Binaries", "Win64"), "*.exe", SearchOption.TopDirectoryOnly);
                foreach (var e in exeNames)
                {
                    using ShellObject shellFile = ShellObject.FromParsingName(SystemIOPath.Combine(s_projectPath, "Binaries", "Win64", e));
                    if (shellFile.Properties.System.Company.Value?.Contains("Epic Games") == true && shellFile.Properties.System.FileDescription.Value?.Contains("UE4") == true)
                    {
                        s_gameExePath = SystemIOPath.Combine(s_projectPath, "Binaries", "Win64", e);
                        break;
                    }
                }
            }

            // A project folder named Demo gives LocalAppData\Demo\Saved\Config\WindowsNoEditor.
            s_configPath = SystemIOPath.Combine(Environment.GetEnvironmentVariable("LocalAppData"), projectName, "Saved", "Config", "WindowsNoEditor");

            try
            {
                // CreateDirectory does nothing when the folder already exists; only an access
                // failure is caught, and other IO errors propagate to Execute.
                Directory.CreateDirectory(s_configPath);
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Keeps devices whose name is exactly the marker text and whose ID contains that text
        /// after its first character, storing a 12-character slice that starts at the marker.
        /// </summary>
        private static void AutoGetPucks(DeviceInformationCollection deviceInfoCollection)
        {
            // Both lists are cleared, so a second run in a process lists each tracker once.
            s_puckIDs.Clear();
            s_pucksConnection.Clear();
            foreach (DeviceInformation deviceInfo in deviceInfoCollection)
            {
                // IndexOf > 0 rejects an ID that starts with the marker as well as one that lacks
                // it.
                if (deviceInfo.Name == "LHR" && deviceInfo.Id.IndexOf("LHR") > 0)
                {
                    // Substring throws if fewer than 12 characters remain from the marker onward.
                    var puckID = deviceInfo.Id.Substring(deviceInfo.Id.IndexOf("LHR"), 12);
                    // Enabled devices go to the front and disabled ones to the back, and Insert(0)
                    // reverses the enabled ones among themselves. Enabled A, then disabled C, then
                    // enabled B gives B, A, C, while the connection list keeps A, C, B.
                    if (deviceInfo.IsEnabled)
                        s_puckIDs.Insert(0, puckID);
                    else
                        s_puckIDs.Add(puckID);
                    s_pucksConnection.Add(new PuckConnection { DeviceId = puckID, IsEnabled = deviceInfo.IsEnabled });
                }
            }
        }

        /// <summary>
        /// Builds the default table in a fixed order that Load relies on, since each Input.ini line
        /// goes to the first entry that fits. A command with keyboard and gamepad variants, or +
        /// and - directions, appears once per variant. The third argument is true on entries given
        /// a gamepad binding, and the fourth on those with a nonzero axis value.
        /// </summary>
        private static List<HotkeyHelper> GetHotkeys()
        {
            List<HotkeyHelper> configs = new List<HotkeyHelper>();
            configs.Add(new HotkeyHelper("LoadMap_01", "Load Map 1", false, false, 0.0f));
            // Each setter acts on the entry just added, reached through Count - 1.
            configs[configs.Count - 1].SetHotkey(Key.D1, false, false, false);
            configs.Add(new HotkeyHelper("LoadMap_02", "Load Map 2", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.D2, false, false, false);
            configs.Add(new HotkeyHelper("LoadMap_03", "Load Map 3", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.D3, false, false, false);
            configs.Add(new HotkeyHelper("LoadMap_04", "Load Map 4", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.D4, false, false, false);
            configs.Add(new HotkeyHelper("LoadMap_05", "Load Map 5", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.D5, false, false, false);
            configs.Add(new HotkeyHelper("LoadMap_06", "Load Map 6", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.D6, false, false, false);
            configs.Add(new HotkeyHelper("ActionKey_1", "Action 1", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.B, false, false, false);
            configs.Add(new HotkeyHelper("ActionKey_2", "Action 2", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.N, false, false, false);
            configs.Add(new HotkeyHelper("ActionKey_3", "Action 3", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.M, false, false, false);
            configs.Add(new HotkeyHelper("ActionKey_4", "Action 4", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.OemComma, false, false, false);
            configs.Add(new HotkeyHelper("NextBookmark", "Next Bookmark", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.OemPlus, false, false, false);
            configs.Add(new HotkeyHelper("PrevBookmark", "Prev. Bookmark", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.OemMinus, false, false, false);
            configs.Add(new HotkeyHelper("NextBookmark_Skip", "Next Bmk. (Skip)", false, false, 0.0f));
            // Shares the plus key with NextBookmark and differs only in the first modifier flag,
            // which is true here.
            configs[configs.Count - 1].SetHotkey(Key.OemPlus, true, false, false);
            configs.Add(new HotkeyHelper("PrevBookmark_Skip", "Prev. Bmk. (Skip)", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.OemMinus, true, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_CalibrateScreen", "Calibrate Screen", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.Home, false, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_CalibrateScreen", "Calibrate Screen (Gp)", true, false, 0.0f));
            configs[configs.Count - 1].SetGamepadKey(GamepadButtons.B);
            configs.Add(new HotkeyHelper("QuaroRexCamera_DrawDebugFocusPlane", "Focus Plane", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.P, false, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_DrawDebugFocusPlane", "Focus Plane (Gp)", true, false, 0.0f));
            configs[configs.Count - 1].SetGamepadKey(GamepadButtons.Y);
            configs.Add(new HotkeyHelper("QuaroRexCamera_ToggleCalibrationView", "Toggle Calibration", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.Tab, false, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_ToggleCalibrationView", "Toggle Calibr. (Gp)", true, false, 0.0f));
            configs[configs.Count - 1].SetGamepadKey(GamepadButtons.X);
            configs.Add(new HotkeyHelper("QuaroRexCamera_ToggleFocusMethod", "Toggle Focus", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.F, false, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_ToggleFocusMethod", "Toggle Focus (Gp)", true, false, 0.0f));
            configs[configs.Count - 1].SetGamepadKey(GamepadButtons.A);
            configs.Add(new HotkeyHelper("QuaroRexCamera_AdjustFocus", "Adjust Focus (+)", false, true, 1.0f));
            configs[configs.Count - 1].SetHotkey(Key.Up, false, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_AdjustFocus", "Adjust Focus (-)", false, true, -1.0f));
            configs[configs.Count - 1].SetHotkey(Key.Down, false, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_MoveForward", "Move Forward (+)", false, true, 1.0f));
            configs[configs.Count - 1].SetHotkey(Key.W, false, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_MoveForward", "Move Forward (-)", false, true, -1.0f));
            configs[configs.Count - 1].SetHotkey(Key.S, false, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_MoveForward", "Move Forward (Gp)", true, true, 1.0f));
            // Exactly one of the six arguments is 1, and which position carries it differs across
            // the gamepad axis entries; SetGamepadAxis defines what each position means.
            configs[configs.Count - 1].SetGamepadAxis(0, 1, 0, 0, 0, 0);
            configs.Add(new HotkeyHelper("QuaroRexCamera_MoveRight", "Move Right (+)", false, true, 1.0f));
            configs[configs.Count - 1].SetHotkey(Key.D, false, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_MoveRight", "Move Right (-)", false, true, -1.0f));
            configs[configs.Count - 1].SetHotkey(Key.A, false, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_MoveRight", "Move Right (Gp)", true, true, 1.0f));
            configs[configs.Count - 1].SetGamepadAxis(1, 0, 0, 0, 0, 0);
            configs.Add(new HotkeyHelper("QuaroRexCamera_MoveUp", "Move Up (+)", false, true, 1.0f));
            configs[configs.Count - 1].SetHotkey(Key.E, false, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_MoveUp", "Move Up (-)", false, true, -1.0f));
            configs[configs.Count - 1].SetHotkey(Key.Q, false, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_MoveUp", "Move Up (+) (Gp)", true, true, 1.0f));
            configs[configs.Count - 1].SetGamepadAxis(0, 0, 0, 0, 0, 1);
            configs.Add(new HotkeyHelper("QuaroRexCamera_MoveUp", "Move Up (-) (Gp)", true, true, -1.0f));
            configs[configs.Count - 1].SetGamepadAxis(0, 0, 0, 0, 1, 0);
            configs.Add(new HotkeyHelper("QuaroRexCamera_TurnRate", "Turn Right (+)", false, true, 1.0f));
            configs[configs.Count - 1].SetHotkey(Key.Right, false, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_TurnRate", "Turn Right (-)", false, true, -1.0f));
            configs[configs.Count - 1].SetHotkey(Key.Left, false, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_TurnRate", "Turn Right (Gp)", true, true, 1.0f));
            configs[configs.Count - 1].SetGamepadAxis(0, 0, 1, 0, 0, 0);
            configs.Add(new HotkeyHelper("QuaroRexCamera_Bookmark0Assign", "Set Bookmark 0", false, false, 0.0f));
            // Each bookmark's Assign and Select entries share one digit key: Assign sets the first
            // modifier flag and Select the second.
            configs[configs.Count - 1].SetHotkey(Key.D0, true, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_Bookmark0Select", "Goto Bookmark 0", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.D0, false, true, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_Bookmark1Assign", "Set Bookmark 1", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.D1, true, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_Bookmark1Select", "Goto Bookmark 1", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.D1, false, true, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_Bookmark2Assign", "Set Bookmark 2", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.D2, true, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_Bookmark2Select", "Goto Bookmark 2", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.D2, false, true, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_Bookmark3Assign", "Set Bookmark 3", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.D3, true, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_Bookmark3Select", "Goto Bookmark 3", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.D3, false, true, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_Bookmark4Assign", "Set Bookmark 4", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.D4, true, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_Bookmark4Select", "Goto Bookmark 4", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.D4, false, true, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_Bookmark5Assign", "Set Bookmark 5", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.D5, true, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_Bookmark5Select", "Goto Bookmark 5", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.D5, false, true, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_Bookmark6Assign", "Set Bookmark 6", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.D6, true, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_Bookmark6Select", "Goto Bookmark 6", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.D6, false, true, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_Bookmark7Assign", "Set Bookmark 7", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.D7, true, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_Bookmark7Select", "Goto Bookmark 7", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.D7, false, true, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_Bookmark8Assign", "Set Bookmark 8", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.D8, true, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_Bookmark8Select", "Goto Bookmark 8", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.D8, false, true, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_Bookmark9Assign", "Set Bookmark 9", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.D9, true, false, false);
            configs.Add(new HotkeyHelper("QuaroRexCamera_Bookmark9Select", "Goto Bookmark 9", false, false, 0.0f));
            configs[configs.Count - 1].SetHotkey(Key.D9, false, true, false);
            configs.Add(new HotkeyHelper("ToggleLogo", "Toggle Logo", false, false, 0.0f));
            // The list ends here, so any entry appended after this one is tried last when Load
            // hands out Input.ini lines.
            configs[configs.Count - 1].SetHotkey(Key.Oem2, false, false, false);
            return configs;
        }
    }
}
