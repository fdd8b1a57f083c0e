/*
 * Models a submission as an in-memory tree of submission, volumes, subgroups, divisions and
 * entries, and hands each node to static VersionControlDalc calls to load, add, update or remove
 * it. Children keep a back-reference to their parent: entry to division, division to subgroup,
 * subgroup to volume, and volume to submission. Entry-level data calls walk that chain up to reach
 * the submission's ProjectID. Every node carries a Modified flag, and UpdateSubmission walks down
 * from the root, writing the highest modified node on each branch and skipping that node's
 * descendants. Five paragraph-style subclasses supply per-level formatting defaults, and the base
 * style recases line text before the first tab according to FontStyle.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Belmebex.VersionControl.Dalc;

#endregion


namespace Belmebex.VersionControl
{
	#region Submission Class

	public class Submission
	{
		#region Properties
		public int ID { get; set; }
		public string Name { get; set; }
		public int ProjectID { get; set; }
		public DateTime Date { get; set; }
		public string Author { get; set; }
		public string LegendRTF { get; set; }
		public bool bIncludeVolumes { get; set; }
		public bool bIncludeSubgroups { get; set; }
		public bool bIncludeSectionPrefix { get; set; }
		public bool bIncludeDates { get; set; }
		public bool bIncludeAuthors { get; set; }
		public bool bIncludePageCounts { get; set; }
		public bool bIncludeLegend { get; set; }
		public bool bIncludeHistory { get; set; }
		/// <summary>
		/// The five styles are plain fields, not properties. Both constructors fill each one with
		/// its level-specific subclass: TCH, TCV, TCS, TCD and TCE.
		/// </summary>
		public SubmissionParagraphStyle HeaderStyle;
		public SubmissionParagraphStyle VolumeStyle;
		public SubmissionParagraphStyle SubgroupStyle;
		public SubmissionParagraphStyle DivisionStyle;
		public SubmissionParagraphStyle EntryStyle;
		public SubmissionVolumeCollection Volumes { get; set; }	
		/// <summary>
		/// When set, UpdateSubmission writes the submission record itself and does not descend into
		/// Volumes.
		/// </summary>
		public bool Modified { get; set; }
		public SubmissionHeaderFooterSettings hfSettings { get; set; }
		#endregion

		#region Constructors
		/// <summary>
		/// Builds an unsaved submission with ID and ProjectID at -1, the current time, every option
		/// off, Arial for all five styles, and empty volume and header/footer objects. Because
		/// ProjectID is -1, entries under it are skipped by BuildEntryData and GetEntryDataRTF.
		/// </summary>
		public Submission() {
			ID = -1;
			Name = string.Empty;
			ProjectID = -1;
			Date = DateTime.Now;
			Author = string.Empty;
			LegendRTF = string.Empty;
			bIncludeVolumes = false;
			bIncludeSubgroups = false;
			bIncludeSectionPrefix = false;
			bIncludeDates = false;
			bIncludeAuthors = false;
			bIncludePageCounts = false;
			bIncludeLegend = false;
			bIncludeHistory = false;

			HeaderStyle = new SubmissionParagraphTCH(-1, "Arial");
			VolumeStyle = new SubmissionParagraphTCV(-1, "Arial");
			SubgroupStyle = new SubmissionParagraphTCS(-1, "Arial");
			DivisionStyle = new SubmissionParagraphTCD(-1, "Arial");
			EntryStyle = new SubmissionParagraphTCE(-1, "Arial");

			Volumes = new SubmissionVolumeCollection();

			hfSettings = new SubmissionHeaderFooterSettings();
		}

		/// <summary>
		/// Same defaults as the parameterless constructor, except that each style receives the
		/// given submission id and DefFontName instead of -1 and Arial.
		/// </summary>
		public Submission(int id, string name, int pid, DateTime date, string author, string DefFontName) {
			ID = id;
			Name = name;
			ProjectID = pid;
			Date = date;
			Author = author;
			LegendRTF = string.Empty;
			bIncludeVolumes = false;
			bIncludeSubgroups = false;
			bIncludeSectionPrefix = false;
			bIncludeDates = false;
			bIncludeAuthors = false;
			bIncludePageCounts = false;
			bIncludeLegend = false;
			bIncludeHistory = false;

			HeaderStyle = new SubmissionParagraphTCH(id, DefFontName);
			VolumeStyle = new SubmissionParagraphTCV(id, DefFontName);
			SubgroupStyle = new SubmissionParagraphTCS(id, DefFontName);
			DivisionStyle = new SubmissionParagraphTCD(id, DefFontName);
			EntryStyle = new SubmissionParagraphTCE(id, DefFontName);

			Volumes = new SubmissionVolumeCollection();

			hfSettings = new SubmissionHeaderFooterSettings();
		}
		#endregion

		#region Database Methods
		public void AddSubmission()
		{
			VersionControlDalc.AddProjectSubmission(this);
		}

		/// <summary>
		/// Passes only this submission's ProjectID and ID plus the new name, date and author, not
		/// the object itself, and returns whatever integer the data layer returns.
		/// </summary>
		public int CopySubmission(string newName, DateTime newDate, string newAuthor)
		{
			return VersionControlDalc.CopySubmission(this.ProjectID, this.ID, newName, newDate, newAuthor);
		}

		/// <summary>
		/// For each division with a non-null entry list, a modified division is written whole via
		/// UpdateSubmissionDivision and its entries are not visited; otherwise each modified entry
		/// is written on its own. A division whose entries list is null is skipped even when it is
		/// modified.
		/// </summary>
		private void _updateDivisions(SubmissionSubgroup sg) {
			if( sg.SubmissionDivisions != null && sg.SubmissionDivisions.SubmissionDivisions != null ) {
				foreach( SubmissionDivision div in sg.SubmissionDivisions.SubmissionDivisions ) {
					if( div!=null && div.entries != null && div.entries.SubmissionEntries != null ) {
						if( div.Modified ) {
							div.UpdateSubmissionDivision();
						}
						else {							
							if( div.entries!=null && div.entries.SubmissionEntries != null )
								foreach( SubmissionEntry se in div.entries.SubmissionEntries )
									if( se != null && se.Modified )
										se.UpdateSubmissionEntry();
						}
					}
				}
			}
		}

		/// <summary>
		/// Same rule one level up. A modified subgroup goes through UpdateSubmissionSubgroup, which
		/// itself re-sends every entry below it, so its divisions are not visited here. An
		/// unmodified subgroup is handed to _updateDivisions.
		/// </summary>
		private void _updateSubgroups(SubmissionVolume vol) {
			if( vol == null || vol.Subgroups == null || vol.Subgroups.SubmissionSubgroups == null ) return;
			foreach( SubmissionSubgroup sg in vol.Subgroups.SubmissionSubgroups )
				if( sg != null ) {
					if( sg.Modified ) {
						sg.UpdateSubmissionSubgroup();
					}
					else
						_updateDivisions(sg);
				}
		}
		/// <summary>
		/// A modified volume goes through UpdateSubmissionVolume, which re-sends all entries
		/// beneath it; only unmodified volumes are descended into.
		/// </summary>
		private void _updateVolumes() {
			if( Volumes == null || Volumes.SubmissionVolumes == null ) return;
			foreach( SubmissionVolume vol in Volumes.SubmissionVolumes )
				if( vol != null ) {
					if( vol.Modified )
						vol.UpdateSubmissionVolume();
					else
						_updateSubgroups(vol);						
				}
		}

     	/// <summary>
     	/// Writes changes top-down and stops at the first modified level on each branch. Example:
     	/// with the submission and a volume unmodified but one subgroup modified, only
     	/// UpdateSubmissionSubgroup runs for that subgroup, and its divisions' own flags are never
     	/// read.
     	/// </summary>
     	public void UpdateSubmission()
		{
			if( Modified )
				VersionControlDalc.UpdateProjectSubmission(this);
			else
			{
				_updateVolumes();
			}
		}

		/// <summary>
		/// Unlike UpdateSubmission, this ignores the Modified flags of volumes, subgroups and
		/// divisions and visits every entry, calling UpdateSubmissionParameters on each modified
		/// one. Volumes itself and every list item must be non-null; only the nested lists are
		/// checked.
		/// </summary>
		public void UpdateAllSubmissionEntries()
		{
			if( Volumes.SubmissionVolumes == null ) return;
			foreach(SubmissionVolume v in Volumes.SubmissionVolumes)
			{
				if(v.Subgroups != null && v.Subgroups.SubmissionSubgroups != null)
				{
					foreach(SubmissionSubgroup s in v.Subgroups.SubmissionSubgroups)
					{
						if(s.SubmissionDivisions != null && s.SubmissionDivisions.SubmissionDivisions != null)
						{
							foreach(SubmissionDivision d in s.SubmissionDivisions.SubmissionDivisions)
							{
								if(d.entries != null && d.entries.SubmissionEntries != null)
								{
									foreach(SubmissionEntry e in d.entries.SubmissionEntries)
									{
										if(e.Modified)
											e.UpdateSubmissionParameters();
									}
								}
							}
						}
					}
				}
			}
		}

		public void UpdateSubmissionParameters()
		{
			VersionControlDalc.UpdateSubmissionParameters(this);
		}

		public void RemoveSubmission()
		{
			VersionControlDalc.RemoveSubmission(this);
		}

		/// <summary>
		/// Replaces Volumes with a fresh collection before loading, so every volume held in memory,
		/// modified or not, is dropped along with its subgroups and entries.
		/// </summary>
		public void RefreshSubmissionData()
		{
			Volumes = new SubmissionVolumeCollection();
			Volumes.SubmissionVolumes = VersionControlDalc.GetSubmissionVolumes(this);
		}

		/// <summary>
		/// Sends the submission record whether or not Modified is set, and does not walk the
		/// volumes.
		/// </summary>
		public void ReplaceSubmissionData()
		{
			VersionControlDalc.UpdateProjectSubmission(this);
		}

		/// <summary>
		/// The call's return is not used, so any header/footer data has to come back through this
		/// object.
		/// </summary>
		public void RefreshHeaderFooter() {
			VersionControlDalc.GetSubmissionHeaderFooter(this);
		}


		/// <summary>
		/// Returns the cached LegendRTF when it is non-empty; otherwise returns whatever
		/// GetLegendRTF gives for this submission.
		/// </summary>
		public string GetLegend() {
			if( this.LegendRTF != string.Empty ) return LegendRTF;
			return VersionControlDalc.GetLegendRTF(this);
		}

		public void SetLegend() {
			VersionControlDalc.SetSubmissionLegend(this);
		}

		public void UpdateLegend() {
			VersionControlDalc.UpdateSubmissionLegend(this);
		}
		#endregion Database Methods
		#region Other Methods
		public override string ToString()
		{
			return Name;
		}
		#endregion Other Methods
	}
	#endregion Submission Class

	#region SubmissionCollection Class
	public class SubmissionCollection
	{
		#region Submissions

		public List<Submission> Submissions { get; set; }
		#endregion Submissions

		#region Constructors
		public SubmissionCollection()
		{
			// Submissions stays null until Load is called, so callers must load before iterating.
			this.Submissions = null;
		}
		#endregion Constructors

		#region Methods
		/// <summary>
		/// Replaces the list with the given project's submissions; DefFontName is passed straight
		/// through to the data layer.
		/// </summary>
		public void Load(int projectID, string DefFontName)
		{
			this.Submissions = VersionControlDalc.GetSubmissions(projectID, DefFontName);
		}
		#endregion Methods
	}
	#endregion SubmissionCollection Class

	#region SubmissionDivision Class
	public class SubmissionDivision
	{
		#region Fields

		/// <summary>
		/// Created with the division, so entries is non-null unless something replaces it;
		/// _updateDivisions skips a division whose list is null.
		/// </summary>
		public SubmissionEntryCollection entries = new SubmissionEntryCollection ( );
		#endregion

		#region Properties

		public int ID { get; set; }
		public SubmissionSubgroup Subgroup { get; set; }
		public string Name { get; set; }
		public int Number { get; set; }
		/// <summary>
		/// Read by Submission._updateDivisions: when set, the division is written whole and its
		/// entries' own flags are not consulted.
		/// </summary>
		public bool Modified { get; set; }
		#endregion

		#region Constructors

		/// <summary>
		/// Leaves ID at 0 and Name null; Equals calls Name.ToUpper, so Name must be set before
		/// comparing.
		/// </summary>
		public SubmissionDivision(SubmissionSubgroup Sub)
		{
			Subgroup = Sub;
		}

		public SubmissionDivision(int id, SubmissionSubgroup subgroup, string name, int number)
		{
			ID = id;
			Subgroup = subgroup;
			Name = name;
			Number = number;
		}
		#endregion
		#region Methods
		public void AddDivisionLabel()
		{
			VersionControlDalc.AddDivisionLabel(this);
		}

		public void UpdateSubmissionDivision()
		{
			VersionControlDalc.UpdateSubmissionDivision(this);
		}
		#endregion

		public override string ToString() {
			return Name;
		}
		/// <summary>
		/// Matches divisions by Name, ignoring case and surrounding whitespace, so " Part A" equals
		/// "PART A". Both this Name and the argument's Name must be non-null.
		/// </summary>
		public virtual bool Equals(SubmissionDivision div) {
			return div.Name.ToUpper().Trim() == this.Name.ToUpper().Trim();
		}
	}
	#endregion

	#region SubmissionDivisionCollection Class
	public class SubmissionDivisionCollection
	{
		#region Properties

		public List<SubmissionDivision> SubmissionDivisions { get; set; }

		#endregion

		#region Constructors
		public SubmissionDivisionCollection()
		{
			this.SubmissionDivisions = new List<SubmissionDivision>();
		}
		#endregion

		#region Methods

		public void RefreshDivisions(int submissionid, int volumeid, SubmissionSubgroup subgroup)
		{
			this.SubmissionDivisions = new List<SubmissionDivision>();
			// The fetched list replaces the collection's contents, keyed by submission, volume and
			// subgroup.
			this.SubmissionDivisions = VersionControlDalc.GetSubmissionDivisions(submissionid, volumeid, subgroup);
		}
		#endregion
	}
	#endregion

	#region SubmissionEntry Class
	public class SubmissionEntry : IEquatable<SubmissionEntry>
	{
		/// <summary>
		/// Holds the raw number exactly as set; the Number getter never returns it unformatted.
		/// </summary>
		private string _number = string.Empty;
		#region Properties

		public int ID { get; set; }
		public SubmissionDivision Division { get; set; }
		public string Name { get; set; }
		/// <summary>
		/// Reading Number formats the stored raw value with NumberFormat through
		/// Section.FormatDisplayNumberSpacing, so a value read back can differ from the one that
		/// was set.
		/// </summary>
		public string Number
		{
			get
			{
				return Belmebex.Especs.Section.FormatDisplayNumberSpacing ( this._number, this.NumberFormat );
			}
			set
			{
				this._number = value;
			}
		}
		public SubmissionEntryTypes Type { get; set; }
		public DateTime Date { get; set; }
		public string Author { get; set; }
		public string PageCount { get; set; }
		public string DataPath { get; set; }
		public string RTF { get; set; }
		public byte[] Data { get; set; }
		public string FileType { get; set; }
		public int Order { get; set; }
		public Belmebex.Especs.SectionNumberSpacing NumberFormat;

		public bool Modified { get; set; }
		#endregion

		#region Constructors

		/// <summary>
		/// Builds a blank entry of type SE_EMPTY, with ID and Order at -1, empty text fields and
		/// null RTF; Data and DataPath are left null.
		/// </summary>
		public SubmissionEntry(SubmissionDivision Div)
		{
			Division = Div;
			ID = -1;
			Name = "";
			Type = SubmissionEntryTypes.SE_EMPTY;
			Date = DateTime.Now;
			Author = "";
			PageCount = "";
			NumberFormat = Belmebex.Especs.SectionNumberSpacing.None;
			RTF = null;
			FileType = "";
			Order = -1;
		}
		/// <summary>
		/// RTF, FileType and Order get the same defaults as in the one-argument constructor.
		/// </summary>
		public SubmissionEntry(SubmissionDivision div, int id, string name, SubmissionEntryTypes type, DateTime date, string author, string pc, Belmebex.Especs.SectionNumberSpacing numberformat)
		{
			Division = div;
			ID = id;
			Name = name;
			Type = type;
			Date = date;
			Author = author;
			PageCount = pc;
			NumberFormat = numberformat;
			RTF = null;
			FileType = "";
			Order = -1;
		}

		#endregion

		#region Methods
		/// <summary>
		/// Refreshes only SE_SECTION entries, and only when the full parent chain up to the
		/// submission exists. That submission's ProjectID must also differ from -1, the value the
		/// parameterless Submission constructor leaves. Otherwise it returns without calling the
		/// data layer.
		/// </summary>
		public void BuildEntryData()
		{
			if(Type != SubmissionEntryTypes.SE_SECTION) return;
			if(Division == null) return;
			if(Division.Subgroup == null) return;
			if(Division.Subgroup.Volume == null) return;
			if(Division.Subgroup.Volume.Submission == null) return;
			if(Division.Subgroup.Volume.Submission.ProjectID == -1) return;

			VersionControlDalc.RefreshSubmissionEntryData(this);
		}

		public void GetEntryDataRTF(out string rtf)
		{
			// Set first, so every early return below hands back an empty string; the guards match
			// BuildEntryData.
			rtf = string.Empty;
			if(Type != SubmissionEntryTypes.SE_SECTION) return;
			if(Division == null) return;
			if(Division.Subgroup == null) return;
			if(Division.Subgroup.Volume == null) return;
			if(Division.Subgroup.Volume.Submission == null) return;
			if(Division.Subgroup.Volume.Submission.ProjectID == -1) return;

			VersionControlDalc.GetEntryPreview(this, out rtf);
		}

		/// <summary>
		/// Chooses the insert call by Type: SE_PLACEHOLDER and SE_PROJECTFILE share one call,
		/// SE_SECTION passes false as the second argument, and any other type does nothing.
		/// UpdateSubmissionSubgroup and UpdateSubmissionVolume repeat this mapping.
		/// </summary>
		public virtual void AddSubmissionEntry()
		{
			switch(Type)
			{
				case SubmissionEntryTypes.SE_EMPTY:
					VersionControlDalc.AddEmptyDivisionEntry(this);
					break;
				case SubmissionEntryTypes.SE_SECTION:
					VersionControlDalc.AddSubmissionEntry(this, false);
					break;
				case SubmissionEntryTypes.SE_PLACEHOLDER:
				case SubmissionEntryTypes.SE_PROJECTFILE:
					VersionControlDalc.AddSubmissionPlaceHolder(this);
					break;
				default:
					return;
			}
		}

		public void UpdateSubmissionParameters()
		{
			VersionControlDalc.UpdateEntryParameters(this);
		}

		public void UpdateSubmissionEntry()
		{
			VersionControlDalc.UpdateSubmissionEntry(this);
		}

		public void RefreshSubmissionEntryData()
		{
			VersionControlDalc.ReplaceSubmissionEntryData(this);
		}

		public void RemoveSubmissionEntry() {
			VersionControlDalc.RemoveSubmissionEntry(this);
		}


		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Same name rule as SubmissionDivision.Equals: case-insensitive and trimmed, with both
		/// names non-null.
		/// </summary>
		public virtual bool Equals(SubmissionEntry entry) {
			return entry.Name.ToUpper().Trim() == this.Name.ToUpper().Trim();
		}
		#endregion Methods
	}
	#endregion

	#region SubmissionEntryCollection Class
	public class SubmissionEntryCollection
	{
		#region Properties
		public List<SubmissionEntry> SubmissionEntries { get; set; }
		#endregion
		#region Constructors
		public SubmissionEntryCollection()
		{
			this.SubmissionEntries = new List<SubmissionEntry>();
		}
		#endregion

	}
	#endregion

	#region SubmissionHeaderFooterSettings Class
	public class SubmissionHeaderFooterSettings {
		public int ID { get; set; }
		public string HeaderRTF { get; set; }
		public string FooterRTF { get; set; }
		public int DistanceFromTop { get; set; }
		public int DistanceFromBottom { get; set; }
		public bool ShowonTOC { get; set; }


		public SubmissionHeaderFooterSettings() {
			ID = -1;
			HeaderRTF = string.Empty;
			FooterRTF = string.Empty;
			DistanceFromTop = 720;
			DistanceFromBottom = 720;
			ShowonTOC = false;
		}
	}
	#endregion

	#region SubmissionParagraphStyle Class
	public class SubmissionParagraphStyle
	{
		#region Properties
		public int ID { get; set; }
		public int SubmissionID { get; set; }
		/// <summary>
		/// Tabs, TabStyles and TabAlignments are parallel ten-slot arrays indexed by tab stop;
		/// unused slots stay 0.
		/// </summary>
		public int[] Tabs = new int[10];
		public int[] TabStyles = new int[10];
		public int[] TabAlignments = new int[10];
		public int TabStyleID { get; set; }
		public int TabStyleAlignID { get; set; }
		public int TabStyleTypeID { get; set; }
		public int TerStyleID { get; set; }
		public int Indent { get; set; }
		public int Styleid { get; set; }
		public int Shading { get; set; }
		public int Spacebefore { get; set; }
		public int Spaceafter { get; set; }
		public int Flags { get; set; }
		public string Stylename { get; set; }
		public string Stylebasedon { get; set; }
		public string Styleafter { get; set; }
		public string StyleFont { get; set; }
		public decimal FontSize { get; set; }
		public int Styletype { get; set; }
		public bool Bold { get; set; }
		public bool Itallic { get; set; }
		public bool Underlined { get; set; }
		public int Justification { get; set; }
		public System.Drawing.Color FontColor { get; set; }
		public Belmebex.VersionControl.TOCFontStyle FontStyle { get; set; }

		#endregion Properties


		#region Constructors
		/// <summary>
		/// Uses "normal" as Stylename and Arial as the font; ID and the tab arrays keep their zero
		/// defaults.
		/// </summary>
		public SubmissionParagraphStyle(int submissionid) {
			SubmissionID = submissionid;
			this.Indent = 0;
			this.Styleid = 0;
			this.Shading = 0;
			this.Spacebefore = 0;
			this.Spaceafter = 0;
			this.Flags = 0;
			this.Stylename = "normal";
			this.Styletype = 0;
			// The string "10" has no separators, so it parses to 10 under any culture.
			this.FontSize = Convert.ToDecimal("10");
			StyleFont = "Arial";
			this.Bold = false;
			this.Itallic = false;
			this.Underlined = false;
			this.Justification = 0;
			this.FontColor = System.Drawing.Color.Black;
			this.FontStyle = TOCFontStyle.FS_NORMAL;
		}

		/// <summary>
		/// Same defaults as the other constructor, but with a caller-supplied name and font; all
		/// five subclasses start from this one.
		/// </summary>
		public SubmissionParagraphStyle(int submissionid, string name, string defFontStyleName) {
			SubmissionID = submissionid;
			this.Indent = 0;
			this.Styleid = 0;
			this.Shading = 0;
			this.Spacebefore = 0;
			this.Spaceafter = 0;
			this.Flags = 0;
			this.Stylename = name;
			this.Styletype = 0;
			this.FontSize = Convert.ToDecimal("10");
			this.StyleFont = defFontStyleName;
			this.Bold = false;
			this.Itallic = false;
			this.Underlined = false;
			this.Justification = 0;
			this.FontColor = System.Drawing.Color.Black;
			this.FontStyle = TOCFontStyle.FS_NORMAL;
		}

		#endregion Constructors

		#region Other Methods
		/// <summary>
		/// Resets only the tab positions; TabStyles and TabAlignments keep their values.
		/// </summary>
		public void ClearTabs() {
			for( int a=0; a<10; ++a ) {
				Tabs[a] = 0;
			}
		}

		public void LoadStyleSettings() {
			VersionControlDalc.LoadStyleSettings(this);
		}

		public void UpdateStyleSettings() {
			VersionControlDalc.UpdateSubmissionStyle(this);
		}	
	
		public void AddStyle() {
			VersionControlDalc.AddSubmissionStyle(this);
		}
	
	
		/// <summary>
		/// Starts from the input, so a FontStyle outside the three handled values returns the line
		/// unchanged. Each helper changes only the text before the first tab.
		/// </summary>
		public string GetFontStyledText(string Linetext) {
			string text = Linetext;
			switch( this.FontStyle ) {
				case TOCFontStyle.FS_NORMAL:
					_prepNormalText(Linetext, out text);
					break;
				case TOCFontStyle.FS_ALLCAP:
					_prepAllCAPText(Linetext, out text);
					break;
				case TOCFontStyle.FS_FIRSTLETTERCAP:
					_prepFirstLetterCAP(Linetext, out text);
					break;
				default:
					break;
			} 
			return text;
		}

		/// <summary>
		/// Lowercases the text and then capitalises the first letter; an empty line, or one that
		/// starts with a tab, is returned as it is.
		/// </summary>
		private void _prepNormalText(string Linetext, out string output) {
			output = Linetext;
			string temptext = Linetext;
			int pos = Linetext.IndexOf("\t");
			string ftext,ltext,newtext;
			// Substring(0,1) below would throw on an empty string, hence the early return; a
			// leading tab leaves no text to recase.
			if(pos == 0 || Linetext.Length == 0) return;
			// Example: "GENERAL notes" followed by a tab and "5" lowercases the head to "general
			// notes", capitalises it to "General notes", then reattaches the tab and "5".
			if(pos>-1) {
				//found a tabstop -- adjust only the textline before the tabstop
				ftext = Linetext.Substring(pos);
				ltext = Linetext.Substring(0, pos).ToLower();
				newtext = ltext.Substring(0,1).ToUpper() + ltext.Substring(1);
				output = newtext + ftext;
			}
			else {
				temptext = temptext.ToLower();
				// Without a tab, the first character comes from the original line and the rest
				// from the lowercased copy, so "sCOPE" becomes "Scope".
				string newLineText = Linetext.Substring(0,1).ToUpper();
				output = newLineText + temptext.Substring(1);
			}
		}

		/// <summary>
		/// Example: "intro", a tab, then "12" becomes "INTRO", a tab, then "12". Text after the
		/// first tab, including any later tabs, keeps its case.
		/// </summary>
		private void _prepAllCAPText(string Linetext, out string output) {
			output = Linetext;

			int pos = Linetext.IndexOf("\t");
			if(pos>-1) {
				//found a tabstop -- adjust only the textline before the tabstop
				string ftext = Linetext.Substring(pos);
				string ltext = Linetext.Substring(0, pos).ToUpper();
				output = ltext + ftext;
			}
			else {
				output = Linetext.ToUpper();
			}
		}

		/// <summary>
		/// Lowercases before ToTitleCase because ToTitleCase leaves all-uppercase words as they
		/// are: "GENERAL REQUIREMENTS" would stay unchanged, but after lowercasing becomes "General
		/// Requirements". Casing follows the current thread culture.
		/// </summary>
		private void _prepFirstLetterCAP(string Linetext, out string output) {
			output = Linetext;

			int pos = Linetext.IndexOf("\t");
			if(pos>-1) {
				//found a tabstop -- adjust only the textline before the tabstop
				string ftext = Linetext.Substring(pos);
				string ltext = Linetext.Substring(0, pos).ToLower();
				ltext = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(ltext);
				output = ltext + ftext;
			}
			else {
				output = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(Linetext.ToLower());
			}
		}

		#endregion Other Methods
	}
	#endregion

	#region SubmissionParagraphTCH Class
	public class SubmissionParagraphTCH : SubmissionParagraphStyle
	{
		#region Constructors
		/// <summary>
		/// Base defaults, then wider spacing, size 16, bold and Justification 1; Submission uses it
		/// for HeaderStyle.
		/// </summary>
		public SubmissionParagraphTCH(int submissionid, string defFontStyleName) : base(submissionid, "TCH", defFontStyleName)
		{
			this.Spacebefore = 240;
			this.Spaceafter = 240;
			this.FontSize = Convert.ToDecimal("16");
			this.Bold = true;
			this.Justification = 1;
		}
		#endregion Constructors
	}
	#endregion

	#region SubmissionParagraphTCV Class
	public class SubmissionParagraphTCV : SubmissionParagraphStyle
	{
		#region Constructors
		/// <summary>
		/// Used for VolumeStyle: bold, size 14 and Justification 1, with less space after than
		/// before.
		/// </summary>
		public SubmissionParagraphTCV(int submissionid, string defFontStyleName) : base(submissionid, "TCV", defFontStyleName)
		{
			this.Spacebefore = 240;
			this.Spaceafter = 120;
			this.FontSize = Convert.ToDecimal("14");
			this.Bold = true;
			this.Justification = 1;
		}
		#endregion Constructors
	}
	#endregion

	#region SubmissionParagraphTCS Class
	public class SubmissionParagraphTCS : SubmissionParagraphStyle
	{
		#region Constructors
		/// <summary>
		/// Used for SubgroupStyle: size 12 and not bold, unlike the division style.
		/// </summary>
		public SubmissionParagraphTCS(int submissionid, string defFontStyleName) : base(submissionid, "TCS", defFontStyleName)
		{
			this.Spacebefore = 120;
			this.Spaceafter = 120;
			this.FontSize = Convert.ToDecimal("12");
		}
		#endregion Constructors
	}
	#endregion

	#region SubmissionParagraphTCD Class
	public class SubmissionParagraphTCD : SubmissionParagraphStyle
	{
		#region Constructors
		/// <summary>
		/// Used for DivisionStyle: the same spacing and size as the subgroup style, but bold.
		/// </summary>
		public SubmissionParagraphTCD(int submissionid, string defFontStyleName) : base(submissionid, "TCD", defFontStyleName)
		{
			this.Spacebefore = 120;
			this.Spaceafter = 120;
			this.FontSize = Convert.ToDecimal("12");
			this.Bold = true;
		}
		#endregion Constructors
	}
	#endregion

	#region SubmissionParagraphTCE Class
	public class SubmissionParagraphTCE : SubmissionParagraphStyle
	{
		#region Constructors
		/// <summary>
		/// Used for EntryStyle: an indent and three tab stops in slots 0–2 at ascending positions.
		/// FontStyle is switched to FS_FIRSTLETTERCAP, so GetFontStyledText title-cases entry text
		/// before its first tab.
		/// </summary>
		public SubmissionParagraphTCE(int submissionid, string defFontStyleName) : base(submissionid, "TCE", defFontStyleName)
		{
			this.Indent = 144;
			TabAlignments[0] = 0;
			TabAlignments[1] = 2;
			TabAlignments[2] = 1;
			Tabs[0] = 6840;
			Tabs[1] = 8006;
			Tabs[2] = 8640;
			TabStyles[0] = 1;
			TabStyles[1] = 1;
			TabStyles[2] = 1;
			FontStyle = TOCFontStyle.FS_FIRSTLETTERCAP;
		}
		#endregion Constructors
	}
	#endregion

	#region SubmissionSubgroup Class
	public class SubmissionSubgroup : IEquatable<SubmissionSubgroup>
	{
		#region Properties
		public int ID { get; set; }
		public SubmissionVolume Volume { get; set; }
		public string Name { get; set; }
		public SubmissionDivisionCollection SubmissionDivisions { get; set; }
		public bool Modified { get; set; }
		#endregion Properties

		#region Constructors
		public SubmissionSubgroup(SubmissionVolume vol)
		{
			Volume = vol;
			SubmissionDivisions = new SubmissionDivisionCollection(); ;
		}

		public SubmissionSubgroup(int id, SubmissionVolume volume, string name)
		{
			ID = id;
			Volume = volume;
			Name = name;
			SubmissionDivisions = new SubmissionDivisionCollection();
		}
		#endregion Constructors

		#region Methods
		public void AddSubgroupLabel()
		{
			VersionControlDalc.AddSubgroupLabel(this);
		}

		public void removeSubgroupLabel() {
			VersionControlDalc.RemoveSubgroupLabel(this.ID);
		} 

		/// <summary>
		/// Needs Volume and Volume.Submission to be non-null; the division list is replaced,
		/// dropping any divisions held in memory.
		/// </summary>
		public void RefreshDivisions()
		{
			this.SubmissionDivisions = new SubmissionDivisionCollection();
			this.SubmissionDivisions.SubmissionDivisions = VersionControlDalc.GetSubmissionDivisions(this.Volume.Submission.ID, Volume.ID, this);
		}

		/// <summary>
		/// After writing the subgroup record, passes every entry of every division to the data
		/// layer by Type, using the same calls as SubmissionEntry.AddSubmissionEntry; types other
		/// than the four handled are skipped. Every nested list must be non-null. Because entries
		/// are covered here, _updateSubgroups does not descend into a modified subgroup.
		/// </summary>
		public void UpdateSubmissionSubgroup()
		{
			VersionControlDalc.UpdateSubmissionSubgroup(this);
			foreach(SubmissionDivision d in this.SubmissionDivisions.SubmissionDivisions)
			{
				foreach(SubmissionEntry s in d.entries.SubmissionEntries)
				{
					switch(s.Type)
					{
						case SubmissionEntryTypes.SE_EMPTY:
							VersionControlDalc.AddEmptyDivisionEntry(s);
							break;
						case SubmissionEntryTypes.SE_PLACEHOLDER:
						case SubmissionEntryTypes.SE_PROJECTFILE:
							VersionControlDalc.AddSubmissionPlaceHolder(s);
							break;
						case SubmissionEntryTypes.SE_SECTION:
							VersionControlDalc.AddSubmissionEntry(s, false);
							break;
					}
				}
			}

		}

		#endregion Methods

		#region Other Methods
		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Case-insensitive, trimmed name match; the argument and both names must be non-null.
		/// </summary>
		public virtual bool Equals(SubmissionSubgroup sg) {
			return sg.Name.ToUpper().Trim() == this.Name.ToUpper().Trim();
		}
		#endregion Other Methods
	}
	#endregion

	#region SubmissionSubgroupCollection Class
	public class SubmissionSubgroupCollection
	{
		#region Properties
		public List<SubmissionSubgroup> SubmissionSubgroups { get; set; }
		#endregion Properties
		#region Constructors
		public SubmissionSubgroupCollection()
		{
			SubmissionSubgroups = new List<SubmissionSubgroup>();
		}
		#endregion Constructors

		#region Other Methods
		public void Load(SubmissionVolume volume)
		{
			// Replaces the list with whatever the data layer returns for the volume.
			SubmissionSubgroups = VersionControlDalc.GetSubmissionSubgroups(volume);
		}
		#endregion Other Methods
	}
	#endregion

	#region SubmissionVolume Class
	public class SubmissionVolume : IEquatable<SubmissionVolume>
	{
		#region Fields
		/// <summary>
		/// A public field, unlike the other members, and created in both constructors.
		/// </summary>
		public SubmissionSubgroupCollection Subgroups;
		#endregion Fields

		#region Properties
		public int ID { get; set; }
		public Submission Submission { get; set; }
		public string Name { get; set; }
		public int Order { get; set; }
		public string CoverRTF { get; set; }
		public bool Modified { get; set; }
		#endregion Properties
		#region Constructors
		public SubmissionVolume(Submission Sub)
		{
			ID = -1;
			Name = "";
			this.Submission = null;
			Order = 0;
			this.CoverRTF = string.Empty;
			this.Submission = Sub;
			Subgroups = new SubmissionSubgroupCollection();
		}

		public SubmissionVolume(int id, Submission Submission, string name, int o)
		{
			ID = id;
			Name = name;
			this.Submission = Submission;
			Order = o;
			this.CoverRTF = string.Empty;
			Subgroups = new SubmissionSubgroupCollection();
		}
		#endregion Constructors
		#region Methods
		public void AddVolumeLabel()
		{
			VersionControlDalc.AddVolumeLabel(this);
		}

		public void UpdateVolumeLabel()
		{
		}

		public void RemoveVolumeLabel()
		{
			VersionControlDalc.RemoveVolumeLabel(ID);
		}

		public void RefreshSubgroups()
		{
			// Replaces the collection before loading, so subgroups held in memory are dropped.
			this.Subgroups = new SubmissionSubgroupCollection();
			this.Subgroups.SubmissionSubgroups = VersionControlDalc.GetSubmissionSubgroups(this);
		}

		/// <summary>
		/// Same pattern as SubmissionSubgroup.UpdateSubmissionSubgroup, one level higher: write the
		/// volume record, then re-send every entry of every subgroup and division by Type. No
		/// nested list may be null.
		/// </summary>
		public void UpdateSubmissionVolume()
		{
			VersionControlDalc.UpdateSubmissionVolume(this);
			foreach(SubmissionSubgroup sg in this.Subgroups.SubmissionSubgroups)
			{
				foreach(SubmissionDivision sd in sg.SubmissionDivisions.SubmissionDivisions)
				{
					foreach(SubmissionEntry s in sd.entries.SubmissionEntries)
					{
						switch(s.Type)
						{
							case SubmissionEntryTypes.SE_EMPTY:
								VersionControlDalc.AddEmptyDivisionEntry(s);
								break;
							case SubmissionEntryTypes.SE_PLACEHOLDER:
							case SubmissionEntryTypes.SE_PROJECTFILE:
								VersionControlDalc.AddSubmissionPlaceHolder(s);
								break;
							case SubmissionEntryTypes.SE_SECTION:
								VersionControlDalc.AddSubmissionEntry(s, false);
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// The lookups' returns are ignored, and CoverRTF is re-read after each one. If the
		/// volume-level lookup leaves it empty, the project-level one is tried, and whatever is
		/// left, possibly empty, is returned.
		/// </summary>
		public string GetCover() {
			if( this.CoverRTF == string.Empty ) {
				VersionControlDalc.GetCoverRTF(this);
				if( this.CoverRTF == string.Empty ) {
					VersionControlDalc.GetProjectCoverRTF(this);
				}
			}
			return CoverRTF;
		}
	
		/// <summary>
		/// Sets CoverRTF before the write, so a later GetCover returns this value without a lookup
		/// unless rtf is empty.
		/// </summary>
		public void UpdateCover(string rtf) {
			this.CoverRTF = rtf;
			VersionControlDalc.UpdateCoverRTF(this);
		}
		#endregion Methods

		#region Other Methods
		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Case-insensitive, trimmed name match; the argument and both names must be non-null.
		/// </summary>
		public virtual bool Equals(SubmissionVolume vol) {
			return vol.Name.ToUpper().Trim() == this.Name.ToUpper().Trim();
		}
		#endregion Other Methods
	}
	#endregion

	#region SubmissionVolumeCollection Class
	public class SubmissionVolumeCollection
	{
		#region Properties
		public List<SubmissionVolume> SubmissionVolumes { get; set; }
		#endregion Properties
		#region Constructors
		public SubmissionVolumeCollection()
		{
			SubmissionVolumes = new List<SubmissionVolume>(); ;
		}
		#endregion Constructors
		#region Methods
		public void Load(Submission submission)
		{
			// Replaces the list with the volumes the data layer returns for the submission.
			SubmissionVolumes = VersionControlDalc.GetSubmissionVolumes(submission);
		}
		#endregion Methods
	}
	#endregion
}
