namespace Belmebex.Integration {
    //! Help topics for the Revit console. 
    public static class RevitConsoleHelpTopics
    {
        // Button menu help topics - console top left button click.
        public const string Keynotes          = "GenerateKeynotes";           // Keynotes dialog
        public const string ModelValidation   = "ViewReport";
        public const string Markups           = "ViewSpecificationSections";
        public const string DownloadBPM       = "DownloadingRevitContent";
        /// <summary>
        /// This entry includes a folder and extension, so it is used as a path rather than as a
        /// topic id.
        /// </summary>
        public const string ConsoleSettings   = @"Help\EditingthePlug_inSettings.html";         
        public const string FilteringAssemblies = "Filtering_Model_Assemblies";
        public const string ExecutiveSummaryReport = "Executive_Summary_Report";
        public const string TocReport  = "Table_of_Contents_TOC_Rport";
        public const string SettingAssemblyCodes = "Setting_an_Assembly_Code";
    }
}
