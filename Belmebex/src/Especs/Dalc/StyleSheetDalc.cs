/*
 * Reads and writes style sheets and their parts (fonts, paragraph formats, page formats, list
 * formats, styles and outline levels) in the database reached through ActiveServer.
 * StoreStyleSheet decides how to save by looking up the sheet by name. If the sheet exists,
 * UpdateStyleSheet deletes the old default font, page format and outline tree, recreates them from
 * the new sheet inside one transaction, and then repoints the StyleSheets row. If the lookup
 * throws StyleSheetNotFoundException, CreateStyleSheet inserts every part and then the sheet row.
 * The private create and delete helpers share one IDbCommand passed down to them, and each child's
 * generated ID is copied onto its owner before the owner's row is written. The readers open their
 * own connection per call and return parts referenced only by ID.
 */
namespace Belmebex.Especs.Dalc
{
    using Belmebex.Connectivity;
    using Belmebex.Connectivity.Databases.Dalc;
    using Belmebex.Connectivity.Servers;
    using Belmebex.ErrorHandling;
    using Belmebex.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Data;

    /// <summary>
    /// Holds no connection between calls; each internal method that touches the database gets a new
    /// connection from ActiveServer.GetConnection inside a using block.
    /// </summary>
    internal static class StyleSheetDalc
    {
        /// <summary>
        /// Inserts one Fonts row and writes the generated ID back into font.Id, which callers then
        /// copy into the owning style or sheet. The OUTPUT INSERTED.ID clause makes the insert
        /// return the new ID as a one-row result that ExecuteScalar reads. The (int) unbox throws
        /// InvalidCastException unless that value comes back as an Int32.
        /// </summary>
        private static void CreateFont(StyleSheetFontFormat font, IDbCommand cmd)
        {
            // The command is shared across helpers, so leftover parameters from the previous
            // statement must be cleared or they would be sent along with this one.
            cmd.Parameters.Clear();
            cmd.CommandText = "INSERT INTO Fonts (Name, Size, Effects, Color) OUTPUT INSERTED.ID VALUES (@name, @size, @effects, @color)";
            Connection.AddParameter(cmd, "@name", font.Name);
            Connection.AddParameter(cmd, "@size", font.Size);
            Connection.AddParameter(cmd, "@effects", font.Effects);
            Connection.AddParameter(cmd, "@color", font.Color);
            Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
            font.Id = (int)cmd.ExecuteScalar();
        }

        /// <summary>
        /// Same pattern as CreateFont for the ListStyle table: insert, read the new ID from the
        /// OUTPUT clause, and store it in the format's Id.
        /// </summary>
        private static void CreateListFormat(StyleSheetListFormat styleSheetListFormat, IDbCommand cmd)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = "INSERT INTO ListStyle (Name, NumberStyle, DisplayFormat, Whitespace) OUTPUT INSERTED.ID VALUES (@name, @numberStyle, @displayFormat, @whitespace)";
            Connection.AddParameter(cmd, "@name", styleSheetListFormat.Name);
            Connection.AddParameter(cmd, "@numberStyle", styleSheetListFormat.NumberStyle);
            Connection.AddParameter(cmd, "@displayFormat", styleSheetListFormat.DisplayFormat);
            Connection.AddParameter(cmd, "@whitespace", styleSheetListFormat.WhiteSpace);
            Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
            styleSheetListFormat.Id = (int)cmd.ExecuteScalar();
        }

