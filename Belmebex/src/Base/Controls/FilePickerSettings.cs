/*
 * Stores a file picker's last chosen file name as a user-scoped application setting. The keyed
 * constructor lets separate pickers keep separate values.
 */
using System.Configuration;
using System.Windows.Forms;

namespace Belmebex.Base.Controls
{
    public class FilePickerSettings : ApplicationSettingsBase
    {
        #region Constructors

        public FilePickerSettings()
            : base()
        {
        }

        public FilePickerSettings(string settingsKey)
            : base(settingsKey)
        {
        }

        #endregion

        /// <summary>
        /// Defaults to an empty string, and the indexer key must match the property name.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string FileName
        {
            get { return (string)this["FileName"]; }
            set { this["FileName"] = value; }
        }
    }
}
