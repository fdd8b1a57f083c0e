namespace Belmebex.Integration
{
    //! Application file extensions.
    public static class FileExtensions
    {
        // Keynote export text file extension.
        public const string Text                = ".txt";
        // Keynote export text file info extension.
        public const string EspecsKeynotes      = ".ekn";
    }

    /// <summary>
    /// The Revit file is a bare name, while the Navisworks entry is a path that starts with a
    /// backslash, so each needs its own base folder when combined.
    /// </summary>
    public static class HelpFileNames
    {
        public const string RevitConsoleHelp      = "RevitPlug-in.chm";
        public const string NavisworksConsoleHelp = @"\Help\e-SPECSNavisworksHelp.chm";
    }
}
