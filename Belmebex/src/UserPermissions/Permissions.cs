namespace Belmebex.UserPermissions
{
    /// <summary>
    /// One flag per item and action pair, all false until set.
    /// </summary>
    public class Permissions
    {
        private bool[,] HavePermission;

        //constructor
        public Permissions()
        {
            HavePermission = new bool[PermissionsItem.getCount(), PermissionsAction.getCount()];
        }
        //public methods
        //Get a field of the HavePermission array
        public bool GetHavePermission(PermissionsItemType itemtype, PermissionsActionType actiontype)
        {
            // Enum values are used directly as indexes, so a value outside the counts throws
            // IndexOutOfRangeException.
            return HavePermission[(int)itemtype, (int)actiontype];
        }
        //Set a field of the HavePermission array
        public void SetHavePermission(PermissionsItemType itemtype, PermissionsActionType actiontype, bool value)
        {
            HavePermission[(int)itemtype, (int)actiontype] = value;
        }
    }
}
