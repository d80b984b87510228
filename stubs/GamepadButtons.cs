// Stand-in for the WinRT enum Windows.Gaming.Input.GamepadButtons, which Mono lacks: the buttons of a
// gamepad as flags, so several pressed at once combine into one value.
using System;

namespace Windows.Gaming.Input
{
    [Flags]
    public enum GamepadButtons
    {
        None = 0,
        A = 1,
        B = 2,
        X = 4,
        Y = 8,
        DPadDown = 16,
        DPadLeft = 32,
        DPadRight = 64,
        DPadUp = 128,
        LeftShoulder = 256,
        RightShoulder = 512,
        LeftThumbstick = 1024,
        RightThumbstick = 2048,
        Menu = 4096,
        View = 8192
    }
}
