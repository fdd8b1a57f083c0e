using System;
using System.Windows.Forms;
using Belmebex.Especs;
using Belmebex.UserPermissions;
using Belmebex.UserPermissions.Dalc;

namespace LicenseRegistration.Forms
{
    /// <summary>
    /// The office master list: which base documents (masters) a user group, or one user of it, may
    /// open.
    /// </summary>
    public partial class MasterListForm : Form
    {
        private readonly int groupId;
        private readonly int userId;

        /// <summary>
        /// Constructs a new instance of <see cref="MasterListForm"/>.
        /// </summary>
        /// <param name="groupId">The group whose list is shown when <paramref name="userId"/> is 0.</param>
        /// <param name="userId">The user whose list is shown, or 0 for the whole group.</param>
        public MasterListForm(int groupId, int userId)
        {
            InitializeComponent();
            this.groupId = groupId;
            this.userId = userId;
        }

        private void MasterListForm_Load(object sender, EventArgs e)
        {
            MasterDocPermissions permissions = (userId == 0) ? PermissionsDalc.LoadGroupMasterPermissions(groupId)
                                                             : PermissionsDalc.LoadUserMasterPermissions(userId);

            // Every master is listed; one without a stored permission may not be opened.
            foreach (BaseDocument baseDocument in BaseDocuments.GetBaseDocuments())
            {
                MasterDoc stored = permissions.GetMasterDocByType(baseDocument.Id);
                bool canOpen = (stored != null) && stored.CanOpen;
                checkedListBoxMasters.Items.Add(new MasterDoc(baseDocument.Id, baseDocument.Name, canOpen), canOpen);
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            var permissions = new MasterDocPermissions();
            for (int i = 0; i < checkedListBoxMasters.Items.Count; i++)
            {
                var masterdoc = (MasterDoc)checkedListBoxMasters.Items[i];
                masterdoc.CanOpen = checkedListBoxMasters.GetItemChecked(i);
                permissions.AddMaster(masterdoc);
            }

            if (userId == 0)
            {
                PermissionsDalc.DeleteGroupMasterPermissions(groupId);
                PermissionsDalc.InsertGroupMasterPermissions(groupId, permissions);
            }
            else
            {
                PermissionsDalc.DeleteUserMasterPermissions(userId);
                PermissionsDalc.InsertUserMasterPermissions(userId, permissions);
            }
        }
    }
}
