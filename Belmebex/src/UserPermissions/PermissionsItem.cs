/*
 * Translates between the six item types, their four-letter stored tags and the labels used in
 * permission messages. getCount sizes the first dimension of the Permissions grid, which is
 * indexed by the enum's integer value. Adding an item type therefore means updating getCount and
 * all three mappings together.
 */
using System;

namespace Belmebex.UserPermissions
{
    public static class PermissionsItem
    {
        /// <summary>
        /// Kept equal to the number of item types handled below, because Permissions allocates
        /// exactly this many rows.
        /// </summary>
        public static int getCount()
        {
            return 6;
        }
        public static string getTag(PermissionsItemType itemtype)
        {
            switch (itemtype)
            {
                case PermissionsItemType.ProjectGroup:
                    return "PGrp";
                case PermissionsItemType.Project:
                    return "Proj";
                case PermissionsItemType.ProjectSettings:
                    return "PSet";
                case PermissionsItemType.Keynotes:
                    return "KeyN";
                case PermissionsItemType.Bindings:
                    return "Bind";
                case PermissionsItemType.StyleGuides:
                    return "StyG";
                default:
                    throw new System.ArgumentException("invalid itemtype", "");
            }
        }
        /// <summary>
        /// Lets callers work with integer indexes; the result depends on the enum's numeric values.
        /// </summary>
        public static string getTag(int index)
        {
            return getTag((PermissionsItemType)index);
        }
        public static string getLabel(PermissionsItemType itemtype)
        {
            switch (itemtype)
            {
                case PermissionsItemType.ProjectGroup:
                    return "Project Group";
                case PermissionsItemType.Project:
                    return "Project";
                case PermissionsItemType.ProjectSettings:
                    return "Project Settings";
                case PermissionsItemType.Keynotes:
                    return "Keynotes";
                case PermissionsItemType.Bindings:
                    return "Bindings";
                case PermissionsItemType.StyleGuides:
                    // Unlike the other multi-word labels, this one has no space, so a denial
                    // message reads 'Create StyleGuides'.
                    return "StyleGuides";
                default:
                    throw new System.ArgumentException("invalid itemtype", "");
            }
        }
        /// <summary>
        /// Reverses getTag exactly. Tags are matched case-sensitively, and any other string,
        /// including null, throws ArgumentException.
        /// </summary>
        public static PermissionsItemType getPermissionsItemType(string tag)
        {
            if (tag == "PGrp")
            {
                return PermissionsItemType.ProjectGroup;
            }
            else if (tag == "Proj")
            {
                return PermissionsItemType.Project;
            }
            else if (tag == "PSet")
            {
                return PermissionsItemType.ProjectSettings;
            }
            else if (tag == "KeyN")
            {
                return PermissionsItemType.Keynotes;
            }
            else if (tag == "Bind")
            {
                return PermissionsItemType.Bindings;
            }
            else if (tag == "StyG")
            {
                return PermissionsItemType.StyleGuides;
            }
            throw new System.ArgumentException("itemtype tag", "");
        }
        /// <summary>
        /// The cast does not check the range; the switch's default branch rejects an unknown index.
        /// </summary>
        public static string getLabel(int index)
        {
            return getLabel((PermissionsItemType)index);
        }
    }
}
