namespace Belmebex.UserPermissions {
    #region PermissionsItemType
    /// <summary>
    /// Max equals the number of real items (6). New items must go before it.
    /// </summary>
    public enum PermissionsItemType {
        ProjectGroup,
        Project,
        ProjectSettings,
        Keynotes,
        Bindings,
        StyleGuides,
        Max
    }
    #endregion
}

namespace Belmebex.UserPermissions {
    #region PermissionsMasterActionType
    /// <summary>
    /// Max (1) counts the master actions and is not an action itself.
    /// </summary>
    public enum PermissionsMasterActionType {
        Open,
        Max
    }  
    #endregion
}