        /// <summary>
        /// Writes one level of an outline. The level's style (with its font and paragraph format)
        /// and its list format go in first, because the Outline row needs their new IDs. The
        /// Outline row reuses the outlineFormatId chosen by CreateOutlineFormat, so all levels of
        /// one outline share an ID and differ only by OutlineLevel.
        /// </summary>
        private static void CreateListLevelStyle(StyleSheetListLevelStyle listLevelStyle, int outlineFormatId, IDbCommand cmd)
        {
            CreateStyle(listLevelStyle.Style, cmd);
            listLevelStyle.StyleId = listLevelStyle.Style.Id;
            CreateListFormat(listLevelStyle.ListFormat, cmd);
            listLevelStyle.ListFormatId = listLevelStyle.ListFormat.Id;

            cmd.Parameters.Clear();
            cmd.CommandText = "INSERT INTO Outline (ID, OutlineLevel, ListStyleID, StyleID, Name) OUTPUT INSERTED.ID VALUES (@id, @outlineLevel, @listStyleId, @styleId, @name)";
            Connection.AddParameter(cmd, "@id", outlineFormatId);
            Connection.AddParameter(cmd, "@outlineLevel", listLevelStyle.ListLevel);
            Connection.AddParameter(cmd, "@listStyleId", listLevelStyle.ListFormatId);
            Connection.AddParameter(cmd, "@styleId", listLevelStyle.StyleId);
            Connection.AddParameter(cmd, "@name", listLevelStyle.Name);
            Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
            // The OUTPUT result is not read here, since the ID was passed in and is already known.
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Outline IDs are not generated by the insert. This method picks the next one as MAX(ID) +
        /// 1 (a highest existing ID of 7 gives 8) and then writes one Outline row per level under
        /// that single ID.
        /// </summary>
        private static void CreateOutlineFormat(StyleSheetOutlineFormat styleSheetOutlineFormat, IDbCommand cmd)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = "SELECT MAX(ID) + 1 FROM Outline";
            int outlineId = OurConvert.ToInt(cmd.ExecuteScalar());
            // On an empty table MAX(ID) is NULL, and so is NULL + 1. A result that converts to 0
            // is mapped to 1, so the first outline gets ID 1.
            if (outlineId == 0)
            {
                outlineId = 1;
            }
            // Set before the loop so the caller can copy it into OutlineFormatId. With no levels
            // the ID is still assigned, but no Outline row is written for it.
            styleSheetOutlineFormat.Id = outlineId;
            foreach (StyleSheetListLevelStyle listLevelStyle in styleSheetOutlineFormat.ListLevelStyles)
            {
                CreateListLevelStyle(listLevelStyle, outlineId, cmd);
            }
        }

