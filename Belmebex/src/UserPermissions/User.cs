/*
 * Plain data holders for a user account and a user group, returned by the data layer.
 * Permission.Startup reads UserID and LoginName from a loaded User.
 */
using System;

namespace Belmebex.UserPermissions
{
    public class User
    {
        public int UserID { get; set; }
        public string LoginName { get; set; }
        public int GroupID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Boolean IsAdministrator { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// The defaults give zero IDs, empty strings rather than null, and a non-administrator.
        /// </summary>
        public User()
        {
            UserID = 0;
            LoginName = String.Empty;
            GroupID = 0;
            FirstName = String.Empty;
            LastName = String.Empty;
            IsAdministrator = false;
            Password = String.Empty;
        }
        /// <summary>
        /// Assigns every field exactly as passed, with no checks, and keeps the password as given.
        /// </summary>
        public User(int userid, string loginname, int groupid, string firstname, string lastname, Boolean isadministrator, string password)
        {
            UserID = userid;
            LoginName = loginname;
            GroupID = groupid;
            FirstName = firstname;
            LastName = lastname;
            IsAdministrator = isadministrator;
            Password = password;
        }
        /// <summary>
        /// Shows the object as its login name; for groups below, it is the group name.
        /// </summary>
        public override string ToString()
        {
            return LoginName;
        }
    }

    public class UserGroup
    {
        public int GroupID { get; set; }
        public string GroupName { get; set; }

        public UserGroup()
        {
            GroupID = 0;
            GroupName = string.Empty;
        }
        public override string ToString()
        {
            return GroupName;
        }
    }
}
