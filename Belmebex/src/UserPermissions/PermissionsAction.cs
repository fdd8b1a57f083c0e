/*
 * Maps each action type to a three-letter stored tag and a display label, and maps tags back to
 * types. Permissions sizes its grid with getCount and indexes it by the enum's integer value, so
 * the count must match the action types used.
 */
using System;

namespace Belmebex.UserPermissions
{
    public static class PermissionsAction
    {
        public static int getCount()
        {
            return 3;
        }
        public static string getTag(PermissionsActionType actiontype)
        {
            switch (actiontype)
            {
                case PermissionsActionType.Create:
                    return "Cre";
                case PermissionsActionType.Modify:
                    return "Mod";
                case PermissionsActionType.Delete:
                    return "Del";
                default:
                    // Any other value ends here with an ArgumentException, including an
                    // out-of-range integer passed through getTag(int).
                    throw new System.ArgumentException("invalid actiontype", "");
            }
        }
        public static string getTag(int index)
        {
            return getTag((PermissionsActionType)index);
        }
        public static string getLabel(PermissionsActionType actiontype)
        {
            switch (actiontype)
            {
                case PermissionsActionType.Create:
                    return "Create";
                case PermissionsActionType.Modify:
                    return "Modify";
                case PermissionsActionType.Delete:
                    return "Delete";
                default:
                    throw new System.ArgumentException("invalid actiontype", "");
            }
        }
        /// <summary>
        /// Reverses getTag. The comparison is exact and case-sensitive, so 'cre' throws.
        /// </summary>
        public static PermissionsActionType getPermissionsActionType(string tag)
        {
            if (tag == "Cre")
            {
                return PermissionsActionType.Create;
            }
            else if (tag == "Mod")
            {
                return PermissionsActionType.Modify;
            }
            else if (tag == "Del")
            {
                return PermissionsActionType.Delete;
            }
            throw new System.ArgumentException("actiontype tag", "");
        }
        /// <summary>
        /// The integer is cast without a range check; only the switch in getLabel validates it.
        /// </summary>
        public static string getLabel(int index)
        {
            return getLabel((PermissionsActionType)index);
        }
    }
}
