/*
 * Each command is run end to end against a temporary game folder, and its stdout, stderr, exit
 * code or rewritten files are checked. A test first seeds the folder with ini files, display and
 * device lists, saved settings or SteamVR files. It then runs the exe, either with no argument for
 * the full report or with a command name such as auto, project, patch, launch or save. Some values
 * come back as JSON strings, so they are parsed with the invariant culture. The report's selected
 * resolution is looked up by its index.
 */
using System.IO;
using System.Linq;
using IniParser;
using Newtonsoft.Json.Linq;
using Xunit;

namespace JalmeDor.Tests
{
    /// <summary>
    /// The commands, run as the editor runs them: the built exe under Mono in a game folder.
    /// </summary>
    public class CommandTests
    {
        /// <summary>
        /// The report holds the selected resolution only as an index into its resolutions array, so
        /// this resolves it to the entry.
        /// </summary>
        private static JToken Selected(JObject report) => report["resolutions"][(int)report["selectedResolution"]];

        /// <summary>
        /// Screen sizes come back as strings, and the invariant culture keeps "120" or "50.000"
        /// parsing the same under any locale.
        /// </summary>
        private static double Number(JToken value) => double.Parse((string)value, System.Globalization.CultureInfo.InvariantCulture);

        [Fact]
        public void ReportShowsTheProjectAndItsIniFiles()
        {
            using (var folder = new GameFolder())
            {
                // The first action mapping has Shift on and F1 as its key, and the axis mapping
                // has scale +1, which the report must label "Adjust Focus (+)".
                folder.Config("Input.ini", "[/Script/Engine.InputSettings]", "ActionMappings=(ActionName=\"LoadMap_01\",bShift=True,bCtrl=False,bAlt=False,bCmd=False,Key=F1)",
                    "AxisMappings=(AxisName=\"QuaroRexCamera_AdjustFocus\",Scale=1.000000,Key=I)");
                // SerialNumber[0] is expected back as the camera puck and SerialNumber[1] as the
                // calibration puck.
                folder.Config("Game.ini", "[/Script/QuaroRex.QuaroRexCameraActor]", "ScreenWidth=1.2", "ScreenHeight=0.5",
                    "[/Script/QuaroRex.QuaroRexTrackingComponentSteamVR]", "SerialNumber[0]=LHR-11111111", "SerialNumber[1]=LHR-22222222");
                folder.Config("Engine.ini", "[/Script/Engine.GameUserSettings]", "ResolutionSizeX=1920", "ResolutionSizeY=1080");

                // With no command argument, the exe prints the full report as JSON.
                JObject report = JObject.Parse(folder.Run().Out);

                Assert.Equal(folder.Project, (string)report["projectPath"]);
                Assert.Equal("F1", (string)report["configKeys"][0]["Hotkey"]);
                Assert.True((bool)report["configKeys"][0]["bUseShift"]);
                // allKeys starts with the default key "One" even though configKeys[0] was read as
                // F1.
                Assert.Equal("One", (string)report["allKeys"][0]["Hotkey"]);
                Assert.Equal("I", (string)report["configKeys"].Single(k => (string)k["CommandLabel"] == "Adjust Focus (+)")["Hotkey"]);
                Assert.Equal("LHR-11111111", (string)report["cameraPuckId"]);
                Assert.Equal("LHR-22222222", (string)report["calibrationPuckId"]);
                // Unit index 0 is assumed, and the ini's 1.2 comes back as 120 (1.2 × 100), the
                // same scale that save reverses.
                Assert.Equal(120, Number(report["screenWidth"]), 3);
                Assert.Equal(50, Number(report["screenHeight"]), 3);
                Assert.Equal(1920, (int)Selected(report)["Width"]);
                // 1920x1080 is already in the list, so no custom entry is added.
                Assert.False((bool)Selected(report)["bIsCustom"]);
            }
        }

