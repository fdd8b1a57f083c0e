namespace Belmebex.VersionControl
{
	//"Types of entries that will be displayed on the submission dialog box\n
	// SE_PLACEHOLDER : Not currently used\n
	// SE_SECTION     : If this entry will display a modified section.\n
	// SE_PROJECTFILE : If this entry will display a modified project file.\n
	// SE_EMPTY       : Used whent he submission dialog box is empty.\n"
	public enum SubmissionEntryTypes 
	{
		SE_PLACEHOLDER = 0, 
		SE_SECTION     = 1, 
		SE_PROJECTFILE = 2, 
		SE_EMPTY       = 3
	};
}
