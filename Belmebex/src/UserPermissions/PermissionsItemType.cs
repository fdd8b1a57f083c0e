/*
 * Max is last, so its value, 6, equals the number of item kinds before it.
 */
namespace Belmebex.UserPermissions {
    #region PermissionsItemType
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
