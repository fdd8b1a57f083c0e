using System;
using System.Data;
using System.Text;

using Belmebex.Connectivity;
using Belmebex.Connectivity.Servers;
using Belmebex.Utilities;

namespace Belmebex.Especs.Projects.Dalc
{
    /// <summary>
    /// Used to retrieve Markup documents from the database
    /// </summary>
    static class MarkupDocumentDalc
    {
        /// <summary>
        /// Retrieves the markup documents content stored in the database.  If no markup records are 
        /// found for the section, then a search of non-markup records is done to retrieve the records
        /// associated with the not-markup sectionID.  This is necessary because the only way to build
        /// the markup UI using this class, or any of its derived classes, is if the MarkupDocument
        /// is built from scratch based on the current content of the regular section.
        /// </summary>
        /// <param name="sectionId">The section ID to get the content for</param>
        /// <param name="projectId">The ID of the project</param>
        /// <returns>The content for the new markup document as a string (all markup data will be stripped out)</returns>
        internal static string GetMarkupContent(long sectionId, int projectId)
        {
            string markupContent = string.Empty;

            // Reads go through the "ESPECS" connection, while StoreMarkup writes through the
            // default connection.
            using (IDbConnection conn = ActiveServer.GetConnection("ESPECS"))
            {
                IDbCommand comm = conn.CreateCommand();
                comm.CommandText = "SELECT SectionRTF FROM SectionData WHERE ProjectId = @projectId AND " +
                    "SectionNumber = @sectionId AND MarkupFlag = 1 AND ArchiveFlag = 0";
                Connection.AddParameter(comm, "@projectId", projectId);
                Connection.AddParameter(comm, "@sectionId", sectionId);
                // FormatParameters runs after every parameter has been added, so it can adapt all
                // of them to the active connection type.
                Connection.FormatParameters(comm,ActiveServer.ConnectionSettings.ConnectionType);

                // Load the record if it exists
                object temp = comm.ExecuteScalar();
                // The query returns a null reference when no row matches and DBNull when a row
                // exists with an empty SectionRTF. Both cases fall through to the non-markup
                // lookup.
                if (temp == null || temp.GetType() == typeof(System.DBNull))
                {
                    // This section has not been marked up & there are no archived versions
                    // so we want to load the non MarkupUpdate RTF data
                    comm.Parameters.Clear();
                    // This query filters on ArchiveFlag, so only the current non-markup row
                    // matches. ExecuteScalar returns only the first column of the first row.
                    comm.CommandText = "SELECT SectionRTF FROM SectionData WHERE ProjectId = @projectId AND " +
                        "SectionNumber = @sectionId AND MarkupFlag = 0 AND ArchiveFlag = 0";
                    Connection.AddParameter(comm, "@projectId", projectId);
                    Connection.AddParameter(comm, "@sectionId", sectionId);
                    Connection.FormatParameters(comm, ActiveServer.ConnectionSettings.ConnectionType);

                    temp = comm.ExecuteScalar();
                }

                // If neither query found content, the result stays an empty string rather than
                // null.
                if (temp != null && temp.GetType() != typeof(System.DBNull))
                {
                    // load the document string from the DB
                    byte[] tempDoc = (byte[])temp;
                    // The stored bytes are decoded as ASCII, so any byte above 127 comes back as
                    // '?'. StoreMarkup encodes the same way, so the round trip is lossless only
                    // for 7-bit text such as escaped RTF.
                    markupContent = new ASCIIEncoding().GetString(tempDoc);
                }
            }

            return markupContent;
        }

