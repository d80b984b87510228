// Stand-in for the WinRT struct Windows.Graphics.SizeInt32, which Mono lacks: a width and a height.
namespace Windows.Graphics
{
    /// <summary>
    /// A size in whole pixels.
    /// </summary>
    public struct SizeInt32
    {
        public int Width;
        public int Height;
    }
}
