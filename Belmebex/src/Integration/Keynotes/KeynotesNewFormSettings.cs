/*
 * Persists a per-user KeepOpen flag through .NET application settings; it reads false until a
 * value is saved.
 */
using System.Configuration;

namespace Belmebex.Integration.Keynotes
{
	public class KeynotesNewFormSettings : ApplicationSettingsBase
	{
		public KeynotesNewFormSettings()
			: base()
		{
		}

		[UserScopedSetting()]
		[DefaultSettingValue("false")]
		public bool KeepOpen
		{
			get { return (bool)this["KeepOpen"]; }
			set { this["KeepOpen"] = value; }
		}
	}
}
