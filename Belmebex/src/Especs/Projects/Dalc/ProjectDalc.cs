using System;
using System.Collections.Generic;
using System.Data;
using Belmebex.Connectivity;
using Belmebex.Connectivity.Servers;
using Belmebex.ErrorHandling;
using Belmebex.Integration.Assemblies;
using Belmebex.Integration.SectionRefresh;
using Belmebex.Utilities;
using System.Text;

namespace Belmebex.Especs.Projects.Dalc
{
    /// <summary>
    /// The class holds no mutable state; every call works against whatever connection
    /// ActiveServer.GetConnection returns at that moment, and the only class-level data are the
    /// constants below.
    /// </summary>
    internal static class ProjectDalc
    {
        /// <summary>
        /// Written by CreateProject into all four margin columns of a new ProjectData row;
        /// UpdateProjectParameters never changes margins, so this value stays until something else
        /// edits them.
        /// </summary>
        private const int DefaultProjectMargin = 1440;

        /// <summary>
        /// Keys into the per-project property store read by usp_GetProjectProperty and written by
        /// usp_SetProjectProperty. Values are stored as strings, so enums are saved by name and
        /// booleans as "True"/"False" through ToString, and the getters parse them back. Renaming a
        /// constant would make values saved under the old key unreachable.
        /// </summary>
        private const string ProjectPropertyName_BuildingType = "BuildingType";
        private const string ProjectPropertyName_ConstructionBudget = "ConstructionBudget";
        private const string ProjectPropertyName_IsKeynoteFileSyncEnabled = "IsKeynoteFileSyncEnabled";
        private const string ProjectPropertyName_KeynoteFileName = "KeynoteFileName";
        private const string ProjectPropertyName_LeedLevel = "LeedLevel";
        private const string ProjectPropertyName_SpecsIntactJob = "SpecsIntactJob";
        private const string ProjectPropertyName_UniqueId = "UniqueId";
        private const string ProjectPropertyName_IsInfoWareEnabled = "IsInfoWareEnabled";

        #region Internal Methods

        /// <summary>
        /// Creates a new entry in the MergeFieldValues table for the given project.
        /// </summary>
        /// <param name="projectId">ID of the project.</param>
        /// <param name="field">The <see cref="Belmebex.MergeField"/> to use as the basis for the MergeFieldValues entry.</param>
        internal static void AddCustomMergeField(int projectId, MergeField field)
        {
            // if the custom project merge field already exists, we want to update it rather than adding it.
            if (GetCustomMergeFieldID(projectId, field.ID) != -1) 
            {
                // An existing row for this project and field is overwritten in place, so this
                // method creates at most one MergeFieldValues row per project/field pair.
                // GetCustomMergeFieldID returns -1 only when no such row was found.
                UpdateCustomMergeFieldValue(projectId, field);
            }
            else
            {
                // Insert path, reached only when the lookup above returned -1.
                using (IDbConnection conn = ActiveServer.GetConnection())
                {
                    IDbCommand cmd = conn.CreateCommand();
                    // MergeFieldValues holds project-wide values; values tied to one section live
                    // in ProjectMergeFieldValues instead.
                    cmd.CommandText = "INSERT INTO MergeFieldValues( ProjectID, MergeFieldID, Value) ";
                    cmd.CommandText += " VALUES(@projectID, @FieldID, @FieldValue)";

                    Connection.AddParameter(cmd, "@projectID", projectId);
                    Connection.AddParameter(cmd, "@FieldID", field.ID);
                    Connection.AddParameter(cmd, "@FieldValue", field.FieldValue);

                    Connection.FormatParameters(cmd);

                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Creates a new entry in the ProjectMergeFieldValues table for the given project.
        /// </summary>
        /// <param name="projectID">ID of the project.</param>
        /// <param name="sectionID"> ID of the section to which this entry will belong</param>
        /// <param name="field">The <see cref="Belmebex.MergeField"/> to use as the basis for the ProjectMergeFieldValue entry.</param>
        internal static void AddProjectCustomMergeFieldValue(int projectID, long sectionID, MergeField field)
        {
            // if the custom merge field for the selected project and section already exists, we don't want to try and add it again,
            // so return.
            if (GetProjectMergeFieldValueID(projectID, sectionID, field) != -1)
            {
                // GetProjectMergeFieldValueID also matches on the value, so this early return
                // happens only when an identical row (same project, section, field and value)
                // already exists; a row with a different value falls through to the insert below.
                return;
            }

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "INSERT INTO ProjectMergeFieldValues( ProjectID, SectionID, MergeFieldID, Value) ";
                // The NOT EXISTS guard ignores Value, so when a row for the same project, section
                // and field exists with another value, nothing is inserted and the old value
                // stays. Example: stored value "A", new value "B": the lookup above returns -1,
                // then this statement inserts zero rows. Changing the value is done by
                // UpdateProjectCustomMergeFieldValue.
                cmd.CommandText += " SELECT @projectID, @sectionID, @FieldID, @FieldValue WHERE NOT EXISTS (SELECT [id] FROM ProjectMergeFieldValues " +
                                   "WHERE ProjectID = @projectID AND SectionID = @sectionID AND MergeFieldID = @FieldID)";

                Connection.AddParameter(cmd, "@projectID", projectID);
                Connection.AddParameter(cmd, "@sectionID", sectionID);
                Connection.AddParameter(cmd, "@FieldID", field.ID);
                Connection.AddParameter(cmd, "@FieldValue", field.FieldValue);

                Connection.FormatParameters(cmd);

                cmd.ExecuteNonQuery();
            }
        }

        internal static void AddSectionFromBaseDocument(int projectID, long sectionID, int baseDocumentID,
                                                        string baseDocumentDbName, string authorName, ICollection<int> checklistSelectedTagIDs)
        {
            // set the project and/or client database in the connection string 
            using (IDbConnection conn = ActiveServer.GetConnection(baseDocumentDbName))
            {
                IDbCommand cmd = conn.CreateCommand();

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "usp_AddSectionToProject";

                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@SectionNumber", sectionID);
                Connection.AddParameter(cmd, "@BaseDocumentID", baseDocumentID);

                // @AuthorName is added only for a non-empty name; for null or "" the procedure is
                // called without that parameter at all rather than with an empty value.
                if (!(string.IsNullOrEmpty(authorName)))
                {
                    Connection.AddParameter(cmd, "@AuthorName", authorName);
                }

                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                cmd.ExecuteNonQuery();
            }
            
            // Store checklist tag selections.
            if (checklistSelectedTagIDs != null && checklistSelectedTagIDs.Count > 0)
            {
                // Skipped for a null or empty collection, since StoreTagSelection needs at least
                // one id to build its IN list; the rows it updates get SelectionOrigin.Checklist
                // as their origin.
                StoreTagSelection(projectID, sectionID, checklistSelectedTagIDs, SelectionOrigin.Checklist);
            }
        }

        /// <summary>
        /// Rewrites the project's drawing-assembly rows so that an assembly with no binding for the
        /// given document type and client takes the code and description of a bound parent assembly
        /// from the catalog. Only DrawingAssemblies is changed; the Assemblies catalog, binding
        /// data and views are only read.
        /// </summary>
        internal static void AdjustExportedAssemblies(int projectId, int bindingDocType, string bindingClientName)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                using (IDbCommand cmd = conn.CreateCommand())
                {                    
                    // 600-second timeout for one UPDATE that joins drawings, the assemblies
                    // catalog, binding data and two views across all of the project's drawings.
                    cmd.CommandTimeout = 600;
                    // The inner query finds project assemblies (matched to the catalog by code and
                    // description) with no binding value for @BindingDocType and
                    // @BindingClientName, pairs each with a catalog parent whose code is longer
                    // than 3 characters, whose level is one lower and whose code prefixes the
                    // child's, and keeps parents not yet in the project that have a binding with
                    // positive section number and tag id. Example: child B1010, parent B101: B1010
                    // becomes B101 and B1010::Parameter::Width becomes B101::Parameter::Width;
                    // only the non-parameter row gets the parent's description.
                    cmd.CommandText = "UPDATE dbo.DrawingAssemblies\r\n" +
"--Replace assembly code part of parameters, so that if we change an assembly, its parameters refer to the new assembly\r\n" +
"SET Code = REPLACE(Code, unboundAssembliesWithBoundParents.UnboundAssemblyCode, unboundAssembliesWithBoundParents.BoundParentAssemblyCode),\r\n" +
"Description = \r\n" +
"    (\r\n" +
"        -- Leave parameter values in Description column alone; only replace the actual assembly description in the assembly's row.\r\n" +
"        CASE WHEN CHARINDEX('::Parameter::', Code) = 0 THEN unboundAssembliesWithBoundParents.BoundParentAssemblyDescription\r\n" +
"        ELSE Description\r\n" +
"        END\r\n" +
"    )\r\n" +
"FROM\r\n" +
"    (SELECT DISTINCT unboundProjectAssemblies.code        UnboundAssemblyCode, \r\n" +
"                    unboundProjectAssemblies.description  UnboundAssemblyDescription, \r\n" +
"                    allAssemblies.code                    BoundParentAssemblyCode, \r\n" +
"                    allAssemblies.assemblydescription     BoundParentAssemblyDescription, \r\n" +
"                    unboundProjectAssemblies.drawingid    CadDrawingId\r\n" +
"    FROM   (SELECT code, \r\n" +
"                   description, \r\n" +
"                   codelevel, \r\n" +
"                   projectAssembliesWithLevel.drawingid \r\n" +
"            FROM \r\n" +
"           -- Get project's assemblies, along with their codes and levels. \r\n" +
"           -- Also include which drawing the assembly came from so we can update\r\n" +
"           -- the correct row.\r\n" +
"           (SELECT pa.code, \r\n" +
"                   pa.description, \r\n" +
"                   pa.drawingid, \r\n" +
"                   allAssemblies.codelevel \r\n" +
"            FROM   (SELECT dbo.drawings.projectid, \r\n" +
"                           dbo.drawingassemblies.drawingid, \r\n" +
"                           dbo.drawingassemblies.code, \r\n" +
"                           dbo.drawingassemblies.description \r\n" +
"                    FROM   dbo.drawingassemblies \r\n" +
"                           INNER JOIN dbo.drawings \r\n" +
"                                   ON dbo.drawingassemblies.drawingid = \r\n" +
"                                      dbo.drawings.id) pa \r\n" +
"                   INNER JOIN assemblies allAssemblies \r\n" +
"                           ON pa.projectid = @ProjectId \r\n" +
"                              AND pa.description = allAssemblies.assemblydescription \r\n" +
"                              AND pa.code = allAssemblies.code) \r\n" +
"           projectAssembliesWithLevel \r\n" +
"           -- Of those, get the ones that don't have bindings  \r\n" +
"           LEFT OUTER JOIN (SELECT bindingvalue \r\n" +
"                            FROM   dbo.view_projectassemblyboundtags \r\n" +
"                            WHERE  projectid = @ProjectId \r\n" +
"                                   AND bindingdoctype = @BindingDocType \r\n" +
"                                   AND bindingclientname = @BindingClientName) \r\n" +
"                           boundProjectAssemblies \r\n" +
"                        ON projectAssembliesWithLevel.description = \r\n" +
"                           boundProjectAssemblies.bindingvalue \r\n" +
"            WHERE  boundProjectAssemblies.bindingvalue IS NULL) \r\n" +
"           unboundProjectAssemblies \r\n" +
"           -- Get the parent assemblies of those unbound assemblies \r\n" +
"           INNER JOIN dbo.assemblies allAssemblies \r\n" +
"                      LEFT OUTER JOIN view_projectassemblies projectAssemblies \r\n" +
"                                   ON projectAssemblies.projectid = @ProjectId \r\n" +
"                                      AND projectAssemblies.description = \r\n" +
"                                          allAssemblies.assemblydescription \r\n" +
"                      -- but only the parents that have bindings themselves \r\n" +
"                      LEFT OUTER JOIN dbo.bindingdata bindings \r\n" +
"                                   ON bindings.clientname = @BindingClientName \r\n" +
"                                      AND bindings.doctype = @BindingDocType \r\n" +
"                                      AND bindings.bindingvalue = \r\n" +
"                                          allAssemblies.assemblydescription \r\n" +
"                                      AND bindings.sectionnumber > 0 \r\n" +
"                                      AND bindings.tagid > 0 \r\n" +
"                    -- ignore parents with short assembly codes (not bindable; they live too far up in the hierarchy)\r\n" +
"                   ON Len(allAssemblies.code) > 3 \r\n" +
"\t\t\t          -- parent's level is one lower \r\n" +
"                      AND allAssemblies.codelevel = \r\n" +
"                          unboundProjectAssemblies.codelevel - 1 \r\n" +
"                      -- child assembly code starts with parent assembly code \r\n" +
"                      AND Charindex(allAssemblies.code, \r\n" +
"                          unboundProjectAssemblies.code) = 1 \r\n" +
"    -- We only want parent assemblies that are not already in the project, and are bound.\r\n" +
"    WHERE  projectAssemblies.description IS NULL \r\n" +
"           AND bindings.bindingvalue IS NOT NULL) unboundAssembliesWithBoundParents\r\n" +
"WHERE   DrawingId = unboundAssembliesWithBoundParents.CadDrawingId\r\n" +
"        AND\r\n" +
"        ((Code = unboundAssembliesWithBoundParents.UnboundAssemblyCode\r\n" +
"        AND Description = unboundAssembliesWithBoundParents.UnboundAssemblyDescription)\r\n" +
"        OR \r\n" +
"        (\r\n" +
"            --Include parameters of assembly as well\r\n" +
"            Code LIKE unboundAssembliesWithBoundParents.UnboundAssemblyCode + '::Parameter::%'\r\n" +
"        ))";

                    // Each of the three values is referenced several times in the statement;
                    // @ProjectId scopes both the project's own assemblies and the "already in the
                    // project" check against view_projectassemblies.
                    Connection.AddParameter(cmd, "@ProjectId", projectId);
                    Connection.AddParameter(cmd, "@BindingDocType", bindingDocType);
                    Connection.AddParameter(cmd, "@BindingClientName", bindingClientName);

                    Connection.FormatParameters(cmd);

                    // Runs the whole rewrite as a single statement; no row count is read back.
                    cmd.ExecuteNonQuery();
                }
            }            
        }

