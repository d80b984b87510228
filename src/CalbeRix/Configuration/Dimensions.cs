/*
 * Holds a width and height with native and custom flags, and compares and hashes on size alone.
 */
using System;
using Windows.Graphics;

namespace CalbeRix.Configuration
{
    //Used for graphics configuration
    public struct Dimensions
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public bool bIsNative { get; set; }
        public bool bIsCustom { get; set; }

        public Dimensions(int InWdith, int InHeight, Dimensions Native = default, bool IsCustom = false) : this()
        {
            Width = InWdith;
            Height = InHeight;
            // Set once by matching both sides to the given native size; later edits to Width or
            // Height leave it unchanged.
            bIsNative = Height == Native.Height && Width == Native.Width;
            bIsCustom = IsCustom;
        }
        public Dimensions(SizeInt32 InResolution, Dimensions Native = default, bool IsCustom = false) : this()
        {
            Width = InResolution.Width;
            Height = InResolution.Height;
            bIsNative = Height == Native.Height && Width == Native.Width;
            bIsCustom = IsCustom;
        }

        public override string ToString()
        {
            // A custom native 1920 by 1080 prints "Custom: 1920 x 1080 (Native)".
            return (bIsCustom ? "Custom: " : "") + Width.ToString() + " x " + Height.ToString() + (bIsNative ? " (Native)" : "");
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Dimensions))
                return false;
            Dimensions dims = (Dimensions)obj;
            // Flags are ignored, so equal sizes match whatever their flags.
            return Height == dims.Height && Width == dims.Width;
        }
        public override int GetHashCode()
        {
            // Uses the same fields Equals compares, so equal values hash alike.
            return HashCode.Combine(Width, Height);
        }
    }
}
