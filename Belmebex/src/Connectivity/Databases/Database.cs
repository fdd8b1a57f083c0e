/*
 * Models databases on the active server and lets callers attach, detach, inspect them and
 * re-create their users. Database caches an attached flag, file path and id: RefreshProperties
 * fills them from the server, and Attach and Detach set the flag themselves. LibraryDatabase adds
 * registration in ESPECS_SYSTEM, version and schema values, and a licensed-libraries value that
 * SaveLicensedLibs reads and RestoreLicensedLibs writes back. DatabaseUser equality ignores case
 * and compares names only, which RetrieveUsers relies on to avoid adding EspecsUser twice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Belmebex.Connectivity.Databases.Dalc;
using Belmebex.Utilities;

namespace Belmebex.Connectivity.Databases
{
    /// <summary>
    /// Holds one distinct login, host and program combination connected to a database, as returned
    /// by GetActiveConnections; the values are fixed at construction.
    /// </summary>
    public class ActiveConnection
    {
        private string db, app, host, login;

        public ActiveConnection(string dbName, string appName, string hostName, string loginName)
        {
            db = dbName;
            app = appName;
            host = hostName;
            login = loginName;
        }

        public string DbName
        {
            get { return db; }
        }

        public string Application
        {
            get { return app; }
        }

        public string HostName
        {
            get { return host; }
        }

        public string Login
        {
            get { return login; }
        }
    }

    public class Database
    {
        /// <summary>
        /// attached and id come from RefreshProperties or from Attach and Detach; users holds
        /// whatever RetrieveUsers last loaded.
        /// </summary>
        private bool attached;
        private string dbFilePath;
        private int id;
        private string name;
        private List<DatabaseUser> users;

        public Database(string dbName)
        {
            attached = false;
            dbFilePath = string.Empty;
            id = 0;
            name = dbName;
            users = new List<DatabaseUser>();
        }

        public bool Attached
        {
            get { return attached; }
        }

        public string FilePath
        {
            get { return dbFilePath; }
            set { dbFilePath = value; }
        }

        public int Id
        {
            get { return id; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Uses FilePath as the data file, so set it first. The attached check keeps a second call
        /// from running sp_attach_db again.
        /// </summary>
        public virtual void Attach()
        {
            if (attached)
            {
                return;
            }

            DatabaseDalc.AttachDatabase(Name, dbFilePath);
            attached = true;
        }

        public virtual void CreateEspecsUser()
        {
            DatabaseUser user = GetEspecsUser();
            DatabaseDalc.CreateUser(Name, user);
        }

        /// <summary>
        /// Does nothing unless the cached flag says attached, so call RefreshProperties first for a
        /// database attached outside this object.
        /// </summary>
        public void Detach()
        {
            if (attached)
            {
                DatabaseDalc.DetachDatabase(Name);
                attached = false;
            }
        }

        /// <summary>
        /// An id of 0, which GetDbInfo gives when no sysdatabases row matches, marks the database
        /// detached.
        /// </summary>
        public virtual void RefreshProperties()
        {
            DatabaseDalc.GetDbInfo(Name, out id, out dbFilePath);
            attached = id != 0;
        }

        /// <summary>
        /// Re-creates the users last loaded by RetrieveUsers, skipping any that already exist in
        /// the database.
        /// </summary>
        public void RestoreUsers()
        {
            DatabaseDalc.CreateUsers(Name, users);
        }

        /// <summary>
        /// Reloads the cached user list and adds EspecsUser when it is missing, even for a detached
        /// database. Contains uses DatabaseUser's case-insensitive name comparison, so an existing
        /// "especsuser" counts as present.
        /// </summary>
        public List<DatabaseUser> RetrieveUsers()
        {
            users.Clear();

            // Only retrieve users if database is attached.
            if (attached)
            {
                List<DatabaseUser> dbUsers = DatabaseDalc.GetUsers(Name);
                users.AddRange(dbUsers);
            }

            DatabaseUser especsUser = GetEspecsUser();

            if (!users.Contains(especsUser))
            {
                users.Add(especsUser);
            }

            return users;
        }

        /// <summary>
        /// Uses the folder of the data file, or the server's data directory when no path is known,
        /// and appends the name with "_BAK". For example, FilePath D:\Data\Lib.mdf with Name Lib
        /// gives D:\Data\Lib_BAK.
        /// </summary>
        public virtual string GetBackupFolderPath()
        {
            string folderPath = string.Empty;

            if (string.IsNullOrEmpty(FilePath))
            {
                folderPath = Servers.ActiveServer.GetDataDirectory();
            }
            else
            {
                folderPath = Path.GetDirectoryName(FilePath);
            }

            return folderPath + "\\" + Name + "_BAK";
        }

        public virtual string GetDbFilePath()
        {
            if (dbFilePath == null)
            {
                // Not yet initialized, refresh properties
                RefreshProperties();
            }
            return dbFilePath;
        }

        /// <summary>
        /// Builds the EspecsUser entry mapped to the BUILTIN\Users login, with the roles in
        /// EspecsUserRoles, which holds db_owner alone.
        /// </summary>
        private DatabaseUser GetEspecsUser()
        {
            DatabaseUser especsUser = new DatabaseUser(Name, "EspecsUser");
            especsUser.Login = "BUILTIN\\Users";

            foreach (string role in DatabaseUser.EspecsUserRoles)
            {
                especsUser.AddRole(role);
            }

            return especsUser;
        }
    }

    public class DatabaseUser : IEquatable<DatabaseUser>
    {
        public const string EspecsUserName = "EspecsUser";
        public const string EspecsUserLogin = "BUILTIN\\Users";
        public static readonly string[] EspecsUserRoles = { "db_owner" };

        private string login;

        private string name;

        private string db;

        private List<string> roles;

        public DatabaseUser(string dbName, string userName)
        {
            db = dbName;
            name = userName;
            roles = new List<string>();
        }

        public string Login
        {
            get { return login; }
            set { login = value; }
        }

        public string Name
        {
            get { return name; }
        }

        public List<string> Roles
        {
            get { return roles; }
        }

        public string DbName
        {
            get { return db; }
        }

        public void AddRole(string role)
        {
            Roles.Add(role);
        }

        /// <summary>
        /// Compares Name alone after upper-casing both sides, so "EspecsUser" equals "ESPECSUSER";
        /// login, database and roles are ignored.
        /// </summary>
        public bool Equals(DatabaseUser other)
        {
            return Name.ToUpper().Equals(other.Name.ToUpper());
        }
    }

    public class LibraryDatabase : Database
    {
        /// <summary>
        /// Library ids at or above this value are custom, and the next custom id chosen during
        /// registration never falls below it.
        /// </summary>
        public const int MinCustomLibraryId = 1000;

        private int formatId;

        private int rank;

        private string version;
        private string schema;

        private int libraryId;
        private string libraryName;

        /// <summary>
        /// Holds the value saved by SaveLicensedLibs for RestoreLicensedLibs. It stays 0 until a
        /// save finds an attached master-spec database.
        /// </summary>
        private int licensedLibs;

        public LibraryDatabase(string dbName)
            : base(dbName)
        {
            version = string.Empty;
            schema = string.Empty;
            licensedLibs = 0;
        }

        public bool IsCustom
        {
            get { return LibraryID >= MinCustomLibraryId; }
        }

        /// <summary>
        /// True when the name contains one of the same substrings GetLicensedLibs uses to pick its
        /// column.
        /// </summary>
        public bool IsMasterSpec
        {
            get
            {
                return Name.Contains("MSFL") ||
                       Name.Contains("MSSF") ||
                       Name.Contains("MSOT");
            }
        }

        public string LibraryName
        {
            get { return libraryName; }
            set { libraryName = value; }
        }

        public int LibraryID
        {
            get { return libraryId; }
            set { libraryId = value; }
        }

        public int FormatID
        {
            get { return formatId; }
            set { formatId = value; }
        }

        public int Rank
        {
            get { return rank; }
            set { rank = value; }
        }

        public string Version
        {
            get { return version; }
        }

        public string Schema
        {
            get { return schema; }
        }

        /// <summary>
        /// Registration runs only after a successful base attach, and the early return keeps an
        /// already attached library from being registered again.
        /// </summary>
        public override void Attach()
        {
            if (Attached)
            {
                return;
            }

            base.Attach();
            AddLibraryInfo();
        }

        public List<ActiveConnection> GetActiveConnections()
        {
            return DatabaseDalc.GetActiveConnections(Name);
        }

        /// <summary>
        /// Version and Schema are re-read only while attached; a detached library keeps whatever
        /// values it already had.
        /// </summary>
        public override void RefreshProperties()
        {
            base.RefreshProperties();

            if (Attached)
            {
                version = LibraryDatabaseDalc.GetLibraryProperty(Name, "Version");
                schema = LibraryDatabaseDalc.GetLibraryProperty(Name, "Schema");
            }
        }

        public void SaveLicensedLibs()
        {
            if (Attached && IsMasterSpec)
            {
                licensedLibs = LibraryDatabaseDalc.GetLicensedLibs(Name);
            }
        }

        /// <summary>
        /// Writes the saved value back as a bit mask over BaseDocs. Without an earlier save the
        /// value is 0, which clears every critical flag below 2.
        /// </summary>
        public void RestoreLicensedLibs()
        {
            if (!Attached || !IsMasterSpec)
            {
                return;
            }

            LibraryDatabaseDalc.SetLicensedLibs(Name, licensedLibs);
        }

        /// <summary>
        /// Without a version, falls back to the _BAK folder. Otherwise it names the folder after
        /// the database plus its version made safe as a file name, placed beside the data file.
        /// </summary>
        public override string GetBackupFolderPath()
        {
            string folderPath = string.Empty;

            if (string.IsNullOrEmpty(version))
            {
                folderPath = base.GetBackupFolderPath();
            }
            else
            {
                string dbFolder = Path.GetDirectoryName(FilePath);
                string cleanVersionStr = StringUtilities.MakeValidFileName(version);
                folderPath = dbFolder + "\\" + Name + " - " + cleanVersionStr;
            }

            return folderPath;
        }

        private void AddLibraryInfo()
        {
            LibraryDatabaseDalc.AddLibraryInfo(this);
        }
    }
}
