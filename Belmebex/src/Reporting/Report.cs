using System.Data;

namespace Belmebex.Reporting
{
    /// <summary>
    /// A report: a title, the name of the worksheet it is written to, and its rows as a table
    /// whose column names are the column headings.
    /// </summary>
    public abstract class Report
    {
        /// <summary>
        /// Reads the report's rows.
        /// </summary>
        public abstract DataTable GetReportData();

        /// <summary>
        /// The title of the report.
        /// </summary>
        public abstract string Title { get; }

        /// <summary>
        /// The name of the worksheet the report is written to; at most
        /// ReportConstants.WorksheetMaxCharacters long.
        /// </summary>
        public abstract string WorkSheetName { get; }
    }
}
