using System.Runtime.InteropServices;

namespace Belmebex.Utilities
{
    /// <summary>
    /// The Win32 RECT layout: left, top, right and bottom edges as 32-bit values, in that order.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}
