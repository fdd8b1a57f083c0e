/*
 * Keeps, per user, whether the synchronize dialog shows up-to-date items, defaulting to true.
 */
using System.Configuration;

namespace Belmebex.Base.Synchronize.UI {

    public class SynchronizeTaskFormSettings : ApplicationSettingsBase {

        #region Properties

        [UserScopedSetting, DefaultSettingValue("true")]
        public bool ShowUpToDateItems {
            get { return ((bool)(this["ShowUpToDateItems"])); }
            set { this["ShowUpToDateItems"] = value; }
        }
        #endregion

    }
}
