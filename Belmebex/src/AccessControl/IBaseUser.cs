/*
 * Declares the AccessRights levels and the IBaseUser contract: a settable name, an access level,
 * and client, project and division lists.
 */
using System.Collections.Generic;
using Belmebex.Especs.Projects;
using Belmebex.Especs;

namespace Belmebex.AccessControl
{
    public enum AccessRights
    {
        Full,
        ReadWrite,
        ReadOnly,
        Denied
    }

    public interface IBaseUser
    {
        string Name { get; set; }
        AccessRights Access { get; set; }
        List<Client> ClientList { get; set; }
        List<Project> ProjectList { get; set; }
        List<Division> DivisionList { get; set; }
    }
}