        /// <summary>
        /// Retrieves an archived versions of a markup from the database for the specified archiver
        /// and date stored.
        /// </summary>
        /// <param name="sectionID">The section ID to get the content for</param>
        /// <param name="projectID">The ID of the project</param>
        /// <param name="date">The date of the markup generated</param>
        /// <param name="archiver">The ID of the Laborer that originally generated the markup document archive</param>
        /// <returns>The content for the markup document.</returns>
        internal static string GetArchivedMarkupContent(long sectionID, int projectID, DateTime date, string archiver)
        {
            string markupContent = string.Empty;

            using (IDbConnection conn = ActiveServer.GetConnection("ESPECS"))
            {
                // Unlike GetMarkupContent, this joins MarkupArchive to Sections, so an archive row
                // is found only while its Sections row still exists.
                IDbCommand comm = conn.CreateCommand();
                // Our markup archive format stores the date zipped to the second in the DB
                // Before the data reaches this method it has been stripped to the first second
                comm.CommandText = "SELECT MarkupData FROM MarkupArchive INNER JOIN Sections ON MarkupSection = Sections.ID " +
                    "AND MarkupProject = Sections.ProjectID WHERE MarkupProject = @projectID AND SectionNumber = @sectionID " +
                    "AND MarkupDate = @date AND MarkupArchiver = @archiver";

                Connection.AddParameter(comm, "@projectID", projectID);
                Connection.AddParameter(comm, "@sectionID", sectionID);
                // MarkupDate is compared for exact equality, so the date must already be truncated
                // to the whole second as stored. A date that carries milliseconds matches nothing.
                Connection.AddParameter(comm, "@date", date);
                Connection.AddParameter(comm, "@archiver", archiver);
                Connection.FormatParameters(comm,ActiveServer.ConnectionSettings.ConnectionType);

                // get the data from the DB
                object temp = comm.ExecuteScalar();
                if (temp != null && temp.GetType() != typeof(System.DBNull))
                {
                    // Archived data is zipped rather than stored as raw ASCII, so it cannot be
                    // read through the SectionData path.
                    markupContent = ZipUtilities.Unzip((byte[])temp);
                }
            }

            return markupContent;
        }

