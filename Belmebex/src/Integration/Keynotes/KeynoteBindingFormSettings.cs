using System.Configuration;

namespace Belmebex.Integration.Keynotes
{
  /// <summary>
  /// Manages persistent settings for the KeynoteBindingForm.
  /// </summary>
  public class KeynoteBindingFormSettings : ApplicationSettingsBase
  {
    /// <summary>
    /// The default KeynoteBindingCreationMode.
    /// </summary>
    [UserScopedSetting]
    [DefaultSettingValue("CreateBindingsForAllKeynotesInSection")]
    public KeynoteBindingCreationMode BindingCreationMode
    {
      // Returns the default CreateBindingsForAllKeynotesInSection until a value has been saved for
      // the user.
      get { return (KeynoteBindingCreationMode)this["BindingCreationMode"]; }
      set { this["BindingCreationMode"] = value; }
    }
  }
}
