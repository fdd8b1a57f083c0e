using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Belmebex.Utilities
{
    /// <summary>
    /// Wrappers around the Win32 shell and window calls the library uses.
    /// </summary>
    public static class Windows
    {
        // SHGetFileInfo flags: return the icon handle, in the small (16 x 16) size.
        private const uint SHGFI_ICON = 0x100;
        private const uint SHGFI_SMALLICON = 0x1;

        /// <summary>
        /// The small (16 x 16) icon the shell shows for the file or folder at path. The icon is a
        /// copy, so the caller owns it.
        /// </summary>
        public static Icon GetSmallIcon(string path)
        {
            var info = new SHFILEINFO();
            try
            {
                SHGetFileInfo(path, 0, ref info, (uint) Marshal.SizeOf(info), SHGFI_ICON | SHGFI_SMALLICON);
            }
            catch (DllNotFoundException)
            {
                // No Windows shell on this system: the generic application icon stands for every type.
                return (Icon) SystemIcons.Application.Clone();
            }

            if (info.hIcon == IntPtr.Zero)
                throw new Win32Exception("Could not get the icon of " + path);

            try
            {
                return (Icon) Icon.FromHandle(info.hIcon).Clone();
            }
            finally
            {
                DestroyIcon(info.hIcon);
            }
        }

        /// <summary>
        /// Opens the file with the program the shell associates with its type, as a double-click
        /// in Explorer would.
        /// </summary>
        public static void OpenFile(string path)
        {
            var info = new ShellExecuteInfo();
            info.Size = Marshal.SizeOf(info);
            info.Verb = "open";
            info.File = path;
            info.Show = (uint) WindowShowStyle.ShowNormal;

            try
            {
                if (!ShellExecuteEx(ref info))
                    throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            catch (DllNotFoundException)
            {
                // No Windows shell: the platform's own file opener.
                System.Diagnostics.Process.Start(path);
            }
        }

        /// <summary>
        /// Brings the window with the given handle to the foreground and activates it.
        /// </summary>
        public static void SetForegroundWindow(IntPtr handle)
        {
            try
            {
                NativeSetForegroundWindow(handle);
            }
            catch (Exception ex) when (ex is EntryPointNotFoundException || ex is DllNotFoundException)
            {
                // No user32 here: activate the window when it is one of this process's forms.
                var form = System.Windows.Forms.Control.FromHandle(handle) as System.Windows.Forms.Form;
                if (form != null)
                    form.Activate();
            }
        }

        [DllImport("shell32.dll")]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);

        [DllImport("shell32.dll", SetLastError = true)]
        private static extern bool ShellExecuteEx(ref ShellExecuteInfo lpExecInfo);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool NativeSetForegroundWindow(IntPtr hWnd);
    }
}
