/*
 * Max is last, so its value, 3, equals the number of actions before it.
 */
namespace Belmebex.UserPermissions {
    #region PermissionsActionType
    public enum PermissionsActionType {
        Create,
        Modify,
        Delete,
        Max
    }
    #endregion
}
