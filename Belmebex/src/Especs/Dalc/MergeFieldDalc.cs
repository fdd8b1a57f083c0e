/*
 * Reads, adds, updates and deletes rows of the dbo.MergeFields table, turning each row into a
 * MergeField and back. The database stores the kind of field as an integer from 0 to 4, and every
 * method maps between that integer and MergFieldTypes with the same table: 0 client, 1 project, 2
 * division, 3 section, 4 custom. Only custom fields carry a meaningful color, stored as a text
 * color name. Each method opens its own connection from ActiveServer and disposes it before
 * returning, so the methods share no state and may be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;

using Belmebex.Connectivity;
using Belmebex.Connectivity.Servers;


namespace Belmebex.Especs.Dalc
{
    public static class MergeFieldDalc
    {
        /// <summary>
        /// Retrieves the current list of merge fields available to be used in any project documents
        /// </summary>
        /// <returns>A list of merge fields</returns>
        public static List<MergeField> GetMergeFields()
        {
            List<MergeField> list = new List<MergeField>();

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand comm = conn.CreateCommand();
                // Sorting FieldType descending puts custom fields (4) first, then section,
                // division, project and client fields, each group ordered by name.
                comm.CommandText = "SELECT [ID], [FieldName], [FieldType], [Color] FROM dbo.MergeFields " +
                    "ORDER BY FieldType DESC, FieldName";

                using (IDataReader reader = comm.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int id = Convert.ToInt32(reader["id"]);
                        string fieldName = Convert.ToString(reader["FieldName"]);

                        int fieldType = Convert.ToInt32(reader["FieldType"]);
                        // A row whose FieldType falls outside 0 to 4 matches no case below, so it
                        // keeps this project-based default and its TypeAsString is never set.
                        MergFieldTypes type = MergFieldTypes.MFT_PROJECTBASED;

                        // The field is built with the default type, and the real type is only
                        // assigned after the switch has chosen it, so the constructor's argument
                        // does not decide the final FieldType.
                        MergeField field = new MergeField(id, fieldName, type);

                        switch (fieldType)
                        {
                            case 0:
                                type = MergFieldTypes.MFT_CLIENTBASED;
                                field.TypeAsString = "User Defined";
                                break;
                            case 1: 
                                type = MergFieldTypes.MFT_PROJECTBASED;
                                field.TypeAsString = "User Defined";
                                break;
                            case 2:
                                type = MergFieldTypes.MFT_DIVISIONBASED;
                                field.TypeAsString = "User Defined";
                                break;
                            case 3:
                                type = MergFieldTypes.MFT_SECTIONBASED;
                                field.TypeAsString = "User Defined";
                                break;
                            case 4:
                                type = MergFieldTypes.MFT_CUSTOM;
                                field.TypeAsString = "Static";
                                break;
                        }

                        field.FieldType = type;

                        // Only custom fields read the Color column and are marked static; fields
                        // of the other four kinds keep whatever Color and IsStatic the constructor
                        // gives them.
                        if (type == MergFieldTypes.MFT_CUSTOM)
                        {
                            string colorAsName = Convert.ToString(reader["Color"]);
                            // Color.FromName does not fail on text it does not recognise; it
                            // returns a color whose IsKnownColor is false, which the next check
                            // relies on.
                            Color colorAsObject = System.Drawing.Color.FromName(colorAsName);
                            int argb;
                            // A stored value that is not a known color name is tried as
                            // hexadecimal ARGB, for example "ff0000ff" parses to 0xFF0000FF, which
                            // is opaque blue. If it is not valid hex either, the unknown named
                            // color from FromName is kept.
                            if (!colorAsObject.IsKnownColor && int.TryParse(colorAsName, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out argb))
                                colorAsObject = Color.FromArgb(argb);

                            field.Color = colorAsObject;
                            field.IsStatic = true;
                        }

                        list.Add(field);


                    }
                }
            }


            return list;
        }

        /// <summary>
        /// Loads merge fields that are user defined or "built-in" (i.e. they do not come from a Guide Specs document).
        /// </summary>
        /// <returns>List of merge fields</returns>
        public static List<MergeField> GetNonStaticMergeFields()
        {
            List<MergeField> list = new List<MergeField>();

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand comm = conn.CreateCommand();
                // The FieldType < 4 filter leaves out custom (static) fields, so only the four
                // user-defined kinds are loaded.
                comm.CommandText = "SELECT [ID], [FieldName], [FieldType], [Color] FROM dbo.MergeFields WHERE FieldType < 4 " +
                    "ORDER BY FieldType DESC, FieldName";

                using (IDataReader reader = comm.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int id = Convert.ToInt32(reader["id"]);
                        string fieldName = Convert.ToString(reader["FieldName"]);

                        int fieldType = Convert.ToInt32(reader["FieldType"]);
                        MergFieldTypes type = MergFieldTypes.MFT_PROJECTBASED;

                        MergeField field = new MergeField(id, fieldName, type);

                        // Same mapping as GetMergeFields but with no case for 4, since the query
                        // never returns those rows; other values keep the project-based default.
                        switch (fieldType)
                        {
                            case 0:
                                type = MergFieldTypes.MFT_CLIENTBASED;
                                field.TypeAsString = "User Defined";
                                break;
                            case 1:
                                type = MergFieldTypes.MFT_PROJECTBASED;
                                field.TypeAsString = "User Defined";
                                break;
                            case 2:
                                type = MergFieldTypes.MFT_DIVISIONBASED;
                                field.TypeAsString = "User Defined";
                                break;
                            case 3:
                                type = MergFieldTypes.MFT_SECTIONBASED;
                                field.TypeAsString = "User Defined";
                                break;
                        }

                        field.FieldType = type;

                        if (type == MergFieldTypes.MFT_CUSTOM)
                        {
                            string colorAsName = Convert.ToString(reader["Color"]);
                            Color colorAsObject = System.Drawing.Color.FromName(colorAsName);
                            
                            field.Color = colorAsObject;
                        }

                        list.Add(field);


                    }
                }
            }


            return list;
        }

        /// <summary>
        /// Adds a new merge field record
        /// </summary>
        /// <param name="field">The field to store in DB</param>
        public static void AddMergeField(MergeField field)
        {
            // If the field's type matches none of the cases below, -1 is stored, a value that
            // neither loader maps to a known kind.
            int fieldType = -1;

            switch (field.FieldType)
            {
                case MergFieldTypes.MFT_CLIENTBASED:
                    fieldType = 0;
                    break;
                case MergFieldTypes.MFT_PROJECTBASED:
                    fieldType = 1;
                    break;
                case MergFieldTypes.MFT_DIVISIONBASED:
                    fieldType = 2;
                    break;
                case MergFieldTypes.MFT_SECTIONBASED:
                    fieldType = 3;
                    break;
                case MergFieldTypes.MFT_CUSTOM:
                    fieldType = 4;
                    break;
            }

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand comm = conn.CreateCommand();
                comm.CommandText = "INSERT INTO dbo.MergeFields (FieldName, FieldType, Color) Values (@name, @type, @color)";

                Connection.AddParameter(comm, "@name", field.Name);
                Connection.AddParameter(comm, "@type", fieldType);
                // Color.Name is the known color name, or for a color built from ARGB values its
                // eight hex digits, such as "ff0000ff". Both forms are read back by the
                // name-then-hex parsing in GetMergeFields.
                Connection.AddParameter(comm, "@color", field.Color.Name);
                Connection.FormatParameters(comm, ActiveServer.ConnectionSettings.ConnectionType);

                comm.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes a merge field from the system
        /// </summary>
        /// <param name="field">The merge field to delete</param>
        internal static void Delete(MergeField field)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand comm = conn.CreateCommand();
                // Rows are matched on ID, so the field must carry the ID it was loaded with; a
                // field that matches no row makes this a no-op with no error.
                comm.CommandText = "DELETE FROM dbo.MergeFields WHERE ID = @ID";

                Connection.AddParameter(comm, "@ID", field.ID);
                Connection.FormatParameters(comm, ActiveServer.ConnectionSettings.ConnectionType);

                comm.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Writes a field's type and color back to the table, matching rows by FieldName rather
        /// than ID, so the name itself cannot be changed here.
        /// </summary>
        internal static void UpdateMergeField(MergeField field)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand comm = conn.CreateCommand();
                // Every row with this FieldName is updated, and a name with no matching row
                // changes nothing and raises no error.
                comm.CommandText = "UPDATE dbo.MergeFields SET FieldType = @type, Color = @color WHERE FieldName = @name";

                // Unlike AddMergeField, an unmatched type falls back to 0, which GetMergeFields
                // reads back as a client-based field.
                int fieldType = 0;

                switch (field.FieldType)
                {
                    case MergFieldTypes.MFT_CLIENTBASED:
                        fieldType = 0;
                        break;
                    case MergFieldTypes.MFT_PROJECTBASED:
                        fieldType = 1;
                        break;
                    case MergFieldTypes.MFT_DIVISIONBASED:
                        fieldType = 2;
                        break;
                    case MergFieldTypes.MFT_SECTIONBASED:
                        fieldType = 3;
                        break;
                    case MergFieldTypes.MFT_CUSTOM:
                        fieldType = 4;
                        break;
                }

                Connection.AddParameter(comm, "@type", fieldType);
                Connection.AddParameter(comm, "@color", field.Color.Name);
                Connection.AddParameter(comm, "@name", field.Name);
                // As with every command in this class, FormatParameters is called only after all
                // parameters have been added, using the active connection type.
                Connection.FormatParameters(comm, ActiveServer.ConnectionSettings.ConnectionType);

                comm.ExecuteNonQuery();
            }
        }
    }
}
