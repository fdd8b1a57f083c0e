namespace Belmebex.Utilities {

    /// <summary>
    /// Convert writes to a given path. ConvertToTempFile returns the path it created.
    /// </summary>
    public interface IDocumentConverter {
        void Convert( string inFile, string outFile );
        string ConvertToTempFile( string inFile );
    }

    /// <summary>
    /// Matches the Win32 SHFILEINFO layout. Field order and the fixed string lengths (260 and 80
    /// characters) must stay as they are for marshalling.
    /// </summary>
    public struct SHFILEINFO {
        public System.IntPtr hIcon;
        /// <summary>
        /// iIcon is declared as Int32, matching the 4-byte Win32 int in every process bitness.
        /// </summary>
        public System.Int32 iIcon;
        public System.UInt32 dwAttributes;
        /// <summary>
        /// ByValTStr is a fixed inline buffer of SizeConst characters. The character set follows
        /// the marshalling charset, which defaults to Ansi.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs( System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 260 )]
        public System.String szDisplayName;
        [System.Runtime.InteropServices.MarshalAs( System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 80 )]
        public System.String szTypeName;
    }

    /// <summary>
    /// Fields follow the Win32 SHELLEXECUTEINFO order. Size must be set to the marshalled struct
    /// size before the call.
    /// </summary>
    [System.Serializable]
    public struct ShellExecuteInfo {
        public System.Int32 Size;
        public System.UInt32 Mask;
        public System.IntPtr hwnd;
        public System.String Verb;
        public System.String File;
        public System.String Parameters;
        public System.String Directory;
        public System.UInt32 Show;
        public System.IntPtr InstApp;
        public System.IntPtr IDList;
        public System.String Class;
        public System.IntPtr hkeyClass;
        public System.UInt32 HotKey;
        public System.IntPtr Icon;
        public System.IntPtr Monitor;

    }

    /// <summary>
    /// Follows the Win32 WINDOWPLACEMENT layout. Set length to the struct size before use. POINT
    /// and RECT must match the Win32 layouts.
    /// </summary>
    [System.Serializable]
    public struct WINDOWPLACEMENT {
        public System.Int32 length;
        public System.Int32 flags;
        public System.Int32 showCmd;
        public POINT minPosition;
        public POINT maxPosition;
        public RECT normalPosition;
    }

    /// <summary>
    /// Values are the Win32 SW_* show command numbers.
    /// </summary>
    public enum WindowShowStyle : uint {
        /// <summary>Hides the window and activates another window.</summary>
        Hide = 0,

        /// <summary>Activates and displays a window. If the window is minimized 
        /// or maximized, the system restores it to its original size and 
        /// position. An application should specify this flag when displaying 
        /// the window for the first time.</summary>
        ShowNormal = 1,

        /// <summary>Activates the window and displays it as a minimized window.</summary>
        ShowMinimized = 2,

        /// <summary>Maximizes the specified window.</summary>
        ShowMaximized = 3,

        /// <summary>Activates the window and displays it as a maximized window.</summary>        
        Maximize = 3,

        /// <summary>Displays a window in its most recent size and position. This 
        /// value is similar to <see cref="WindowShowStyle.ShowNormal"/>, except 
        /// the window is not activated.</summary>
        ShowNormalNoActivate = 4,

        /// <summary>Activates the window and displays it in its current size 
        /// and position.</summary>
        Show = 5,

        /// <summary>Minimizes the specified window and activates the next 
        /// top-level window in the Z order.</summary>
        Minimize = 6,

        /// <summary>Displays the window as a minimized window. This value is 
        /// similar to <see cref="WindowShowStyle.ShowMinimized"/>, except the 
        /// window is not activated.</summary>
        ShowMinNoActivate = 7,

        /// <summary>Displays the window in its current size and position. This 
        /// value is similar to <see cref="WindowShowStyle.Show"/>, except the 
        /// window is not activated.</summary>
        ShowNoActivate = 8,

        /// <summary>Activates and displays the window. If the window is 
        /// minimized or maximized, the system restores it to its original size 
        /// and position. An application should specify this flag when restoring 
        /// a minimized window.</summary>
        Restore = 9,

        /// <summary>Sets the show state based on the SW_* value specified in the 
        /// STARTUPINFO structure passed to the CreateProcess function by the 
        /// program that started the application.</summary>
        ShowDefault = 10,

        /// <summary>Windows 2000/XP: Minimizes a window, even if the thread 
        /// that owns the window is hung. This flag should only be used when 
        /// minimizing windows from a different thread.</summary>
        ForceMinimized = 11
    }
}