        /// <summary>
        /// Inserts the margins and gutter and stores the new ID on pageFormat. The DSP column is
        /// written as false here whatever the page format holds.
        /// </summary>
        private static void CreatePageFormat(StyleSheetPageFormat pageFormat, IDbCommand cmd)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = "INSERT INTO PageFormat (MarginLeft, MarginRight, MarginTop, MarginBottom, Gutter, DSP) OUTPUT INSERTED.ID VALUES (@marginLeft, @marginRight, @marginTop, @marginBottom, @gutter, @dsp)";
            Connection.AddParameter(cmd, "@marginLeft", pageFormat.LeftMargin);
            Connection.AddParameter(cmd, "@marginRight", pageFormat.RightMargin);
            Connection.AddParameter(cmd, "@marginTop", pageFormat.TopMargin);
            Connection.AddParameter(cmd, "@marginBottom", pageFormat.BottomMargin);
            Connection.AddParameter(cmd, "@gutter", pageFormat.Gutter);
            Connection.AddParameter(cmd, "@dsp", false);
            Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
            pageFormat.Id = (int)cmd.ExecuteScalar();
        }

        /// <summary>
        /// Inserts the six paragraph settings and stores the generated ID on the format object, in
        /// the same way as CreateFont.
        /// </summary>
        private static void CreateParagraphFormat(StyleSheetParagraphFormat styleSheetParagraphFormat, IDbCommand cmd)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = "INSERT INTO ParagraphFormat(Alignment, Effects, LeadingSpace, Offset, Indent, HangingIndent) OUTPUT INSERTED.ID VALUES (@alignment, @effects, @leadingSpace, @offset, @indent, @hangingIndent)";
            Connection.AddParameter(cmd, "@alignment", styleSheetParagraphFormat.Alignment);
            Connection.AddParameter(cmd, "@effects", styleSheetParagraphFormat.Effects);
            Connection.AddParameter(cmd, "@leadingSpace", styleSheetParagraphFormat.LeadingSpace);
            Connection.AddParameter(cmd, "@offset", styleSheetParagraphFormat.Offset);
            Connection.AddParameter(cmd, "@indent", styleSheetParagraphFormat.Indent);
            Connection.AddParameter(cmd, "@hangingIndent", styleSheetParagraphFormat.HangingIndent);
            Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
            styleSheetParagraphFormat.Id = (int)cmd.ExecuteScalar();
        }

        /// <summary>
        /// Font and paragraph format are inserted first so their new IDs can go into the Styles
        /// row. Each child's Id is copied into FontFormatId and ParagraphFormatId before the insert
        /// that reads them.
        /// </summary>
        private static void CreateStyle(StyleSheetStyle styleSheetStyle, IDbCommand cmd)
        {
            CreateFont(styleSheetStyle.FontFormat, cmd);
            styleSheetStyle.FontFormatId = styleSheetStyle.FontFormat.Id;

            CreateParagraphFormat(styleSheetStyle.ParagraphFormat, cmd);
            styleSheetStyle.ParagraphFormatId = styleSheetStyle.ParagraphFormat.Id;

            cmd.Parameters.Clear();
            cmd.CommandText = "INSERT INTO Styles (Name, ParagraphID, FontID) OUTPUT INSERTED.ID VALUES (@name, @paragraphFormatId, @fontFormatId)";
            Connection.AddParameter(cmd, "@name", styleSheetStyle.Name);
            Connection.AddParameter(cmd, "@paragraphFormatId", styleSheetStyle.ParagraphFormatId);
            Connection.AddParameter(cmd, "@fontFormatId", styleSheetStyle.FontFormatId);
            Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
            styleSheetStyle.Id = (int)cmd.ExecuteScalar();
        }

        /// <summary>
        /// Builds a new sheet from the bottom up. The default font, page format and outline (with
        /// all its levels, styles and list formats) get IDs first, then the StyleSheets row that
        /// points at them is inserted.
        /// </summary>
        private static void CreateStyleSheet(StyleSheet styleSheet)
        {
            // Every helper below receives the one command created on this connection, so all the
            // inserts run on it; the connection is disposed when the block ends.
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                CreateFont(styleSheet.DefaultFontFormat, cmd);
                styleSheet.DefaultFontId = styleSheet.DefaultFontFormat.Id;
                CreatePageFormat(styleSheet.PageFormat, cmd);
                styleSheet.PageFormatId = styleSheet.PageFormat.Id;
                CreateOutlineFormat(styleSheet.OutlineFormat, cmd);
                styleSheet.OutlineFormatId = styleSheet.OutlineFormat.Id;

                cmd.Parameters.Clear();
                cmd.CommandText = "INSERT INTO StyleSheets (Name, DefaultFontID, PageFormatID, CoverID, TOCID, OutlineID, Modified) OUTPUT INSERTED.ID VALUES (@name, @defaultFontId, @pageFormatId, @coverId, @tocId, @outlineId, @modified)";
                Connection.AddParameter(cmd, "@name", styleSheet.Name);
                Connection.AddParameter(cmd, "@defaultFontId", styleSheet.DefaultFontId);
                Connection.AddParameter(cmd, "@pageFormatId", styleSheet.PageFormatId);
                // CoverID and TOCID are not taken from the sheet; both are written as the constant
                // 1.
                Connection.AddParameter(cmd, "@coverId", 1);
                Connection.AddParameter(cmd, "@tocId", 1);
                Connection.AddParameter(cmd, "@outlineId", styleSheet.OutlineFormatId);
                Connection.AddParameter(cmd, "@modified", styleSheet.LastModified);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
                // Only the StyleSheets row's own ID comes back here; the child IDs were already
                // copied onto the sheet above.
                styleSheet.Id = (int)cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// Removes a single Fonts row by ID. An ID that matches no row deletes nothing and raises
        /// no error.
        /// </summary>
        private static void DeleteFont(int fontId, IDbCommand cmd)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = "DELETE FROM Fonts WHERE ID = @id";
            Connection.AddParameter(cmd, "@id", fontId);
            Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
            cmd.ExecuteNonQuery();
        }

        private static void DeleteListFormat(int listFormatId, IDbCommand cmd)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = "DELETE FROM ListStyle WHERE ID = @id";
            Connection.AddParameter(cmd, "@id", listFormatId);
            Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Tears down an outline in the reverse order of creation. For each level it deletes the
        /// style (its font, paragraph format and Styles row) and the list format, then removes
        /// every Outline row sharing format.Id in one statement. It depends on each level's Style
        /// carrying its Id, FontFormatId and ParagraphFormatId, and on ListFormatId being set.
        /// </summary>
        private static void DeleteOutlineFormat(StyleSheetOutlineFormat format, IDbCommand cmd)
        {
            foreach (StyleSheetListLevelStyle listLevelStyle in format.ListLevelStyles)
            {
                DeleteStyle(listLevelStyle.Style, cmd);
                DeleteListFormat(listLevelStyle.ListFormatId, cmd);
            }

            cmd.Parameters.Clear();
            cmd.CommandText = "DELETE FROM Outline WHERE ID = @id";
            Connection.AddParameter(cmd, "@id", format.Id);
            Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
            cmd.ExecuteNonQuery();
        }

        private static void DeletePageFormat(int pageFormatId, IDbCommand cmd)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = "DELETE FROM PageFormat WHERE ID = @id";
            Connection.AddParameter(cmd, "@id", pageFormatId);
            Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
            cmd.ExecuteNonQuery();
        }

        private static void DeleteParagraphFormat(int paragraphFormatId, IDbCommand cmd)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = "DELETE FROM ParagraphFormat WHERE ID = @id";
            Connection.AddParameter(cmd, "@id", paragraphFormatId);
            Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Deletes the font and paragraph format the style points to, then the Styles row. It uses
        /// the IDs held on the object rather than reading them from the database.
        /// </summary>
        private static void DeleteStyle(StyleSheetStyle style, IDbCommand cmd)
        {
            DeleteFont(style.FontFormatId, cmd);
            DeleteParagraphFormat(style.ParagraphFormatId, cmd);
            cmd.Parameters.Clear();
            cmd.CommandText = "DELETE FROM Styles WHERE ID = @id";
            Connection.AddParameter(cmd, "@id", style.Id);
            Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Reads the style sheet ID stored as a library property of the given base document
        /// database. Null or empty text yields -1, which GetBaseDocumentStyleSheet treats as "use
        /// the default guide". Any other text goes through Int32.Parse, so "12" gives 12,
        /// non-numeric text throws FormatException, and values beyond Int32 throw
        /// OverflowException.
        /// </summary>
        private static int GetBaseDocumentStyleSheetId(string baseDocumentDatabaseName)
        {
            string idStr = LibraryDatabaseDalc.GetLibraryProperty(baseDocumentDatabaseName, PropertyName_BaseDocumentStyleSheetId);
            if (String.IsNullOrEmpty(idStr))
            {
                return -1;
            }
            return Int32.Parse(idStr);
        }

        /// <summary>
        /// Key under which a base document database keeps its style sheet ID among its library
        /// properties.
        /// </summary>
        private static string PropertyName_BaseDocumentStyleSheetId = "StyleSheetID";

        /// <summary>
        /// An update is a delete followed by an insert, so the font gets a new ID. Callers must
        /// copy font.Id back to the owner afterwards, as UpdateStyleSheet does.
        /// </summary>
        private static void UpdateFont(int fontId, StyleSheetFontFormat font, IDbCommand cmd)
        {
            DeleteFont(fontId, cmd);
            CreateFont(font, cmd);
        }

        /// <summary>
        /// Replaces the whole outline: the old levels with their styles and list formats are
        /// deleted, then the new outline is created under a fresh MAX(ID) + 1 ID.
        /// </summary>
        private static void UpdateOutlinFormat(StyleSheetOutlineFormat existingFormat, StyleSheetOutlineFormat newFormat, IDbCommand cmd)
        {
            DeleteOutlineFormat(existingFormat, cmd);
            CreateOutlineFormat(newFormat, cmd);
        }

        /// <summary>
        /// Delete then insert, like UpdateFont; the new page format ID ends up in
        /// styleSheetPageFormat.Id.
        /// </summary>
        private static void UpdatePageFormat(int pageFormatId, StyleSheetPageFormat styleSheetPageFormat, IDbCommand cmd)
        {
            DeletePageFormat(pageFormatId, cmd);
            CreatePageFormat(styleSheetPageFormat, cmd);
        }

        /// <summary>
        /// Rewrites an existing sheet in one transaction. The default font, page format and outline
        /// are deleted and recreated from newStyleSheet, then the StyleSheets row is pointed at the
        /// new IDs. If any step throws, Commit is never reached, so none of the deletes or inserts
        /// are committed.
        /// </summary>
        private static void UpdateStyleSheet(StyleSheet existingStyleSheet, StyleSheet newStyleSheet)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            using (IDbTransaction transaction = conn.BeginTransaction())
            {
                IDbCommand cmd = conn.CreateCommand();
                // The shared command must be enlisted in the transaction explicitly. Every helper
                // below reuses this command and so runs inside the transaction.
                cmd.Transaction = transaction;

                UpdateFont(existingStyleSheet.DefaultFontId, newStyleSheet.DefaultFontFormat, cmd);
                // Each part's ID is copied right after its update, because delete-and-insert has
                // given it a new one.
                newStyleSheet.DefaultFontId = newStyleSheet.DefaultFontFormat.Id;
                UpdatePageFormat(existingStyleSheet.PageFormatId, newStyleSheet.PageFormat, cmd);
                newStyleSheet.PageFormatId = newStyleSheet.PageFormat.Id;
                UpdateOutlinFormat(existingStyleSheet.OutlineFormat, newStyleSheet.OutlineFormat, cmd);
                newStyleSheet.OutlineFormatId = newStyleSheet.OutlineFormat.Id;

                // The row is matched by the existing ID. The name is not rewritten, because
                // StoreStyleSheet found the row by that same name.
                newStyleSheet.Id = existingStyleSheet.Id;

                cmd.Parameters.Clear();
                cmd.CommandText = "UPDATE StyleSheets SET DefaultFontID = @defaultFontId, PageFormatID = @pageFormatId, OutlineID = @outlineId, Modified = @modified WHERE ID = @id";
                Connection.AddParameter(cmd, "@defaultFontId", newStyleSheet.DefaultFontId);
                Connection.AddParameter(cmd, "@pageFormatId", newStyleSheet.PageFormatId);
                Connection.AddParameter(cmd, "@outlineId", newStyleSheet.OutlineFormatId);
                Connection.AddParameter(cmd, "@modified", newStyleSheet.LastModified);
                Connection.AddParameter(cmd, "@id", newStyleSheet.Id);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
                cmd.ExecuteNonQuery();
                transaction.Commit();
            }
        }

        /// <summary>
        /// Chooses the sheet a base document uses. With no stored ID it loads "Default Style Guide"
        /// by name, which throws StyleSheetNotFoundException if that sheet is absent. Otherwise it
        /// loads by ID, which falls back to the same default when the ID has no row.
        /// </summary>
        internal static StyleSheet GetBaseDocumentStyleSheet(string baseDocumentDatabaseName)
        {
            int styleSheetId = GetBaseDocumentStyleSheetId(baseDocumentDatabaseName);
            if (styleSheetId == -1)
            {
                return GetStyleSheet("Default Style Guide");
            }
            else
            {
                return GetStyleSheet(styleSheetId);
            }
        }

        /// <summary>
        /// Loads one font by ID on its own connection. A missing row throws ApplicationException
        /// rather than returning null.
        /// </summary>
        internal static StyleSheetFontFormat GetFontFormat(int fontFormatId)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT Name, Size, Effects, Color FROM Fonts WHERE ID = @fontFormatId";
                Connection.AddParameter(cmd, "@fontFormatId", fontFormatId);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
                StyleSheetFontFormat styleSheetFontFormat = new StyleSheetFontFormat();
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    // Read returns false when no row matches the ID; only the first matching row
                    // is copied.
                    if (!reader.Read())
                    {
                        throw new ApplicationException(String.Format("Could not find style sheet font format having ID {0}", fontFormatId));
                    }
                    styleSheetFontFormat.Name = OurConvert.ToString(reader["Name"]);
                    styleSheetFontFormat.Size = OurConvert.ToInt(reader["Size"]);
                    styleSheetFontFormat.Effects = OurConvert.ToInt(reader["Effects"]);
                    styleSheetFontFormat.Color = OurConvert.ToInt(reader["Color"]);
                }

                return styleSheetFontFormat;
            }
        }

        /// <summary>
        /// Loads one list format by ID the same way as GetFontFormat: its own connection, one row
        /// expected, ApplicationException if absent.
        /// </summary>
        internal static StyleSheetListFormat GetListFormat(int listFormatId)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT Name, NumberStyle, DisplayFormat, WhiteSpace FROM ListStyle WHERE ID = @listFormatId";
                Connection.AddParameter(cmd, "@listFormatId", listFormatId);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
                StyleSheetListFormat styleSheetListFormat = new StyleSheetListFormat();
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        throw new ApplicationException(String.Format("Could not find style sheet list format having ID {0}", listFormatId));
                    }
                    styleSheetListFormat.Name = OurConvert.ToString(reader["Name"]);
                    styleSheetListFormat.NumberStyle = OurConvert.ToInt(reader["NumberStyle"]);
                    styleSheetListFormat.DisplayFormat = OurConvert.ToString(reader["DisplayFormat"]);
                    styleSheetListFormat.WhiteSpace = OurConvert.ToInt(reader["WhiteSpace"]);
                }

                return styleSheetListFormat;
            }
        }

        /// <summary>
        /// Returns one object per Outline row sharing outlineId, in whatever order the database
        /// returns them, since the query has no ORDER BY. An unknown ID gives an empty list rather
        /// than an error.
        /// </summary>
        internal static List<StyleSheetListLevelStyle> GetListLevelStyles(int outlineId)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT OutlineLevel, ListStyleID, StyleID, Name FROM Outline WHERE ID = @outlineId";
                Connection.AddParameter(cmd, "@outlineId", outlineId);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
                List<StyleSheetListLevelStyle> listLevelStyles = new List<StyleSheetListLevelStyle>();
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        StyleSheetListLevelStyle listLevelStyle = new StyleSheetListLevelStyle();
                        listLevelStyle.ListLevel = OurConvert.ToInt(reader["OutlineLevel"]);
                        listLevelStyle.Name = OurConvert.ToString(reader["Name"]);
                        listLevelStyle.ListFormatId = OurConvert.ToInt(reader["ListStyleID"]);
                        // Only IDs are set on each level. Style and ListFormat load on first read.
                        listLevelStyle.StyleId = OurConvert.ToInt(reader["StyleID"]);
                        listLevelStyles.Add(listLevelStyle);
                    }
                }

                return listLevelStyles;
            }
        }

        /// <summary>
        /// Opens no connection itself; it wraps the ID together with the levels from
        /// GetListLevelStyles, so an unknown ID yields an outline with no levels.
        /// </summary>
        internal static StyleSheetOutlineFormat GetOutlineFormat(int outlineFormatId)
        {
            return new StyleSheetOutlineFormat()
            {
                Id = outlineFormatId,
                ListLevelStyles = GetListLevelStyles(outlineFormatId)
            };
        }

        /// <summary>
        /// Reads only the margins and gutter; the DSP column written by CreatePageFormat is not
        /// loaded. A missing row throws ApplicationException.
        /// </summary>
        internal static StyleSheetPageFormat GetPageFormat(int pageFormatId)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT MarginLeft, MarginRight, MarginTop, MarginBottom, Gutter FROM PageFormat WHERE ID = @pageFormatId";
                Connection.AddParameter(cmd, "@pageFormatId", pageFormatId);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
                StyleSheetPageFormat styleSheetPageFormat = new StyleSheetPageFormat();
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        throw new ApplicationException(String.Format("Could not find style sheet page format having ID {0}", pageFormatId));
                    }
                    styleSheetPageFormat.LeftMargin = OurConvert.ToInt(reader["MarginLeft"]);
                    styleSheetPageFormat.RightMargin = OurConvert.ToInt(reader["MarginRight"]);
                    styleSheetPageFormat.TopMargin = OurConvert.ToInt(reader["MarginTop"]);
                    styleSheetPageFormat.BottomMargin = OurConvert.ToInt(reader["MarginBottom"]);
                    styleSheetPageFormat.Gutter = OurConvert.ToInt(reader["Gutter"]);
                }

                return styleSheetPageFormat;
            }
        }

        /// <summary>
        /// Loads the six paragraph settings by ID; a missing row throws ApplicationException.
        /// </summary>
        internal static StyleSheetParagraphFormat GetParagraphFormat(int paragraphFormatId)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT Alignment, Effects, LeadingSpace, Offset, Indent, HangingIndent FROM ParagraphFormat WHERE ID = @paragraphFormatId";
                Connection.AddParameter(cmd, "@paragraphFormatId", paragraphFormatId);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
                StyleSheetParagraphFormat styleSheetParagraphFormat = new StyleSheetParagraphFormat();
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        throw new ApplicationException(String.Format("Could not find style sheet paragraph format having ID {0}", paragraphFormatId));
                    }
                    styleSheetParagraphFormat.Alignment = OurConvert.ToInt(reader["Alignment"]);
                    styleSheetParagraphFormat.Effects = OurConvert.ToInt(reader["Effects"]);
                    styleSheetParagraphFormat.LeadingSpace = OurConvert.ToInt(reader["LeadingSpace"]);
                    styleSheetParagraphFormat.Offset = OurConvert.ToInt(reader["Offset"]);
                    styleSheetParagraphFormat.Indent = OurConvert.ToInt(reader["Indent"]);
                    styleSheetParagraphFormat.HangingIndent = OurConvert.ToInt(reader["HangingIndent"]);
                }

                return styleSheetParagraphFormat;
            }
        }

        /// <summary>
        /// Unlike the font, list, page and paragraph readers, this sets Id on the returned object.
        /// The font and paragraph format come back only as IDs for the caller to load.
        /// </summary>
        internal static StyleSheetStyle GetStyle(int styleId)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT Name, ParagraphID, FontID FROM Styles WHERE ID = @styleId";
                Connection.AddParameter(cmd, "@styleId", styleId);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
                StyleSheetStyle styleSheetStyle = new StyleSheetStyle();
                styleSheetStyle.Id = styleId;
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        throw new ApplicationException(String.Format("Could not find style style having ID {0}", styleId));
                    }
                    styleSheetStyle.Name = OurConvert.ToString(reader["Name"]);
                    styleSheetStyle.ParagraphFormatId = OurConvert.ToInt(reader["ParagraphID"]);
                    styleSheetStyle.FontFormatId = OurConvert.ToInt(reader["FontID"]);
                }

                return styleSheetStyle;
            }
        }

        /// <summary>
        /// Loads the sheet's row by name, taking Name from the argument and the other fields from
        /// the row; child parts come back only as IDs. A missing name throws
        /// StyleSheetNotFoundException, which StoreStyleSheet relies on to choose between update
        /// and create.
        /// </summary>
        internal static StyleSheet GetStyleSheet(string styleSheetName)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT ID, DefaultFontID, PageFormatID, OutlineID, Modified FROM StyleSheets WHERE Name = @styleSheetName";
                Connection.AddParameter(cmd, "@styleSheetName", styleSheetName);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
                StyleSheet styleSheet = new StyleSheet();
                styleSheet.Name = styleSheetName;
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        throw new StyleSheetNotFoundException(styleSheetName);
                    }
                    styleSheet.Id = OurConvert.ToInt(reader["ID"]);
                    styleSheet.LastModified = Convert.ToDateTime(reader["Modified"]);
                    styleSheet.DefaultFontId = OurConvert.ToInt(reader["DefaultFontID"]);
                    styleSheet.PageFormatId = OurConvert.ToInt(reader["PageFormatID"]);
                    styleSheet.OutlineFormatId = OurConvert.ToInt(reader["OutlineID"]);
                }

                return styleSheet;
            }
        }

        /// <summary>
        /// Reads the same columns as the name lookup, but a missing ID does not throw. It returns
        /// the "Default Style Guide" sheet instead, whose Id is that sheet's own rather than
        /// styleSheetId.
        /// </summary>
        internal static StyleSheet GetStyleSheet(int styleSheetId)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT Name, DefaultFontID, PageFormatID, OutlineID, Modified FROM StyleSheets WHERE ID = @styleSheetID";
                Connection.AddParameter(cmd, "@styleSheetID", styleSheetId);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
                StyleSheet styleSheet = new StyleSheet();
                styleSheet.Id = styleSheetId;
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        // This nested call opens a second connection while this reader is still
                        // open. If the default guide is also absent, its
                        // StyleSheetNotFoundException propagates to the caller.
                        return GetStyleSheet("Default Style Guide");
                    }
                    styleSheet.Name = OurConvert.ToString(reader["Name"]);
                    styleSheet.LastModified = Convert.ToDateTime(reader["Modified"]);
                    styleSheet.DefaultFontId = OurConvert.ToInt(reader["DefaultFontID"]);
                    styleSheet.PageFormatId = OurConvert.ToInt(reader["PageFormatID"]);
                    styleSheet.OutlineFormatId = OurConvert.ToInt(reader["OutlineID"]);
                }

                return styleSheet;
            }
        }

        /// <summary>
        /// Saves by name. If a sheet named styleSheet.Name exists, it is updated in place and keeps
        /// its ID; if the lookup throws StyleSheetNotFoundException, a new sheet is inserted.
        /// Either way the saved parts' IDs are written back onto styleSheet, and any other
        /// exception from the lookup propagates. For example, storing "Report" with no such row
        /// creates it, and storing it again updates that row.
        /// </summary>
        internal static void StoreStyleSheet(StyleSheet styleSheet)
        {
            try
            {
                StyleSheet existingStyleSheet = GetStyleSheet(styleSheet.Name);
                UpdateStyleSheet(existingStyleSheet, styleSheet);
            }
            catch (StyleSheetNotFoundException)
            {
                CreateStyleSheet(styleSheet);
            }
        }

        /// <summary>
        /// Returns only the names, sorted by the database; an empty table gives an empty list.
        /// </summary>
        internal static List<string> GetStyleSheetNames()
        {
            List<string> styleSheetNames = new List<string>();
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT Name FROM StyleSheets ORDER BY Name";
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string styleSheetName = OurConvert.ToString(reader["Name"]);
                        styleSheetNames.Add(styleSheetName);
                    }
                }
            }
            return styleSheetNames;
        }

        /// <summary>
        /// Returns every sheet sorted by name, with its own ID and its child IDs set. No fonts,
        /// page formats or outlines are loaded; callers use the part readers above for those.
        /// </summary>
        internal static IList<StyleSheet> GetStyleSheets()
        {
            List<StyleSheet> styleSheets = new List<StyleSheet>();

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT Name, ID, DefaultFontID, PageFormatID, OutlineID, Modified FROM StyleSheets ORDER BY Name";
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        StyleSheet styleSheet = new StyleSheet();
                        styleSheet.Name = OurConvert.ToString(reader["Name"]);
                        styleSheet.Id = OurConvert.ToInt(reader["ID"]);
                        styleSheet.LastModified = Convert.ToDateTime(reader["Modified"]);
                        styleSheet.DefaultFontId = OurConvert.ToInt(reader["DefaultFontID"]);
                        styleSheet.PageFormatId = OurConvert.ToInt(reader["PageFormatID"]);
                        styleSheet.OutlineFormatId = OurConvert.ToInt(reader["OutlineID"]);
                        styleSheets.Add(styleSheet);
                    }
                }

                return styleSheets;
            }
        }
    }
}
