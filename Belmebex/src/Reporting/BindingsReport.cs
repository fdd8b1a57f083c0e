/*
 * Describes one bindings report: the constructor stores a library database name, a base document
 * id and a client name, GetReportData passes them to ReportDalc.GetBindingsReport, and the
 * overrides supply fixed title and worksheet text.
 */
using System.Data;
using Belmebex.Reporting.Dalc;

namespace Belmebex.Reporting
{
    public class BindingsReport : Report
    {
        // constructor params
        private string libraryDbName;
        private int baseDocId;
        private string clientName;

        public BindingsReport(string libDbname, int libId, string client)
        {
            libraryDbName = libDbname;
            baseDocId = libId;
            clientName = client;
        }

        public override DataTable GetReportData()
        {
            // The argument order differs from the constructor's: the id comes first, then the
            // database name, then the client name.
            return ReportDalc.GetBindingsReport(baseDocId, libraryDbName, clientName);
        }

        public override string Title
        {
            get { return "e-SPECS Bindings Report"; }
        }

        public override string WorkSheetName
        {
            get { return "e-SPECS Bindings"; }
        }

        public string LibraryDb
        {
            get { return libraryDbName; }
        }
    }
}