        [Fact]
        public void ReportAddsAnUnlistedResolutionOnceAndSelectsIt()
        {
            using (var folder = new GameFolder())
            {
                // 1366x768 is not in any generated family, which forces the custom-entry path.
                folder.Config("Engine.ini", "[/Script/Engine.GameUserSettings]", "ResolutionSizeX=1366", "ResolutionSizeY=768");

                JObject report = JObject.Parse(folder.Run().Out);

                // The entry must be added once to the report's list and once to the first
                // monitor's list, with no duplicates.
                Assert.Single(report["resolutions"], r => (int)r["Width"] == 1366);
                Assert.Single(report["monitors"][0]["SupportedResolutions"], r => (int)r["Width"] == 1366);
                Assert.Equal(1366, (int)Selected(report)["Width"]);
                Assert.True((bool)Selected(report)["bIsCustom"]);
            }
        }

        [Fact]
        public void SavedSettingsSelectTheMonitorAndUnit()
        {
            using (var folder = new GameFolder())
            {
                // Three displays are given, and the middle one has no name, no size and a false
                // flag.
                folder.Displays("DELL U2415|Hdmi|1920|1080|true", "|Dvi|0|0|false", "LG UW|DisplayPort|3440|1440|true");
                // The saved settings pick a monitor by the name "LG", which only partly matches
                // "LG UW", and pick unit index 1.
                new CalbeRixSettings { SelectedMonitorName = "LG", SelectedUnitIndex = 1 }.Save(GameFolder.s_settingsPath);
                folder.Config("Game.ini", "[/Script/QuaroRex.QuaroRexCameraActor]", "ScreenWidth=1.27", "ScreenHeight=0.254");
                folder.Config("Engine.ini", "[/Script/Engine.GameUserSettings]", "ResolutionSizeX=3440", "ResolutionSizeY=1440");

                JObject report = JObject.Parse(folder.Run().Out);

                // The nameless 0x0 display is dropped, so "LG UW" lands at index 1.
                Assert.Equal(2, report["monitors"].Count());
                Assert.Equal(1, (int)report["selectedMonitor"]);
                Assert.Equal(1, (int)report["selectedUnitIndex"]);
                // With unit index 1, the ini's 1.27 reads as 50, which matches 127 divided by
                // 2.54.
                Assert.Equal(50, Number(report["screenWidth"]), 3);
                Assert.Equal(3440, (int)Selected(report)["Width"]);
                Assert.False((bool)Selected(report)["bIsCustom"]);
                // 3440x1440 is the monitor's own size, so it is marked native rather than custom.
                Assert.True((bool)Selected(report)["bIsNative"]);
            }
        }

        [Fact]
        public void AutoListsTrackersEnabledFirst()
        {
            using (var folder = new GameFolder())
            {
                // Two LHR tracker paths are given, one disabled and one enabled, plus a Mouse
                // entry whose path also carries an LHR- serial.
                folder.Devices(@"LHR|\\?\HID#VID_28DE&PID_2300#LHR-1A2B3C4D#{4d1e55b2}|false",
                    @"LHR|\\?\HID#VID_28DE&PID_2300#LHR-99887766#{4d1e55b2}|true",
                    @"Mouse|\\?\HID#VID_046D&PID_C077#LHR-00000000|true");

                JObject result = JObject.Parse(folder.Run("auto").Out);

                // Only the LHR entries are listed, with their serials cut out of the path, and the
                // enabled tracker comes before the disabled one.
                Assert.Equal(new[] { "LHR-99887766", "LHR-1A2B3C4D" }, result["PucksID"].Select(id => (string)id));
                // The disabled tracker is still reported, with IsEnabled false in its status
                // entry.
                Assert.False((bool)result["PucksStatus"].Single(s => (string)s["DeviceId"] == "LHR-1A2B3C4D")["IsEnabled"]);
            }
        }

        [Fact]
        public void ProjectIsFoundOnlyUnderAGameFolder()
        {
            using (var folder = new GameFolder())
            {
                // Root gets an Engine/Content folder, yet searching from Root must still report
                // nothing.
                Directory.CreateDirectory(Path.Combine(folder.Root, "Engine", "Content"));
                // The result is a serialized tuple, so its found flag and path appear as Item1 and
                // Item2.
                JObject found = JObject.Parse(folder.Run("project", folder.Game).Out);
                JObject missing = JObject.Parse(folder.Run("project", folder.Root).Out);

                Assert.True((bool)found["Item1"]);
                Assert.Equal(folder.Game, (string)found["Item2"]);
                Assert.False((bool)missing["Item1"]);
            }
        }

