/*
 * Holds one user's name, access level and lists of clients, projects and divisions, and implements
 * IBaseUser. The one-argument constructor starts the user with Full access and three empty lists.
 * The other constructor keeps the caller's own list objects, so changes made through either
 * reference are shared. Each setter returns early when the new value equals the current one.
 */
using System.Collections.Generic;
using Belmebex.Especs.Projects;
using Belmebex.Especs;

namespace Belmebex.AccessControl
{
    public class EspecsUser : IBaseUser
    {
        private string _name;
        private AccessRights _access;
        private List<Client> _clientList;
        private List<Project> _projectList;
        private List<Division> _divisionList;

        /// <summary>
        /// New users get Full, the first AccessRights member, rather than a restricted level.
        /// </summary>
        public EspecsUser(string name)
        {
            _name = name;
            _access = AccessRights.Full;
            _clientList = new List<Client>();
            _projectList = new List<Project>();
            _divisionList = new List<Division>();
        }

        /// <summary>
        /// Lists are stored as given, with no copy and no null check, so a null argument leaves
        /// that list null.
        /// </summary>
        public EspecsUser(string name, AccessRights access, List<Client> clients, List<Project> projects, List<Division> divisions)
        {
            _name = name;
            _access = access;
            _clientList = clients;
            _projectList = projects;
            _divisionList = divisions;
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                    return;

                _name = value;
            }
        }

        public AccessRights Access
        {
            get { return _access; }
            set
            {
                if (_access == value)
                    return;

                _access = value;
            }
        }

        public List<Client> ClientList
        {
            get { return _clientList; }
            set
            {
                // The comparison is by reference, so a different list holding the same items is
                // still assigned.
                if (_clientList == value)
                    return;

                _clientList = value;
            }
        }

        public List<Project> ProjectList
        {
            get { return _projectList; }
            set
            {
                if (_projectList == value)
                    return;

                _projectList = value;
            }
        }

        public List<Division> DivisionList
        {
            get { return _divisionList; }
            set
            {
                if (_divisionList == value)
                    return;

                _divisionList = value;
            }
        }
    }
}
