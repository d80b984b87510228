/*
 * The helper classes are tested in-process with fixed inputs: bookmarks, the key and gamepad name
 * mapping in HotkeyHelper, the resolution lists and equality of Dimensions, and the folder and
 * file search in ProjectFinder. Only the finder test touches the disk, using a temporary tree that
 * it always deletes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using CalbeRix.Configuration;
using Windows.Gaming.Input;
using Xunit;

namespace JalmeDor.Tests
{
    /// <summary>
    /// The helpers that the commands rest on, called in-process.
    /// </summary>
    public class HelperTests
    {
        [Fact]
        public void BookmarkHoldsItsValuesAndUnsetOnesReadZero()
        {
            var empty = new Bookmark(3);
            // Arguments after the index fill PosX, PosY, PosZ, Roll, Pitch and Yaw in that order.
            var full = new Bookmark(1, 1f, 2f, 3f, 4f, 5f, 6f);

            Assert.Equal(3, empty.Index);
            Assert.Equal(new[] { 0f, 0f, 0f, 0f, 0f, 0f }, new[] { empty.PosX, empty.PosY, empty.PosZ, empty.Roll, empty.Pitch, empty.Yaw });
            Assert.Equal(new[] { 1f, 2f, 3f, 4f, 5f, 6f }, new[] { full.PosX, full.PosY, full.PosZ, full.Roll, full.Pitch, full.Yaw });
        }

        [Fact]
        public void KeysBecomeEngineNamesAndLabels()
        {
            Assert.Equal("One", HotkeyHelper.GetUE4Key(Key.D1));
            Assert.Equal("NumPadFive", HotkeyHelper.GetUE4Key(Key.NumPad5));
            Assert.Equal("Equals", HotkeyHelper.GetUE4Key(Key.OemPlus));
            // A key with no engine name, such as Escape, maps to an empty string rather than
            // failing.
            Assert.Equal(string.Empty, HotkeyHelper.GetUE4Key(Key.Escape));
            Assert.Equal("F5", HotkeyHelper.GetUE4Key(Key.F5));
            Assert.Equal("NumPad 1", HotkeyHelper.GetHotkeyLabel("NumPadOne"));
            // Gamepad names lose their "Gamepad_" and "FaceButton_" prefixes in the label.
            Assert.Equal("Button Bottom", HotkeyHelper.GetHotkeyLabel("Gamepad_FaceButton_Bottom"));

            var hotkey = new HotkeyHelper("ActionKey_1", "");
            // The three flags are Ctrl, Alt and Shift, matching the tuple order below.
            hotkey.SetHotkey(Key.D2, true, false, true);
            Assert.Equal(("ActionKey_1", "Two", "2", true, false, true), (hotkey.CommandLabel, hotkey.Hotkey, hotkey.HotkeyLabel, hotkey.bUseCtrl, hotkey.bUseAlt, hotkey.bUseShift));
        }

        [Fact]
        public void GamepadInputBecomesEngineNames()
        {
            Assert.Equal("Gamepad_FaceButton_Bottom", HotkeyHelper.GetUE4GamepadButton(GamepadButtons.A));
            Assert.Equal("Gamepad_Special_Right", HotkeyHelper.GetUE4GamepadButton(GamepadButtons.Menu));
            // Two buttons pressed together map to no name at all.
            Assert.Equal(string.Empty, HotkeyHelper.GetUE4GamepadButton(GamepadButtons.A | GamepadButtons.B));
            // Axes are checked in argument order: -0.95 in the first slot wins even though the
            // second slot holds 1.
            Assert.Equal("Gamepad_LeftX", HotkeyHelper.GetUE4GamepadAxis(-0.95, 1, 0, 0, 0, 0));
            Assert.Equal("Gamepad_RightY", HotkeyHelper.GetUE4GamepadAxis(0.5, 0, 0, -1, 0, 0));
            // -1 in the fifth slot is passed over, while 0.9 in the sixth is enough to pick the
            // right trigger.
            Assert.Equal("Gamepad_RightTriggerAxis", HotkeyHelper.GetUE4GamepadAxis(0, 0, 0, 0, -1, 0.9));
            // 0.89 is just too small to count.
            Assert.Equal(string.Empty, HotkeyHelper.GetUE4GamepadAxis(0.89, 0, 0, 0, 0, 0));

            var hotkey = new HotkeyHelper("QuaroRexCamera_MoveUp", "Move Up", true, true, 1f);
            hotkey.SetGamepadAxis(0, 0, 0, 0, 0, 1);
            // The label drops the "Gamepad_" prefix from the engine name.
            Assert.Equal("RightTriggerAxis", hotkey.HotkeyLabel);
        }

        [Fact]
        public void ResolutionFamiliesFollowTheAspectRatio()
        {
            var native = new Dimensions(1920, 1080);
            // The ratio argument chooses the resolution family, here 16:9.
            List<Dimensions> wide = DisplayHelper.GetSupportedResolutions(native, 1920f / 1080f);
            List<Dimensions> square = DisplayHelper.GetSupportedResolutions(new Dimensions(1280, 1024), 1.25f);

            Assert.Equal(15, wide.Count);
            // The list must come back sorted by pixel area.
            Assert.Equal(wide.OrderBy(d => d.Width * d.Height), wide);
            Assert.Equal("1920 x 1080 (Native)", wide.Single(d => d.bIsNative).ToString());
            // 2560x1080 has a different aspect ratio, so it is left out of the 16:9 family.
            Assert.DoesNotContain(new Dimensions(2560, 1080), wide);
            // At ratio 1.25, only two sizes larger than the native 1280x1024 are produced:
            // 1800x1440 and 2560x2048.
            Assert.Equal(new[] { "1280 x 1024 (Native)", "1800 x 1440", "2560 x 2048" }, square.Select(d => d.ToString()));
        }

        [Fact]
        public void DimensionsCompareBySizeOnly()
        {
            // The custom flag and the extra argument change ToString but not equality or the hash.
            var custom = new Dimensions(1366, 768, new Dimensions(), true);

            Assert.Equal("Custom: 1366 x 768", custom.ToString());
            Assert.Equal(new Dimensions(1366, 768), custom);
            Assert.Equal(new Dimensions(1366, 768).GetHashCode(), custom.GetHashCode());
            // Width and height are compared in order, so a swapped size is not equal.
            Assert.NotEqual(new Dimensions(768, 1366), custom);
        }

        [Fact]
        public void FinderListsTheTopLevelOrTheWholeTree()
        {
            string root = Path.Combine(Path.GetTempPath(), "finder-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "A", "B"));
            // The tree has two exe files at the top level and one in each nested folder, plus a
            // text file.
            foreach (string file in new[] { "top.exe", "top.txt", Path.Combine("A", "a.exe"), Path.Combine("A", "B", "b.exe") })
            {
                File.WriteAllText(Path.Combine(root, file), "");
            }
            try
            {
                Assert.Equal(new[] { "A" }, ProjectFinder.GetDirectories(root, "*", SearchOption.TopDirectoryOnly).Select(Path.GetFileName));
                // Without an option, GetDirectories recurses and also returns the nested B.
                Assert.Equal(new[] { "A", "B" }, ProjectFinder.GetDirectories(root).Select(Path.GetFileName));
                // Without an option, GetFiles stays at the top level.
                Assert.Equal(new[] { "top.exe" }, ProjectFinder.GetFiles(root, "*.exe").Select(Path.GetFileName));
                Assert.Equal(new[] { "a.exe", "b.exe", "top.exe" }, ProjectFinder.GetFiles(root, "*.exe", SearchOption.AllDirectories).Select(Path.GetFileName).OrderBy(f => f));
                // A folder that does not exist gives an empty result instead of throwing.
                Assert.Empty(ProjectFinder.GetFiles(Path.Combine(root, "missing"), "*", SearchOption.AllDirectories));
            }
            finally
            {
                // The finally block removes the temporary tree even when an assertion fails.
                Directory.Delete(root, true);
            }
        }
    }
}