        /// <summary>
        /// Runs usp_ApplyProjectLevelTags for the project; nothing is read back.
        /// </summary>
        internal static void ApplyProjectLevelTags(int projectID)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "usp_ApplyProjectLevelTags";

                Connection.AddParameter(cmd, "@ProjectID", projectID);

                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Changes only Projects.ClientName; ProjectData.ClientName, which GetProjectParameters
        /// reads as ProjectOwner, is left as it was.
        /// </summary>
        internal static void ChangeProjectClient(int projectId, string newClientName)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "UPDATE dbo.Projects SET ClientName = @newClientName WHERE id = @projectId";

                Connection.AddParameter(cmd, "@newClientName", newClientName);
                Connection.AddParameter(cmd, "@projectId", projectId);

                Connection.FormatParameters(cmd);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Hands the whole copy to usp_CopyProject in one call; the bool flags choose which parts
        /// (sections, markup, manual, notes, files) are copied into the new project named by
        /// newProjectName and newProjectNumber. The 180-second timeout covers that single call.
        /// </summary>
        internal static void CopyProject(int projectId, string newProjectName, string newProjectNumber, bool copySections,
            bool copyMarkup, bool copyManual, bool copyNotes, bool copyFiles)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "usp_CopyProject";
                cmd.CommandTimeout = 180;

                Connection.AddParameter(cmd, "@ProjectId", projectId);
                Connection.AddParameter(cmd, "@NewProjectName", newProjectName);
                Connection.AddParameter(cmd, "@NewProjectNumber", newProjectNumber);
                Connection.AddParameter(cmd, "@CopySections", copySections);
                Connection.AddParameter(cmd, "@CopyManual", copyManual);
                Connection.AddParameter(cmd, "@CopyMarkup", copyMarkup);
                Connection.AddParameter(cmd, "@CopyNotes", copyNotes);
                Connection.AddParameter(cmd, "@CopyFiles", copyFiles);

