using System.Configuration;

namespace Belmebex.Integration.Keynotes
{
  /// <summary>
  /// Used for storing keynote exporter options persistently.
  /// </summary>
  public class KeynoteExportOptions : ApplicationSettingsBase
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public KeynoteExportOptions()
    {
      // set default values
      if (ExportFilePath == null) ExportFilePath = string.Empty;
    }

    /// <summary>
    /// Gets or sets the export file path.
    /// </summary>
    public string ExportFilePath { get; set; }

    /// <summary>
    /// Gets or sets whether the section number should be included in the keynote value.
    /// </summary>
    [UserScopedSetting]
    [DefaultSettingValue("false")]
    public bool IncludeSectionInValue
    {
      get { return (bool)this["IncludeSectionInValue"]; }
      set { this["IncludeSectionInValue"] = value; }
    }

    /// <summary>
    /// Use the project's section number formatting when exporting, if the keynote tree belongs to a project.
    /// </summary>
    [UserScopedSetting]
    [DefaultSettingValue("true")]
    public bool UseProjectSectionNumberFormatting
    {
      // Defaults to true, so exports follow project spacing unless the user turns it off.
      get { return (bool)this["UseProjectSectionNumberFormatting"]; }
      set { this["UseProjectSectionNumberFormatting"] = value; }
    }
  }
}
