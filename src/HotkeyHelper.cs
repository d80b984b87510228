/*
 * Describes one bindable command and the key, gamepad button or gamepad axis bound to it. The
 * binding is stored as a key-name string (Hotkey) plus a readable label derived from it. The Set
 * methods convert a WPF Key, a gamepad button value or raw stick and trigger readings through the
 * static GetUE4 converters, then run GetHotkeyLabel on the result, so through them Hotkey and
 * HotkeyLabel change together.
 */
#nullable enable
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Windows.Input;

namespace JalmeDor
{
  public class HotkeyHelper
  {
    public string Command { get; set; }
    public string CommandLabel { get; set; }
    /// <summary>
    /// Key Mapping string used by UE
    /// </summary>
    public string Hotkey { get; set; }
    public string HotkeyLabel { get; set; }
    public bool bUseCtrl { get; set; }
    public bool bUseAlt { get; set; }
    public bool bUseShift { get; set; }
    public bool bAxisKey { get; set; }
    public float AxisValue { get; set; }
    public bool bGamepad { get; set; }
    public bool bLoaded { get; set; }
    public bool bSaveNeeded { get; set; }

    /// <summary>
    /// Leaves every property at its type default; the other two constructors set all twelve.
    /// </summary>
    public HotkeyHelper()
    {

    }

    public HotkeyHelper(string NewCommand, string NewCommandLabel, bool bIsGamepadKey = false, bool bIsAxisKey = false, float NewAxisValue = 0.0f)
    {
      Command = NewCommand;
      // An empty label falls back to the command name, so passing "" as the label makes
      // CommandLabel equal Command.
      CommandLabel = NewCommandLabel != "" ? NewCommandLabel : NewCommand;
      Hotkey = string.Empty;
      HotkeyLabel = string.Empty;
      bUseCtrl = false;
      bUseAlt = false;
      bUseShift = false;
      bAxisKey = bIsAxisKey;
      AxisValue = NewAxisValue;
      bGamepad = bIsGamepadKey;
      bLoaded = false;
      bSaveNeeded = false;
    } 
    
    /// <summary>
    /// Copies each of the twelve properties; the strings are shared references, which is harmless
    /// since strings are immutable.
    /// </summary>
    public HotkeyHelper(HotkeyHelper inHotkey)
    {
      Command = inHotkey.Command;
      CommandLabel = inHotkey.CommandLabel;
      Hotkey = inHotkey.Hotkey;
      HotkeyLabel = inHotkey.HotkeyLabel;
      bUseCtrl = inHotkey.bUseCtrl;
      bUseAlt = inHotkey.bUseAlt;
      bUseShift = inHotkey.bUseShift;
      bAxisKey = inHotkey.bAxisKey;
      AxisValue = inHotkey.AxisValue;
      bGamepad = inHotkey.bGamepad;
      bLoaded = inHotkey.bLoaded;
      bSaveNeeded = inHotkey.bSaveNeeded;
    }

    /// <summary>
    /// Modifier flags are replaced on every call, so rebinding without them clears any earlier
    /// Ctrl, Alt or Shift. A key that GetUE4Key maps to empty leaves Hotkey and HotkeyLabel empty.
    /// </summary>
    public void SetHotkey(Key InHotkey, bool bCtrl = false, bool bAlt = false, bool bShift = false)
    {
      Hotkey = GetUE4Key(InHotkey);
      HotkeyLabel = GetHotkeyLabel(Hotkey);
      bUseCtrl = bCtrl;
      bUseShift = bShift;
      bUseAlt = bAlt;
    }

    /// <summary>
    /// Touches only the key strings; the modifier flags and bGamepad keep their values.
    /// </summary>
    public void SetGamepadKey(Windows.Gaming.Input.GamepadButtons InButton)
    {
      Hotkey = GetUE4GamepadButton(InButton);
      HotkeyLabel = GetHotkeyLabel(Hotkey);
    }

    public void SetGamepadAxis(double LeftStickX, double LeftStickY, double RightStickX, double RightSTickY, double LeftTrigger, double RightTrigger)
    {
      Hotkey = GetUE4GamepadAxis(LeftStickX, LeftStickY, RightStickX, RightSTickY, LeftTrigger, RightTrigger);
      HotkeyLabel = GetHotkeyLabel(Hotkey);
    }

    /// <summary>
    /// Replacements run in order and are case-sensitive. NumPadSeven becomes NumPad Seven, then
    /// NumPad 7. Gamepad_FaceButton_Bottom becomes Gamepad FaceButton Bottom, then FaceButton
    /// Bottom, then Button Bottom. Underscores must turn into spaces before "Gamepad " with its
    /// trailing space can match.
    /// </summary>
    public static string GetHotkeyLabel(string InKey)
    {
      return InKey.Replace("NumPad", "NumPad ").Replace("Zero", "0").Replace("One", "1").Replace("Two", "2").Replace("Three", "3").Replace("Four", "4").Replace("Five", "5").Replace("Six", "6").Replace("Seven", "7").Replace("Eight", "8").Replace("Nine", "9")
          .Replace("_", " ")
          .Replace("Gamepad ", "").Replace("FaceButton", "Button");
    }

