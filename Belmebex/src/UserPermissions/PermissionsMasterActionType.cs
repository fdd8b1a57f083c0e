/*
 * Names the permissions-master actions as enum values, starting at 0.
 */
namespace Belmebex.UserPermissions {
    #region PermissionsMasterActionType
    public enum PermissionsMasterActionType {
        Open,
        /// <summary>
        /// Max has value 1, one above Open.
        /// </summary>
        Max
    }  
    #endregion
}
