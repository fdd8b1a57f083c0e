/*
 * Reads and writes the permission data held in the especs_system database through static methods
 * covering a system flag that switches permissions on, user groups, users, per-user and per-group
 * item/action permission grids, and per-user and per-group document-type (master) permissions.
 * Each method opens its own connection from ActiveServer inside a using block and builds a single
 * command, so the class keeps no state between calls. Most commands are passed to
 * Connection.FormatParameters with the active connection type before they run. Permission sets are
 * stored as one row per combination, and the Insert methods only add rows, so replacing a set
 * means calling the matching Delete method for the same id first. The tables hold text tags from
 * PermissionsItem, PermissionsAction and PermissionsMasterAction, and the Load methods map them
 * back to enum values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Belmebex.Connectivity;
using Belmebex.Connectivity.Servers;
using Belmebex.Utilities;
using Belmebex.UserPermissions;

namespace Belmebex.UserPermissions.Dalc
{
    public static class PermissionsDalc
    {
        //------------------------------------------------------------------
        // SYSTEM PROPERTY METHODS
        //------------------------------------------------------------------

        private static void IncludePermissionsProperty()
        {
            // Seeds the EnablePermissions row with NO only when it is missing, in one conditional
            // statement, so an existing value is never overwritten and a database without the row
            // starts with permissions switched off.
            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "IF NOT EXISTS (SELECT * FROM dbo.SystemProperties WHERE PropertyName = 'EnablePermissions')";
                cmd.CommandText += " INSERT INTO dbo.SystemProperties (PropertyName, PropertyValue) VALUES ('EnablePermissions', 'NO')";
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
                cmd.ExecuteNonQuery();
            }
        }

        // true if permissions are enabled (editable)
        public static bool GetPermissionsEnabled()
        {
            IncludePermissionsProperty();        // insure property exists if necessary

            bool enabled = false;

            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT PropertyValue FROM dbo.SystemProperties WHERE PropertyName = 'EnablePermissions'";
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        // The comparison is exact and case-sensitive: only the string YES turns
                        // the flag on, and any other stored value, or no row at all, leaves it
                        // false.
                        if ((string)reader["PropertyValue"] == "YES")
                        {
                            enabled = true;
                        }
                    }
                }
            }

            return enabled;
        }

        /// <summary>
        /// Seeding first matters here: without the row, the UPDATE would match nothing and the
        /// setting would be dropped without an error.
        /// </summary>
        public static void SetPermissionsEnabled(bool enabled)
        {
            IncludePermissionsProperty();         // insure property exists if necessary

            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "UPDATE dbo.SystemProperties SET PropertyValue = @enabled WHERE PropertyName = 'EnablePermissions'";
                // True is stored as YES and false as NO, the two values GetPermissionsEnabled
                // tells apart.
                Connection.AddParameter(cmd, "@enabled", enabled ? "YES" : "NO");
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
                cmd.ExecuteNonQuery();
            }
        }

        //------------------------------------------------------------------
        // USERGROUP METHODS
        //------------------------------------------------------------------

        public static int InsertUserGroup(String groupname)
        {
            // Stays 0 when the INSERT returns no row, the same value FindUserGroup uses for a name
            // that is not found.
            int groupid = 0;

            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "INSERT INTO dbo.UserGroups (GroupName) ";       // OUTPUT row! Don't remove the following space!
                // The OUTPUT clause sits between the column list and VALUES, as SQL Server
                // requires, and makes the INSERT return the GroupID the database assigned as a
                // one-row result that ExecuteScalar picks up.
                cmd.CommandText += " OUTPUT inserted.GroupID ";
                cmd.CommandText += "VALUES (@groupname)";

                Connection.AddParameter(cmd, "@groupname", groupname);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                Object result = cmd.ExecuteScalar();
                // ExecuteScalar gives null only when no row comes back; the cast expects the
                // column to arrive as an int.
                if (result != null)
                    groupid = (int)result;
            }

            return groupid;
        }

        /// <summary>
        /// Removes only the UserGroups row; the group's rows in GroupPermissions and
        /// GroupMasterPermissions are cleared by their own Delete methods, and users holding this
        /// GroupID are not changed here.
        /// </summary>
        public static void DeleteUserGroup(int groupid)
        {
            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "DELETE FROM dbo.UserGroups WHERE GroupID = @groupid";
                Connection.AddParameter(cmd, "@groupid", groupid);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
                cmd.ExecuteNonQuery();
            }
        }

        // find usergroup id from name; returns 0 if not found
        public static int FindUserGroup(String groupname)
        {
            int result = 0;

            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT GroupID FROM dbo.UserGroups WHERE GroupName = @groupname";
                Connection.AddParameter(cmd, "@groupname", groupname);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    // Only the first row is read, so if several groups share a name, the id
                    // returned is whichever row the database yields first.
                    if (reader.Read())
                    {
                        result = OurConvert.ToInt(reader["GroupID"]);
                    }
                }
            }

            return result;
        }
        
        // load user groups sorted by name
        public static List<UserGroup> LoadUserGroups()
        {
            List <UserGroup> groups = new List<UserGroup>();

            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                // The database orders by the stored names; trimming happens after reading, so the
                // list order follows the untrimmed values.
                cmd.CommandText = "SELECT GroupID, GroupName FROM dbo.UserGroups ORDER BY GroupName";

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        UserGroup group = new UserGroup();
                        group.GroupID = OurConvert.ToInt(reader["GroupID"]);
                        group.GroupName = OurConvert.ToString(reader["GroupName"]).Trim();
                        groups.Add(group);
                    }
                }
            }

            return groups;
        }

        //------------------------------------------------------------------
        // USER METHODS
        //------------------------------------------------------------------

        public static void InsertUser(User user)
        {
            // Writes a new Users row and stores the database-assigned UserID back into the passed
            // object, so the caller's User identifies the row afterwards.
            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "INSERT INTO dbo.Users (LoginName, GroupID, FirstName, LastName, IsAdministrator, Password) ";      // OUTPUT row! Don't remove the following space!
                // Same OUTPUT placement as in InsertUserGroup, here returning the new UserID.
                cmd.CommandText += " OUTPUT inserted.UserID ";
                cmd.CommandText += "VALUES (@loginname, @groupid, @firstname, @lastname, @isadministrator, @password)";

                Connection.AddParameter(cmd, "@loginname", user.LoginName);
                Connection.AddParameter(cmd, "@groupid", user.GroupID);
                Connection.AddParameter(cmd, "@firstname", user.FirstName);
                Connection.AddParameter(cmd, "@lastname", user.LastName);
                Connection.AddParameter(cmd, "@isadministrator", user.IsAdministrator);
                Connection.AddParameter(cmd, "@password", user.Password);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                Object result = cmd.ExecuteScalar();
                // 0 marks that no id came back, matching the not-found value used elsewhere in
                // this class.
                user.UserID = (result != null) ? (int)result : 0;
            }
        }

        /// <summary>
        /// Overwrites every column, including LoginName, of the row whose UserID matches, so the
        /// User must carry all current values; a UserID with no row updates nothing and raises no
        /// error.
        /// </summary>
        public static void UpdateUser(User user)
        {
            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "UPDATE dbo.Users SET GroupID = @groupid, LoginName = @loginName, FirstName = @firstname, LastName = @lastname, IsAdministrator = @isadministrator, Password = @password WHERE UserID = @userid";

                Connection.AddParameter(cmd, "@groupid", user.GroupID);
                Connection.AddParameter(cmd, "@loginname", user.LoginName);
                Connection.AddParameter(cmd, "@firstname", user.FirstName);
                Connection.AddParameter(cmd, "@lastname", user.LastName);
                Connection.AddParameter(cmd, "@isadministrator", user.IsAdministrator);
                Connection.AddParameter(cmd, "@password", user.Password);
                Connection.AddParameter(cmd, "@userid", user.UserID);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Keyed by login name, so every row with that name is removed. The user's permission rows
        /// are cleared by DeleteUserPermissions and DeleteUserMasterPermissions, which take the
        /// UserID, so read that id with LoadUser before deleting.
        /// </summary>
        public static void DeleteUser(String loginname)
        {
            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "DELETE FROM dbo.Users WHERE LoginName = @loginname";
                Connection.AddParameter(cmd, "@loginname", loginname);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns null when no row has the login name; otherwise it builds a User from the first
        /// matching row, with the text columns trimmed and IsAdministrator read as an integer where
        /// any nonzero value means true.
        /// </summary>
        public static User LoadUser(String loginname)
        {
            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT UserID, GroupID, FirstName, LastName, IsAdministrator, Password FROM dbo.Users WHERE LoginName = @loginname";
                Connection.AddParameter(cmd, "@loginname", loginname);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        int userid = OurConvert.ToInt(reader["UserID"]);
                        int groupid = OurConvert.ToInt(reader["GroupID"]);
                        String firstname = OurConvert.ToString(reader["FirstName"]).Trim();
                        String lastname = OurConvert.ToString(reader["LastName"]).Trim();
                        bool isadministrator = OurConvert.ToInt(reader["IsAdministrator"]) != 0;
                        String password = OurConvert.ToString(reader["Password"]).Trim();

                        // The login name in the result is the argument, not the stored column, so
                        // it keeps the caller's spacing and casing.
                        return new User(userid, loginname, groupid, firstname, lastname, isadministrator, password);
                    }
                }
            }

            return null;
        }

        // load users sorted by name
        public static List<User> LoadUsers(int groupid)
        {
            List<User> users = new List<User>();

            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                // Sorted by LoginName, not by first or last name; GroupID is not selected because
                // every row matches the argument, which is copied into each User below.
                cmd.CommandText = "SELECT UserID, LoginName, FirstName, LastName, IsAdministrator, Password FROM dbo.Users WHERE GroupID = @groupid ORDER BY LoginName";
                Connection.AddParameter(cmd, "@groupid", groupid);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        User user = new User();
                        user.GroupID = groupid;
                        user.UserID = OurConvert.ToInt(reader["UserID"]);
                        user.LoginName = OurConvert.ToString(reader["LoginName"]).Trim();
                        user.FirstName = OurConvert.ToString(reader["FirstName"]).Trim();
                        user.LastName = OurConvert.ToString(reader["LastName"]).Trim();
                        user.IsAdministrator = OurConvert.ToInt(reader["IsAdministrator"]) != 0;
                        user.Password = OurConvert.ToString(reader["Password"]).Trim();
                        users.Add(user);
                    }
                }
            }

            return users;
        }

        // return number of administrator users
        public static int AdminUserCount()
        {
            int count = 0;

            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                // Nonzero counts as administrator, the same reading the Load methods apply to
                // IsAdministrator.
                cmd.CommandText = "SELECT COUNT(*) AS Count FROM dbo.Users WHERE IsAdministrator != 0";
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    // COUNT(*) always yields exactly one row, so the loop body runs once, and the
                    // result is 0 when no user is an administrator.
                    while (reader.Read())
                    {
                        count = OurConvert.ToInt(reader["Count"]);
                    }
                }
            }

            return count;
        }

        //------------------------------------------------------------------
        // USER PERMISSION METHODS
        //------------------------------------------------------------------

        public static void InsertUserPermissions(int userid, Permissions permits)
        {
            // Writes the full grid for the user, one row per item/action pair whether granted or
            // not; existing rows are left in place, so call DeleteUserPermissions first when
            // replacing a set.
            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                // The loop indexes go both to getTag and, cast, to PermissionsItemType and
                // PermissionsActionType, so the enum values must run from 0 to count-1 in the same
                // order as the tags. For example, 3 items and 4 actions give 12 INSERTs.
                for (int i = 0; i < PermissionsItem.getCount(); i++)
                {
                    for (int j = 0; j < PermissionsAction.getCount(); j++)
                    {
                        cmd.CommandText = "INSERT INTO dbo.UserPermissions (UserID, PermissionsItemType, PermissionsActionType, HavePermission) ";
                        cmd.CommandText += "VALUES (@userid, @permissionsitemtype, @permissionsactiontype, @havepermission)";
                        // The command object is reused for every row; clearing first keeps each
                        // execution to one set of four parameters instead of piling up duplicates.
                        cmd.Parameters.Clear();
                        Connection.AddParameter(cmd, "@userid", userid);
                        Connection.AddParameter(cmd, "@permissionsitemtype", PermissionsItem.getTag(i));
                        Connection.AddParameter(cmd, "@permissionsactiontype", PermissionsAction.getTag(j));
                        Connection.AddParameter(cmd, "@havepermission", permits.GetHavePermission((PermissionsItemType)i, (PermissionsActionType)j));
                        Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                        // Each row is its own statement and no transaction spans the loop, so rows
                        // written before a failing INSERT stay in the table.
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }      

        /// <summary>
        /// After this runs, LoadUserPermissions returns a Permissions object holding only its
        /// constructor's defaults.
        /// </summary>
        public static void DeleteUserPermissions(int userid)
        {
            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "DELETE FROM dbo.UserPermissions WHERE UserID = @userid";
                Connection.AddParameter(cmd, "@userid", userid);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                cmd.ExecuteNonQuery();
            }
        }

        public static Permissions LoadUserPermissions(int userid)
        {
            // Pairs with no row in the table keep whatever a new Permissions object holds for
            // them.
            Permissions permissions = new Permissions();

            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT PermissionsItemType, PermissionsActionType, HavePermission FROM dbo.UserPermissions WHERE UserID = @userid";
                Connection.AddParameter(cmd, "@userid", userid);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Tags are trimmed before lookup, so padded stored values still map back
                        // to the enums through getPermissionsItemType and
                        // getPermissionsActionType.
                        String itemtype = OurConvert.ToString(reader["PermissionsItemType"]).Trim();
                        String actiontype = OurConvert.ToString(reader["PermissionsActionType"]).Trim();
                        // 0 means denied and any other value means granted.
                        bool havepermission = OurConvert.ToInt(reader["HavePermission"]) != 0;

                        permissions.SetHavePermission(PermissionsItem.getPermissionsItemType(itemtype), PermissionsAction.getPermissionsActionType(actiontype), havepermission);
                    }
                }
            }

            return permissions;
        }

        //------------------------------------------------------------------
        // GROUP PERMISSION METHODS
        //------------------------------------------------------------------

        public static void InsertGroupPermissions(int groupid, Permissions permits)
        {
            // The group counterpart of InsertUserPermissions: the same full item/action grid, the
            // same enum-order rule, command reuse and per-row execution, keyed by GroupID in
            // GroupPermissions.
            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                for (int i = 0; i < PermissionsItem.getCount(); i++)
                {
                    for (int j = 0; j < PermissionsAction.getCount(); j++)
                    {
                        cmd.CommandText = "INSERT INTO dbo.GroupPermissions (GroupID, PermissionsItemType, PermissionsActionType, HavePermission) ";
                        cmd.CommandText += "VALUES (@groupid, @permissionsitemtype, @permissionsactiontype, @havepermission)";
                        cmd.Parameters.Clear();
                        Connection.AddParameter(cmd, "@groupid", groupid);
                        Connection.AddParameter(cmd, "@permissionsitemtype", PermissionsItem.getTag(i));
                        Connection.AddParameter(cmd, "@permissionsactiontype", PermissionsAction.getTag(j));
                        Connection.AddParameter(cmd, "@havepermission", permits.GetHavePermission((PermissionsItemType)i, (PermissionsActionType)j));
                        Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Clears every row for the group so that InsertGroupPermissions can write a fresh grid.
        /// </summary>
        public static void DeleteGroupPermissions(int groupid)
        {
            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "DELETE FROM dbo.GroupPermissions WHERE GroupID = @groupid";
                Connection.AddParameter(cmd, "@groupid", groupid);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                cmd.ExecuteNonQuery();
            }
        }

        public static Permissions LoadGroupPermissions(int groupid)
        {
            // Decodes rows as LoadUserPermissions does; pairs without a row keep the defaults of a
            // new Permissions object.
            Permissions permissions = new Permissions();

            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT PermissionsItemType, PermissionsActionType, HavePermission FROM dbo.GroupPermissions WHERE GroupID = @groupid";
                Connection.AddParameter(cmd, "@groupid", groupid);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        String itemtype = OurConvert.ToString(reader["PermissionsItemType"]).Trim();
                        String actiontype = OurConvert.ToString(reader["PermissionsActionType"]).Trim();
                        bool havepermission = OurConvert.ToInt(reader["HavePermission"]) != 0;

                        permissions.SetHavePermission(PermissionsItem.getPermissionsItemType(itemtype), PermissionsAction.getPermissionsActionType(actiontype), havepermission);
                    }
                }
            }

            return permissions;
        }
    
        //-----------------------------------------------------------------------
        //  MASTER DOC PERMISSIONS
        //-----------------------------------------------------------------------

        public static void InsertUserMasterPermissions(int userid, MasterDocPermissions permissions)
        {
            // Writes one row per MasterDoc in the set, each with the Open action tag and that
            // doc's CanOpen flag. Open is the only action these Insert and Load methods use, and
            // rows are only added, never replaced.
            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                for (int i = 0; i < permissions.Count(); i++)
                {
                    MasterDoc masterdoc = permissions.GetMasterDoc(i);
                    
                    cmd.CommandText = "INSERT INTO dbo.UserMasterPermissions (UserID, DocType, ActionType, HavePermission) ";
                    cmd.CommandText += "VALUES (@userid, @doctype, @actiontype, @canopen)";
                    // Same reason as in InsertUserPermissions: the reused command must start each
                    // row with no parameters.
                    cmd.Parameters.Clear();
                    Connection.AddParameter(cmd, "@userid", userid);
                    Connection.AddParameter(cmd, "@doctype", masterdoc.DocType);
                    Connection.AddParameter(cmd, "@actiontype", PermissionsMasterAction.getTag(PermissionsMasterActionType.Open));
                    Connection.AddParameter(cmd, "@canopen", masterdoc.CanOpen);
                    Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Clears all master rows for the user, whatever their action type.
        /// </summary>
        public static void DeleteUserMasterPermissions(int userid)
        {
            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "DELETE FROM dbo.UserMasterPermissions WHERE UserID = @userid";
                Connection.AddParameter(cmd, "@userid", userid);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                cmd.ExecuteNonQuery();
            }
        }
        
        public static MasterDocPermissions LoadUserMasterPermissions(int userid)
        {
            // Only documents that come back from the query are added, so an empty result gives an
            // empty set rather than null.
            MasterDocPermissions permissions = new MasterDocPermissions();

            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                // The inner join drops any permission row whose DocType has no DocTypes entry, and
                // the ActionType filter keeps only Open rows, so the result is the Open flag per
                // known document type, ordered by type name.
                cmd.CommandText = "SELECT dbo.UserMasterPermissions.DocType, TypeName, HavePermission FROM dbo.UserMasterPermissions" +
                    " INNER JOIN dbo.DocTypes" +
                    " ON dbo.UserMasterPermissions.DocType = dbo.DocTypes.DocType" +
                    " WHERE dbo.UserMasterPermissions.UserID = @userid AND dbo.UserMasterPermissions.ActionType = @actiontype" +
                    " ORDER BY TypeName";
                Connection.AddParameter(cmd, "@userid", userid);
                Connection.AddParameter(cmd, "@actiontype", PermissionsMasterAction.getTag(PermissionsMasterActionType.Open));
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int doctype = OurConvert.ToInt(reader["DocType"]);
                        String doctypename = OurConvert.ToString(reader["TypeName"]).Trim();
                        bool havepermission = OurConvert.ToInt(reader["HavePermission"]) != 0;

                        // Each MasterDoc carries the numeric type, its trimmed display name and
                        // the flag, with nonzero meaning it can be opened.
                        permissions.AddMaster(new MasterDoc(doctype, doctypename, havepermission));
                    }
                }
            }

            return permissions;
        }

        /// <summary>
        /// The group counterpart of InsertUserMasterPermissions, writing Open rows to
        /// GroupMasterPermissions keyed by GroupID.
        /// </summary>
        public static void InsertGroupMasterPermissions(int groupid, MasterDocPermissions permissions)
        {
            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                for (int i = 0; i < permissions.Count(); i++)
                {
                    MasterDoc masterdoc = permissions.GetMasterDoc(i);

                    cmd.CommandText = "INSERT INTO dbo.GroupMasterPermissions (GroupID, DocType, ActionType, HavePermission) ";
                    cmd.CommandText += "VALUES (@groupid, @doctype,@actiontype, @canopen)";
                    cmd.Parameters.Clear();
                    Connection.AddParameter(cmd, "@groupid", groupid);
                    Connection.AddParameter(cmd, "@doctype", masterdoc.DocType);
                    Connection.AddParameter(cmd, "@actiontype", PermissionsMasterAction.getTag(PermissionsMasterActionType.Open));
                    Connection.AddParameter(cmd, "@canopen", masterdoc.CanOpen);
                    Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Clears all master rows for the group so a fresh set can be inserted.
        /// </summary>
        public static void DeleteGroupMasterPermissions(int groupid)
        {
            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "DELETE FROM dbo.GroupMasterPermissions WHERE GroupID = @groupid";
                Connection.AddParameter(cmd, "@groupid", groupid);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                cmd.ExecuteNonQuery();
            }
        } 

        public static MasterDocPermissions LoadGroupMasterPermissions(int groupid)
        {
            // Same join, filter and ordering as LoadUserMasterPermissions, reading
            // GroupMasterPermissions by GroupID.
            MasterDocPermissions permissions = new MasterDocPermissions();

            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT dbo.GroupMasterPermissions.DocType, TypeName, HavePermission FROM dbo.GroupMasterPermissions" +
                    " INNER JOIN dbo.DocTypes" +
                    " ON dbo.GroupMasterPermissions.DocType = dbo.DocTypes.DocType" +
                    " WHERE dbo.GroupMasterPermissions.GroupID = @groupid AND dbo.GroupMasterPermissions.ActionType = @actiontype" +
                    " ORDER BY TypeName";
                Connection.AddParameter(cmd, "@groupid", groupid);
                Connection.AddParameter(cmd, "@actiontype", PermissionsMasterAction.getTag(PermissionsMasterActionType.Open));
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int doctype = OurConvert.ToInt(reader["DocType"]);
                        String doctypename = OurConvert.ToString(reader["TypeName"]).Trim();
                        bool havepermission = OurConvert.ToInt(reader["HavePermission"]) != 0;

                        permissions.AddMaster(new MasterDoc(doctype, doctypename, havepermission));
                    }
                }
            }

            return permissions;
        }

        // retrieving permissions methods
        public static bool HavePermission(int userid, PermissionsItemType itemtype, PermissionsActionType actiontype)
        {
            // Checks only the user's own UserPermissions row, not the group table. When no row
            // exists for the user, item and action, ExecuteScalar returns null and the answer is
            // false.
            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT HavePermission from dbo.UserPermissions WHERE UserID = @userid AND PermissionsItemType = @itemtype AND PermissionsActionType = @actiontype";
                Connection.AddParameter(cmd, "@userid", userid);
                Connection.AddParameter(cmd, "@itemtype", PermissionsItem.getTag(itemtype));
                Connection.AddParameter(cmd, "@actiontype", PermissionsAction.getTag(actiontype));
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                Object result = cmd.ExecuteScalar();
                if (result != null)
                    return OurConvert.ToInt(result) != 0;
            }

            return false;
        }

        /// <summary>
        /// Accepts any master action, but the Insert methods here write only Open rows, so any
        /// other action finds no row and returns false.
        /// </summary>
        public static bool HaveMasterPermission(int userid, int doctype, PermissionsMasterActionType actiontype)
        {
            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT HavePermission from dbo.UserMasterPermissions WHERE UserID = @userid AND DocType = @doctype AND ActionType = @actiontype";
                Connection.AddParameter(cmd, "@userid", userid);
                Connection.AddParameter(cmd, "@doctype", doctype);
                Connection.AddParameter(cmd, "@actiontype", PermissionsMasterAction.getTag(actiontype));
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                Object result = cmd.ExecuteScalar();
                if (result != null)
                    return OurConvert.ToInt(result) != 0;
            }

            return false;
        }

        /// <summary>
        /// Returns the trimmed type name, or an empty string when the doc type has no DocTypes row.
        /// </summary>
        public static String MasterName(int doctype)
        {
            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT TypeName FROM dbo.DocTypes WHERE DocType = @doctype";
                Connection.AddParameter(cmd, "@doctype", doctype);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                        return OurConvert.ToString(reader["TypeName"]).Trim();
                }
            }

            return "";
        }   
    }
}