                Connection.FormatParameters(cmd);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Creates the project.
        /// </summary>
        /// <param name="clientName">The client name.</param>
        /// <param name="projectParams">The project params.</param>
        internal static Project CreateProject(string projectName, string projectNumber, string clientName, int baseDocumentId, ProjectParameters projectParams)
        {
            // Declared outside the try so the catch block can pass it to
            // Connection.RollBackTransaction; it is still null if opening the connection or
            // beginning the transaction throws.
            IDbTransaction tran = null;

            try
            {
                using (IDbConnection conn = ActiveServer.GetConnection())
                {
                    IDbCommand cmd = conn.CreateCommand();

                    // Every statement below reuses this one command, so attaching the transaction
                    // once keeps the Projects insert, ProjectData insert, property writes, style
                    // guide row and level tags in one unit of work. SetProjectProperties is handed
                    // this same command for that reason.
                    tran = conn.BeginTransaction();
                    cmd.Transaction = tran;

                    // OUTPUT INSERTED.ID returns the new project's id as a one-row result that
                    // ExecuteScalar reads. Master receives the template project name and DocType
                    // the base document id.
                    cmd.CommandText = "INSERT INTO dbo.Projects (ClientName, ProjectName, DocType, Master) " +
                                       "OUTPUT INSERTED.ID " +
                                       "VALUES (@clientName, @projectName, @baseDocumentId, @templateProjectName)";

                    Connection.AddParameter(cmd, "@clientName", clientName);
                    Connection.AddParameter(cmd, "@projectName", projectName);
                    Connection.AddParameter(cmd, "@baseDocumentId", baseDocumentId);
                    Connection.AddParameter(cmd, "@templateProjectName", projectParams.TemplateProjectName);

                    Connection.FormatParameters(cmd);

                    // The unboxing cast needs the id column to come back as an int; any other type
                    // raises InvalidCastException, which the catch turns into a rollback.
                    int projectId = (int)cmd.ExecuteScalar();

                    // Cleared before each new statement on the reused command so the previous
                    // statement's parameters are not sent again.
                    cmd.Parameters.Clear();

                    // One ProjectData row keyed by the id just returned; names, address and
                    // settings come from projectParams, while margins, headers, footers, graphics
                    // and font sizes get fixed starting values.
                    cmd.CommandText = "INSERT INTO dbo.ProjectData (" +
                        "      ProjectID," +
                        "   ProjectName," +
                        "    ClientName," +
                        "     DocType," +
                        "            ProjectNumber," +
                        "  ProjectAddress," +
                        "     ProjectSuite," +
                        "   ProjectCity," +
                        "    ProjectState," +
                        "    ProjectZip," +
                        "     ProjectCountry," +
                        "     AddendumNumber," +
                        "     IssuedFor," +
                        "      IssueDate," +
                        "      ProjectDate," +
                        "    ProjectPhone," +
                        "   ProjectFax," +
                        "     ProjectEmail," +
                        "   RefProject," +
                        "     UseClientBindings," +
                        "  UnitType," +
                        "    ProjectPath," +
                        "    MarginLeft," +
                        "     MarginRight," +
                        "    MarginTop," +
                        "  MarginBottom," +
                        "   ProjectHeaders," +
                        "     ProjectFooters," +
                        "     HeaderGraphic," +
                        "  FooterGraphic," +
                        "   isBaseTemplate," +
                        "     HeaderFontSize," +
                        "     FooterFontSize," +
                        "     StyleGuideID," +
                        "   StyleGuideDate," +
                        "     FormatVersion," +
                        "  SecNumFormat)" +
                        " VALUES(@projectId," +
                        "  @projectName," +
                        "  @ownerName," +
                        "   @baseDocumentId," +
                        "    @projectNumber," +
                        "    @projectAddress," +
                        "    @projectSuite," +
                        "  @projectCity," +
                        "   @projectState," +
                        "   @projectZip," +
                        "   @projectCountry," +
                        "    @addendumNumber," +
                        "    @issuedFor," +
                        "     @issueDate," +
                        "     @projectDate," +
                        "   @projectPhone," +
                        " @projectFax," +
                        "   @projectEmail," +
                        " @refProject," +
                        "    @useClientBindings," +
                        " @unitType," +
                        "   @projectPath," +
                        "  @marginLeft," +
                        "    @marginRight," +
                        " @marginTop," +
                        "@marginBottom," +
                        " @projectHeaders," +
                        "   @projectFooters," +
                        "   @headerGraphic," +
                        "@footerGraphic," +
                        " @isBaseTemplate," +
                        "   @headerFontSize," +
                        "   @footerFontSize," +
                        "   @styleGuideID," +
                        " @styleGuideDate," +
                        "   @formatVersion," +
                        "        @secNumFormat)";

                    Connection.AddParameter(cmd, "@projectId", projectId);
                    Connection.AddParameter(cmd, "@projectName", projectName);
                    Connection.AddParameter(cmd, "@ownerName", projectParams.ProjectOwner);
                    Connection.AddParameter(cmd, "@baseDocumentId", baseDocumentId);
                    Connection.AddParameter(cmd, "@projectNumber", projectNumber);
                    Connection.AddParameter(cmd, "@projectAddress", projectParams.ProjectAddress);
                    Connection.AddParameter(cmd, "@projectSuite", projectParams.ProjectSuite);
                    Connection.AddParameter(cmd, "@projectCity", projectParams.ProjectCity);
                    Connection.AddParameter(cmd, "@projectState", projectParams.ProjectState);
                    Connection.AddParameter(cmd, "@projectZip", projectParams.ProjectZip);
                    Connection.AddParameter(cmd, "@projectCountry", projectParams.ProjectCountry);
                    Connection.AddParameter(cmd, "@addendumNumber", projectParams.ProjectAddendumNumber);
                    Connection.AddParameter(cmd, "@issueDate", projectParams.ProjectIssueDate);
                    Connection.AddParameter(cmd, "@issuedFor", projectParams.ProjectIssuedFor);
                    Connection.AddParameter(cmd, "@projectDate", projectParams.ProjectDate);
                    Connection.AddParameter(cmd, "@projectPhone", projectParams.ProjectPhone);
                    Connection.AddParameter(cmd, "@projectFax", projectParams.ProjectFax);
                    Connection.AddParameter(cmd, "@projectEmail", projectParams.ProjectEmail);
                    Connection.AddParameter(cmd, "@refProject", projectParams.ReferencedProjectName);
                    Connection.AddParameter(cmd, "@useClientBindings", projectParams.UsesProjectGroupBindings);
                    Connection.AddParameter(cmd, "@unitType", projectParams.ProjectUnits);
                    Connection.AddParameter(cmd, "@projectPath", projectParams.ProjectPath);
                    // All four margins start at DefaultProjectMargin; ProjectParameters supplies
                    // no margin values.
                    Connection.AddParameter(cmd, "@marginLeft", DefaultProjectMargin);
                    Connection.AddParameter(cmd, "@marginRight", DefaultProjectMargin);
                    Connection.AddParameter(cmd, "@marginTop", DefaultProjectMargin);
                    Connection.AddParameter(cmd, "@marginBottom", DefaultProjectMargin);
                    // Headers and footers start empty; header/footer graphics and font sizes start
                    // at 0.
                    Connection.AddParameter(cmd, "@projectHeaders", string.Empty);
                    Connection.AddParameter(cmd, "@projectFooters", string.Empty);
                    Connection.AddParameter(cmd, "@headerGraphic", 0);
                    Connection.AddParameter(cmd, "@footerGraphic", 0);
                    Connection.AddParameter(cmd, "@isBaseTemplate", projectParams.IsTemplate);
                    Connection.AddParameter(cmd, "@headerFontSize", 0);
                    Connection.AddParameter(cmd, "@footerFontSize", 0);
                    Connection.AddParameter(cmd, "@styleGuideId", projectParams.StyleGuideId);
                    Connection.AddParameter(cmd, "@styleGuideDate", projectParams.StyleGuideDate);
                    Connection.AddParameter(cmd, "@formatVersion", projectParams.FormatVersion);
                    Connection.AddParameter(cmd, "@secNumFormat", projectParams.SectionNumberFormat);

                    Connection.FormatParameters(cmd);

                    cmd.ExecuteNonQuery();

                    // Writes the six named properties through usp_SetProjectProperty on this same
                    // command, inside the transaction.
                    SetProjectProperties(projectParams, cmd, projectId);

                    cmd.Parameters.Clear();

                    // Needed after SetProjectProperties, which leaves the command in
                    // stored-procedure mode; without it the INSERT text below would be sent as a
                    // procedure name.
                    cmd.CommandType = CommandType.Text;
                    // Links the project to its style guide. UpdateProjectParameters later updates
                    // this row rather than inserting one, so it relies on this insert.
                    cmd.CommandText = "INSERT INTO dbo.ProjectStyleGuides(ProjectID, StyleSheetID) " +
                                       "VALUES(@projectId, @styleGuideId)";

                    Connection.AddParameter(cmd, "@projectId", projectId);
                    Connection.AddParameter(cmd, "@styleGuideId", projectParams.StyleGuideId);

                    Connection.FormatParameters(cmd);

                    cmd.ExecuteNonQuery();

                    cmd.Parameters.Clear();
                    cmd.CommandType = CommandType.StoredProcedure;
                    // Last step: usp_CreateProjectLevelTags runs once the project rows exist,
                    // inside the same transaction.
                    cmd.CommandText = "usp_CreateProjectLevelTags";

                    Connection.AddParameter(cmd, "@ProjectID", projectId);

                    Connection.FormatParameters(cmd);

                    cmd.ExecuteNonQuery();

                    // Commit happens only after all five steps succeed; any exception before this
                    // point skips it and lands in the catch.
                    tran.Commit();
                }

                // The returned Project is built from the name alone; the new id is not passed back
                // to the caller.
                return new Project(projectName);
            }
            catch (Exception)
            {
                // Undoes whatever part of the five steps ran and rethrows the original exception
                // unchanged.
                Connection.RollBackTransaction(tran);
                throw;
            }
        }

        /// <summary>
        /// Removes every DrawingAssemblies row belonging to any drawing of the project; the
        /// Drawings rows themselves stay. The single DELETE runs in its own transaction, committed
        /// on success and rolled back through Connection.RollBackTransaction on failure.
        /// </summary>
        internal static void DeleteAssemblies(int projectId)
        {
            IDbTransaction tran = null;

            try
            {
                using (IDbConnection conn = ActiveServer.GetConnection())
                {
                    IDbCommand cmd = conn.CreateCommand();

                    tran = conn.BeginTransaction();
                    cmd.Transaction = tran;

                    cmd.CommandText = "DELETE FROM DrawingAssemblies WHERE DrawingID IN " +
                                      "(SELECT Id FROM Drawings WHERE ProjectID = @projectId)";

                    Connection.AddParameter(cmd, "@projectId", projectId);

                    Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                    cmd.ExecuteNonQuery();

                    tran.Commit();
                }
            }
            catch (Exception)
            {
                Connection.RollBackTransaction(tran);
                throw;
            }
        }

        /// <summary>
        /// Deletes the MergeFieldValue entry for the given project.
        /// </summary>
        /// <param name="projectID"> The project ID</param>
        /// <param name="FieldID">ID of the field whose value shall be deleted.</param>
        internal static void DeleteCustomMergeFieldValue(int projectID, int FieldID)
        {
            // Deletes every MergeFieldValues row for this project/field pair; when none exists the
            // statement affects no rows and raises no error.
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "DELETE FROM MergeFieldValues WHERE ProjectID = @ProjectID AND MergeFieldID = @FieldID";

                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@FieldID", FieldID);

                Connection.FormatParameters(cmd);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes only the Projects row by id; whatever happens to ProjectData, sections and other
        /// dependent rows is decided by the database, not here.
        /// </summary>
        internal static void DeleteProject(int projectId)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                cmd.Parameters.Clear();
                cmd.CommandText = "DELETE FROM dbo.Projects WHERE id = @projectId";

                Connection.AddParameter(cmd, "@projectId", projectId);

                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes the ProjectMergeFieldValue entry for the given project.
        /// </summary>
        /// <param name="projectID"> The project ID</param>
        /// <param name="sectionID">ID of the section to whose entry this value belongs.</param>
        /// <param name="MergeFieldID">ID of the field whose value shall be deleted.</param>
        internal static void DeleteProjectCustomMergeFieldValue(int projectID, long sectionID, int MergeFieldID)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                // Removes the value for one field in one section; other sections of the same
                // project and the project-wide MergeFieldValues row are untouched.
                cmd.CommandText = "DELETE FROM ProjectMergeFieldValues " +
                    "WHERE ProjectID = @ProjectID " +
                    "AND SectionID = @sectionID " +
                    "AND MergeFieldID= @FieldID";

                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@sectionID", sectionID);
                Connection.AddParameter(cmd, "@FieldID", MergeFieldID);

                Connection.FormatParameters(cmd);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// usp_DoProjectLevelTagsExist returns a single scalar that OurConvert.ToBoolean turns into
        /// the answer.
        /// </summary>
        internal static bool DoesProjectHaveProjectLevelTags(int projectID)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "usp_DoProjectLevelTagsExist";

                Connection.AddParameter(cmd, "@ProjectID", projectID);

                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                return OurConvert.ToBoolean(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Returns combined section count of all projects.
        /// </summary>
        /// <returns></returns>
        internal static int GetAllProjectSectionCount()
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                // Counts rows in Sections for every project, with no ProjectID filter;
                // GetSectionCount is the per-project form. The command has no parameters, so
                // FormatParameters is not called.
                cmd.CommandText = "SELECT COUNT(id) FROM Sections";

                return OurConvert.ToInt(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Builds the project's assembly list from the DrawingAssemblies rows of all its drawings.
        /// Rows whose code lacks Assembly.Delimeter become Assembly objects; rows containing it are
        /// treated as parameters and attached to an already read assembly with the same family,
        /// family type and size.
        /// </summary>
        internal static AssemblyCollection GetAssemblies(int projectId)
        {
            AssemblyCollection assemblies = new AssemblyCollection();

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                // ORDER BY Code fixes the reading order, which matters because a parameter row can
                // only attach to an assembly read before it.
                cmd.CommandText = "SELECT Code, Description, TypeName, FamilyName, Count FROM DrawingAssemblies WHERE DrawingId IN (SELECT id FROM Drawings WHERE ProjectID = @projectId) ORDER BY Code";

                Connection.AddParameter(cmd, "@projectId", projectId);

                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string code = OurConvert.ToString(reader["Code"]);
                        string description = OurConvert.ToString(reader["Description"]);
                        string type = OurConvert.ToString(reader["TypeName"]);
                        string family = OurConvert.ToString(reader["FamilyName"]);
                        int count = OurConvert.ToInt(reader["Count"]);

                        const string TYPE_FAMILY_DELIMITER = " - ";
                        // TypeName is split at its first " - ": "Door - 36x84" gives family type
                        // "Door" and size "36x84"; "A - B - C" gives "A" and "B - C". With no
                        // delimiter, or one at position 0, both parts are empty.
                        int typeFamilyDelimiterIndex = type.IndexOf(TYPE_FAMILY_DELIMITER);
                        string revitFamilyType =
                            typeFamilyDelimiterIndex > 0 ? type.Substring(0, typeFamilyDelimiterIndex) : string.Empty;
                        string revitFamilyTypeSize =
                            typeFamilyDelimiterIndex > 0
                                ? type.Substring(typeFamilyDelimiterIndex + TYPE_FAMILY_DELIMITER.Length)
                                : string.Empty;

                        // if this is a assembly ..
                        if (!code.Contains(Assembly.Delimeter))
                        {
                            // The constructor takes the size before the family type, the reverse
                            // of the order the two are parsed above.
                            Assembly assembly = new Assembly(code, description, revitFamilyTypeSize, revitFamilyType, family, count);

                            assemblies.Add(assembly);
                        }
                            // if this is a assembly param
                        else
                        {
                            // A parameter row with no matching parent already in the collection is
                            // dropped without error.
                            Assembly parentAssembly = null;

                            // get the parent if it exists
                            if (assemblies.TryGetAssembly(family, revitFamilyType, revitFamilyTypeSize,
                                                          out parentAssembly))
                            {
                                // The parameter name comes from the code through
                                // AssemblyParameter.GetNameFromBindingCode. An empty name drops
                                // the row, and a name already present keeps its first description,
                                // so a repeat from another drawing does not overwrite it.
                                string paramName = AssemblyParameter.GetNameFromBindingCode(code);

                                if (!string.IsNullOrEmpty(paramName))
                                {
                                    if (!parentAssembly.Parameters.Contains(paramName))
                                    {
                                        parentAssembly.Parameters.Add(paramName, description);
                                    }
                                }

                            }
                        }
                    }
                } // using (IDataReader reader = cmd.ExecuteReader())
            } // using (IDbConnection conn = ActiveServer.GetConnection())

            return assemblies;
        }

