/*
 * Keeps the signed-in user's identity in static state and answers permission checks through the
 * data layer, showing a warning box when a check fails. Startup must run first so that UserID is
 * set. Until then, or for an unknown login, checks run with UserID 0. While permissions are
 * disabled, every check returns true.
 */
using System;
using System.Windows.Forms;
using Belmebex.UserPermissions.Dalc;

namespace Belmebex.UserPermissions
{
    public static class Permission
    {
        private static bool Enabled;
        public static bool PermissionsEnabled
        {
            // Every read goes back to the data layer, so a change made elsewhere is seen at the
            // next check.
            get
            {
                Enabled = PermissionsDalc.GetPermissionsEnabled();
                return Enabled;
            }
            set
            {
                Enabled = value;
                PermissionsDalc.SetPermissionsEnabled(Enabled);
            }
        }
        public static void Init()
        {
            // Reads the stored flag and writes the same value back through the setter.
            PermissionsEnabled = PermissionsDalc.GetPermissionsEnabled();
        }
        public static int UserID { get; set; }
        public static string LoginName { get; set; }

        public static string Startup(string loginName)
        {
            string MessageText = String.Empty;

            PermissionsEnabled = PermissionsDalc.GetPermissionsEnabled();
            LoginName = loginName;

            // When permissions are disabled, UserID keeps whatever value it had and the method
            // returns an empty string.
            if (PermissionsEnabled)
            {
                User user = PermissionsDalc.LoadUser(LoginName);
                if (user != null)
                {
                    UserID = user.UserID;
                    // Returning the stored login name lets the caller tell a found user from the
                    // empty result.
                    MessageText = user.LoginName;
                }
                else
                {
                    UserID = 0;
                }
            }
            return MessageText;
        }

        #region HAVE ITEM PERMISSION

        private static void IssuePermissionMessage(string opdesc)
        {
            MessageBox.Show("You do not have permission to " + opdesc + ".\n" + "Contact your e-SPECS system administrator to reset permissions.", "e-SPECS Permissions", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        
        //Returns true if the user HAVE PERMISSION to perform the specified action on the specified item
        public static bool HavePermission(PermissionsItemType itemtype, PermissionsActionType actiontype, bool issuemessage = true)
        {
            if (PermissionsEnabled)
            {
                if (!PermissionsDalc.HavePermission(UserID, itemtype, actiontype))
                {
                    if (issuemessage)
                    {
                        // Builds text such as 'Create Project', giving the message 'You do not
                        // have permission to Create Project.'
                        IssuePermissionMessage(PermissionsAction.getLabel(actiontype) + " " + PermissionsItem.getLabel(itemtype));
                    }
                    return false;
                }
            }
            return true;
        }
        #endregion
        #region HAVE MASTER PERMISSION

        public static bool HaveMasterPermission(int doctype, PermissionsMasterActionType actiontype)
        {
            //Returns true if the user HAVE PERMISSION to 'Open' the specified Master type
            if (PermissionsEnabled)
            {
                if (!PermissionsDalc.HaveMasterPermission(UserID, doctype, actiontype))
                {
                    // Unlike HavePermission, this has no flag to suppress the message: every
                    // denial shows the box, with the master's name in quotes.
                    string MasterName = PermissionsDalc.MasterName(doctype);
                    IssuePermissionMessage(PermissionsMasterAction.getLabel(actiontype) + " '" + MasterName + "'");
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
