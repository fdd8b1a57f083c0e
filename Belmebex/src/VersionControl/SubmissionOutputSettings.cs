/*
 * Holds one project's output options for submissions: folder layout, combined or individual files,
 * section names and export formats. Retrieve loads them and Store writes them back through
 * VersionControlDalc, keyed by ProjectId.
 */
#region Using Directives

using Belmebex.VersionControl.Dalc;
using Belmebex.Especs;

#endregion

namespace Belmebex.VersionControl
{
	#region SubmissionOutputSettings Class

	public class SubmissionOutputSettings
	{
		#region Properties

		#region ProjectId
		public int ProjectId { get; private set; }
		#endregion

		#region CreateSingleFolder
		public bool CreateSingleFolder { get; set; }
		#endregion

		#region CreateMultipleFolders
		public bool CreateMultipleFolders { get; set; }
		#endregion

		#region ProduceCombinedFile
		public bool ProduceCombinedFile { get; set; }
		#endregion

		#region ProduceIndividualFiles
		public bool ProduceIndividualFiles { get; set; }
		#endregion

		#region IncludeSectionName
		public bool IncludeSectionName { get; set; }
		#endregion

		#region FileFormats
		public MultiExportFormats FileFormats { get; set; }
		#endregion 

		#endregion

		#region Constructors

		/// <summary>
		/// Internal, so code outside this assembly obtains instances only through Retrieve, and
		/// ProjectId cannot change afterwards.
		/// </summary>
		internal SubmissionOutputSettings(int projectId)
		{
			this.ProjectId = projectId;
		}

		#endregion

		#region Methods

		public static SubmissionOutputSettings Retrieve(int projectId)
		{
			return VersionControlDalc.GetSubmissionOutputSettings(projectId);
		}

		public void Store()
		{
			VersionControlDalc.UpdateSubmissionOutputSettings(this);
		}
		#endregion
	}

	#endregion
}