        /// <summary>
        /// Reads the SpecsIntactJob property; returns an empty string when no job has been
        /// associated.
        /// </summary>
        internal static string GetAssociatedSpecsIntactJob(int projectID)
        {
            return GetProjectProperty(projectID, ProjectPropertyName_SpecsIntactJob);
        }

        /// <summary>
        /// Lists the call-off sections reported by usp_GetCalloffSections, keeping only rows with a
        /// positive section number whose origin base document exists and actually contains that
        /// section.
        /// </summary>
        internal static CalloffSectionCollection GetCalloffSections(int projectID, int bindingDocumentID,
                                                                    string bindingClientName)
        {
            CalloffSectionCollection calloffSections = new CalloffSectionCollection();

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "usp_GetCalloffSections";

                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@BindingDocumentID", bindingDocumentID);
                Connection.AddParameter(cmd, "@BindingClientName", bindingClientName);

                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    // Caches each base document's section list by document id so
                    // GetSections(false) runs once per document, not once per row. Example: five
                    // rows from origin 4 load that document's sections once and reuse them for the
                    // other four rows.
                    var sectionsByDocType = new Dictionary<int, SectionCollection>();

                    while (reader.Read())
                    {
                        long sectionNumber = OurConvert.ToLong(reader["SectionNumber"]);
                        int sectionOrigin = OurConvert.ToInt(reader["SectionOrigin"]);
                        // Rows with a section number of 0 or less, or an origin BaseDocuments does
                        // not know, are skipped before any base document is loaded.
                        if (sectionNumber > 0 && BaseDocuments.DoesBaseDocumentExist(sectionOrigin))
                        {
                            BaseDocument sectionBaseDocument = BaseDocuments.GetBaseDocument(sectionOrigin);
                            SectionCollection sectionsInDocType;
                            if (!sectionsByDocType.TryGetValue(sectionBaseDocument.Id, out sectionsInDocType))
                            {
                                sectionsInDocType = sectionBaseDocument.GetSections(false);
                                sectionsByDocType.Add(sectionBaseDocument.Id, sectionsInDocType);
                            }

                            if (sectionsInDocType.ContainsSection(sectionNumber))
                            {
                                CalloffSection calloffSection = new CalloffSection(sectionNumber, sectionOrigin,
                                                                                   projectID);
                                calloffSections.Add(calloffSection);
                            }
                        }
                    }
                } // using (IDataReader reader = cmd.ExecuteReader())
            } // using (IDbConnection conn = ActiveServer.GetConnection()

