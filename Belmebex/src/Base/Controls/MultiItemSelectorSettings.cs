using System.Collections.Generic;
using System.Configuration;

namespace Belmebex.Base.Controls
{
	/// <summary>
	/// Stores per user the items checked in a <see cref="MultiItemSelector"/>, by their text.
	/// </summary>
	public class MultiItemSelectorSettings : ApplicationSettingsBase
	{
		/// <summary>
		/// The texts of the checked items; an empty list until saved.
		/// </summary>
		[UserScopedSetting]
		[SettingsSerializeAs(SettingsSerializeAs.Xml)]
		public List<string> CheckedItems
		{
			get
			{
				var items = (List<string>)this["CheckedItems"];

				if (items == null)
				{
					items = new List<string>();
					this["CheckedItems"] = items;
				}

				return items;
			}
			set
			{
				this["CheckedItems"] = value;
			}
		}
	}
}
