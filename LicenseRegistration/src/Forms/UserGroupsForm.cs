/*
 * Maintains user groups and their users in the permissions store through PermissionsDalc, with a
 * group list on the left and the selected group's users on the right. Picking a group fills the
 * name box and reloads its users; picking a user fills the login, password and administrator
 * fields. Every add, rename, update or delete writes to the store first, then reloads the lists
 * and reselects by name. Permissions and master permissions are always removed before the group or
 * user row they belong to.
 */
using System;
using System.Windows.Forms;
using Belmebex.UserPermissions;
using Belmebex.UserPermissions.Dalc;

namespace LicenseRegistration.Forms
{
    /// <summary>
    /// Adds, renames and deletes user groups, and the users of each group (login, password and
    /// administrator flag).
    /// </summary>
    public partial class UserGroupsForm : Form
    {
        /// <summary>
        /// Constructs a new instance of <see cref="UserGroupsForm"/>.
        /// </summary>
        public UserGroupsForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when nothing is selected; the handlers below test for this before using it.
        /// </summary>
        private UserGroup SelectedGroup
        {
            get { return listBoxGroups.SelectedItem as UserGroup; }
        }

        private User SelectedUser
        {
            get { return listBoxUsers.SelectedItem as User; }
        }

        private void UserGroupsForm_Load(object sender, EventArgs e)
        {
            LoadGroups(null);
        }

        /// <summary>
        /// Fills the group list and selects the group of that name, if any.
        /// </summary>
        private void LoadGroups(string selectGroupName)
        {
            listBoxGroups.Items.Clear();
            foreach (UserGroup group in PermissionsDalc.LoadUserGroups())
            {
                listBoxGroups.Items.Add(group);
            }
            // FindStringExact gives -1 when no item's display text matches, which leaves nothing
            // selected.
            listBoxGroups.SelectedIndex = (selectGroupName == null) ? -1 : listBoxGroups.FindStringExact(selectGroupName);
            // Called directly so the user list is refilled even when the selection does not
            // change, for example when the index stays at -1 after Clear.
            LoadUsers(null);
        }

        /// <summary>
        /// Fills the user list with the selected group's users and selects the user of that login, if
        /// any.
        /// </summary>
        private void LoadUsers(string selectLoginName)
        {
            listBoxUsers.Items.Clear();
            // With no group selected the user list stays empty.
            if (SelectedGroup != null)
            {
                foreach (User user in PermissionsDalc.LoadUsers(SelectedGroup.GroupID))
                {
                    listBoxUsers.Items.Add(user);
                }
            }
            // Reselecting by login works only if a user's display text equals that login.
            listBoxUsers.SelectedIndex = (selectLoginName == null) ? -1 : listBoxUsers.FindStringExact(selectLoginName);
        }

        private void listBoxGroups_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the box on no selection lets a new name be typed for Add.
            textBoxGroupName.Text = (SelectedGroup != null) ? SelectedGroup.GroupName : string.Empty;
            LoadUsers(null);
        }

        private void listBoxUsers_SelectedIndexChanged(object sender, EventArgs e)
        {
            User user = SelectedUser;
            textBoxLogin.Text = (user != null) ? user.LoginName : string.Empty;
            textBoxPassword.Text = (user != null) ? user.Password : string.Empty;
            checkBoxAdministrator.Checked = (user != null) && user.IsAdministrator;
        }

        /// <summary>
        /// The group name typed in, or null (after a message) when it is empty or already taken.
        /// </summary>
        private string GetNewGroupName()
        {
            string name = textBoxGroupName.Text.Trim();
            // A non-zero result from FindUserGroup means the name is taken; for example "  Sales "
            // is trimmed to "Sales" and then checked.
            if (name.Length == 0 || PermissionsDalc.FindUserGroup(name) != 0)
            {
                MessageBox.Show("Please enter a group name that is not in use.");
                return null;
            }
            return name;
        }

        private void buttonAddGroup_Click(object sender, EventArgs e)
        {
            string name = GetNewGroupName();
            if (name == null)
                return;

            PermissionsDalc.InsertUserGroup(name);
            LoadGroups(name);
        }