        /// <summary>
        /// Stores the markups in a document in our local DB.  Uses transactions to rollback if 
        /// an error happens midway through an update.
        /// </summary>
        /// <param name="doc">The Markup document to store</param>
        internal static void StoreMarkup(MarkupDocument doc)
        {
            // Every statement below runs in one transaction. The Sections and SectionData rows and
            // the edit log are all committed together or all rolled back.
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand comm = conn.CreateCommand();

                IDbTransaction tran = conn.BeginTransaction();
                // The command must be enlisted in the transaction explicitly. Otherwise its
                // statements would run outside it.
                comm.Transaction = tran;

                try
                {
                    int projectID = doc.Section.Project.GetId();
                    long sectionID = doc.Section.Id;

                    // first we need to delete the active record (if they have been modified at least once, 
                    // an archive record will be there after editing the data and updating the markup).
                    comm.CommandText = "DELETE FROM Sections WHERE ProjectID = @projectId AND SectionNumber = @sectionId AND MarkupFlag = 1";

                    Connection.AddParameter(comm, "@projectId", projectID);
                    Connection.AddParameter(comm, "@sectionId", sectionID);
                    Connection.FormatParameters(comm, ActiveServer.ConnectionSettings.ConnectionType);
                    comm.ExecuteNonQuery();
                    // Clear the parameters before each new statement, because the command object
                    // is reused for every step.
                    comm.Parameters.Clear();

                    // The base document's Id is stored as DocType in both Sections and
                    // SectionData.
                    int docType = doc.Section.Project.GetBaseDocument().Id;
                    string sectionTitle = doc.Section.GetTitle();

                    // The new row is always written with ArchiveFlag 0, which GetMarkupContent
                    // filters on.
                    comm.CommandText = "INSERT INTO Sections (ProjectID, DocType, SectionNumber, SectionName, MarkupFlag, ArchiveFlag) " +
                        "VALUES (@projectId, @docType, @sectionId, @sectionTitle, 1, 0) ";

                    Connection.AddParameter(comm, "@projectId", projectID);
                    Connection.AddParameter(comm, "@docType", docType);
                    Connection.AddParameter(comm, "@sectionId", sectionID);
                    Connection.AddParameter(comm, "@sectionTitle", sectionTitle);
                    Connection.FormatParameters(comm, ActiveServer.ConnectionSettings.ConnectionType);

                    comm.ExecuteNonQuery();

                    // if the record refers to an RB Guide Specs project, and the section number
                    // indicates it is an article record (ex: 01 1100, 01 1200 - etc.)
                    // we need to remove everything after the last . and append a '.000' on there.  This 
                    // is because ARCOM stores the data with 000 extensions.  The end user should ALWAYS
                    // see the xx xx without the extensions.
                    string sectionNumber = doc.Section.GetNormalizedNumber();
                    // SectionData is keyed by the storage form of the section number. Sections is
                    // keyed by the numeric section Id. The two tables use different keys.
                    sectionNumber = ProjectSectionDalc.GetSectionNumberForStoring(sectionNumber);

                    comm.Parameters.Clear();
                    comm.CommandText = "DELETE FROM SectionData WHERE ProjectID = @projectId AND SectionNumber = @sectionNumber " +
                        "AND MarkupFlag = 1";

                    Connection.AddParameter(comm, "@projectId", projectID);
                    Connection.AddParameter(comm, "@sectionNumber", sectionNumber);
                    Connection.FormatParameters(comm, ActiveServer.ConnectionSettings.ConnectionType);
                    comm.ExecuteNonQuery();

                    // ASCII encoding matches the decoding in GetMarkupContent. Non-ASCII
                    // characters in the content are saved as '?'.
                    byte[] rtfContent = new ASCIIEncoding().GetBytes(doc.GetContent());

                    comm.Parameters.Clear();
                    comm.CommandText = "INSERT INTO SectionData (ProjectID, SectionNumber, DocType, SectionRTF, MarkupFlag, ArchiveFlag) " +
                        "VALUES (@projectId, @sectionNumber, @docType, @content, 1, 0)";

                    Connection.AddParameter(comm, "@projectId", projectID);
                    Connection.AddParameter(comm, "@sectionNumber", sectionNumber);
                    Connection.AddParameter(comm, "@docType", docType);
                    Connection.AddParameter(comm, "@content", rtfContent);
                    Connection.FormatParameters(comm, ActiveServer.ConnectionSettings.ConnectionType);

                    comm.ExecuteNonQuery();

                    // Builds the Unix epoch in UTC so the edit date can be logged as seconds since
                    // 1970.
                    DateTime date = DateTime.SpecifyKind(System.DateTime.Parse("1/1/1970 00:00:00"), DateTimeKind.Utc);
                    // The logged value is UTC seconds since the epoch, including a fractional part.
                    // For example, 1970-01-02 00:00:00 UTC gives 86400.
                    double editDate = System.DateTime.UtcNow.Subtract(date).TotalSeconds;

                    // log the fact that the user modified this document
                    comm.Parameters.Clear();
                    comm.CommandText = "INSERT INTO SectionEdits (ProjectID, SectionID, Author, Date, Type ) " +
                        "VALUES (@projectId, @sectionId, @author, @date, @editTypeMarkupSave ) ";

                    // Parameters are added in a different order from the placeholders in the SQL,
                    // so the text relies on name-based binding.
                    Connection.AddParameter(comm, "@editTypeMarkupSave", SectionEditTypeStrings.MarkupSave);
                    Connection.AddParameter(comm, "@projectId", projectID);
                    Connection.AddParameter(comm, "@sectionId", sectionID);
                    Connection.AddParameter(comm, "@author", doc.Author);
                    Connection.AddParameter(comm, "@date", editDate);
                    Connection.FormatParameters(comm, ActiveServer.ConnectionSettings.ConnectionType);

                    comm.ExecuteNonQuery();

                    tran.Commit();

                    // The document is marked unmodified only after Commit succeeds. A failed save
                    // leaves it modified.
                    doc.IsModified = false;
                }
                catch (Exception)
                {
                    // The rollback runs before the rethrow so no partial edit is left behind.
                    // "throw;" keeps the original stack trace.
                    Connection.RollBackTransaction(tran);
                    throw;
                }
            }
        }

    }
}