        [Fact]
        public void PatchRewritesTheSteamVRSettings()
        {
            using (var folder = new GameFolder())
            {
                string steam = Path.Combine(folder.Root, "steam");
                // These are the user config file, the user default file and the SteamVR resources
                // default file under one Steam root.
                string[] files =
                {
                    Path.Combine(steam, "config", "steamvr.vrsettings"),
                    Path.Combine(steam, "config", "default.vrsettings"),
                    Path.Combine(steam, "steamapps", "common", "SteamVR", "resources", "settings", "default.vrsettings")
                };
                files.ToList().ForEach(f => Directory.CreateDirectory(Path.GetDirectoryName(f)));
                // Only the first file exists at the start, and it holds an extra key that must
                // survive the patch.
                File.WriteAllText(files[0], "{\"steamvr\": {\"requireHmd\": true, \"kept\": 5}}");
                // Before a Steam path is findable, patch prints False.
                Assert.Equal("False", folder.Run("patch").Out.Trim());

                // This follows Mono's file-backed registry layout for CurrentUser under the home
                // folder, so the run reads SteamPath from here.
                string registry = Path.Combine(folder.Root, "home", ".mono", "registry", "CurrentUser", "software", "valve", "steam");
                Directory.CreateDirectory(registry);
                File.WriteAllText(Path.Combine(registry, "values.xml"), "<values><value name=\"SteamPath\" type=\"string\">" + steam + "</value></values>");

                // Once SteamPath points at the fake Steam root, patch succeeds, and it writes all
                // three files, including the two that did not exist.
                Assert.Equal("True", folder.Run("patch").Out.Trim());
                foreach (string file in files)
                {
                    JToken steamvr = JObject.Parse(File.ReadAllText(file))["steamvr"];
                    Assert.False((bool)steamvr["requireHmd"]);
                    // forcedDriver is checked against the literal string "null", not a JSON null.
                    Assert.Equal("null", (string)steamvr["forcedDriver"]);
                    Assert.False((bool)steamvr["enableHomeApp"]);
                    Assert.True((bool)steamvr["activateMultipleDrivers"]);
                    Assert.False((bool)steamvr["startCompositorFromAppLaunch"]);
                }
                // The patch merges into the existing steamvr object rather than replacing it, so
                // "kept" stays 5.
                Assert.Equal(5, (int)JObject.Parse(File.ReadAllText(files[0]))["steamvr"]["kept"]);
            }
        }

        [Fact]
        public void LaunchStartsTheGameExe()
        {
            using (var folder = new GameFolder())
            {
                // With no Binaries/Win64 exe under the project, launch only prints this message.
                Assert.Equal("Cannot find executable!", folder.Run("launch", folder.Game).Out.Trim());

                string binaries = Path.Combine(folder.Project, "Binaries", "Win64");
                Directory.CreateDirectory(binaries);
                // The test copies its own FakeGame.exe, which is built next to the test binaries,
                // into the project as the game to start.
                File.Copy(Path.Combine(GameFolder.s_exeDir, "FakeGame.exe"), Path.Combine(binaries, "FakeGame.exe"));

                // Launch is expected to exit with code 1 here, not 0.
                Assert.Equal(1, folder.Run("launch", folder.Game).Code);
                // The game starts on its own and signals by creating "started". The loop polls for
                // up to 100 × 100 ms, about 10 seconds, before the final check.
                for (int i = 0; i < 100 && !File.Exists(Path.Combine(binaries, "started")); i++)
                {
                    System.Threading.Thread.Sleep(100);
                }
                Assert.True(File.Exists(Path.Combine(binaries, "started")));
            }
        }

