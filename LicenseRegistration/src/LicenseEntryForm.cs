/*
 * Runs the dialog for licensing two products and for editing group and user permissions. When the
 * form is shown, it checks the latest version on a background worker. The two license buttons
 * check the input, collect the contact fields, serial and MAC address into a request, and run one
 * of two background workers. Each worker's completion handler reports the outcome and shows what
 * the license allows. SetBusy locks the licensing inputs while work runs and always resets the
 * Permissions tab to its logged-out state. The Permissions tab needs an administrator login. After
 * that, the group and user combo boxes load permissions into check boxes, and Apply writes them
 * back through PermissionsDalc.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Belmebex.Base.Controls;
using Belmebex.Connectivity.Servers;
using Belmebex.ErrorHandling;
using Belmebex.Utilities;
using Belmebex.UserPermissions.Dalc;
using Belmebex.LicensingService;
using System.Security.Cryptography;
using Belmebex.UserPermissions;
using System.ServiceModel;
using LicenseRegistration.Forms;

namespace LicenseRegistration
{
    /// <summary>
    /// Manages interaction with the e-SPECS and MasterSpec license server.
    /// </summary>
    public partial class LicenseEntryForm : Form
    {
        /// <summary>
        /// Holds the disable-permissions choice as it was at login or at the last Apply.
        /// buttonUpdate_Click compares the check box against it, so the stored setting is written
        /// only when the user actually changes it.
        /// </summary>
        private bool disablePermissions;

        /// <summary>
        /// Constructs a new instance of <see cref="LicenseEntryForm"/>.
        /// </summary>
        public LicenseEntryForm()
        {
            // Builds the controls and wires every event handler listed in the designer part, so it
            // must run before any control is touched.
            InitializeComponent();
            // Sets the caption used by later ErrorReporter dialogs from this form.
            ErrorReporter.DialogCaption = "e-SPECS Licensing and Permissions";
        }

        /// <summary>
        /// Gets or sets the company e-mail address.
        /// </summary>
        public string CompanyEmailString
        {
            // Trimmed on both get and set, so leading or trailing spaces never reach validation or
            // the registration request. The setter calls Trim on the value, so assigning null
            // throws NullReferenceException.
            get { return textBoxEmail.Text.Trim(); }
            set { textBoxEmail.Text = value.Trim(); }
        }

        /// <summary>
        /// Gets or sets the company name.
        /// </summary>
        public string CompanyNameString
        {
            // Same trimming rule as the e-mail property; a null value cannot be assigned.
            get { return textBoxCompanyName.Text.Trim(); }
            set { textBoxCompanyName.Text = value.Trim(); }
        }

        /// <summary>
        /// Gets or sets the serial number of the user's e-SPECS license.
        /// </summary>
        public string EspecsSerialNumberString
        {
            // Trimmed so that a serial pasted with spaces still passes ValidateEspecsSerial and is
            // sent without them.
            get { return textBoxESPECSSerialNum.Text.Trim(); }
            set { textBoxESPECSSerialNum.Text = value.Trim(); }
        }

        /// <summary>
        /// Gets or sets the serial number of the user's MasterSpec license.
        /// </summary>
        public string MasterSpecSerialNumberString
        {
            // Trimmed like the other input properties; the text box limits the raw input to 20
            // characters.
            get { return textBoxMSSerialNum.Text.Trim(); }
            set { textBoxMSSerialNum.Text = value.Trim(); }
        }

        /// <summary>
        /// Gets or sets the license status message text relating to the e-SPECS license.
        /// </summary>
        protected string EspecsLicenseStatusMessage
        {
            get { return labelEspecsStatus.Text; }
            // Null becomes an empty string, so a progress report whose UserState is not a string
            // clears the label instead of failing.
            set { labelEspecsStatus.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets the license status message text relating to the MasterSpec license.
        /// </summary>
        protected string MasterSpecLicenseStatusMessage
        {
            get { return labelMasterSpecStatus.Text; }
            // Null-safe in the same way, because the MasterSpec progress handler also passes
            // UserState through an `as string` cast.
            set { labelMasterSpecStatus.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// Status line at the top of the Licensing tab, written once the version check completes.
        /// </summary>
        protected string VersionCheckStatusMessage
        {
            get { return labelVersionCheck.Text; }
            set { labelVersionCheck.Text = value ?? string.Empty; }
        }

        protected override void OnShown(EventArgs e)
        {
            // The form is marked busy before the check starts.
            // backgroundWorkerGetLatestVersionInfo_RunWorkerCompleted calls SetBusy(false) on both
            // its success and error paths, which is what unlocks the inputs again.
            SetBusy(true);
            this.backgroundWorkerGetLatestVersionInfo.RunWorkerAsync();
            base.OnShown(e);
        }

        /// <summary>
        /// Appends a multi-line summary of a license to sb. Trace: a license that has not expired
        /// and has no expiration date gets the thank-you line, a seat-count line (only for
        /// EspecsLicenseInfo), then the non-expiring line. A license with a date that has not yet
        /// passed ends with "valid until". One whose date has passed gets only the expired line and
        /// the renewal line.
        /// </summary>
        private static void WriteLicenseInfo(LicenseInfo licenseInfo, string productName, StringBuilder sb)
        {
            if (!licenseInfo.IsExpired())
            {
                sb.AppendFormat("Thank you for purchasing {0}!", productName);
                sb.AppendLine();
                // Only the e-SPECS license type carries a seat count, so the cast decides whether
                // the seat line appears.
                var especsLicenseInfo = licenseInfo as EspecsLicenseInfo;
                if (especsLicenseInfo != null)
                {
                    sb.AppendFormat("Your {0} license allows for up to {1} simultaneous users.",
                                    productName, especsLicenseInfo.NumberOfSeats);
                    sb.AppendLine();
                }
            }
            // A missing date ends the text early with the non-expiring line. This check comes
            // before the expiry branch, so a license reported as expired with no date still reads
            // as non-expiring.
            if (!licenseInfo.ExpirationDate.HasValue)
            {
                sb.AppendFormat("Your {0} license is non-expiring.",
                                            productName);
                sb.AppendLine();
                return;
            }

            if (licenseInfo.IsExpired())
            {
                sb.AppendFormat("Your {0} license expired on {1}.",
                                productName, licenseInfo.ExpirationDate.Value.ToLongDateString());
                sb.AppendLine();
                sb.AppendFormat("Please contact sales@vendor.example to renew your {0} license.",
                                productName);
                sb.AppendLine();
                return;
            }

            sb.AppendFormat("Your {0} license is valid until {1}.",
                            productName, licenseInfo.ExpirationDate.Value.ToLongDateString());
            sb.AppendLine();
        }

        /// <summary>
        /// Runs on a worker thread and hands the worker and its event args to the registration
        /// task. The completion handler casts e.Result to EspecsLicenseRegistrationTaskResult, so
        /// the task must store such a result whenever it finishes without an exception.
        /// </summary>
        private void backgroundWorkerRegisterEspecs_DoWork(object sender, DoWorkEventArgs e)
        {
            var task = new EspecsLicenseRegistrationTask((BackgroundWorker) sender, e);
            task.Start();
        }

        private void backgroundWorkerRegisterEspecs_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread and shows whatever text the task reports as progress in the
            // status label beside the e-SPECS button.
            EspecsLicenseStatusMessage = e.UserState as string;
        }

        private void backgroundWorkerRegisterEspecs_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The inputs are unlocked first, so they become usable again whether registration
            // succeeded or failed.
            SetBusy(false);

            if (e.Error == null)
            {
                var registrationTaskResult = (EspecsLicenseRegistrationTaskResult) e.Result;
                // A successful call can still return an expired license, so the status label tells
                // expired apart from licensed before the detail dialog opens.
                if (registrationTaskResult.EspecsLicenseInfo.IsExpired())
                {
                    EspecsLicenseStatusMessage = "e-SPECS license expired.";
                }
                else
                {
                    EspecsLicenseStatusMessage = "e-SPECS licensed successfully.";
                }
                ShowEspecsLicenseInfo(registrationTaskResult);
            }
            else
            {
                EspecsLicenseStatusMessage = "Error licensing e-SPECS.";
                // Any exception thrown by the task arrives here through e.Error and is turned into
                // a user message by its type.
                ReportLicenseError(e.Error);
            }
        }

        private void backgroundWorkerRegisterMasterSpec_DoWork(object sender, DoWorkEventArgs e)
        {
            // Mirrors the e-SPECS worker; the completion handler expects a
            // MasterSpecLicenseRegistrationTaskResult in e.Result.
            var task = new MasterSpecLicenseRegistrationTask((BackgroundWorker) sender, e);
            task.Start();
        }

        private void backgroundWorkerRegisterMasterSpec_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            MasterSpecLicenseStatusMessage = e.UserState as string;
        }

        private void backgroundWorkerRegisterMasterSpec_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Same order as the e-SPECS path: unlock, then report the outcome.
            SetBusy(false);

            if (e.Error == null)
            {
                var registrationTaskResult = (MasterSpecLicenseRegistrationTaskResult) e.Result;
                if (registrationTaskResult.MasterSpecLicenseInfo.IsExpired())
                {
                    MasterSpecLicenseStatusMessage = "MasterSpec license expired.";
                }
                else
                {
                    MasterSpecLicenseStatusMessage = "MasterSpec licensed successfully.";
                }
                ShowMasterSpecLicenseInfo(registrationTaskResult);
            }
            else
            {
                MasterSpecLicenseStatusMessage = "Error licensing MasterSpec.";
                ReportLicenseError(e.Error);
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void buttonLicenseEspecs_Click(object sender, EventArgs e)
        {
            // Contact details are checked before the serial, so an empty company name is reported
            // before a missing serial. Either failure moves focus and starts no work.
            if (!ValidateContactInfo() || !ValidateEspecsSerial())
                return;
            SetBusy(true);
            // The machine's MAC address is read on the UI thread and sent with the request
            // together with the trimmed form fields.
            string macAddress = SystemUtilities.GetMacAddress();
            // register e-specs
            var registrationArgument = new EspecsLicenseRegistrationTaskArgument(
                new LicenseRegistrationRequest
                    {
                        CompanyName = CompanyNameString,
                        EmailAddress = CompanyEmailString,
                        SerialNumber = EspecsSerialNumberString,
                        MacAddress = macAddress
                    });
            // The argument object is what the worker's DoWork receives as e.Argument through the
            // registration task.
            backgroundWorkerRegisterEspecs.RunWorkerAsync(registrationArgument);
        }

        private void buttonLicenseMasterSpec_Click(object sender, EventArgs e)
        {
            // Same validation order as the e-SPECS button, but the serial is checked against the
            // MasterSpec box.
            if (!ValidateContactInfo() || !ValidateMasterSpecSerial())
                return;
            SetBusy(true);
            string macAddress = SystemUtilities.GetMacAddress();
            // register masterspec
            var registrationArgument = new MasterSpecLicenseRegistrationTaskArgument(
                new LicenseRegistrationRequest
                    {
                        CompanyName = CompanyNameString,
                        EmailAddress = CompanyEmailString,
                        SerialNumber = MasterSpecSerialNumberString,
                        MacAddress = macAddress
                    });
            // Runs on its own worker, so the two registrations use separate BackgroundWorker
            // instances.
            backgroundWorkerRegisterMasterSpec.RunWorkerAsync(registrationArgument);
        }

        private void LicenseEntryForm_Load(object sender, EventArgs e)
        {
            // Each line writes a trimmed property back into its own text box, so any preset values
            // appear without surrounding spaces.
            textBoxCompanyName.Text = CompanyNameString;
            textBoxEmail.Text = CompanyEmailString;
            textBoxESPECSSerialNum.Text = EspecsSerialNumberString;
            textBoxMSSerialNum.Text = MasterSpecSerialNumberString;
        }

        private void ReportLicenseError(Exception exception)
        {
            // Chooses the message by exception type. The typed FaultException<RegistrationFault>
            // branch must come before the plain FaultException branch, because it derives from it;
            // the other order would hide the server's own ErrorMessage.
            if (exception is TimeoutException)
            {
                ErrorReporter.ReportError("Could not license. The licensing service timed out. " + exception.Message);
            }
            else if (exception is FaultException<RegistrationFault>)
            {
                var faultException = (FaultException<RegistrationFault>) exception;
                // Registration faults carry a message from the service and are shown as a warning,
                // not reported as an error.
                ErrorReporter.ShowMessage("Could not license. " + faultException.Detail.ErrorMessage,
                                          MessageBoxIcon.Warning);
            }
            else if (exception is FaultException)
            {
                ErrorReporter.ReportError("Could not license. " + exception.Message);
            }
            else
            {
                // Unknown exceptions are joined with the whole exception text, not just Message,
                // so the type and stack trace reach the report.
                ErrorReporter.ReportError("Could not license. " + exception);
            }
        }

        /// <summary>
        /// wait=true shows the wait cursor and disables the licensing inputs and buttons, including
        /// Close; false restores them. Both calls also reset the Permissions tab to logged-out, so
        /// an administrator must log in again after any busy period.
        /// </summary>
        private void SetBusy(bool wait)
        {
            this.Cursor = wait ? Cursors.WaitCursor : Cursors.Default;

            bool enabled = !wait;
            labelEspecsSerial.Enabled = enabled;
            textBoxESPECSSerialNum.Enabled = enabled;
            labelMasterSpecSerial.Enabled = enabled;
            textBoxMSSerialNum.Enabled = enabled;
            labelCompanyName.Enabled = enabled;
            textBoxCompanyName.Enabled = enabled;
            labelEmail.Enabled = enabled;
            textBoxEmail.Enabled = enabled;
            this.buttonLicenseEspecs.Enabled = enabled;
            this.buttonLicenseMasterSpec.Enabled = enabled;
            this.buttonClose.Enabled = enabled;

            // Permissions
            UpdateUserPermissionsTab(false, false);

            // Forces an immediate repaint so the cursor and disabled state are visible before long
            // work blocks the UI thread.
            Refresh();
        }

        private void ShowEspecsLicenseInfo(EspecsLicenseRegistrationTaskResult registrationResult)
        {
            var sb = new StringBuilder();
            // The product name passed here appears in every sentence WriteLicenseInfo builds.
            WriteLicenseInfo(registrationResult.EspecsLicenseInfo, "e-SPECS", sb);
            ErrorReporter.ShowMessage(sb.ToString(), MessageBoxIcon.Information);
        }

        private void ShowMasterSpecLicenseInfo(MasterSpecLicenseRegistrationTaskResult registrationResult)
        {
            var sb = new StringBuilder();
            WriteLicenseInfo(registrationResult.MasterSpecLicenseInfo, "MasterSpec", sb);
            ErrorReporter.ShowMessage(sb.ToString(), MessageBoxIcon.Information);
        }

        private bool ValidateContactInfo()
        {
            // Whitespace-only input counts as missing, because the property returns trimmed text.
            if (String.IsNullOrWhiteSpace(CompanyNameString))
            {
                ErrorReporter.ShowMessage("Please provide your company name.");
                textBoxCompanyName.SelectAll();
                textBoxCompanyName.Focus();
                return false;
            }
            // The e-mail check only requires a non-empty value containing '@', so "a@b" passes; on
            // failure the e-mail box is selected and focused.
            if (String.IsNullOrWhiteSpace(CompanyEmailString) || !CompanyEmailString.Contains("@"))
            {
                ErrorReporter.ShowMessage("Please provide a contact e-mail address.");
                textBoxEmail.SelectAll();
                textBoxEmail.Focus();
                return false;
            }
            return true;
        }

        private bool ValidateEspecsSerial()
        {
            // Only emptiness is checked here; the serial format is left to the licensing service.
            if (String.IsNullOrWhiteSpace(EspecsSerialNumberString))
            {
                ErrorReporter.ShowMessage("Please provide your e-SPECS license serial number.");
                textBoxESPECSSerialNum.SelectAll();
                textBoxESPECSSerialNum.Focus();
                return false;
            }
            return true;
        }

        private bool ValidateMasterSpecSerial()
        {
            if (String.IsNullOrWhiteSpace(MasterSpecSerialNumberString))
            {
                ErrorReporter.ShowMessage("Please provide your MasterSpec license serial number.");
                textBoxMSSerialNum.SelectAll();
                textBoxMSSerialNum.Focus();
                return false;
            }
            return true;
        }

        private void checkBoxDisablePermissions_CheckedChanged(object sender, EventArgs e)
        {
            // Any change to the check box, including the one made by tabControl_Selecting when it
            // loads the stored setting, enables Apply.
            this.buttonUpdate.Enabled = true;
        }

        /// <summary>
        /// loggedin switches between the login controls (enabled when false) and the management
        /// controls (enabled when true). groupselected enables Apply, the master list button and
        /// the editable permission boxes. Project Modify, Project All, and Project Settings Create,
        /// Delete and All stay disabled in every case, matching the cells that are loaded and
        /// saved.
        /// </summary>
        private void UpdateUserPermissionsTab(bool loggedin, bool groupselected)
        {
            this.checkBoxRememberMe.Enabled = !loggedin;
            this.textBoxLogin.Enabled = !loggedin;
            this.maskedTextBoxPassword.Enabled = !loggedin;
            this.buttonLogin.Enabled = !loggedin;

            this.checkBoxDisablePermissions.Enabled = loggedin;
            this.buttonEditGroup.Enabled = loggedin;
            this.comboBoxGroup.Enabled = loggedin;
            this.comboBoxUser.Enabled = loggedin;
            this.groupBoxpermissions.Enabled = loggedin;

            this.buttonUpdate.Enabled = groupselected;
            this.buttonOfficeMasterList.Enabled = groupselected;

            this.checkBoxPG_Create.Enabled = groupselected; 
            this.checkBoxPG_Modify.Enabled = groupselected; 
            this.checkBoxPG_Delete.Enabled = groupselected; 
            this.checkBoxPG_All.Enabled = groupselected;

            this.checkBoxP_Create.Enabled = groupselected;
            this.checkBoxP_Modify.Enabled = false;
            this.checkBoxP_Delete.Enabled = groupselected;
            this.checkBoxP_All.Enabled = false;

            this.checkBoxPS_Create.Enabled = false;
            this.checkBoxPS_Modify.Enabled = groupselected;
            this.checkBoxPS_Delete.Enabled = false;
            this.checkBoxPS_All.Enabled = false;

            this.checkBoxKN_Create.Enabled = groupselected;
            this.checkBoxKN_Modify.Enabled = groupselected;
            this.checkBoxKN_Delete.Enabled = groupselected;
            this.checkBoxKN_All.Enabled = groupselected;

            this.checkBoxSG_Create.Enabled = groupselected;
            this.checkBoxSG_Modify.Enabled = groupselected;
            this.checkBoxSG_Delete.Enabled = groupselected;
            this.checkBoxSG_All.Enabled = groupselected;

            this.checkBoxB_Create.Enabled = groupselected;
            this.checkBoxB_Modify.Enabled = groupselected;
            this.checkBoxB_Delete.Enabled = groupselected;
            this.checkBoxB_All.Enabled = groupselected;

        }

        private void comboBoxGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Assumes a real group is selected, since every item in the group combo box is a
            // UserGroup.
            var group = (UserGroup)this.comboBoxGroup.SelectedItem;
            int groupid = group.GroupID;
            comboBoxUserInitialize(groupid);

            // Enables Apply and the permission boxes before the user combo box is reset.
            UpdateUserPermissionsTab(true, true);

            // Index 0 is always the "All" entry added by comboBoxUserInitialize. Selecting it
            // loads the group's permissions and ends by disabling Apply again, so the enable from
            // the line above does not last.
            this.comboBoxUser.SelectedIndex = 0;
        }

        /// <summary>
        /// Clears and reloads the group list from the store, then clears the user list by passing
        /// -1.
        /// </summary>
        private void comboBoxGroupInitialize()
        {
            this.comboBoxGroup.Items.Clear();
            this.comboBoxGroup.Text = "";

            List<UserGroup> usergroups = PermissionsDalc.LoadUserGroups();
            // When the store has no groups, an "Administrators" group is created and the list is
            // read again, so the combo box is never left empty.
            if (usergroups.Count == 0)
            {
                PermissionsDalc.InsertUserGroup("Administrators");
                usergroups = PermissionsDalc.LoadUserGroups();
            }

            for (int i = 0; i < usergroups.Count; i++)
            {
                this.comboBoxGroup.Items.Add(usergroups[i]);
            }

            this.comboBoxGroup.Refresh();

            // A group id of -1 skips the user query and leaves the user combo box empty.
            comboBoxUserInitialize(-1);
        }

        private void comboBoxUserInitialize(int groupid)
        {
            this.comboBoxUser.Items.Clear();
            this.comboBoxUser.Text = "";

            // A negative group id only clears the box. Otherwise the list becomes "All" followed
            // by the group's users, so user N sits at index N+1. The other handlers rely on this
            // when they treat index 0 as the whole group.
            if (groupid >= 0)
            {
                List<User> users = PermissionsDalc.LoadUsers(groupid);

                this.comboBoxUser.Items.Add("All");

                for (int i = 0; i < users.Count; i++)
                {
                    this.comboBoxUser.Items.Add(users[i]);
                }
            }

            this.comboBoxUser.Refresh();
        }

        private void buttonLogin_Click(object sender, EventArgs e)
        {
            // The group list is reloaded before the credentials are checked, and the login result
            // alone decides which half of the tab is enabled. No group is selected at this point.
            comboBoxGroupInitialize();
            UpdateUserPermissionsTab(Login(), false);
        }

        private bool Login()
        {
            // Captures the check box at login time as the baseline that Apply compares against.
            disablePermissions = this.checkBoxDisablePermissions.Checked;
            // When no administrator account exists, only fixed built-in credentials are accepted,
            // and both the login name and the password are compared without regard to case.
            if (PermissionsDalc.AdminUserCount() == 0)
            {
                if (String.Compare(this.textBoxLogin.Text, "administrator", StringComparison.OrdinalIgnoreCase) != 0)
                {
                    MessageBox.Show("Not a valid login");
                    return false;
                }
                if (String.Compare(this.maskedTextBoxPassword.Text, "specs", StringComparison.OrdinalIgnoreCase) != 0)
                {
                    MessageBox.Show("Incorrect password");
                    return false;
                }
                return true;
            }

            // With at least one administrator stored, the login name is looked up, the user must
            // be an administrator, and the password must match exactly. Unlike the built-in path,
            // this password comparison is case-sensitive.
            User user = PermissionsDalc.LoadUser(this.textBoxLogin.Text);
            if (user == null)
            {
                MessageBox.Show("Not a valid login");
                return false;
            }
            if (user.IsAdministrator == false)
            {
                MessageBox.Show("Not an administrator login");
                return false;
            }
            if (this.maskedTextBoxPassword.Text != user.Password)
            {
                MessageBox.Show("Incorrect password");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only checking All has an effect; unchecking it leaves the three boxes as they are. Trace
        /// from all unchecked: Create=true fires the row handler, which sets All false (so this
        /// handler runs again and does nothing). Modify=true keeps All false. Delete=true makes all
        /// three true, so All is set back to true and every box ends checked.
        /// </summary>
        private void checkBoxPG_All_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox.Checked)
            {
                this.checkBoxPG_Create.Checked = true;
                this.checkBoxPG_Modify.Checked = true;
                this.checkBoxPG_Delete.Checked = true;
            }
        }

        /// <summary>
        /// Same cascade as the project-group row, for the keynotes boxes.
        /// </summary>
        private void checkBoxKN_All_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox.Checked)
            {
                this.checkBoxKN_Create.Checked = true;
                this.checkBoxKN_Modify.Checked = true;
                this.checkBoxKN_Delete.Checked = true;
            }
        }

        /// <summary>
        /// Same cascade as the project-group row, for the style-guide boxes.
        /// </summary>
        private void checkBoxSG_All_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox.Checked)
            {
                this.checkBoxSG_Create.Checked = true;
                this.checkBoxSG_Modify.Checked = true;
                this.checkBoxSG_Delete.Checked = true;
            }
        }

        /// <summary>
        /// Same cascade as the project-group row, for the binding boxes.
        /// </summary>
        private void checkBoxB_All_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox.Checked)
            {
                this.checkBoxB_Create.Checked = true;
                this.checkBoxB_Modify.Checked = true;
                this.checkBoxB_Delete.Checked = true;
            }
        }

        /// <summary>
        /// Keeps All equal to Create AND Modify AND Delete for the row. Clearing any one box
        /// therefore clears All, which fires the All handler with no effect.
        /// </summary>
        private void permissionsCheckBoxPG_CheckedChanged(object sender, EventArgs e)
        {
            Boolean create = this.checkBoxPG_Create.Checked;
            Boolean modify = this.checkBoxPG_Modify.Checked;
            Boolean delete = this.checkBoxPG_Delete.Checked;

            bool all = (create && modify && delete);
            this.checkBoxPG_All.Checked = all;

            // Any change, whether the user made it or code loaded it, enables Apply.
            // comboBoxUser_SelectedIndexChanged disables Apply again after loading.
            this.buttonUpdate.Enabled = true;
        }

        private void permissionsCheckBoxKN_CheckedChanged(object sender, EventArgs e)
        {
            Boolean create = this.checkBoxKN_Create.Checked;
            Boolean modify = this.checkBoxKN_Modify.Checked;
            Boolean delete = this.checkBoxKN_Delete.Checked;

            bool all = (create && modify && delete);
            this.checkBoxKN_All.Checked = all;

            this.buttonUpdate.Enabled = true;
        }

        private void permissionsCheckBoxSG_CheckedChanged(object sender, EventArgs e)
        {
            Boolean create = this.checkBoxSG_Create.Checked;
            Boolean modify = this.checkBoxSG_Modify.Checked;
            Boolean delete = this.checkBoxSG_Delete.Checked;

            bool all = (create && modify && delete);
            this.checkBoxSG_All.Checked = all;

            this.buttonUpdate.Enabled = true;
        }

        private void permissionsCheckBoxB_CheckedChanged(object sender, EventArgs e)
        {
            Boolean create = this.checkBoxB_Create.Checked;
            Boolean modify = this.checkBoxB_Modify.Checked;
            Boolean delete = this.checkBoxB_Delete.Checked;

            bool all = (create && modify && delete);
            this.checkBoxB_All.Checked = all;

            this.buttonUpdate.Enabled = true;
        }

        /// <summary>
        /// Shared by the Project and Project Settings boxes, which have no All box to keep in sync.
        /// </summary>
        private void permissionsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.buttonUpdate.Enabled = true;
        }

        private void comboBoxUser_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Returns early when no group or no user is selected, which happens while the combo
            // boxes are being cleared or refilled.
            if (this.comboBoxGroup.SelectedIndex < 0)
            {
                return;
            }
            var group = (UserGroup)this.comboBoxGroup.SelectedItem;
            int groupid = group.GroupID;

            if (this.comboBoxUser.SelectedIndex < 0)
            {
                return;
            }
            // Index 0 is "All" and leaves userid at 0. Any higher index is a User whose id is
            // used.
            int userid = 0;
            if (this.comboBoxUser.SelectedIndex > 0)
            {
                var user = (User)this.comboBoxUser.SelectedItem;
                userid = user.UserID;

            }
            Permissions permissions;
            // The choice between group and user permissions follows the displayed text, not the
            // index.
            if (this.comboBoxUser.Text == "All")
            {
                permissions = PermissionsDalc.LoadGroupPermissions(groupid);
            }
            else
            {
                permissions = PermissionsDalc.LoadUserPermissions(userid);
            }

            // Setting each box fires its CheckedChanged handler, which recomputes All and enables
            // Apply. The explicit All assignments and the final line leave the row state and Apply
            // consistent once loading is finished.
            this.checkBoxPG_Create.Checked = permissions.GetHavePermission(PermissionsItemType.ProjectGroup, PermissionsActionType.Create);
            this.checkBoxPG_Modify.Checked = permissions.GetHavePermission(PermissionsItemType.ProjectGroup, PermissionsActionType.Modify);
            this.checkBoxPG_Delete.Checked = permissions.GetHavePermission(PermissionsItemType.ProjectGroup, PermissionsActionType.Delete);
            this.checkBoxPG_All.Checked = this.checkBoxPG_Create.Checked && this.checkBoxPG_Modify.Checked && this.checkBoxPG_Delete.Checked;

            // For Project only Create and Delete are loaded, and for Project Settings only Modify,
            // matching the enabled boxes and the cells Apply saves.
            this.checkBoxP_Create.Checked = permissions.GetHavePermission(PermissionsItemType.Project, PermissionsActionType.Create);
            this.checkBoxP_Delete.Checked = permissions.GetHavePermission(PermissionsItemType.Project, PermissionsActionType.Delete);

            this.checkBoxPS_Modify.Checked = permissions.GetHavePermission(PermissionsItemType.ProjectSettings, PermissionsActionType.Modify);

            this.checkBoxKN_Create.Checked = permissions.GetHavePermission(PermissionsItemType.Keynotes, PermissionsActionType.Create);
            this.checkBoxKN_Modify.Checked = permissions.GetHavePermission(PermissionsItemType.Keynotes, PermissionsActionType.Modify);
            this.checkBoxKN_Delete.Checked = permissions.GetHavePermission(PermissionsItemType.Keynotes, PermissionsActionType.Delete);
            this.checkBoxKN_All.Checked = this.checkBoxKN_Create.Checked && this.checkBoxKN_Modify.Checked && this.checkBoxKN_Delete.Checked;
         
            this.checkBoxSG_Create.Checked = permissions.GetHavePermission(PermissionsItemType.StyleGuides, PermissionsActionType.Create);
            this.checkBoxSG_Modify.Checked = permissions.GetHavePermission(PermissionsItemType.StyleGuides, PermissionsActionType.Modify);
            this.checkBoxSG_Delete.Checked = permissions.GetHavePermission(PermissionsItemType.StyleGuides, PermissionsActionType.Delete);
            this.checkBoxSG_All.Checked = this.checkBoxSG_Create.Checked && this.checkBoxSG_Modify.Checked && this.checkBoxSG_Delete.Checked;

            this.checkBoxB_Create.Checked = permissions.GetHavePermission(PermissionsItemType.Bindings, PermissionsActionType.Create);
            this.checkBoxB_Modify.Checked = permissions.GetHavePermission(PermissionsItemType.Bindings, PermissionsActionType.Modify);
            this.checkBoxB_Delete.Checked = permissions.GetHavePermission(PermissionsItemType.Bindings, PermissionsActionType.Delete);
            this.checkBoxB_All.Checked = this.checkBoxB_Create.Checked && this.checkBoxB_Modify.Checked && this.checkBoxB_Delete.Checked;

            // Freshly loaded values match the store, so Apply is disabled until the user changes
            // something.
            this.buttonUpdate.Enabled = false;
        }

        private void buttonEditGroup_Click(object sender, EventArgs e)
        {
            // The current selections are kept by display text, because the dialog may add, rename
            // or remove groups and users and the items are rebuilt afterwards.
            String selectgroup = this.comboBoxGroup.Text;
            String selectuser = this.comboBoxUser.Text;

            Forms.UserGroupsForm usergroupform = new Forms.UserGroupsForm();
            usergroupform.ShowDialog();

            // Reloads groups and clears users, which drops the previous selection.
            comboBoxGroupInitialize();

            // When the old group no longer exists by exact text, the user list stays empty and
            // nothing is selected.
            int groupindex = this.comboBoxGroup.FindStringExact(selectgroup);
            if (groupindex < 0)
            {
                comboBoxUserInitialize(-1);
                return;
            }
            // Setting the index fires comboBoxGroup_SelectedIndexChanged. That handler reloads the
            // users and selects "All" before the lines below reload them again.
            this.comboBoxGroup.SelectedIndex = groupindex;

            var group = (UserGroup)this.comboBoxGroup.Items[groupindex];
            comboBoxUserInitialize(group.GroupID);

            int userindex = this.comboBoxUser.FindStringExact(selectuser);
            // If the old user name is no longer found, FindStringExact returns -1 and the user
            // combo box ends with no selection.
            this.comboBoxUser.SelectedIndex = userindex;
        }

        private void buttonOfficeMasterList_Click(object sender, EventArgs e)
        {
            if (this.comboBoxGroup.SelectedIndex < 0)
            {
                return;
            }

            var group = (UserGroup)this.comboBoxGroup.SelectedItem;
            int groupid = group.GroupID;

            // As in the other handlers, userid is 0 when "All" is selected, or when no user is
            // selected at all.
            int userid = 0;
            if (this.comboBoxUser.SelectedIndex > 0)
            {
                User user = (User)this.comboBoxUser.SelectedItem;
                userid = user.UserID;
            }

            MasterListForm masterlistform = new MasterListForm(groupid, userid);
            masterlistform.ShowDialog();
        }

        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            // Disabled first, so the button stays off after the save whatever path the method
            // takes below.
            this.buttonUpdate.Enabled = false;

            // The stored setting is written only when the check box differs from the value
            // captured at login or at the last Apply. This runs even when no group is selected.
            if (this.checkBoxDisablePermissions.Checked != disablePermissions)
            {
                disablePermissions = this.checkBoxDisablePermissions.Checked;
                if (disablePermissions)
                {
                    PermissionsDalc.SetPermissionsEnabled(false);
                }
                else
                {
                    PermissionsDalc.SetPermissionsEnabled(true);
                }
            }
            // Without both a group and a user selection, only the enable or disable setting is
            // saved.
            if (this.comboBoxGroup.SelectedIndex < 0)
            {
                return;
            }
            var group = (UserGroup)this.comboBoxGroup.SelectedItem;
            int groupid = group.GroupID;

            if (this.comboBoxUser.SelectedIndex < 0)
            {
                return;
            }
            int userid = 0;
            if (this.comboBoxUser.SelectedIndex > 0)
            {
                var user = (User)this.comboBoxUser.SelectedItem;
                userid = user.UserID;

            }

            // A new Permissions object is filled only from the enabled cells: Project Modify and
            // the unused Project Settings actions are never set.
            Permissions permissions = new Permissions();

            permissions.SetHavePermission(PermissionsItemType.ProjectGroup, PermissionsActionType.Create, this.checkBoxPG_Create.Checked);
            permissions.SetHavePermission(PermissionsItemType.ProjectGroup, PermissionsActionType.Modify, this.checkBoxPG_Modify.Checked);
            permissions.SetHavePermission(PermissionsItemType.ProjectGroup, PermissionsActionType.Delete, this.checkBoxPG_Delete.Checked);

            permissions.SetHavePermission(PermissionsItemType.Project, PermissionsActionType.Create, this.checkBoxP_Create.Checked);
            permissions.SetHavePermission(PermissionsItemType.Project, PermissionsActionType.Delete, this.checkBoxP_Delete.Checked);

            permissions.SetHavePermission(PermissionsItemType.ProjectSettings, PermissionsActionType.Modify, this.checkBoxPS_Modify.Checked);

            permissions.SetHavePermission(PermissionsItemType.Keynotes, PermissionsActionType.Create, this.checkBoxKN_Create.Checked);
            permissions.SetHavePermission(PermissionsItemType.Keynotes, PermissionsActionType.Modify, this.checkBoxKN_Modify.Checked);
            permissions.SetHavePermission(PermissionsItemType.Keynotes, PermissionsActionType.Delete, this.checkBoxKN_Delete.Checked);

            permissions.SetHavePermission(PermissionsItemType.StyleGuides, PermissionsActionType.Create, this.checkBoxSG_Create.Checked);
            permissions.SetHavePermission(PermissionsItemType.StyleGuides, PermissionsActionType.Modify, this.checkBoxSG_Modify.Checked);
            permissions.SetHavePermission(PermissionsItemType.StyleGuides, PermissionsActionType.Delete, this.checkBoxSG_Delete.Checked);

            permissions.SetHavePermission(PermissionsItemType.Bindings, PermissionsActionType.Create, this.checkBoxB_Create.Checked);
            permissions.SetHavePermission(PermissionsItemType.Bindings, PermissionsActionType.Modify, this.checkBoxB_Modify.Checked);
            permissions.SetHavePermission(PermissionsItemType.Bindings, PermissionsActionType.Delete, this.checkBoxB_Delete.Checked);
            // Existing rows are deleted before the new set is inserted, so the save replaces the
            // whole group or user permission set rather than merging into it.
            if (this.comboBoxUser.Text == "All")
            {
                PermissionsDalc.DeleteGroupPermissions(groupid);
                PermissionsDalc.InsertGroupPermissions(groupid, permissions);
            }
            else
            {
                PermissionsDalc.DeleteUserPermissions(userid);
                PermissionsDalc.InsertUserPermissions(userid, permissions);
            }
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            Process help = new Process();
            // The file name is relative, so it is resolved against the process's current working
            // directory.
            help.StartInfo.FileName = "Permissions Help.pdf";
            help.Start();
        }

        private void tabControl_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // Runs on every tab change, but acts only when the selected tab's text is
            // "Permissions".
            if (this.tabControl.SelectedTab.Text == "Permissions")
            {
                double ver = 0.0;
                // Blocks the tab only when the server version parses as a number below 10.0. For
                // example, "9.5" cancels the switch and "10.2" allows it. A version that does not
                // parse is let through.
                if (double.TryParse(ActiveServer.GetEspecsServerVersion(), out ver))
                {
                    if (ver < 10.0)
                    {
                        MessageBox.Show("The Permissions feature is only available in e-SPECS 10.0 or newer");
                        e.Cancel = true;
                        return;
                    }
                }

                // Loads the stored setting into the check box each time the tab is entered. This
                // fires checkBoxDisablePermissions_CheckedChanged when the value changes, which
                // enables Apply.
                this.checkBoxDisablePermissions.Checked = !PermissionsDalc.GetPermissionsEnabled();
            }
        }

        private void backgroundWorkerGetLatestVersionInfo_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread; the returned object is what the completion handler casts
            // back to LatestVersion.
            LatestVersion latestVersion = LatestVersion.GetLatestVersion();
            e.Result = latestVersion;
        }

        private void backgroundWorkerGetLatestVersionInfo_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                double currentVersion = 0.0;
                // If the server version does not parse, currentVersion stays 0.0, so any positive
                // latest version is reported as newer.
                double.TryParse(ActiveServer.GetEspecsServerVersion(), out currentVersion);
                var latestVersion = (LatestVersion)e.Result;
                var sb = new StringBuilder();
                // Plain numeric comparison of doubles, for example installed 10.1 and latest 10.2
                // shows the link; equal or lower values give the up-to-date message.
                if (latestVersion.EspecsVersion > currentVersion)
                {
                    sb.Append("A newer version of e-SPECS is available.");
                    // The click handler captures this result's hyperlink and is attached only when
                    // a newer version is found; the link label stays hidden otherwise.
                    this.linkLabelLatestVersion.LinkClicked += (o, le) =>
                    {
                        Process.Start(latestVersion.EspecsVersionHyperlink);
                    };
                    this.linkLabelLatestVersion.Visible = true;
                }
                else
                {
                    sb.Append("Your e-SPECS Server is up to date.");
                }

                // Both versions are appended after the status sentence using the default double
                // formatting of the current culture.
                sb.Append(" Installed version: " + currentVersion.ToString() + "  Latest version: " + latestVersion.EspecsVersion.ToString());
                this.VersionCheckStatusMessage = sb.ToString();
            }
            else
            {
                this.VersionCheckStatusMessage = "An error occurred while checking for a newer version of e-SPECS Server.";
            }

            // Unlocks the inputs locked in OnShown, on both the success and the error path.
            this.SetBusy(false);
        }
    }
}