            return calloffSections;
        }

        internal static string GetCheckoutAuthor(int projectId)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                // TOP(1) has no ORDER BY, so when several checkouts exist for the project, which
                // author is returned is left to the database.
                cmd.CommandText = "SELECT TOP(1) Author FROM dbo.Checkouts WHERE ProjectID = @ProjectId";

                Connection.AddParameter(cmd, "@ProjectId", projectId);

                Connection.FormatParameters(cmd);

                object queryResult = cmd.ExecuteScalar();

                // ExecuteScalar returns null when no checkout row exists, which becomes an empty
                // string.
                return queryResult == null ? string.Empty : OurConvert.ToString(queryResult);
            }
        }

        internal static List<string> GetCheckoutAuthors(int projectId, SectionCheckoutType checkoutType)
        {
            var result = new List<string>();
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                // DISTINCT lists each author once even if they hold several checkouts of this
                // type.
                cmd.CommandText = "SELECT DISTINCT Author FROM dbo.Checkouts WHERE ProjectID = @ProjectId AND SectionType = @CheckoutType";

                Connection.AddParameter(cmd, "@ProjectId", projectId);
                Connection.AddParameter(cmd, "@CheckoutType", checkoutType);

                Connection.FormatParameters(cmd);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Convert.ToString turns a database NULL into an empty string rather than
                        // null.
                        string author = Convert.ToString(reader["Author"]);
                        result.Add(author);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Given a project id storeProjectManual will store the given 
        /// content in the project manual table in e-SPECS.
        /// </summary>
        /// <param name="projectId"> The id of the project.</param>
        /// <param name="content">The contents of the file to be stored in the project manual table.</param>
        internal static void StoreProjectManual(int projectId, string content)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                // delete the manual currrently in the database, even if there is not one to delete
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "DELETE FROM ProjectManuals WHERE ProjectID = @projectId";

                Connection.AddParameter(cmd, "@projectId", projectId);

                Connection.FormatParameters(cmd);
                
                // The delete and the insert share this connection without a transaction, so a
                // failing insert leaves the project with no stored manual.
                cmd.ExecuteNonQuery();

                // Read the bytes of the content
                var contentBytes = new ASCIIEncoding().GetBytes(content);
                cmd.Parameters.Clear();

                // insert new manual
                cmd.CommandText = "INSERT INTO ProjectManuals (ProjectID, ManualFile) VALUES (@projectID, @contentBlob)";

                Connection.AddParameter(cmd, "@projectId", projectId);
                // The content is stored as ASCII bytes; ASCIIEncoding replaces each non-ASCII
                // character with '?', so "café" is stored as "caf?".
                Connection.AddParameter(cmd, "@contentBlob", contentBytes);
                
                Connection.FormatParameters(cmd);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the ID of a MergeField entry belonging to the given project.
        /// </summary>
        /// <param name="projectID">Id of the desired project.</param>
        /// <param name="FieldID"> Id of the desired Merge field in the MergeField table</param>
        /// <returns></returns>
        internal static int GetCustomMergeFieldID(int projectID, int FieldID)
        {
            // -1 is the "not found" value that AddCustomMergeField tests for.
            int mergeFieldID = -1;

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                cmd.CommandText = "SELECT [ID] FROM MergeFieldValues WHERE ProjectID = @ProjectID AND MergeFieldID = @FieldID";

                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@FieldID", FieldID);

                Connection.FormatParameters(cmd);

                object result = cmd.ExecuteScalar();

                // No matching row makes ExecuteScalar return null; when several rows match, the
                // first row's ID is returned.
                if (result == null)
                {
                    return mergeFieldID;
                }
                else
                {
                    return OurConvert.ToInt(result);
                }
            }
        }

        /// <summary>
        /// Gets a collection of custom merge fields (all merge fields other that system generated values
        /// such as project address, owners, etc) for a given project.
        /// </summary>
        /// <param name="projectID">Id of the project.</param>
        /// <returns></returns>
        internal static MergeFieldCollection GetCustomMergeFields(int projectID)
        {
            // Reads View_ProjectMergeFields for the project and turns each named row into a
            // MergeField with its type and value.
            MergeFieldCollection col = new MergeFieldCollection();

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                cmd.CommandText = "SELECT FieldName, FieldType, Value FROM View_ProjectMergeFields WHERE ProjectID = @projectid";

                Connection.AddParameter(cmd, "@projectid", projectID);

                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Names are trimmed before the emptiness check below, so a name of only
                        // spaces counts as empty and the row is skipped.
                        string name = OurConvert.ToString(reader["FieldName"]).Trim();
                        int type = OurConvert.ToInt(reader["FieldType"]);
                        string value = OurConvert.ToString(reader["Value"]);

                        if (name != null && string.Empty != name)
                        {
                            try 
                            {
                                MergeField field = new MergeField();
                                
                                field.Name = name;
                               
                                // Stored type codes 0 to 4 map to client, project, division,
                                // section and custom fields; any other code leaves FieldType as
                                // the new MergeField set it.
                                switch (type)
                                {
                                    case 0:
                                        field.FieldType = MergFieldTypes.MFT_CLIENTBASED;
                                        break;
                                    case 1:
                                        field.FieldType = MergFieldTypes.MFT_PROJECTBASED;
                                        break;
                                    case 2:
                                        field.FieldType = MergFieldTypes.MFT_DIVISIONBASED;
                                        break;
                                    case 3:
                                        field.FieldType = MergFieldTypes.MFT_SECTIONBASED;
                                        break;
                                    case 4:
                                        field.FieldType = MergFieldTypes.MFT_CUSTOM;
                                        break;
                                }

                                field.FieldValue = value;

                                // A BaseDocumentNotFoundException raised while building the field
                                // drops only that row; reading continues with the next one.
                                col.MergeFields.Add(field);
                            }
                            catch (BaseDocumentNotFoundException)
                            {
                            }
                        }
                    } // using (IDataReader reader = cmd.ExecuteReader()) {
                } // using (IDbCommand cmd = conn.CreateCommand())
            }
            return col;
        }


        /// <summary>
        /// Gets a collection of custom merge fields (all merge fields other that system generated values
        /// such as project address, owners, etc) for a given project.
        /// </summary>
        /// <param name="projectID">Id of the project.</param>
        /// <returns></returns>
        internal static MergeFieldCollection GetCustomMergeFieldValues(int projectID)
        {
            MergeFieldCollection col = new MergeFieldCollection();

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                // Same mapping as GetCustomMergeFields, but read from View_MergeFieldValues, and
                // each field also gets IsStatic.
                cmd.CommandText = "SELECT FieldName, FieldType, Value FROM View_MergeFieldValues WHERE ProjectID = @projectid";

                Connection.AddParameter(cmd, "@projectid", projectID);

                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string name = OurConvert.ToString(reader["FieldName"]).Trim();
                        int type = OurConvert.ToInt(reader["FieldType"]);
                        string value = OurConvert.ToString(reader["Value"]);

                        if (name != null && string.Empty != name)
                        {
                            try {
                                MergeField field = new MergeField();

                                field.Name = name;

                                switch (type)
                                {
                                    case 0:
                                        field.FieldType = MergFieldTypes.MFT_CLIENTBASED;
                                        break;
                                    case 1:
                                        field.FieldType = MergFieldTypes.MFT_PROJECTBASED;
                                        break;
                                    case 2:
                                        field.FieldType = MergFieldTypes.MFT_DIVISIONBASED;
                                        break;
                                    case 3:
                                        field.FieldType = MergFieldTypes.MFT_SECTIONBASED;
                                        break;
                                    case 4:
                                        field.FieldType = MergFieldTypes.MFT_CUSTOM;
                                        break;
                                }

                                // IsStatic is true only when FieldType ended up as MFT_CUSTOM,
                                // which type code 4 produces.
                                field.IsStatic = (field.FieldType == MergFieldTypes.MFT_CUSTOM);

                                field.FieldValue = value;

                                col.MergeFields.Add(field);
                            }
                            catch (BaseDocumentNotFoundException)
                            {
                            }
                        }
                    }
                } // using (IDataReader reader = cmd.ExecuteReader()) {
            } // using (IDbCommand cmd = conn.CreateCommand())

            return col;
        }

        /// <summary>
        /// Looks up the given project by its ID when no name is given, otherwise by its name,
        /// and returns the missing identifier along with the project number, client name and base document.
        /// </summary>
        /// <param name="name"> Name of the project; filled in when the project is looked up by ID.</param>
        /// <param name="number">  Project number (out).</param>
        /// <param name="id">The id; filled in when the project is looked up by name.</param>
        /// <param name="clientName">Name of the client for this project (out).</param>
        /// <param name="baseDoc"></param>
        internal static void GetProjectInfo(ref string name,
                                      out string number,
                                      ref int id,
                                      out string clientName,
                                      out BaseDocument baseDoc)
        {
            // Only an exact empty string selects lookup by id; a null name does not equal
            // string.Empty and goes down the name path.
            bool isLookUpById = name == string.Empty;

            // Projects and ProjectData are joined in the WHERE clause; the branch below appends
            // either the id or the name condition to it.
            string sqlstmt =
                "SELECT Projects.id, Projects.ClientName, Projects.ProjectName, Projects.doctype, ProjectData.ProjectNumber, ProjectData.UseClientBindings, ProjectData.StyleGuideID, ProjectData.SecNumFormat " +
                "FROM Projects, ProjectData " +
                "WHERE Projects.id = ProjectData.ProjectId ";

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                /* choose a query that looks up the project using the project ID
                 * or the project name.*/
                if (isLookUpById)
                {
                    cmd.CommandText = sqlstmt + "AND Projects.id = @projectId";
                    Connection.AddParameter(cmd, "@projectId", id);
                }
                else
                {
                    cmd.CommandText = sqlstmt + "AND Projects.ProjectName = @projectName";
                    Connection.AddParameter(cmd, "@projectName", name);
                }

                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    // No matching row raises ProjectNotFoundException; when several rows match a
                    // name, only the first row read is used.
                    if (!reader.Read())
                    {
                        throw new ProjectNotFoundException(
                            string.Format("Could not find e-SPECS project ({0}).", name));
                    }

                    // Only the identifier that was not supplied is overwritten: the name on an id
                    // lookup, the id on a name lookup.
                    if (isLookUpById)
                    {
                        name = OurConvert.ToString(reader["ProjectName"]).Trim();
                    }
                    else
                    {
                        id = OurConvert.ToInt(reader["id"]);
                    }

                    clientName = OurConvert.ToString(reader["ClientName"]).Trim();
                    number = OurConvert.ToString(reader["ProjectNumber"]).Trim();

                    // The base document is resolved from Projects.doctype through
                    // BaseDocuments.GetBaseDocument.
                    baseDoc = BaseDocuments.GetBaseDocument(OurConvert.ToInt(reader["doctype"]));
                }
            }
        }

        /// <summary>
        /// Returns a collection of tag names and corresponding tag value names for the given project ID,
        /// retrieved from the database.
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        internal static ProjectLevelTagCollection GetProjectLevelTags(int projectID)
        {
            ProjectLevelTagCollection tags = new ProjectLevelTagCollection();

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "usp_GetProjectLevelTagsWithTagValues";

                Connection.AddParameter(cmd, "@ProjectID", projectID);

                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    // Each row carries one tag value; rows are grouped by tag name into one
                    // ProjectLevelTag. Example: rows (Finish, true, Paint) and (Finish, true,
                    // Stain) give one tag Finish with values Paint and Stain.
                    while (reader.Read())
                    {
                        string tagName = OurConvert.ToString(reader["Name"]);
                        bool tagSelected = OurConvert.ToBoolean(reader["Selected"]);
                        string tagValue = OurConvert.ToString(reader["TagValue"]);

                        ProjectLevelTag tag;

                        // if the tag is in the collection, get it
                        if (tags.Contains(tagName))
                        {
                            tag = tags[tagName];
                        }
                        else
                        {
                            // Selected comes from the first row seen for a name; later rows with
                            // that name only add values.
                            tag = new ProjectLevelTag(tagName, tagSelected);
                            tags.Add(tag);
                        }

                        tag.TagValues.Add(tagValue);
                    }
                }
            }

            return tags;
        }

        ///<summary>
        /// returns the id of the FieldValueMerge entry belonging to the desired project and section.
        ///</summary>
        /// <param name="projectID">Id of the project.</param>
        /// <param name="sectionID"> ID of the section.</param>
        /// <param name="mergField"> ID of the merge field.</param>
        internal static int GetProjectMergeFieldValueID(int projectID, long sectionID, MergeField mergField)
        {
            // Returned when no row matches all four conditions.
            int mergeFieldValueID = -1;

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                // Value takes part in the match, so a row for the same project, section and field
                // with a different value counts as missing.
                cmd.CommandText = "SELECT [id] FROM ProjectMergeFieldValues WHERE ProjectID = @ProjectID AND " +
                                  "SectionID = @sectionID AND MergeFieldID = @FieldID  AND Value = @value";

                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@sectionID", sectionID);
                Connection.AddParameter(cmd, "@FieldID", mergField.ID);
                Connection.AddParameter(cmd, "@value", mergField.FieldValue);
                
                Connection.FormatParameters(cmd);

                object result = cmd.ExecuteScalar();

                if (result == null)
                {
                    return mergeFieldValueID;
                }
                else
                {
                    return OurConvert.ToInt(result);
                }
            }
        }

        /// <summary>
        /// Gets the specific params of the project whose name  is sent in.
        /// </summary>
        /// <param name="projectId">ID of the project.</param>
        /// <param name="projectParams">A collection that will hold the parameter information.</param>
        internal static void GetProjectParameters(int projectId, ProjectParameters projectParams)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                // Loads the ProjectData columns into projectParams; the ClientName column is
                // stored as ProjectOwner.
                cmd.CommandText = "SELECT [ClientName], [ProjectNumber], [ProjectAddress], [ProjectSuite], [ProjectCity], [ProjectState], [ProjectZip], [ProjectCountry], " +
                                   "[AddendumNumber], [IssueDate], [IssuedFor], [ProjectDate], [ProjectPhone], [ProjectFax], [ProjectEmail], [RefProject], " +
                                   "[UseClientBindings], [UnitType], [ProjectPath], [isBaseTemplate], [StyleGuideID], [SecNumFormat] FROM dbo.ProjectData ";

                cmd.CommandText += "WHERE ProjectID = @projectId";

                Connection.AddParameter(cmd, "@projectId", projectId);

                Connection.FormatParameters(cmd);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    // With no ProjectData row these fields keep whatever projectParams already
                    // held, and the later steps still run.
                    if (reader.Read())
                    {
                        projectParams.ProjectOwner = OurConvert.ToString(reader["ClientName"]).Trim();
                        projectParams.ProjectAddress = OurConvert.ToString(reader["ProjectAddress"]).Trim();
                        projectParams.ProjectSuite = Convert.ToString(reader["ProjectSuite"]).Trim();
                        projectParams.ProjectCity = Convert.ToString(reader["ProjectCity"]).Trim();
                        projectParams.ProjectState = Convert.ToString(reader["ProjectState"]).Trim();
                        projectParams.ProjectZip = Convert.ToString(reader["ProjectZip"]).Trim();
                        projectParams.ProjectCountry = OurConvert.ToString(reader["ProjectCountry"]).Trim();
                        projectParams.ProjectPhone = Convert.ToString(reader["ProjectPhone"]).Trim();
                        projectParams.ProjectFax = Convert.ToString(reader["ProjectFax"]).Trim();
                        projectParams.ProjectEmail = Convert.ToString(reader["ProjectEmail"]).Trim();
                        // Integer columns are cast straight to enums; a stored number with no
                        // matching member still comes through as that numeric value.
                        projectParams.ProjectUnits = (ProjectUnits)OurConvert.ToInt(reader["UnitType"]);
                        projectParams.ProjectPath = Convert.ToString(reader["ProjectPath"]).Trim();

                        // Flags are stored as integers; any non-zero value reads as true.
                        projectParams.IsTemplate = (OurConvert.ToInt(reader["isBaseTemplate"]) != 0);
                        projectParams.StyleGuideId = OurConvert.ToInt(reader["StyleGuideID"]);
                        projectParams.SectionNumberFormat = (SectionNumberSpacing)OurConvert.ToInt(reader["SecNumFormat"]);
                        projectParams.ReferencedProjectName = OurConvert.ToString(reader["RefProject"]).Trim();
                        projectParams.UsesProjectGroupBindings = OurConvert.ToInt(reader["UseClientBindings"]) != 0;
                        projectParams.ProjectAddendumNumber = OurConvert.ToString(reader["AddendumNumber"]).Trim();
                        projectParams.ProjectIssueDate = OurConvert.ToString(reader["IssueDate"]).Trim();
                        projectParams.ProjectIssuedFor = OurConvert.ToString(reader["IssuedFor"]).Trim();
                        projectParams.ProjectDate = OurConvert.ToString(reader["ProjectDate"]).Trim();
                    }
                }

                // The previous reader is already closed by its using block, so the command can run
                // again; Master holds the template project name.
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT Master FROM dbo.Projects WHERE id = @projectId";

                Connection.AddParameter(cmd, "@projectId", projectId);

                Connection.FormatParameters(cmd);
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        projectParams.TemplateProjectName = OurConvert.ToString(reader["Master"]).Trim();
                    }
                }

                // UniqueId should be calculated and stored the first time this project is loaded.
                var uniqueIdString = GetProjectProperty(cmd, projectId, ProjectPropertyName_UniqueId);
                if (string.IsNullOrEmpty(uniqueIdString))
                {
                    uniqueIdString = Guid.NewGuid().ToString();
                    SetProjectProperty(cmd, projectId, ProjectPropertyName_UniqueId, uniqueIdString);
                }
                // Guid.Parse throws FormatException if a stored value is not a GUID; a value
                // generated just above always parses.
                projectParams.UniqueId = Guid.Parse(uniqueIdString);
                // These getters switch cmd to stored-procedure mode, so every text query on cmd
                // has to run before them, as both queries above do. Missing or unparsable values
                // fall back to Undefined.
                projectParams.BuildingType = GetProjectEnumProperty<BuildingType>(cmd, projectId, ProjectPropertyName_BuildingType, BuildingType.Undefined);
                projectParams.LeedLevel = GetProjectEnumProperty<LeedLevel>(cmd, projectId, ProjectPropertyName_LeedLevel, LeedLevel.Undefined);
                projectParams.ConstructionBudget = GetProjectEnumProperty<ConstructionBudget>(cmd, projectId, ProjectPropertyName_ConstructionBudget, ConstructionBudget.Undefined);
                // A missing or unparsable value reads as false.
                projectParams.IsKeynoteFileSyncEnabled =
                    GetProjectBoolProperty(cmd, projectId, ProjectPropertyName_IsKeynoteFileSyncEnabled);
                projectParams.KeynoteFileName = GetProjectProperty(cmd, projectId, ProjectPropertyName_KeynoteFileName);
                bool isInfoWareEnabled;
                // Anything bool.TryParse rejects, including the empty string of a missing
                // property, counts as a first load: the flag becomes true,
                // IsFirstTimeLoadedInInfoWareSupportedClient is set, and "True" is written so
                // later loads parse it normally. Like the UniqueId step, this makes a read method
                // write to the database.
                if (!bool.TryParse(GetProjectProperty(cmd, projectId, ProjectPropertyName_IsInfoWareEnabled), out isInfoWareEnabled))
                {
                    isInfoWareEnabled = true;
                    projectParams.IsFirstTimeLoadedInInfoWareSupportedClient = true;
                    SetProjectProperty(cmd, projectId, ProjectPropertyName_IsInfoWareEnabled, isInfoWareEnabled.ToString());
                }
                projectParams.IsInfoWareEnabled = isInfoWareEnabled;
            }
        }

        /// <summary>
        /// Opens its own connection; the overload taking an IDbCommand does the same lookup on a
        /// caller's command. A missing property gives an empty string.
        /// </summary>
        internal static string GetProjectProperty(int projectID, string propertyName)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.CommandText = "usp_GetProjectProperty";

                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@PropertyName", propertyName);

                Connection.FormatParameters(cmd);

                object queryResult = cmd.ExecuteScalar();

                return queryResult == null ? string.Empty : OurConvert.ToString(queryResult);
            }
        }

        /// <summary>
        /// gets a collection of all projects.
        /// </summary>
        /// <returns>returns a Collection of Projects</returns>
        internal static ProjectCollection GetProjects()
        {
            ProjectCollection collection = new ProjectCollection();

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                // Lists every project joined to its ProjectData row; a project without one is left
                // out by the inner join. There are no parameters, so FormatParameters is not
                // called.
                cmd.CommandText =
                    "SELECT p.id, p.ProjectName, p.ClientName, pd.ProjectNumber " +
                    "FROM dbo.Projects p " +
                    "INNER JOIN dbo.ProjectData pd " +
                    "on p.id = pd.ProjectID";

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int id = OurConvert.ToInt(reader["Id"]);
                        string name = OurConvert.ToString(reader["ProjectName"]).Trim();
                        string clientName = OurConvert.ToString(reader["ClientName"]).Trim();
                        string number = OurConvert.ToString(reader["ProjectNumber"]).Trim();

                        // Projects whose trimmed name is empty are skipped.
                        if (!string.IsNullOrEmpty(name))
                        {
                            Project project = new Project(id, clientName, name, number);
                            collection.Add(project);
                        }
                    } // while (reader.Read())
                } // using (IDataReader reader = cmd.ExecuteReader())
            } // using (IDbConnection conn = ActiveServer.GetConnection())

            return collection;
        }

        /// <summary>
        /// gets a collection of projects, limiting the results returned to the client name passed in.
        /// </summary>
        /// <param name="clientName">The name of the client for whom to find projects.</param>
        /// <returns>returns a Collection of Projects</returns>
        internal static ProjectCollection GetProjects(string clientName)
        {
            ProjectCollection collection = new ProjectCollection();

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                /* pull out projects, only choosing the projects info where
                 * the client names equal the one passed in.
                 */
                cmd.CommandText = 
                    "SELECT p.id, p.ProjectName, p.ClientName, pd.ProjectNumber " + 
                    "FROM dbo.Projects p " +
                    "INNER JOIN dbo.ProjectData pd on p.id = pd.ProjectID AND p.ClientName = @clientName";

                // The client filter sits in the inner join's condition, which here has the same
                // effect as a WHERE clause.
                Connection.AddParameter(cmd, "@clientName", clientName);

                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int id = OurConvert.ToInt(reader["Id"]);
                        string name = OurConvert.ToString(reader["ProjectName"]).Trim();
                        string number = OurConvert.ToString(reader["ProjectNumber"]).Trim();
                        
                        if (name != null && string.Empty != name)
                        {
                            // The Project receives the clientName argument rather than the column
                            // value that the filter matched against.
                            Project project = new Project(id, clientName, name, number);
                            collection.Add(project);
                        }
                    } // while (reader.Read())
                } // using (IDataReader reader = cmd.ExecuteReader())
            } // using (IDbConnection conn = ActiveServer.GetConnection())

            return collection;
        }

        /// <summary>
        /// Gets the list of projects that are compatible with the given one as referenced projects.
        /// </summary>
        /// <param name="projectName">Name of the project.</param>
        /// <param name="projectFormat">Format of the project: Manual/MasterFormat.</param>
        internal static List<string> GetReferenceProjectsCompatibleWith(string projectName, MasterFormat projectFormat)
        {
            List<string> refProjects = new List<string>();

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                // Names every project whose base document type has the format id projectFormat,
                // except the one named projectName, sorted by name. The query names the ESPECS and
                // especs_system databases explicitly, so it reads both regardless of the
                // connection's default database.
                cmd.CommandText =
                    "SELECT ProjectName FROM ESPECS.dbo.ProjectData pd " +
                    "INNER JOIN especs_system.dbo.DocTypes dt " +
                    "ON pd.ProjectName != @ProjectName " +
                    "AND dt.DocType = pd.DocType " +
                    "AND dt.FormatID = @ProjectFormat " +
                    "ORDER BY ProjectName";

                Connection.AddParameter(cmd, "@ProjectName", projectName);
                Connection.AddParameter(cmd, "@ProjectFormat", projectFormat);

                Connection.FormatParameters(cmd);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Convert.ToString maps NULL to an empty string before Trim.
                        string project = Convert.ToString(reader["ProjectName"]).Trim();
                        refProjects.Add(project);
                    } // while (reader.Read())
                } // using (IDataReader reader = cmd.ExecuteReader())
            } // using (IDbConnection conn = ActiveServer.GetConnection())

            return refProjects;
        }

        internal static int GetSectionCount(int projectID)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                // Counts only this project's rows in Sections.
                cmd.CommandText = "SELECT COUNT(id) FROM Sections WHERE ProjectID = @projectID";

                Connection.AddParameter(cmd, "@ProjectID", projectID);

                Connection.FormatParameters(cmd);

                return OurConvert.ToInt(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Gets the list of template projects that are compatible with the given one.
        /// </summary>
        /// <param name="projectName">Name of the project.</param>
        /// <param name="projectFormat">Format of the project: Manual/MasterFormat.</param>
        internal static List<string> GetTemplateProjectsCompatibleWith(string projectName, MasterFormat projectFormat)
        {
            List<string> templateProjects = new List<string>();

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                // Same query as GetReferenceProjectsCompatibleWith plus the isBaseTemplate = 1
                // condition, so only template projects are listed.
                cmd.CommandText =
                    "SELECT ProjectName FROM ESPECS.dbo.ProjectData pd " +
                    "INNER JOIN especs_system.dbo.DocTypes dt " +
                    "ON pd.ProjectName != @ProjectName " +
                    "AND pd.isBaseTemplate = 1 " +
                    "AND dt.DocType = pd.DocType " +
                    "AND dt.FormatID = @ProjectFormat " +
                    "ORDER BY ProjectName";

                Connection.AddParameter(cmd, "@ProjectName", projectName);
                Connection.AddParameter(cmd, "@ProjectFormat", projectFormat);

                Connection.FormatParameters(cmd);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string project = Convert.ToString(reader["ProjectName"]).Trim();
                        templateProjects.Add(project);
                    } // while (reader.Read())
                } // using (IDataReader reader = cmd.ExecuteReader())
            } // using (IDbConnection conn = ActiveServer.GetConnection())

            return templateProjects;
        }

        /// <summary>
        /// Adds a section to a project given the various related ids to do so.
        /// </summary>
        /// <param name="projectID">The id of the project in e-SPECS.</param>
        /// <param name="projectBaseDocID">the id of the base document in e-SPECS. </param>
        /// <param name="sectionID">The id of the section in e-SPECS.</param>
        /// <param name="DocType">the type of the document, Manual or not.</param>
        /// <param name="Name">The name of the section.</param>
        internal static void InsertSection(int projectID, int projectBaseDocID, string sectionID, string DocType,
                                           string Name)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                // Inserts one Sections row with markup, archive and keynote flags all starting at
                // 0.
                cmd.CommandText = "INSERT INTO Sections( ProjectID, DocType, Origin, SectionNumber, SectionName, MarkupFlag, ArchiveFlag, KeynoteFlag ) ";
                cmd.CommandText += " VALUES(@ProjectID, @DocType, @Origin, @SectionNumber, @SectionName, @MarkupFlag, @ArchiveFlag, @KeynoteFlag )";

                Connection.AddParameter(cmd, "@ProjectID", projectID);
                // Mapping to keep in mind: the DocType column receives projectBaseDocID, and the
                // Origin column receives the string argument named DocType.
                Connection.AddParameter(cmd, "@DocType", projectBaseDocID);
                Connection.AddParameter(cmd, "@Origin", DocType);
                Connection.AddParameter(cmd, "@SectionNumber", sectionID);
                Connection.AddParameter(cmd, "@SectionName", Name);
                Connection.AddParameter(cmd, "@MarkupFlag", 0);
                Connection.AddParameter(cmd, "@ArchiveFlag", 0);
                Connection.AddParameter(cmd, "@KeynoteFlag", 0);

                Connection.FormatParameters(cmd);

                cmd.ExecuteNonQuery();
            } // using (IDbConnection conn = ActiveServer.GetConnection())
        }

        /// <summary>
        /// This method will be executed when a section is added, and an entry needs to be made in the 
        /// project's SectionData table.
        /// </summary>
        /// <param name="projectID">Id of the project.</param>
        /// <param name="sectionID">the id of the section in e-SPECS.</param>
        /// <param name="DocType">the type of the document, Manual or not.</param>
        /// <param name="styleFlag">Obsolete.</param>
        /// <param name="rtf"> some section content.</param>
        internal static void InsertSectionData(int projectID, string sectionID, string DocType, string styleFlag, string rtf)
        {
            // rtf is encoded as ASCII, one byte per character, so non-ASCII characters are stored
            // as '?'; a null rtf throws here, before any connection is opened.
            byte[] encodedString = new ASCIIEncoding().GetBytes(rtf);

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                cmd.CommandText = "INSERT INTO SectionData( ProjectID, DocType, SectionNumber, DataLength, SectionData, MarkupFlag, ArchiveFlag, StyleID, NeedReapplyChecklist ) ";
                cmd.CommandText += " VALUES(@ProjectID, @DocType, @SectionNumber, @DataLength, @SectionRTF, @MarkupFlag , @ArchiveFlag,  @StyleID, @NeedReapplyChecklist)";

                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@DocType", DocType);
                Connection.AddParameter(cmd, "@SectionNumber", sectionID);
                // DataLength is the character count, which equals the byte count under ASCII: a
                // 7-character string gives 7 bytes and DataLength 7.
                Connection.AddParameter(cmd, "@DataLength", rtf.Length);
                Connection.AddParameter(cmd, "@SectionRTF", encodedString);
                Connection.AddParameter(cmd, "@MarkupFlag", 0);
                Connection.AddParameter(cmd, "@ArchiveFlag", 0);
                Connection.AddParameter(cmd, "@StyleID", styleFlag);
                Connection.AddParameter(cmd, "@NeedReapplyChecklist", 0);

                Connection.FormatParameters(cmd);

                cmd.ExecuteNonQuery();
            }
        }

        internal static void RemoveSection(int projectID, long sectionID)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "usp_DeleteProjectSection";

                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@SectionNumber", sectionID);

                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Renames a project wherever its name is stored, matching by name rather than id, so every
        /// row carrying oldName in these columns changes.
        /// </summary>
        internal static void RenameProject(string oldName, string newName)
        {
            IDbTransaction tran = null;

            try
            {
                using (IDbConnection conn = ActiveServer.GetConnection())
                {
                    IDbCommand cmd = conn.CreateCommand();

                    tran = conn.BeginTransaction();
                    cmd.Transaction = tran;

                    // Step 1: the project's own ProjectData row.
                    cmd.CommandText = "UPDATE dbo.ProjectData SET ProjectName = @newName WHERE ProjectName = @oldName";

                    Connection.AddParameter(cmd, "@oldName", oldName);
                    Connection.AddParameter(cmd, "@newName", newName);

                    Connection.FormatParameters(cmd);

                    cmd.ExecuteNonQuery();

                    cmd.Parameters.Clear();

                    // Step 2: projects that reference this one keep pointing at it under the new
                    // name.
                    cmd.CommandText = "UPDATE dbo.ProjectData SET RefProject = @newName WHERE RefProject = @oldName";

                    Connection.AddParameter(cmd, "@oldName", oldName);
                    Connection.AddParameter(cmd, "@newName", newName);

                    Connection.FormatParameters(cmd);

                    cmd.ExecuteNonQuery();

                    cmd.Parameters.Clear();

                    // Step 3: projects using it as their template (Master) are updated the same
                    // way.
                    cmd.CommandText = "UPDATE dbo.Projects SET Master = @newName WHERE Master = @oldName";

                    Connection.AddParameter(cmd, "@oldName", oldName);
                    Connection.AddParameter(cmd, "@newName", newName);

                    Connection.FormatParameters(cmd);

                    cmd.ExecuteNonQuery();
                    
                    cmd.Parameters.Clear();

                    // Step 4: the Projects row itself. All four updates share one transaction, so
                    // either every name changes or none does.
                    cmd.CommandText = "UPDATE dbo.Projects SET ProjectName = @newName WHERE ProjectName = @oldName";

                    Connection.AddParameter(cmd, "@oldName", oldName);
                    Connection.AddParameter(cmd, "@newName", newName);

                    Connection.FormatParameters(cmd);

                    cmd.ExecuteNonQuery();

                    tran.Commit();
                }
            }
            catch (Exception)
            {
                Connection.RollBackTransaction(tran);
                throw;
            }
        }

        /// <summary>
        /// Stored under the SpecsIntactJob property key, which GetAssociatedSpecsIntactJob reads
        /// back.
        /// </summary>
        internal static void SetAssociatedSpecsIntactJob(int projectID, string jobName)
        {
            SetProjectProperty(projectID, ProjectPropertyName_SpecsIntactJob, jobName);
        }

        internal static void SetCalloffsFromBindings(int projectID, int bindingDocumentID,
                                                     string bindingClientName, bool includeAssemblies)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "usp_SetCalloffsFromBindings";

                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@BindingDocumentID", bindingDocumentID);
                Connection.AddParameter(cmd, "@BindingClientName", bindingClientName);
                Connection.AddParameter(cmd, "@IncludeAssemblies", includeAssemblies);

                cmd.CommandTimeout = 180;

                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Opens a connection only to hand a fresh command to the IDbCommand overload.
        /// </summary>
        internal static void SetProjectProperty(int projectID, string propertyName, string propertyValue)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                SetProjectProperty(conn.CreateCommand(), projectID, propertyName, propertyValue);
            }
        }

        /// <summary>
        /// Replaces the project's level tags: existing ones are deleted first, then each tag's name
        /// and Selected flag are inserted on the same connection; tag values are not written here.
        /// An empty collection leaves the project with no level tags, and with no transaction a
        /// failure partway keeps only the tags inserted so far.
        /// </summary>
        internal static void StoreProjectLevelTags(int projectID, ProjectLevelTagCollection tags)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                DeleteProjectLevelTags(conn, projectID);

                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;

                // One command serves every insert; its parameters are cleared at the top of each
                // iteration.
                foreach (ProjectLevelTag tag in tags)
                {
                    cmd.CommandText = "usp_InsertProjectLevelTag";

                    cmd.Parameters.Clear();

                    Connection.AddParameter(cmd, "@ProjectID", projectID);
                    Connection.AddParameter(cmd, "@Name", tag.Name);
                    Connection.AddParameter(cmd, "@Selected", tag.Selected);

                    Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Updates the FieldValue entry for the given integer ID
        /// </summary>
        /// <param name="projectID">ID of the project.</param>
        /// <param name="field">The field whose value we will update.</param>
        internal static void UpdateCustomMergeFieldValue(int projectID, MergeField field)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                // Changes Value only where a row already exists; with no row nothing is inserted.
                // AddCustomMergeField calls this after finding the row.
                cmd.CommandText = "UPDATE MergeFieldValues SET Value = @value WHERE ProjectID = @ProjectID AND MergeFieldID = @FieldID";

                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@FieldID", field.ID);
                Connection.AddParameter(cmd, "@value", field.FieldValue);

                Connection.FormatParameters(cmd);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Updates the FieldValue entry for the given integer ID
        /// </summary>
        /// <param name="projectID">ID of the project.</param>
        /// <param name="sectionID">The secion to which this entry belongs.</param>
        /// <param name="field">The field whose value we will update.</param>
        internal static void UpdateProjectCustomMergeFieldValue(int projectID, long sectionID, MergeField field)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                // Matches without comparing the old value, unlike GetProjectMergeFieldValueID, so
                // it changes a value that AddProjectCustomMergeFieldValue would leave in place.
                cmd.CommandText = "UPDATE ProjectMergeFieldValues SET Value = @value WHERE ProjectID = @ProjectID AND " + 
                    "SectionID = @sectionID AND MergeFieldID = @FieldID";

                Connection.AddParameter(cmd, "@value", field.FieldValue);
                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@sectionID", sectionID);
                Connection.AddParameter(cmd, "@FieldID", field.ID);

                Connection.FormatParameters(cmd);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Saves edited project settings in one transaction: the template name on Projects, the
        /// ProjectData columns, the style guide link and the named properties, committed only if
        /// all four steps succeed.
        /// </summary>
        internal static void UpdateProjectParameters(int projectId, string projectNumber, ProjectParameters projectParams)
        {
            IDbTransaction tran = null;

            try
            {
                using (IDbConnection conn = ActiveServer.GetConnection())
                {
                    IDbCommand cmd = conn.CreateCommand();
                    tran = conn.BeginTransaction();
                    cmd.Transaction = tran;

                    // Master holds the template project name, as CreateProject set it.
                    cmd.CommandText = "UPDATE dbo.Projects SET Master = @templateProjectName " +
                                      "WHERE id = @projectId";

                    Connection.AddParameter(cmd, "@templateProjectName", projectParams.TemplateProjectName);
                    Connection.AddParameter(cmd, "@projectId", projectId);

                    Connection.FormatParameters(cmd);

                    cmd.ExecuteNonQuery();

                    cmd.Parameters.Clear();

                    // Not touched here: ProjectName, DocType, margins, headers, footers, graphics,
                    // font sizes, StyleGuideDate and FormatVersion, which keep the values
                    // CreateProject wrote.
                    cmd.CommandText = "UPDATE dbo.ProjectData SET ClientName = @ownerName, ProjectNumber = @projectNumber, " +
                                       "ProjectAddress = @projectAddress, ProjectSuite = @projectSuite, " +
                                       "ProjectCity = @projectCity, ProjectState = @projectState, ProjectZip = @projectZip, " +
                                       "ProjectCountry = @projectCountry, AddendumNumber = @addendumNumber, IssueDate = @issueDate, " +
                                       "IssuedFor = @issuedFor, ProjectDate = @projectDate, " +
                                       "ProjectPhone = @projectPhone, ProjectFax = @projectFax, ProjectEmail = @projectEmail, RefProject = @refProject, " +
                                       "UseClientBindings = @useClientBindings, UnitType = @unitType, ProjectPath = @projectPath, " +
                                       "isBaseTemplate=@isBaseTemplate, StyleGuideID=@styleGuideID, SecNumFormat=@secNumFormat " +
                                       "WHERE ProjectID = @projectId";

                    Connection.AddParameter(cmd, "@projectId", projectId);
                    Connection.AddParameter(cmd, "@ownerName", projectParams.ProjectOwner);
                    Connection.AddParameter(cmd, "@projectNumber", projectNumber);
                    Connection.AddParameter(cmd, "@projectAddress", projectParams.ProjectAddress);
                    Connection.AddParameter(cmd, "@projectSuite", projectParams.ProjectSuite);
                    Connection.AddParameter(cmd, "@projectCity", projectParams.ProjectCity);
                    Connection.AddParameter(cmd, "@projectState", projectParams.ProjectState);
                    Connection.AddParameter(cmd, "@projectZip", projectParams.ProjectZip);
                    Connection.AddParameter(cmd, "@projectCountry", projectParams.ProjectCountry);
                    Connection.AddParameter(cmd, "@addendumNumber", projectParams.ProjectAddendumNumber);
                    Connection.AddParameter(cmd, "@issueDate", projectParams.ProjectIssueDate);
                    Connection.AddParameter(cmd, "@issuedFor", projectParams.ProjectIssuedFor);
                    Connection.AddParameter(cmd, "@projectDate", projectParams.ProjectDate);
                    Connection.AddParameter(cmd, "@projectPhone", projectParams.ProjectPhone);
                    Connection.AddParameter(cmd, "@projectFax", projectParams.ProjectFax);
                    Connection.AddParameter(cmd, "@projectEmail", projectParams.ProjectEmail);
                    Connection.AddParameter(cmd, "@refProject", projectParams.ReferencedProjectName);
                    Connection.AddParameter(cmd, "@useClientBindings", projectParams.UsesProjectGroupBindings);
                    Connection.AddParameter(cmd, "@unitType", projectParams.ProjectUnits);
                    Connection.AddParameter(cmd, "@projectPath", projectParams.ProjectPath);
                    Connection.AddParameter(cmd, "@isBaseTemplate", projectParams.IsTemplate);
                    Connection.AddParameter(cmd, "@styleGuideId", projectParams.StyleGuideId);
                    Connection.AddParameter(cmd, "@secNumFormat", projectParams.SectionNumberFormat);

                    Connection.FormatParameters(cmd);

                    cmd.ExecuteNonQuery();

                    cmd.Parameters.Clear();

                    // Updates the row CreateProject inserted; if the project has none, no row
                    // changes.
                    cmd.CommandText = "UPDATE dbo.ProjectStyleGuides SET StyleSheetID = @styleGuideId " +
                                       "WHERE ProjectID = @projectId";

                    Connection.AddParameter(cmd, "@styleGuideId", projectParams.StyleGuideId);
                    Connection.AddParameter(cmd, "@projectId", projectId);

                    Connection.FormatParameters(cmd);

                    cmd.ExecuteNonQuery();
                    
                    // Runs last on the same command and transaction and overwrites each of the six
                    // properties through usp_SetProjectProperty.
                    SetProjectProperties(projectParams, cmd, projectId);

                    tran.Commit();
                }
            }
            catch (Exception)
            {
                Connection.RollBackTransaction(tran);
                throw;
            }
        }

        /// <summary>
        /// takes an array of bytes and updates the data for a section with the contents.
        /// </summary>
        /// <param name="projectID">the id of the project assigned by e-SPECS.</param>
        /// <param name="sectionID">the id of the section assigned by e-SPECS.</param>
        /// <param name="blob">data that will be stored in the sectionData's SectionData column.</param>
        internal static void UpdateSectionDataRaw(int projectID, string sectionID, byte[] blob)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                // Replaces the blob and sets DataLength to its byte length; every SectionData row
                // with this project and section number is updated, whatever its DocType.
                cmd.CommandText = "UPDATE SectionData SET SectionData = @SectionData, DataLength = @DataLength WHERE ProjectID = @ProjectID AND SectionNumber = @SectionNumber";

                Connection.AddParameter(cmd, "@SectionData", blob);
                Connection.AddParameter(cmd, "@DataLength", blob.Length);
                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@SectionNumber", sectionID);

                Connection.FormatParameters(cmd);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Uses the caller's open connection so StoreProjectLevelTags can delete and re-insert
        /// without opening a second one.
        /// </summary>
        private static void DeleteProjectLevelTags(IDbConnection conn, int projectID)
        {
            IDbCommand cmd = conn.CreateCommand();
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "usp_DeleteProjectLevelTags";

            cmd.Parameters.Clear();
            Connection.AddParameter(cmd, "@ProjectID", projectID);

            Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Reads through the caller's command, which is left in stored-procedure mode.
        /// bool.TryParse accepts "true" or "false" in any letter case; anything else, including a
        /// missing property, gives defaultValue.
        /// </summary>
        internal static bool GetProjectBoolProperty(IDbCommand cmd, int projectID, string propertyName, bool defaultValue = false)
        {
            string projectEnumProperty = GetProjectProperty(cmd, projectID, propertyName);
            bool buildingType;
            if (!bool.TryParse(projectEnumProperty, out buildingType))
            {
                buildingType = defaultValue;
            }
            return buildingType;
        }

        /// <summary>
        /// Enum.TryParse accepts member names (case-sensitive) and numeric strings, so "3" parses
        /// even if no member has that value; on failure the result is defaultValue, which is
        /// default(TEnum) when omitted.
        /// </summary>
        internal static TEnum GetProjectEnumProperty<TEnum>(IDbCommand cmd, int projectID, string propertyName, TEnum defaultValue = default(TEnum)) where TEnum : struct
        {
            TEnum buildingType;
            if (!Enum.TryParse(GetProjectProperty(cmd, projectID, propertyName), out buildingType))
            {
                buildingType = defaultValue;
            }
            return buildingType;
        }

        /// <summary>
        /// Connection-opening form with no fallback argument: when parsing fails the out value is
        /// default(TEnum), the zero value.
        /// </summary>
        internal static TEnum GetProjectEnumProperty<TEnum>(int projectID, string propertyName) where TEnum : struct
        {
            TEnum buildingType;
            Enum.TryParse(GetProjectProperty(projectID, propertyName), out buildingType);
            return buildingType;
        }

        /// <summary>
        /// Lets GetProjectParameters and the typed getters run several lookups on one command
        /// instead of opening a connection each.
        /// </summary>
        internal static string GetProjectProperty(IDbCommand cmd, int projectID, string propertyName)
        {
            // Clearing first keeps parameters from whatever the caller ran before out of this
            // call.
            cmd.Parameters.Clear();
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.CommandText = "usp_GetProjectProperty";

            Connection.AddParameter(cmd, "@ProjectID", projectID);
            Connection.AddParameter(cmd, "@PropertyName", propertyName);

            Connection.FormatParameters(cmd);

            object queryResult = cmd.ExecuteScalar();

            // ExecuteScalar returns null when the procedure yields no row, which becomes an empty
            // string that callers treat as "not set".
            if (queryResult != null)
            {
                return OurConvert.ToString(queryResult);
            }

            return string.Empty;
        }

        /// <summary>
        /// Writes six properties in a fixed order on the caller's command, sharing its transaction
        /// if it has one; the command ends in stored-procedure mode.
        /// </summary>
        private static void SetProjectProperties(ProjectParameters projectParams, IDbCommand cmd, int projectId)
        {
            // Don't delete project properties first because they don't exist yet for a new project.
            SetProjectProperty(cmd, projectId, ProjectPropertyName_BuildingType,
                               projectParams.BuildingType.ToString());
            // Enums are stored by name through ToString, which is what Enum.TryParse reads back;
            // booleans are stored as "True" or "False".
            SetProjectProperty(cmd, projectId, ProjectPropertyName_LeedLevel, projectParams.LeedLevel.ToString());
            SetProjectProperty(cmd, projectId, ProjectPropertyName_ConstructionBudget,
                               projectParams.ConstructionBudget.ToString());
            SetProjectProperty(cmd, projectId, ProjectPropertyName_IsKeynoteFileSyncEnabled,
                               projectParams.IsKeynoteFileSyncEnabled.ToString());
            SetProjectProperty(cmd, projectId, ProjectPropertyName_KeynoteFileName,
                               projectParams.KeynoteFileName);
            SetProjectProperty(cmd, projectId, ProjectPropertyName_IsInfoWareEnabled,
                               projectParams.IsInfoWareEnabled.ToString());
        }

        /// <summary>
        /// Each call clears parameters, switches cmd to stored-procedure mode and executes once;
        /// the previous CommandType and text are not restored.
        /// </summary>
        internal static void SetProjectProperty(IDbCommand cmd, int projectID, string propertyName, string propertyValue)
        {
            cmd.Parameters.Clear();
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.CommandText = "usp_SetProjectProperty";

            Connection.AddParameter(cmd, "@ProjectID", projectID);
            Connection.AddParameter(cmd, "@PropertyName", propertyName);
            Connection.AddParameter(cmd, "@PropertyValue", propertyValue);

            Connection.FormatParameters(cmd);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Marks the listed tags selected for one section and records the selection origin; tags
        /// not in the list keep their current Selected value.
        /// </summary>
        private static void StoreTagSelection(int projectID, long sectionID, ICollection<int> selectedTagIDs, SelectionOrigin selectionOrigin)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("UPDATE dbo.ProjectTags SET Selected = 1, SelectionOrigin = @SelectionOrigin WHERE ProjectID = @ProjectID AND SectionNumber = @SectionID AND TagID IN (");
            // Despite its name, the flag means "an id has already been written": it turns true
            // after the first id so each later id is preceded by a comma. Example: ids 3, 7, 9
            // give "TagID IN (3,7,9)".
            bool first = false;
            foreach (int selectedTagID in selectedTagIDs)
            {
                if (first) sqlBuilder.Append(",");
                sqlBuilder.Append(selectedTagID);
                first = true;
            }
            // Needs at least one id, since with none the list would be empty; the caller in this
            // class checks Count > 0 first.
            sqlBuilder.Append(")");

            // Ids go into the text as integers while origin, project and section go in as
            // parameters; this runs on a default connection, not the base-document connection
            // AddSectionFromBaseDocument used.
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                cmd.CommandText = sqlBuilder.ToString();
                Connection.AddParameter(cmd, "@SelectionOrigin", selectionOrigin);
                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@SectionID", sectionID);

                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                cmd.ExecuteNonQuery();
            }
        }

        #endregion Internal Methods
    }
}
