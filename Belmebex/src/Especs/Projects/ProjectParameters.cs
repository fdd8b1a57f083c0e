/*
 * Holds a project's address, issue, format and configuration settings, with defaults set by the
 * constructor, and normalizes the stored country and state against a country list.
 * NormalizeCountryAndState rewrites ProjectCountry and ProjectState to canonical names in place
 * and reports whether either value changed.
 */
using System;
using System.Linq;
using Belmebex.Base;

namespace Belmebex.Especs.Projects
{
	public class ProjectParameters
	{
		#region properties
		public string ProjectAddress { get; set; }
		public string ProjectSuite { get; set; }
		public string ProjectCity { get; set; }
		public string ProjectState { get; set; }
		public string ProjectCountry { get; set; }
		public string ProjectZip { get; set; }
		public string ProjectPhone { get; set; }
		public string ProjectFax { get; set; }
		public string ProjectEmail { get; set; }
		public string ProjectOwner { get; set; }
		public bool IsTemplate { get; set; }
		public string ProjectPath { get; set; }
		public string ProjectAddendumNumber { get; set; }
		public string ProjectIssueDate { get; set; }
		public string ProjectIssuedFor { get; set; }
		public string ProjectDate { get; set; }
		public ProjectUnits ProjectUnits { get; set; }
		public SectionNumberSpacing SectionNumberFormat { get; set; }
		public string ReferencedProjectName { get; set; }
		public string TemplateProjectName { get; set; }
		public int StyleGuideId { get; set; }
		public DateTime StyleGuideDate { get; set; }
		public bool UsesProjectGroupBindings { get; set; }
		public int FormatVersion { get; set; }
		public Guid UniqueId { get; set; }
		public BuildingType BuildingType { get; set; }
		public LeedLevel LeedLevel { get; set; }
		public ConstructionBudget ConstructionBudget { get; set; }
		public bool IsKeynoteFileSyncEnabled { get; set; }
		public string KeynoteFileName { get; set; }
		public bool IsInfoWareEnabled { get; set; }
		public bool IsFirstTimeLoadedInInfoWareSupportedClient { get; internal set; }
		#endregion

		#region constructors
		/// <summary>
		/// String settings start empty rather than null; StyleGuideId starts at -1, StyleGuideDate
		/// at construction time, UniqueId at Guid.Empty and FormatVersion at the major part of
		/// EspecsConstants.AssemblyVersion.
		/// </summary>
		public ProjectParameters()
		{
			this.ProjectAddress = string.Empty;
			this.ProjectSuite = string.Empty;
			this.ProjectCity = string.Empty;
			this.ProjectState = string.Empty;
			this.ProjectCountry = string.Empty;
			this.ProjectZip = string.Empty;
			this.ProjectPhone = string.Empty;
			this.ProjectFax = string.Empty;
			this.ProjectEmail = string.Empty;
			this.ProjectOwner = string.Empty;
			this.ProjectPath = string.Empty;
			this.ProjectAddendumNumber = String.Empty;
			this.ProjectIssueDate = String.Empty;
			this.ProjectIssuedFor = String.Empty;
			this.ProjectDate = String.Empty;
			this.ProjectUnits = ProjectUnits.Imperial;
			this.IsTemplate = false;
			this.SectionNumberFormat = SectionNumberSpacing.None;
			this.ReferencedProjectName = String.Empty;
			this.TemplateProjectName = String.Empty;
			this.StyleGuideId = -1;
			this.StyleGuideDate = DateTime.Now;
			this.UsesProjectGroupBindings = true;
			this.UniqueId = Guid.Empty;
			this.BuildingType = BuildingType.Undefined;
			this.LeedLevel = LeedLevel.Undefined;
			this.ConstructionBudget = ConstructionBudget.Undefined;
			this.IsKeynoteFileSyncEnabled = false;
			this.KeynoteFileName = string.Empty;
			this.IsInfoWareEnabled = true;
			this.FormatVersion = EspecsConstants.AssemblyVersion.Major;
		}
		#endregion

		#region methods
		/// <summary>
		/// countries must contain an entry for "US". ProjectCountry is matched as a key and
		/// replaced by that country's Name. For example, a blank country with state "tx" becomes
		/// the US entry's Name and the matching state's Name if some US state has code or name "tx"
		/// ignoring case, and the method returns true.
		/// </summary>
		public bool NormalizeCountryAndState(CountryCollection countries)
		{
			String normalizedCountryName = this.ProjectCountry;
			String normalizedStateName = this.ProjectState;

			//normalize the country name
			if (countries.Contains(this.ProjectCountry))
			{
				normalizedCountryName = countries[this.ProjectCountry].Name;
			}

			//only try to normalize the state if it's being used (hence country is either empty or US)
			Country unitedStates = countries["US"];
			// States are only resolved against the US list when the country is blank or already
			// the US name; any other country keeps its state text unchanged.
			if ((String.IsNullOrWhiteSpace(normalizedCountryName)) || (normalizedCountryName == unitedStates.Name))
			{
				//try to normalize the state name
				State normalizedState = unitedStates.GetStates().FirstOrDefault(
					s =>
					{
						return s.Code.Equals(normalizedStateName, StringComparison.CurrentCultureIgnoreCase)
							||
							s.Name.Equals(normalizedStateName, StringComparison.CurrentCultureIgnoreCase);
					});

				// With no matching state, the state text is kept and the country keeps its value
				// from the key lookup above.
				if (normalizedState != null)
				{
					normalizedCountryName = unitedStates.Name;
					normalizedStateName = normalizedState.Name;
				}
			}

			//determine if name has changed
			bool isUpgrade = (this.ProjectCountry != normalizedCountryName ||
				this.ProjectState != normalizedStateName);

			//set normalized values
			this.ProjectCountry = normalizedCountryName;
			this.ProjectState = normalizedStateName;

			// True when either stored value changed, which tells the caller the parameters now
			// differ from what was loaded.
			return isUpgrade;
		}
		#endregion
	}
}
