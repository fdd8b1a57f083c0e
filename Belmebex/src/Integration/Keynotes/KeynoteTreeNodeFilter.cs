using System;
using SC = System.Configuration;

using Belmebex.Base.Collections;
using Belmebex.Base.Controls;
using Belmebex.Especs;

namespace Belmebex.Integration.Keynotes
{
	/// <summary>
	/// Tree filter whose options persist as user-scoped application settings.
	/// </summary>
	public class KeynoteTreeNodeFilter :
		SC::ApplicationSettingsBase, INodeFilter
	{
		private const long AnnotationSectionId = -2L;

		#region Settings
		[SC::UserScopedSetting()]
		[SC::DefaultSettingValue("true")]
		public bool ShowMasterKeynotes
		{
			get { return (bool)this["ShowMasterKeynotes"]; }
			set { this["ShowMasterKeynotes"] = value; }
		}

		[SC::UserScopedSetting()]
		[SC::DefaultSettingValue("false")]
		public bool ShowUncheckedKeynotes
		{
			get { return (bool)this["ShowUncheckedKeynotes"]; }
			set { this["ShowUncheckedKeynotes"] = value; }
		}

		[SC::UserScopedSetting()]
		[SC::DefaultSettingValue("true")]
		public bool ShowAllSections
		{
			get { return (bool)this["ShowAllSections"]; }
			set { this["ShowAllSections"] = value; }
		}
		#endregion

		#region Properties
		public Section Section { get; set; }
		#endregion
		
		#region Constructors
		public KeynoteTreeNodeFilter()
		{
			Section = null;
		}
		#endregion

		#region Private Methods
		private bool CheckKeynote(Keynote keynote)
		{
			// Master keynotes
			if (!ShowMasterKeynotes && (keynote.Origin == KeynoteOrigin.Master))
				return false;

			// Unchecked keynotes
			if (!ShowUncheckedKeynotes && !keynote.Selected)
				return false;

			return true;
		}

		/// <summary>
		/// The annotations pseudo section as the selected section disables section filtering, so
		/// every section passes.
		/// </summary>
		private bool CheckSection(Section section)
		{
			// Section Match
			if (!ShowAllSections && Section != null && Section.Id != AnnotationSectionId)
				if (!section.Equals(Section))
					return false;

			// Successfully matched all filters.
			return true;

		}

		/// <summary>
		/// Suffix nodes hold a string; with master keynotes hidden, a suffix survives only if some
		/// child keynote has project origin.
		/// </summary>
		private bool CheckSuffixNode(DataTreeNode suffixNode)
		{
			// Master keynotes - if we're filtering master keynotes out, then go through and remove
			if (!ShowMasterKeynotes)
			{
				bool addResult = false;
				foreach (DataTreeNode kn_node in suffixNode.Children)
				{
					Keynote keynote_obj = kn_node.Data as Keynote;
					if (keynote_obj != null && (keynote_obj.Origin == KeynoteOrigin.Project))
					{
						addResult = true;
						break;
					}
				}
				// Without a project keynote child the suffix is hidden; otherwise the
				// unchecked test below still applies.
				if (!addResult)
					return false;
			}
			
			// Next check to see if unchecked keynotes should be shown or not
			if (!ShowUncheckedKeynotes)
			{
				if (!suffixNode.Checked)
					return false;
			}
			
			return true;
		}

		private bool CheckDivision(BaseDocumentDivision division)
		{
			// Handle section filters.
			if (!ShowAllSections && (Section == null || Section.Id != AnnotationSectionId))
			{
				// With section filtering on and no section chosen, every division is hidden.
				if (Section == null)
					return false;

				// If there is a section specified, this number must match the division
				if (Division.GetDivisionIdFromSectionNumber(Section.GetDisplayNumber()) != division.Id)
					return false;
			}
			
			return true;
		}
		#endregion

		#region Public API
		/// <summary>
		/// Node types not listed here, such as the tree's other grouping nodes, always pass.
		/// </summary>
		public bool CheckNode(DataTreeNode node)
		{
			// All keynotes should be checked to see if they should be included in the tree
			if (node.Data is Keynote)
				return CheckKeynote((Keynote)node.Data);
			
			// Sections need to be checked now
			if (node.Data is Section)
				return CheckSection((Section)node.Data);

			// Suffixes are a string data, need to check individual suffixes
			if (node.Data is string)
				return CheckSuffixNode(node);

			// Divisions need to actually be checked, too.
			if (node.Data is BaseDocumentDivision)
				return CheckDivision(node.Data as BaseDocumentDivision);

			return true;
		}
		#endregion
	}
}