    /// <summary>
    /// Convert WPF Key Enum to UE4 Key Command String
    /// </summary>
    /// <param name="InKey"></param>
    /// <returns></returns>
    public static string GetUE4Key(Key InKey)
    {
      // Digit and symbol keys get word names. Caps Lock, Escape, both Windows keys and Key.System
      // return empty. Any other key uses its enum name, so Key.F5 gives F5.
      switch (InKey)
      {
        case Key.D0: return "Zero";
        case Key.D1: return "One";
        case Key.D2: return "Two";
        case Key.D3: return "Three";
        case Key.D4: return "Four";
        case Key.D5: return "Five";
        case Key.D6: return "Six";
        case Key.D7: return "Seven";
        case Key.D8: return "Eight";
        case Key.D9: return "Nine";
        case Key.NumPad0: return "NumPadZero";
        case Key.NumPad1: return "NumPadOne";
        case Key.NumPad2: return "NumPadTwo";
        case Key.NumPad3: return "NumPadThree";
        case Key.NumPad4: return "NumPadFour";
        case Key.NumPad5: return "NumPadFive";
        case Key.NumPad6: return "NumPadSix";
        case Key.NumPad7: return "NumPadSeven";
        case Key.NumPad8: return "NumPadEight";
        case Key.NumPad9: return "NumPadNine";
        case Key.Oem3: return "Tilde";
        case Key.OemMinus: return "Hyphen";
        case Key.OemPlus: return "Equals";
        case Key.Oem5: return "Backslash";
        case Key.Oem4: return "LeftBracket";
        case Key.Oem6: return "RightBracket";
        case Key.Oem1: return "Semicolon";
        case Key.Oem7: return "Quote";
        case Key.OemComma: return "Comma";
        case Key.OemPeriod: return "Period";
        case Key.Oem2: return "Slash";
        case Key.LeftCtrl: return "LeftControl";
        case Key.Scroll: return "ScrollLock";
        case Key.Capital:
        case Key.Escape:
        case Key.LWin:
        case Key.RWin:
        case Key.System: return string.Empty;
        default: return InKey.ToString();
      }
    }

    /// <summary>
    /// Convert GamepadPanel.Windows.Gaming.Input.GamepadButtons Enum to UE4 GamepadButton Command String
    /// </summary>
    /// <param name="Buttons"></param>
    /// <returns></returns>
    public static string GetUE4GamepadButton(Windows.Gaming.Input.GamepadButtons Buttons)
    {
      // Matches single button values only. GamepadButtons is a flags enum, so two buttons held
      // together match no case and fall through to empty, as does None.
      switch (Buttons)
      {
        case Windows.Gaming.Input.GamepadButtons.None: return string.Empty;
        case Windows.Gaming.Input.GamepadButtons.A: return "Gamepad_FaceButton_Bottom";
        case Windows.Gaming.Input.GamepadButtons.B: return "Gamepad_FaceButton_Right";
        case Windows.Gaming.Input.GamepadButtons.X: return "Gamepad_FaceButton_Left";
        case Windows.Gaming.Input.GamepadButtons.Y: return "Gamepad_FaceButton_Top";
        case Windows.Gaming.Input.GamepadButtons.DPadDown: return "Gamepad_DPad_Down";
        case Windows.Gaming.Input.GamepadButtons.DPadLeft: return "Gamepad_DPad_Left";
        case Windows.Gaming.Input.GamepadButtons.DPadRight: return "Gamepad_DPad_Right";
        case Windows.Gaming.Input.GamepadButtons.DPadUp: return "Gamepad_DPad_Up";
        case Windows.Gaming.Input.GamepadButtons.LeftShoulder: return "Gamepad_LeftShoulder";
        case Windows.Gaming.Input.GamepadButtons.RightShoulder: return "Gamepad_RightShoulder";
        case Windows.Gaming.Input.GamepadButtons.LeftThumbstick: return "Gamepad_LeftThumbstick";
        case Windows.Gaming.Input.GamepadButtons.RightThumbstick: return "Gamepad_RightThumbstick";
        case Windows.Gaming.Input.GamepadButtons.Menu: return "Gamepad_Special_Right";
        case Windows.Gaming.Input.GamepadButtons.View: return "Gamepad_Special_Left";
      }
      return string.Empty;
    }

    /// <summary>
    /// Convert Values from Controller ChangeReadings to a key for binding
    /// </summary>
    /// <returns></returns>
    public static string GetUE4GamepadAxis(double LeftStickX, double LeftStickY, double RightStickX, double RightSTickY, double LeftTrigger, double RightTrigger)
    {
      // Utilize very noticeable values so keys aren't accidentally pressed
      if (LeftStickX >= 0.9 || LeftStickX <= -0.9)
      {
        // Axes are tested in a fixed order and the first past 0.9 wins, so LeftStickX -0.95 with
        // RightTrigger 1.0 gives Gamepad_LeftX. Sticks count in either direction and the sign is
        // not kept; triggers only count upward.
        return "Gamepad_LeftX";
      }
      if (LeftStickY >= 0.9 || LeftStickY <= -0.9)
      {
        return "Gamepad_LeftY";
      }
      if (RightStickX >= 0.9 || RightStickX <= -0.9)
      {
        return "Gamepad_RightX";
      }
      if (RightSTickY >= 0.9 || RightSTickY <= -0.9)
      {
        return "Gamepad_RightY";
      }
      if (LeftTrigger >= 0.9)
      {
        return "Gamepad_LeftTriggerAxis";
      }
      if (RightTrigger >= 0.9)
      {
        return "Gamepad_RightTriggerAxis";
      }
      // When nothing passes the threshold the result is empty, and SetGamepadAxis then stores
      // empty strings.
      return string.Empty;
    }

    public override string ToString()
    {
      // The label comes from Hotkey alone, so modifiers do not show: Ctrl with F5 displays as F5.
      return GetHotkeyLabel(Hotkey);
    }
  }
}
