/*
 * Applies the same tag and label mapping as the item and action helpers, here for actions on
 * master documents, where Open is the only action. The label feeds the denial message built in
 * Permission.HaveMasterPermission, for example "Open 'name'".
 */
using System;

namespace Belmebex.UserPermissions
{
    public static class PermissionsMasterAction
    {
        public static int getCount()
        {
            // Returns one, matching the single case handled in each switch below.
            return 1;
        }
        public static string getTag(PermissionsMasterActionType masteractiontype)
        {
            switch (masteractiontype)
            {
                case PermissionsMasterActionType.Open:
                    return "Opn";
                default:
                    throw new System.ArgumentException("invalid actiontype", "");
            }
        }
        public static string getTag(int index)
        {
            return getTag((PermissionsMasterActionType)index);
        }
        public static string getLabel(PermissionsMasterActionType masteractiontype)
        {
            switch (masteractiontype)
            {
                case PermissionsMasterActionType.Open:
                    return "Open";
                default:
                    throw new System.ArgumentException("invalid actiontype", "");
            }
        }
        /// <summary>
        /// Accepts only the exact tag 'Opn'; any other string throws ArgumentException.
        /// </summary>
        public static PermissionsMasterActionType getPermissionsMasterActionType(string tag)
        {
            if (tag == "Opn")
            {
                return PermissionsMasterActionType.Open;
            }
            throw new System.ArgumentException("actiontype tag", "");
        }
        /// <summary>
        /// The cast has no range check, so any value but Open reaches the default branch and
        /// throws.
        /// </summary>
        public static string getLabel(int index)
        {
            return getLabel((PermissionsMasterActionType)index);
        }
    }
}
