/*
 * Reads and writes one section of a base document: header fields in BaseDocs, body text in
 * DocData, tag rows in DocTagData (read back through View_DocTags), active content libraries in
 * DocLibs, and style sheet assignments in a separate system database. Methods that touch the
 * database either open their own connection from the active server and dispose it when done, or
 * work on a connection or command passed in. Tag storage always deletes the section's rows and
 * then rewrites them, by SqlBulkCopy when the connection is a SqlConnection and otherwise by one
 * INSERT per row. A tag with mappings is written as one row per mapping, with the mapping type
 * bits OR'd into TagType. Reading splits these again into tag flags and a mapping using each
 * enum's all-values mask, and merges rows that share a TagID.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Belmebex.Connectivity;
using Belmebex.ErrorHandling;
using Belmebex.Utilities;

namespace Belmebex.Especs.Dalc
{
    public static class BaseDocumentSectionDalc
    {
        /// <summary>
        /// Destination of the bulk copy. No column mappings are set, so SqlBulkCopy matches the
        /// columns of GetEmptyTagTableForBulkCopy to this table by position.
        /// </summary>
        private const string TagTableName = "dbo.DocTagData";

        /// <summary>
        /// Paragraph written for a tag that has no mappings. ReadMapping rejects any ParagraphID of
        /// 1 or less, so rows stored with this default come back with no mapping.
        /// </summary>
        internal static readonly int DefaultParagraphID = 1;

        /// <summary>
        /// Option set and option item indexes written alongside DefaultParagraphID for a tag that
        /// has no mappings.
        /// </summary>
        internal static readonly int DefaultOptionSetIndex = 0;

        internal static readonly int DefaultOptionItemIndex = 0;

        /// <summary>
        /// Reads the single BaseDocs row for the section and fills every out parameter from it.
        /// Division is resolved through baseDoc from DivID, and format comes from baseDoc rather
        /// than the row. If there are several rows, only the first one read is used.
        /// </summary>
        internal static void GetBaseDocSectionInfo(long sectionId, BaseDocument baseDoc, out BaseDocumentDivision division, out string sectionTitle, 
            out MasterFormat format, out string versionMajor, out string versionMinor, out Int32 nextTagId, out Int32 originBaseDocumentId, out int sectionFormatVersion, out int styleFlag, out SectionLicenseStatus licenseStatus)
        {
            using (IDbConnection conn = Connectivity.Servers.ActiveServer.GetConnection(baseDoc.GetDbName()))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT DivID, SectionTitle, MajorVersion, MinorVersion, NextTagID, Origin, FormatVersion, StyleID, Critical FROM BaseDocs WHERE SectionNumber = @sectionId";
                Connection.AddParameter(cmd, "@sectionId", sectionId);
                Connection.FormatParameters(cmd, Connectivity.Servers.ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    // With no matching row the method throws before any out value is assigned, so
                    // callers never see a partly filled result.
                    if (!reader.Read())
                    {
                        throw new BaseDocumentSectionNotFoundException(baseDoc.GetName(), sectionId);
                    }

                    Int32 divId = OurConvert.ToInt(reader["DivID"]);
                    division = baseDoc.GetDivision(divId);

                    sectionTitle = OurConvert.ToString(reader["SectionTitle"]);
                    versionMajor = OurConvert.ToString(reader["MajorVersion"]);
                    versionMinor = OurConvert.ToString(reader["MinorVersion"]);
                    nextTagId = OurConvert.ToInt(reader["NextTagID"]);
                    originBaseDocumentId = OurConvert.ToInt(reader["Origin"]);
                    sectionFormatVersion = OurConvert.ToInt(reader["FormatVersion"]);
                    styleFlag = OurConvert.ToInt(reader["StyleID"]);
                    format = baseDoc.GetFormat();
                    // The integer in Critical is cast straight to the enum. A value that is not a
                    // defined member passes through unchanged. StoreLicenseStatus writes this
                    // column.
                    licenseStatus = (SectionLicenseStatus)OurConvert.ToInt(reader["Critical"]);
                }
            }
        }

        /// <summary>
        /// ExecuteScalar yields null when no DocData row exists and DBNull when SectionValue is
        /// NULL; both cases return an empty string. Otherwise the stored bytes are decoded as
        /// ASCII, the same encoding StoreContent uses.
        /// </summary>
        internal static string GetContent(long sectionId, BaseDocument baseDoc)
        {
            string content;
            using (IDbConnection conn = Connectivity.Servers.ActiveServer.GetConnection(baseDoc.GetDbName()))
            {
                IDbCommand getSectionContentCmd = conn.CreateCommand();
                getSectionContentCmd.CommandText = "SELECT SectionValue FROM DocData WHERE SectionNumber = @sectionId";
                Connection.AddParameter(getSectionContentCmd, "@sectionId", sectionId);
                Connection.FormatParameters(getSectionContentCmd, Connectivity.Servers.ActiveServer.ConnectionSettings.ConnectionType);

                Object value = getSectionContentCmd.ExecuteScalar();
                content = string.Empty;

                if (value != null && value.GetType() != typeof(DBNull))
                {
                    byte[] rawValue = (byte[])value;
                    ASCIIEncoding encoding = new ASCIIEncoding();
                    content = encoding.GetString(rawValue);
                }
            }

            return content;
        }

        /// <summary>
        /// Replaces the section's body in three steps on one connection: delete the old row, insert
        /// the new bytes with a NULL length, then set the length on the server. The text is encoded
        /// as ASCII, and ASCIIEncoding turns any character above 127 into '?', so such characters
        /// do not survive a round trip through GetContent.
        /// </summary>
        internal static void StoreContent(long sectionId, BaseDocument baseDoc, string content)
        {
            using (IDbConnection conn = Connectivity.Servers.ActiveServer.GetConnection(baseDoc.GetDbName()))
            {
                IDbCommand storeSectionRtfCmd = conn.CreateCommand();
                storeSectionRtfCmd.CommandText = "DELETE FROM DocData WHERE SectionNumber = @sectionId";
                Connection.AddParameter(storeSectionRtfCmd, "@sectionId", sectionId);
                Connection.FormatParameters(storeSectionRtfCmd, Connectivity.Servers.ActiveServer.ConnectionSettings.ConnectionType);
                storeSectionRtfCmd.ExecuteNonQuery();

                ASCIIEncoding encoding = new ASCIIEncoding();
                byte[] rtfBytes = encoding.GetBytes(content);

                // The same command object is reused, so the earlier @sectionId parameter must be
                // removed before it is added again.
                storeSectionRtfCmd.Parameters.Clear();

                storeSectionRtfCmd.CommandText = "INSERT INTO DocData (SectionNumber, ValueLength, SectionValue) Values (@sectionId, NULL, @rtf)";
                Connection.AddParameter(storeSectionRtfCmd, "@sectionId", sectionId);
                Connection.AddParameter(storeSectionRtfCmd, "@rtf", rtfBytes);
                Connection.FormatParameters(storeSectionRtfCmd, Connectivity.Servers.ActiveServer.ConnectionSettings.ConnectionType);
                storeSectionRtfCmd.ExecuteNonQuery();

                storeSectionRtfCmd.Parameters.Clear();

                // DATALENGTH counts bytes of the stored value. With ASCII that is one byte per
                // character, so content "abc" gives ValueLength 3.
                storeSectionRtfCmd.CommandText = "UPDATE DocData SET ValueLength = DATALENGTH(SectionValue) WHERE SectionNumber = @sectionId";
                Connection.AddParameter(storeSectionRtfCmd, "@sectionId", sectionId);
                Connection.FormatParameters(storeSectionRtfCmd, Connectivity.Servers.ActiveServer.ConnectionSettings.ConnectionType);
                storeSectionRtfCmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Rewrites all tag rows of the section, then updates BaseDocs.NextTagID. On a
        /// SqlConnection the rows are built into a DataTable and bulk copied; on any other
        /// connection the old rows are deleted and each tag is inserted through one shared command.
        /// GetNextTagID runs after the rows are written, so it sees the tags just stored.
        /// </summary>
        internal static void StoreTags(long sectionID, BaseDocument baseDoc, TagCollection tags)
        {
            using (IDbConnection conn = Connectivity.Servers.ActiveServer.GetConnection(baseDoc.GetDbName()))
            {
                if (conn is SqlConnection)
                {
                    DataTable tagTable = GetTagTable(sectionID, tags);
                    StoreTags((SqlConnection)conn, sectionID, tagTable);
                }
                else
                {
                    DeleteTags(conn, sectionID);
                    using (IDbCommand cmd = conn.CreateCommand())
                    {
                        foreach (BaseDocumentTag tag in tags)
                        {
                            StoreTag(sectionID, tag, cmd);
                        }
                    }
                }

                using (IDbCommand commandNextTag = conn.CreateCommand())
                {
                    Int32 nextTagID = GetNextTagID(commandNextTag, sectionID);                    
                    // The next tag ID is never set below 5. For example, a maximum stored TagID of
                    // 2 gives 3, which is raised to 5; a maximum of 10 gives 11, which is kept.
                    if (nextTagID <= 4)
                    {
                        nextTagID = 5;
                    }

                    // The command still carries the @sectionID parameter added by GetNextTagID, so
                    // it is cleared before the UPDATE's parameters are added.
                    commandNextTag.Parameters.Clear();
                    commandNextTag.CommandText = "UPDATE BaseDocs SET NextTagID = @nextTagID WHERE SectionNumber = @sectionID";

                    Connection.AddParameter(commandNextTag, "@nextTagID", nextTagID);
                    Connection.AddParameter(commandNextTag, "@sectionID", sectionID);
                    Connection.FormatParameters(commandNextTag);

                    commandNextTag.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Deletes the section's existing rows and then bulk copies tagTable. It does not touch
        /// NextTagID, so the public StoreTags overloads that end here leave that column unchanged.
        /// </summary>
        private static void StoreTags(SqlConnection conn, long sectionID, DataTable tagTable)
        {
            DeleteTags(conn, sectionID);

            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(conn))
            {
                bulkCopy.DestinationTableName = TagTableName;
                bulkCopy.WriteToServer(tagTable);
            }
        }

        /// <summary>
        /// Builds one bulk-copy table holding the rows for every tag, in collection order.
        /// </summary>
        private static DataTable GetTagTable(long sectionID, TagCollection tags)
        {
            DataTable tagTable = GetEmptyTagTableForBulkCopy();
            
            foreach (BaseDocumentTag tag in tags)
            {
                AddTagRows(tagTable, sectionID, tag);
            }

            return tagTable;
        }

        /// <summary>
        /// A tag with no mappings gives one row with the default paragraph and option indexes.
        /// Otherwise it gives one row per mapping, with that mapping's paragraph and option
        /// indexes. Tag fields such as value, note and order are repeated on every row, which
        /// GetTags relies on when it merges rows by TagID.
        /// </summary>
        private static void AddTagRows(DataTable tagTable, long sectionID, BaseDocumentTag tag)
        {
            if (tag.GetMappings().Count == 0)
            {
                AddTagRow(tagTable, (int)tag.TagType, tag.Id, tag.GetParentTagID(), sectionID, DefaultParagraphID, tag.ExtendedValue, tag.GetValue(), tag.Note, tag.Order, DefaultOptionSetIndex, DefaultOptionItemIndex);
            }
            else
            {
                foreach (Mapping mapping in tag.GetMappings())
                {
                    // Combines both flag sets in one column. ReadBaseDocumentTagRow and
                    // ReadMapping later mask this value with TagType and TagMappingType
                    // respectively to take the parts apart.
                    int tagType = (int)tag.TagType | (int)mapping.MappingType;
                    AddTagRow(tagTable, tagType, tag.Id, tag.GetParentTagID(), sectionID, mapping.ParagraphID, tag.ExtendedValue, tag.GetValue(), tag.Note, tag.Order, mapping.OptionSetIndex, mapping.OptionItemIndex);
                }
            }
        }

        private static void AddTagRow(
            DataTable tagTable,
            int tagType, int tagID, int tagParentID, long sectionID, int paragraphID, string dbTagValue, string tagValue, string tagNote, int tagOrder, int optionSetIndex, int optionItemIndex)
        {
            // Values follow the column order of GetEmptyTagTableForBulkCopy. The leading 0 fills
            // the "id" column.
            tagTable.Rows.Add(0, tagType, tagID, tagParentID, sectionID, paragraphID, dbTagValue, tagValue, tagNote, tagOrder, optionSetIndex, optionItemIndex);
        }

        /// <summary>
        /// Returns the highest TagID stored for the section plus one. The command may already carry
        /// parameters from an earlier use, so they are cleared first.
        /// </summary>
        private static Int32 GetNextTagID(IDbCommand cmd, long sectionID)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = "SELECT MAX(TagID) + 1 FROM DocTagData WHERE SectionNumber = @sectionID";

            Connection.AddParameter(cmd, "@sectionID", sectionID);
            Connection.FormatParameters(cmd, Connectivity.Servers.ActiveServer.ConnectionSettings.ConnectionType);

            return OurConvert.ToInt(cmd.ExecuteScalar());
        }

        /// <summary>
        /// Performs the same row expansion as AddTagRows, but inserts each row through the given
        /// command at once. It does not delete existing rows; within this class it is only called
        /// after DeleteTags.
        /// </summary>
        internal static void StoreTag(long sectionID, BaseDocumentTag tag, IDbCommand command)
        {
            MappingCollection mappings = tag.GetMappings();

            if (mappings.Count == 0)
            {
                WriteTagRow(command, (int)tag.TagType, tag.Id, tag.GetParentTagID(), sectionID, DefaultParagraphID, tag.ExtendedValue, tag.GetValue(), tag.Note, tag.Order, DefaultOptionSetIndex, DefaultOptionItemIndex);
            }
            else
            {
                foreach (Mapping mapping in tag.GetMappings())
                {
                    int tagType = (int)tag.TagType | (int)mapping.MappingType;
                    WriteTagRow(command, tagType, tag.Id, tag.GetParentTagID(), sectionID, mapping.ParagraphID, tag.ExtendedValue, tag.GetValue(), tag.Note, tag.Order, mapping.OptionSetIndex, mapping.OptionItemIndex);
                }
            }
        }

        private static void WriteTagRow(IDbCommand command, 
            int tagType, int tagID, int tagParentID, long sectionID, int paragraphID, string dbTagValue, string tagValue, string tagNote, int tagOrder, int optionSetIndex, int optionItemIndex)
        {
            // Clearing the parameters lets one command serve every row of every tag inside the
            // loop in StoreTags.
            command.Parameters.Clear();

            command.CommandText = "INSERT INTO DocTagData(TagType, TagID, ParentID, SectionNumber, ParID, DBTagValue, TagValue, TagNote, TagOrder, OptionSet, OptionItem) VALUES (@TagType, @TagID, @ParentID, @SectionID, @ParagraphID, @DBTagValue, @TagValue, @TagNote, @TagOrder, @OptionSet, @OptionItem)";
            Connection.AddParameter(command, "@TagType", tagType);
            Connection.AddParameter(command, "@TagID", tagID);
            Connection.AddParameter(command, "@ParentID", tagParentID);
            Connection.AddParameter(command, "@SectionID", sectionID);
            Connection.AddParameter(command, "@ParagraphID", paragraphID);
            Connection.AddParameter(command, "@DBTagValue", dbTagValue);
            Connection.AddParameter(command, "@TagValue", tagValue);
            Connection.AddParameter(command, "@TagNote", tagNote);
            Connection.AddParameter(command, "@TagOrder", tagOrder);
            Connection.AddParameter(command, "@OptionSet", optionSetIndex);
            Connection.AddParameter(command, "@OptionItem", optionItemIndex);

            Connection.FormatParameters(command, Connectivity.Servers.ActiveServer.ConnectionSettings.ConnectionType);

            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Loads all tag rows of the section through View_DocTags into a new collection. The ORDER
        /// BY on ParentID and TagOrder sets the order in which tags are first added. Several rows
        /// with the same TagID merge into one tag with several mappings.
        /// </summary>
        internal static TagCollection GetTags(BaseDocumentSection section)
        {
            TagCollection tags = new TagCollection(section);

            using (IDbConnection conn = Connectivity.Servers.ActiveServer.GetConnection(section.BaseDoc.GetDbName()))
            {
                IDbCommand command = conn.CreateCommand();
                // The view exposes ParagraphID, OptionSetIndex and OptionItemIndex, the names
                // ReadMapping reads, where the table columns written by this class are ParID,
                // OptionSet and OptionItem.
                command.CommandText = "SELECT TagID, TagType, ParentID, TagOrder, TagNote, DBTagValue, TagValue, ParagraphID, OptionSetIndex, OptionItemIndex FROM View_DocTags WHERE SectionNumber = @sectionId ORDER BY ParentID, TagOrder";
                Connection.AddParameter(command, "@sectionId", section.Id);
                Connection.FormatParameters(command, Connectivity.Servers.ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = command.ExecuteReader())
                {    
                    while (reader.Read())
                    {
                        ReadBaseDocumentTagRow(reader, section, tags);                        
                    }
                }
            }
            
            return tags;
        }

        /// <summary>
        /// Null versions are stored as empty strings, so GetBaseDocSectionInfo reads back "" rather
        /// than a NULL column.
        /// </summary>
        internal static void StoreVersion(BaseDocumentSection section, string majorVersion, string minorVersion)
        {
            using (IDbConnection conn = Connectivity.Servers.ActiveServer.GetConnection(section.BaseDoc.GetDbName()))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "UPDATE BaseDocs SET MajorVersion = @majorVersion, MinorVersion = @minorVersion WHERE SectionNumber = @sectionID";

                Connection.AddParameter(cmd, "@majorVersion", majorVersion ?? String.Empty);
                Connection.AddParameter(cmd, "@minorVersion", minorVersion ?? String.Empty);
                Connection.AddParameter(cmd, "@sectionID", section.Id);

                Connection.FormatParameters(cmd, Connectivity.Servers.ActiveServer.ConnectionSettings.ConnectionType);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Adds one view row to tags. The tag is created from the first row seen for its TagID, and
        /// later rows for that ID only contribute a mapping; their other columns are ignored.
        /// Values are upper-cased and trimmed, and TagType is masked down to TagType flags.
        /// </summary>
        internal static void ReadBaseDocumentTagRow(IDataReader reader, BaseDocumentSection section, TagCollection tags)
        {
            string displayValue = OurConvert.ToString(reader["TagValue"]).ToUpper().Trim();
            string dbValue = OurConvert.ToString(reader["DBTagValue"]).ToUpper().Trim();
            Int32 tagId = OurConvert.ToInt(reader["TagID"]);
            Int32 parentId = OurConvert.ToInt(reader["ParentID"]);
            Int32 order = OurConvert.ToInt(reader["TagOrder"]);
            string note = OurConvert.ToString(reader["TagNote"]);
            TagType flags = (TagType)(OurConvert.ToInt(reader["TagType"]) & EnumUtilities.GetAllValuesMask(typeof(TagType)));

            Tag tag = null;

            if (tags.ContainsTag(tagId))
            {
                tags.TryGetTag(tagId, out tag);
            }
            else
            {
                tag = new BaseDocumentTag(tags, tagId, parentId, flags, order, displayValue, dbValue, note);
                tags.Add(tag);

                // For a Requisite tag, the note holds the ID of the required tag. A note that does
                // not parse as an integer leaves RequiredTagID unset.
                if ((flags & TagType.Requisite) != 0)
                {
                    Int32 parsedId = -1;
                    if (Int32.TryParse(note, out parsedId))
                    {
                        tag.RequiredTagID = parsedId;
                    }
                }
            }

            Mapping mapping = ReadMapping(reader, tag);

            if (mapping != null)
            {
                MappingCollection mappings = tag.GetMappings();
                // A mapping is added when its paragraph is not mapped yet, or when it is an
                // option-item mapping whose paragraph, set and item are not all present. For
                // example, two plain rows for paragraph 12 keep only the first, while two
                // option-item rows for paragraph 12 with different item indexes keep both.
                if (!mappings.ContainsParagraphID(mapping.ParagraphID) ||
                    ((mapping.MappingType & TagMappingType.OptionItem) != 0 && 
                     !mappings.ContainsOptionItem(mapping.ParagraphID, mapping.OptionSetIndex, mapping.OptionItemIndex)))
                {
                    mappings.Add(mapping);
                }
            }
        }

        /// <summary>
        /// Builds the mapping described by a tag row, or returns null. The TagType column is masked
        /// to its TagMappingType bits; no such bits means no mapping.
        /// </summary>
        internal static Mapping ReadMapping(IDataReader reader, Tag tag)
        {
            TagMappingType tagType = (TagMappingType)(OurConvert.ToInt(reader["TagType"]) & EnumUtilities.GetAllValuesMask(typeof(TagMappingType)));

            if (tagType == TagMappingType.None)
            {
                return null;
            }

            int paragraphId = OurConvert.ToInt(reader["ParagraphID"]);

            // Rows at the default paragraph (1) or below carry no mapping. For example,
            // ParagraphID 1 returns null and ParagraphID 2 returns a mapping.
            if (paragraphId <= 1)
            {
                return null;
            }
            
            int optionSetIndex = OurConvert.ToInt(reader["OptionSetIndex"]);
            int optionItemIndex = OurConvert.ToInt(reader["OptionItemIndex"]);

            return new Mapping(tag, paragraphId, optionSetIndex, optionItemIndex, tagType);
        }

        /// <summary>
        /// ORs the library values of all DocLibs rows for the section. No rows gives None.
        /// Enum.IsDefined only accepts a value equal to a single declared member, so a row holding
        /// a combination of bits is ignored.
        /// </summary>
        internal static MasterSpecContentLibraryFlags GetMasterSpecContentLibraryFlags(BaseDocumentSection section)
        {
            using (IDbConnection conn = Connectivity.Servers.ActiveServer.GetConnection(section.BaseDoc.GetDbName()))
            {
                IDbCommand getSectionLibrariesCmd = conn.CreateCommand();
                getSectionLibrariesCmd.CommandText = "SELECT ActiveLib FROM DocLibs WHERE SectionNumber = @sectionId";
                Connection.AddParameter(getSectionLibrariesCmd, "@sectionId", section.Id);
                Connection.FormatParameters(getSectionLibrariesCmd, Connectivity.Servers.ActiveServer.ConnectionSettings.ConnectionType);

                MasterSpecContentLibraryFlags result = MasterSpecContentLibraryFlags.None;

                using (IDataReader reader = getSectionLibrariesCmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int activeLib = OurConvert.ToInt(reader["ActiveLib"]);

                        // only defined library values are added to the flags
                        if (Enum.IsDefined(typeof(MasterSpecContentLibraryFlags), activeLib))
                        {
                            MasterSpecContentLibraryFlags cur = (MasterSpecContentLibraryFlags)activeLib;
                            result = result | cur;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Replaces the section's DocLibs rows with one row per set flag, the form that
        /// GetMasterSpecContentLibraryFlags reads back.
        /// </summary>
        internal static void StoreMasterSpecContentLibraryFlags(BaseDocumentSection section, MasterSpecContentLibraryFlags libraries)
        {
            using (IDbConnection conn = Connectivity.Servers.ActiveServer.GetConnection(section.BaseDoc.GetDbName()))
            {
                IDbCommand command = conn.CreateCommand();

                command.CommandText = "DELETE FROM DocLibs WHERE SectionNumber = @sectionID";
                Connection.AddParameter(command, "@sectionID", section.Id);
                Connection.FormatParameters(command, Connectivity.Servers.ActiveServer.ConnectionSettings.ConnectionType);

                command.ExecuteNonQuery();

                // One DocLibs row is written for each enum member whose bits are set in the
                // libraries; Unknown is skipped. A member with value zero never passes the test.
                foreach (MasterSpecContentLibraryFlags flag in Enum.GetValues(typeof(MasterSpecContentLibraryFlags)))
                {
                    if (flag != MasterSpecContentLibraryFlags.Unknown && (libraries & flag) != 0)
                    {
                        // The command first ran the DELETE and may have run earlier INSERTs, so
                        // its parameters are cleared before each insert.
                        command.Parameters.Clear();
                        command.CommandText = "INSERT INTO DocLibs(SectionNumber, ActiveLib) VALUES(@sectionId, @libraryId)";

                        Connection.AddParameter(command, "@sectionID", section.Id);
                        Connection.AddParameter(command, "@libraryId", flag);
                        Connection.FormatParameters(command, Connectivity.Servers.ActiveServer.ConnectionSettings.ConnectionType);

                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Writes the Critical column that GetBaseDocSectionInfo reads back as the section's
        /// license status.
        /// </summary>
        internal static void StoreLicenseStatus(BaseDocument baseDocument, long sectionID, SectionLicenseStatus sectionLicenseStatus)
        {
            using (IDbConnection conn = Connectivity.Servers.ActiveServer.GetConnection(baseDocument.GetDbName()))
            {
                IDbCommand command = conn.CreateCommand();

                command.CommandText = "UPDATE BaseDocs SET Critical = @critical WHERE SectionNumber = @sectionID";
                Connection.AddParameter(command, "@critical", sectionLicenseStatus);
                Connection.AddParameter(command, "@sectionID", sectionID);
                Connection.FormatParameters(command, Connectivity.Servers.ActiveServer.ConnectionSettings.ConnectionType);

                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Works in the ESPECS_SYSTEM database instead of the base document's own database. The
        /// DocType column holds the base document ID. The delete followed by the insert replaces
        /// any rows for this document and section pair with a single row.
        /// </summary>
        internal static void StoreStyleSheetId(Int32 baseDocumentId, long sectionId, Int32 styleSheetId)
        {
            using (IDbConnection conn = Connectivity.Servers.ActiveServer.GetConnection("ESPECS_SYSTEM"))
            {
                IDbCommand command = conn.CreateCommand();

                command.CommandText = "DELETE FROM BaseDocStyleSheets WHERE DocType = @docType AND SectionNumber = @sectionId";
                Connection.AddParameter(command, "@docType", baseDocumentId);
                Connection.AddParameter(command, "@sectionId", sectionId);
                Connection.FormatParameters(command);

                command.ExecuteNonQuery();

                command.Parameters.Clear();
                command.CommandText = "INSERT INTO BaseDocStyleSheets (DocType, SectionNumber, StyleSheetID) VALUES (@docType, @sectionId, @styleSheetId)";

                Connection.AddParameter(command, "@docType", baseDocumentId);
                Connection.AddParameter(command, "@sectionId", sectionId);
                Connection.AddParameter(command, "@styleSheetId", styleSheetId);
                Connection.FormatParameters(command);

                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns a table whose column order matches DocTagData position by position, as the bulk
        /// copy requires. It is public so that callers of the public StoreTags overloads can build
        /// tagData in the expected shape.
        /// </summary>
        public static DataTable GetEmptyTagTableForBulkCopy()
        {
            DataTable tagTable = new DataTable("DocTagData_BulkCopySource")
            {
                Columns = 
                    {
                        { "id", typeof(int) },
                        { "TagType", typeof(int) },
                        { "TagID", typeof(int) },
                        { "ParentID", typeof(int) },
                        { "SectionNumber", typeof(Int64) },
                        { "ParID", typeof(int) },
                        { "DBTagValue", typeof(string) },
                        { "TagValue", typeof(string) },
                        { "TagNote", typeof(string) },
                        { "TagOrder", typeof(int) },
                        { "OptionSet", typeof(int) },
                        { "OptionItem", typeof(int) },
                    }
            };

            return tagTable;
        }

        /// <summary>
        /// Resolves the base document's database name from its ID and stores the given tag rows
        /// there by bulk copy.
        /// </summary>
        public static void StoreTags(long sectionID, int baseDocumentID, DataTable tagData)
        {
            BaseDocument baseDocument = BaseDocuments.GetBaseDocument(baseDocumentID);
            string baseDocumentDataSource = baseDocument.GetDbName();

            StoreTags(sectionID, baseDocumentDataSource, tagData);
        }

        /// <summary>
        /// Bulk copy needs SqlConnection, so any connection type other than SQL is refused with
        /// InvalidOperationException before a connection is opened. NextTagID is not updated on
        /// this path.
        /// </summary>
        public static void StoreTags(long sectionID, string baseDocumentDbName, DataTable tagData)
        {
            if (Connectivity.Servers.ActiveServer.ConnectionSettings.ConnectionType != ConnectionType.SQL)
            {
                throw new InvalidOperationException("Cannot store tags using SqlBulkCopy; the server connection must be set to SQL Server mode.");
            }

            using (SqlConnection conn = (SqlConnection)Connectivity.Servers.ActiveServer.GetConnection(baseDocumentDbName))
            {
                StoreTags(conn, sectionID, tagData);
            }
        }

        /// <summary>
        /// Removes every tag row of the section on a new connection to the named database.
        /// </summary>
        internal static void DeleteTags(long sectionID, string baseDocumentDbName)
        {
            using (IDbConnection conn = Connectivity.Servers.ActiveServer.GetConnection(baseDocumentDbName))
            {
                DeleteTags(conn, sectionID);
            }
        }

        /// <summary>
        /// Deletes all DocTagData rows of the section on the given connection. Every tag store path
        /// calls this before writing, so rows are replaced rather than added.
        /// </summary>
        private static void DeleteTags(IDbConnection conn, long sectionID)
        {
            using (IDbCommand command = conn.CreateCommand())
            {
                command.CommandText = "DELETE FROM DocTagData WHERE SectionNumber = @sectionID";
                Connection.AddParameter(command, "@sectionID", sectionID);
                Connection.FormatParameters(command);
                command.ExecuteNonQuery();
            }
        }
    }
}
