/*
 * Holds user-scoped export filter settings, persisted through ApplicationSettingsBase, and
 * CheckAssembly applies them to one assembly. The checks run in a fixed order: uncoded, then
 * coded, then category. The first check that fails decides the result.
 */
using System;
using System.Collections.Generic;
using System.Configuration;

namespace Belmebex.Integration.Assemblies
{
	/// <summary>
	/// User-scoped settings deciding which assemblies are exported. IncludedCategories has no
	/// default value.
	/// </summary>
	public class AssemblyFilter : ApplicationSettingsBase
	{
		#region Properties

		/// <summary>
		/// With no default, this reads as null until a list is assigned and saved, and
		/// CheckAssembly then rejects every assembly.
		/// </summary>
		[UserScopedSetting()]
		public List<int> IncludedCategories
		{
			get { return ((List<int>)this["IncludedCategories"]); }
			set { this["IncludedCategories"] = value; }
		}

		[UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("true")]
		public bool UseBpmParameters
		{
			get { return ((bool)(this["UseBpmParameters"])); }
			set { this["UseBpmParameters"] = value; }
		}
		[UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("true")]
		public bool IncludeParameters
		{
			get { return ((bool)(this["IncludeParameters"])); }
			set { this["IncludeParameters"] = value; }
		}
		[UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("false")]
		public bool IncludeUncoded
		{
			get { return ((bool)(this["IncludeUncoded"])); }
			set { this["IncludeUncoded"] = value; }
		}
		[UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("true")]
		public bool IncludeCoded
		{
			get { return ((bool)(this["IncludeCoded"])); }
			set { this["IncludeCoded"] = value; }
		}
		[UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("true")]
		public bool IncludeFromLinked
		{
			get { return ((bool)(this["IncludeFromLinked"])); }
			set { this["IncludeFromLinked"] = value;}
		}

		#endregion

		#region Constructor

		public AssemblyFilter() { }

		#endregion

		#region Public Methods

		/// <summary>
		/// An assembly passes only if its coded state is included and its category is in
		/// IncludedCategories. With both IncludeCoded and IncludeUncoded false, nothing passes.
		/// </summary>
		public bool CheckAssembly(Assembly assembly)
		{
			bool ret = true;

			// An assembly counts as uncoded only when Code equals string.Empty. A null Code is not
			// equal to it, so it takes the coded branch below.
			if (!IncludeUncoded && assembly.Code == string.Empty)
			{
				ret = false;
			}
			else if (!IncludeCoded && assembly.Code != string.Empty)
			{
				ret = false;
			}
			else if (IncludedCategories == null || !IncludedCategories.Contains(assembly.CategoryId))
			{
				// Category membership is checked only after both coded checks pass. For example, a
				// coded assembly with CategoryId 7 passes when IncludeCoded is true and
				// IncludedCategories contains 7.
				ret = false;
			}

			return ret;
		}

		#endregion
	}
}