        private void buttonRenameGroup_Click(object sender, EventArgs e)
        {
            UserGroup group = SelectedGroup;
            // GetNewGroupName runs only when a group is selected, so with none selected the click
            // does nothing and shows no message. Renaming a group to its own name is rejected as
            // taken.
            string name = (group != null) ? GetNewGroupName() : null;
            if (name == null)
                return;

            // Groups have no update: the group is created under its new name, takes over the
            // users and permissions of the old one, and the old one is deleted.
            int newGroupId = PermissionsDalc.InsertUserGroup(name);
            foreach (User user in PermissionsDalc.LoadUsers(group.GroupID))
            {
                user.GroupID = newGroupId;
                PermissionsDalc.UpdateUser(user);
            }
            // Both permission sets are read from the old group id here, which must happen before
            // DeleteGroup removes them.
            PermissionsDalc.InsertGroupPermissions(newGroupId, PermissionsDalc.LoadGroupPermissions(group.GroupID));
            PermissionsDalc.InsertGroupMasterPermissions(newGroupId, PermissionsDalc.LoadGroupMasterPermissions(group.GroupID));
            DeleteGroup(group.GroupID);
            LoadGroups(name);
        }

        private void buttonDeleteGroup_Click(object sender, EventArgs e)
        {
            UserGroup group = SelectedGroup;
            // Users are deleted with the group, not moved elsewhere.
            if (group == null || MessageBox.Show("Delete the group \"" + group.GroupName + "\" and its users?", Text,
                                                 MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;

            foreach (User user in PermissionsDalc.LoadUsers(group.GroupID))
            {
                DeleteUser(user);
            }
            DeleteGroup(group.GroupID);
            LoadGroups(null);
        }

        private static void DeleteGroup(int groupId)
        {
            // The group's permissions go before the group row itself.
            PermissionsDalc.DeleteGroupPermissions(groupId);
            PermissionsDalc.DeleteGroupMasterPermissions(groupId);
            PermissionsDalc.DeleteUserGroup(groupId);
        }

        /// <summary>
        /// The login typed in, or null (after a message) when no group is selected or the login is
        /// empty or taken by another user.
        /// </summary>
        private string GetLoginName(User user)
        {
            string login = textBoxLogin.Text.Trim();
            // The store is queried only for a non-empty login.
            User existing = (login.Length > 0) ? PermissionsDalc.LoadUser(login) : null;
            // A login owned by another user is refused. An existing match passes only when it is
            // the user being updated: updating user 5 without changing the login finds UserID 5
            // and passes, while adding passes null, so any match is refused.
            if (SelectedGroup == null || login.Length == 0 || (existing != null && (user == null || existing.UserID != user.UserID)))
            {
                MessageBox.Show("Please select a group and enter a login that is not in use.");
                return null;
            }
            return login;
        }

        private void buttonAddUser_Click(object sender, EventArgs e)
        {
            string login = GetLoginName(null);
            if (login == null)
                return;

            var user = new User();
            user.LoginName = login;
            // SelectedGroup is not null here, because GetLoginName returned a login.
            user.GroupID = SelectedGroup.GroupID;
            user.Password = textBoxPassword.Text;
            user.IsAdministrator = checkBoxAdministrator.Checked;
            PermissionsDalc.InsertUser(user);
            LoadUsers(login);
        }

        private void buttonUpdateUser_Click(object sender, EventArgs e)
        {
            User user = SelectedUser;
            // With no user selected the click does nothing and shows no message.
            string login = (user != null) ? GetLoginName(user) : null;
            if (login == null)
                return;

            // The login may change here, and the list is then reloaded and reselected under the
            // new login.
            user.LoginName = login;
            user.Password = textBoxPassword.Text;
            user.IsAdministrator = checkBoxAdministrator.Checked;
            PermissionsDalc.UpdateUser(user);
            LoadUsers(login);
        }

        private void buttonDeleteUser_Click(object sender, EventArgs e)
        {
            User user = SelectedUser;
            if (user == null || MessageBox.Show("Delete the user \"" + user.LoginName + "\"?", Text,
                                                MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;

            DeleteUser(user);
            LoadUsers(null);
        }

        private static void DeleteUser(User user)
        {
            // Permissions are removed by UserID, but the user row itself is deleted by LoginName.
            PermissionsDalc.DeleteUserPermissions(user.UserID);
            PermissionsDalc.DeleteUserMasterPermissions(user.UserID);
            PermissionsDalc.DeleteUser(user.LoginName);
        }
    }
}