        [Fact]
        public void SaveWritesTheIniFiles()
        {
            using (var folder = new GameFolder())
            {
                // Input.ini starts with a LoadMap_01 mapping on One without Shift, which save must
                // replace rather than add to.
                folder.Config("Input.ini", "[/Script/Engine.InputSettings]", "ActionMappings=(ActionName=\"LoadMap_01\",bShift=False,bCtrl=False,bAlt=False,bCmd=False,Key=One)");
                // On-screen sizes are sent in unit 0 as 120 and 60, and save must divide them back
                // to 1.2 and 0.6 in Game.ini.
                string payload = "{\"s_projectPath\":\"" + folder.Project + "\",\"s_selectedUnitIndex\":0,\"s_screenWidthValue\":\"120\",\"s_screenHeightValue\":\"60\","
                    + "\"s_cameraPuckIDValue\":\"LHR-11111111\",\"s_calibrationPuckIDValue\":\"LHR-22222222\",\"s_selectedResolution\":{\"Width\":2560,\"Height\":1440},"
                    + "\"s_hotkeys\":[{\"Command\":\"LoadMap_01\",\"Hotkey\":\"F1\",\"bUseShift\":true},"
                    + "{\"Command\":\"QuaroRexCamera_AdjustFocus\",\"Hotkey\":\"Up\",\"bAxisKey\":true,\"AxisValue\":1}]}";
                // Backslashes are doubled before quotes are escaped, so the backslashes added for
                // quotes are not doubled again. The payload then reaches the exe as a single
                // quoted argument.
                string argument = "\"" + payload.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";

                Assert.Equal(string.Empty, folder.Run("save", argument).Out.Trim());
                // Saving twice checks that a repeat run changes nothing, and the Single checks
                // below would catch any duplicated lines.
                Assert.Equal(string.Empty, folder.Run("save", argument).Out.Trim());

                var parser = new FileIniDataParser();
                var game = parser.ReadFile(Path.Combine(folder.ConfigPath, "Game.ini"));
                Assert.Equal("1.2", game["/Script/QuaroRex.QuaroRexCameraActor"]["ScreenWidth"]);
                // The height is also written to the blueprint section under its own key.
                Assert.Equal("0.6", game["/Game/QuaroRex/Blueprints/BP_QuaroRexCamera.BP_QuaroRexCamera_C"]["BPScreenHeight"]);
                Assert.Equal("LHR-22222222", game["/Script/QuaroRex.QuaroRexTrackingComponentSteamVR"]["SerialNumber[1]"]);
                // The resolution must be written to both Engine.ini and GameUserSettings.ini.
                foreach (string file in new[] { "Engine.ini", "GameUserSettings.ini" })
                {
                    Assert.Equal("2560", parser.ReadFile(Path.Combine(folder.ConfigPath, file))["/Script/Engine.GameUserSettings"]["ResolutionSizeX"]);
                }
                string[] input = File.ReadAllLines(Path.Combine(folder.ConfigPath, "Input.ini"));
                // A CloseApp mapping is expected exactly once even though the payload does not
                // mention it.
                Assert.Single(input, l => l.Contains("CloseApp"));
                Assert.Single(input, l => l == "ActionMappings=(ActionName=\"LoadMap_01\",bShift=True,bCtrl=False,bAlt=False,bCmd=False,Key=F1)");
                // An axis hotkey with AxisValue 1 becomes an AxisMappings line with
                // Scale=1.000000.
                Assert.Single(input, l => l == "AxisMappings=(AxisName=\"QuaroRexCamera_AdjustFocus\",Scale=1.000000,Key=Up)");

                // An empty project path is rejected with a message instead of writing anything.
                Assert.Equal("No project path set!", folder.Run("save", "\"{\\\"s_projectPath\\\":\\\"\\\"}\"").Out.Trim());
            }
        }

        [Fact]
        public void FailureReachesTheUser()
        {
            using (var folder = new GameFolder())
            {
                // "project" with no path argument throws an index-out-of-range exception, and its
                // message has to reach stderr.
                Assert.Contains("outside the bounds", folder.Run("project").Err);
            }
        }
    }
}
