namespace Belmebex.Integration
{
  //! Constants for the console Help files (Revit, Navisworks).
  public static class NavisworksConsoleHelpTopics {
    public const string HelpRoot                = "welcometopicrevitplugin";

    // Button menu help topics - console top left button click.
    public const string ModelSyncronize         = "revitpluginuserinterface";     // Model Synchronize screen
    public const string eSPECSTreeWindow        = "revitpluginuserinterface";     // e-SPECS tree 

    public const string ModelValidation         = "ViewReport";
    public const string ProjectFiles            = "viewing_e_specs_project_files2";
    public const string Markups                 = "viewspecificationsections";
    public const string ConsoleSettings         = "editingtheplug_insettings";
    public const string ChoosingProject         = "choosing_the_e_specs_project";
    public const string ExecutiveSummaryReport  = "Executive_Summary_Report";
    public const string TocReport               = "Table_of_Contents_TOC_Rport";

  }
}
