using System.Runtime.InteropServices;

namespace Belmebex.Utilities
{
    /// <summary>
    /// The Win32 POINT layout: two 32-bit coordinates, X then Y.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int X;
        public int Y;
    }
}
