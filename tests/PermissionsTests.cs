/*
 * Exercises the permissions side of the registration program through its forms' controls and
 * handlers, read back through PermissionsDalc. It covers the tab's version gate, the help PDF,
 * administrator login, the UserGroupsForm and MasterListForm editors, and the group and user check
 * boxes on LicenseEntryForm. It also covers the runtime checks in Permission. Every group a test
 * makes gets a GUID-suffixed name and is removed in finally by DeleteGroups, which deletes each
 * user's permission rows and the user before the group's own rows. Tests that change the global
 * enabled flag read it first and write it back at the end.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Belmebex.Especs;
using Belmebex.UserPermissions;
using Belmebex.UserPermissions.Dalc;
using LicenseRegistration;
using LicenseRegistration.Forms;
using Xunit;
using static Belmebex.Tests.FormDriver;

namespace Belmebex.Tests
{
	/// <summary>
	/// The registration program's permissions tab through its forms' own handlers and controls.
	/// </summary>
	[Collection( "SpecServer" )]
	public class PermissionsTests
	{
		[Fact]
		public void PermissionsTabNeedsServerVersion10()
		{
			using ( var form = new LicenseEntryForm() )
			{
				Show( form );
				var tabs = Get<TabControl>( form, "tabControl" );
				var page = Get<TabPage>( form, "tabPageUserRights" );
				WithVersions( () =>
				{
					// Answer collects the text of each message shown; under "9.0" selecting the
					// tab raises one message and the selection is undone.
					Assert.Equal( new[] { "The Permissions feature is only available in e-SPECS 10.0 or newer" }, Answer( () => tabs.SelectedTab = page ) );
					Assert.NotSame( page, tabs.SelectedTab );
				}, "9.0" );

				// A fresh server (its seeded version) opens the tab.
				bool enabled = PermissionsDalc.GetPermissionsEnabled();
				// Outside WithVersions the server version is high enough, so the tab opens
				// silently.
				Assert.Empty( Answer( () => tabs.SelectedTab = page ) );
				Assert.Same( page, tabs.SelectedTab );
				// The box shows the stored enabled flag inverted, since it means disabled.
				Assert.Equal( !enabled, Get<CheckBox>( form, "checkBoxDisablePermissions" ).Checked );
			}
		}

		[Fact]
		public void HelpFileBesideTheProgramNamesEveryItemOfThePermissionsTab()
		{
			// Help opens "Permissions Help.pdf" from the program's folder, where the build puts it.
			string help = System.IO.File.ReadAllText( System.IO.Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "Permissions Help.pdf" ) );
			Assert.StartsWith( "%PDF-", help );
			using ( var form = new LicenseEntryForm() )
			{
				// Controls lists only direct children of the group box, so labels inside nested
				// containers are not checked; TrimEnd strips a trailing colon, so "Login:" matches
				// "Login".
				foreach ( Control label in Get<GroupBox>( form, "groupBoxpermissions" ).Controls )
					if ( label is Label || label is CheckBox )
						Assert.Contains( label.Text.TrimEnd( ':' ), help );
			}
		}

		[Fact]
		public void BuiltInAdministratorLoginOnlyWhileNoAdministratorExists()
		{
			// Precondition: no administrator users exist, since the built-in login only works
			// while that count is zero.
			Assert.Equal( 0, PermissionsDalc.AdminUserCount() );
			string name = Unique( "Group" );
			int group = PermissionsDalc.InsertUserGroup( name );
			try
			{
				using ( var form = new LicenseEntryForm() )
				{
					// An unknown name gets "Not a valid login". The built-in name in any letter
					// case gets "Incorrect password" for a wrong password, and the button is
					// disabled only after a successful login.
					Assert.Equal( new[] { "Not a valid login" }, Login( form, "jdoe", "specs" ) );
					Assert.Equal( new[] { "Incorrect password" }, Login( form, "administrator", "wrong" ) );
					Assert.True( Get<Button>( form, "buttonLogin" ).Enabled );
					Assert.Empty( Login( form, "Administrator", "SPECS" ) );
					Assert.False( Get<Button>( form, "buttonLogin" ).Enabled );

					User admin = AddUser( group, true );
					User user = AddUser( group, false );
					// Once a real administrator exists, the built-in name is refused as unknown, a
					// non-administrator is told so, and the real administrator's password is
					// checked.
					Assert.Equal( new[] { "Not a valid login" }, Login( form, "administrator", "specs" ) );
					Assert.Equal( new[] { "Not an administrator login" }, Login( form, user.LoginName, user.Password ) );
					Assert.Equal( new[] { "Incorrect password" }, Login( form, admin.LoginName, "wrong" ) );
					Assert.True( Get<Button>( form, "buttonLogin" ).Enabled );
					Assert.Empty( Login( form, admin.LoginName, admin.Password ) );
					Assert.False( Get<Button>( form, "buttonLogin" ).Enabled );
				}
			}
			finally
			{
				DeleteGroups( name );
			}
		}

		[Fact]
		public void GroupsAndUsersAreEditedInUserGroupsForm()
		{
			// Three separate unique names, so the rename gives a name that no group uses yet.
			string name = Unique( "Group" ), renamed = Unique( "Group" ), login = Unique( "user" );
			try
			{
				using ( var form = new UserGroupsForm() )
				{
					form.Show();
					Type( form, "GroupName", name );
					Press( form, "buttonAddGroup" );
					int group = PermissionsDalc.FindUserGroup( name );
					Assert.NotEqual( 0, group );
					// A second add with the same group name is refused with a message.
					Assert.Equal( new[] { "Please enter a group name that is not in use." }, Answer( () => Press( form, "buttonAddGroup" ) ) );

					Type( form, "Login", login );
					Type( form, "Password", "pw1" );
					Box( form, "Administrator" ).Checked = true;
					Press( form, "buttonAddUser" );
					User user = PermissionsDalc.LoadUser( login );
					Assert.Equal( new object[] { group, true, "pw1" }, new object[] { user.GroupID, user.IsAdministrator, user.Password } );
					// Adding the same login again is refused.
					Assert.Equal( new[] { "Please select a group and enter a login that is not in use." }, Answer( () => Press( form, "buttonAddUser" ) ) );

					Type( form, "Password", "pw2" );
					Box( form, "Administrator" ).Checked = false;
					Press( form, "buttonUpdateUser" );
					user = PermissionsDalc.LoadUser( login );
					Assert.Equal( new object[] { false, "pw2" }, new object[] { user.IsAdministrator, user.Password } );

					// Renaming moves the users and the permissions to the group of the new name.
					var permissions = new Permissions();
					permissions.SetHavePermission( PermissionsItemType.Keynotes, PermissionsActionType.Create, true );
					PermissionsDalc.InsertGroupPermissions( group, permissions );
					Type( form, "GroupName", renamed );
					Press( form, "buttonRenameGroup" );
					int renamedGroup = PermissionsDalc.FindUserGroup( renamed );
					Assert.Equal( 0, PermissionsDalc.FindUserGroup( name ) );
					Assert.Equal( renamedGroup, PermissionsDalc.LoadUser( login ).GroupID );
					// Granted lists each true item.action pair, so the group permission stored
					// before the rename is found under the new group's id.
					Assert.Equal( new[] { "Keynotes.Create" }, Granted( PermissionsDalc.LoadGroupPermissions( renamedGroup ) ) );

					var users = Get<ListBox>( form, "listBoxUsers" );
					users.SelectedIndex = users.FindStringExact( login );
					// The DialogResult given to Answer answers the confirmation, so the delete
					// goes ahead.
					Assert.Equal( new[] { "Delete the user \"" + login + "\"?" }, Answer( () => Press( form, "buttonDeleteUser" ), DialogResult.Yes ) );
					Assert.Null( PermissionsDalc.LoadUser( login ) );
					Assert.Equal( new[] { "Delete the group \"" + renamed + "\" and its users?" }, Answer( () => Press( form, "buttonDeleteGroup" ), DialogResult.Yes ) );
					Assert.Equal( 0, PermissionsDalc.FindUserGroup( renamed ) );
				}
			}
			finally
			{
				// Both names are passed because a failure may come before or after the rename;
				// DeleteGroups skips names it cannot find.
				DeleteGroups( name, renamed );
			}
		}

		[Fact]
		public void GroupAndUserPermissionsAreLoadedAndUpdated()
		{
			string name = Unique( "Group" );
			int group = PermissionsDalc.InsertUserGroup( name );
			try
			{
				User admin = AddUser( group, true );
				User user = AddUser( group, false );
				using ( var form = new LicenseEntryForm() )
				{
					Assert.Empty( Login( form, admin.LoginName, admin.Password ) );
					var groups = Get<ComboBox>( form, "comboBoxGroup" );
					var users = Get<ComboBox>( form, "comboBoxUser" );
					groups.SelectedIndex = groups.FindStringExact( name );
					Assert.Equal( "All", users.Text );
					// "All" plus the group's two users.
					Assert.Equal( 3, users.Items.Count );

					// "All" checks the three boxes; clearing one of them clears "All".
					Box( form, "PG_All" ).Checked = true;
					Assert.True( Box( form, "PG_Create" ).Checked && Box( form, "PG_Modify" ).Checked && Box( form, "PG_Delete" ).Checked );
					Box( form, "PG_Modify" ).Checked = false;
					Assert.False( Box( form, "PG_All" ).Checked );
					Assert.True( Box( form, "PG_Create" ).Checked && Box( form, "PG_Delete" ).Checked );
					Box( form, "KN_Create" ).Checked = true;
					Box( form, "PS_Modify" ).Checked = true;
					Assert.True( Get<Button>( form, "buttonUpdate" ).Enabled );
					Call( form, "buttonUpdate_Click" );
					// Granted walks the enums item by item, so the order follows item and action
					// values, not the order the boxes were clicked.
					Assert.Equal( new[] { "ProjectGroup.Create", "ProjectGroup.Delete", "ProjectSettings.Modify", "Keynotes.Create" },
						Granted( PermissionsDalc.LoadGroupPermissions( group ) ) );

					users.SelectedIndex = users.FindStringExact( user.LoginName );
					// A user shows its own permissions, which start empty, not the group's.
					Assert.False( Box( form, "PG_Create" ).Checked );
					Box( form, "B_All" ).Checked = true;
					Box( form, "P_Delete" ).Checked = true;
					Call( form, "buttonUpdate_Click" );
					Assert.Equal( new[] { "Project.Delete", "Bindings.Create", "Bindings.Modify", "Bindings.Delete" }, Granted( PermissionsDalc.LoadUserPermissions( user.UserID ) ) );
					Assert.True( PermissionsDalc.HavePermission( user.UserID, PermissionsItemType.Bindings, PermissionsActionType.Modify ) );
					// The user-level check does not pick up Keynotes.Create, which only the group
					// holds.
					Assert.False( PermissionsDalc.HavePermission( user.UserID, PermissionsItemType.Keynotes, PermissionsActionType.Create ) );

					// Back to the group: its own permissions are shown again.
					users.SelectedIndex = 0;
					Assert.True( Box( form, "PG_Create" ).Checked && Box( form, "KN_Create" ).Checked );
					Assert.False( Box( form, "PG_All" ).Checked || Box( form, "B_Create" ).Checked );
					// Nothing was changed since the reload, so Update stays disabled.
					Assert.False( Get<Button>( form, "buttonUpdate" ).Enabled );
				}
			}
			finally
			{
				DeleteGroups( name );
			}
		}

		[Fact]
		public void PermissionsAreSwitchedOffAndOn()
		{
			// Read first so the finally block can put back the server's setting.
			bool enabled = PermissionsDalc.GetPermissionsEnabled();
			try
			{
				PermissionsDalc.SetPermissionsEnabled( true );
				using ( var form = new LicenseEntryForm() )
				{
					var disable = Get<CheckBox>( form, "checkBoxDisablePermissions" );
					disable.Checked = true;
					// Checking the disable box and pressing Update stores enabled as false;
					// clearing it and updating stores true.
					Call( form, "buttonUpdate_Click" );
					Assert.False( PermissionsDalc.GetPermissionsEnabled() );
					disable.Checked = false;
					Call( form, "buttonUpdate_Click" );
					Assert.True( PermissionsDalc.GetPermissionsEnabled() );
				}
			}
			finally
			{
				PermissionsDalc.SetPermissionsEnabled( enabled );
			}
		}

		[Fact]
		public void OfficeMasterListStoresWhichMastersMayBeOpened()
		{
			BaseDocument master = BaseDocumentTests.CreateMaster();
			string name = Unique( "Group" );
			int group = PermissionsDalc.InsertUserGroup( name );
			try
			{
				foreach ( bool canOpen in new[] { true, false } )
				{
					using ( var form = new MasterListForm( group, 0 ) )
					{
						form.Show();
						var list = Get<CheckedListBox>( form, "checkedListBoxMasters" );
						int i = list.FindStringExact( master.Name );
						// A new group starts unchecked for the master. The second pass sees the
						// value stored by the first, which shows that the form reloads it each
						// time.
						Assert.Equal( !canOpen, list.GetItemChecked( i ) );
						list.SetItemChecked( i, canOpen );
						Press( form, "buttonOK" );
					}
					// Read back after the form is closed, so this checks what the form stored.
					Assert.Equal( canOpen, PermissionsDalc.LoadGroupMasterPermissions( group ).GetMasterDocByType( master.Id ).CanOpen );
				}
			}
			finally
			{
				DeleteGroups( name );
			}
		}

		[Fact]
		public void SignedInUsersItemAndMasterPermissionsAreChecked()
		{
			// Every refusal message ends with this contact line.
			const string Contact = ".\nContact your e-SPECS system administrator to reset permissions.";
			BaseDocument master = BaseDocumentTests.CreateMaster();
			string name = Unique( "Group" );
			int group = PermissionsDalc.InsertUserGroup( name );
			bool enabled = PermissionsDalc.GetPermissionsEnabled();
			try
			{
				User user = AddUser( group, false );
				var permissions = new Permissions();
				permissions.SetHavePermission( PermissionsItemType.Keynotes, PermissionsActionType.Modify, true );
				PermissionsDalc.InsertUserPermissions( user.UserID, permissions );
				var masters = new MasterDocPermissions();
				masters.AddMaster( new MasterDoc( master.Id, master.Name, true ) );
				PermissionsDalc.InsertUserMasterPermissions( user.UserID, masters );

				// The setter writes the flag to the store; the later check through PermissionsDalc
				// reads it back, which is why finally restores it.
				Permission.PermissionsEnabled = true;
				Assert.Equal( user.LoginName, Permission.Startup( user.LoginName ) );
				Assert.Equal( user.UserID, Permission.UserID );
				Assert.Empty( Answer( () => Assert.True( Permission.HavePermission( PermissionsItemType.Keynotes, PermissionsActionType.Modify ) &&
					Permission.HaveMasterPermission( master.Id, PermissionsMasterActionType.Open ) ) ) );
				Assert.Equal( new[] { "You do not have permission to Delete Keynotes" + Contact },
					Answer( () => Assert.False( Permission.HavePermission( PermissionsItemType.Keynotes, PermissionsActionType.Delete ) ) ) );
				// The third argument false suppresses the refusal message, so nothing is shown.
				Assert.Empty( Answer( () => Assert.False( Permission.HavePermission( PermissionsItemType.Keynotes, PermissionsActionType.Create, false ) ) ) );

				// An unknown login is user 0: every check is denied.
				Assert.Equal( "", Permission.Startup( Unique( "nobody" ) ) );
				Assert.Equal( 0, Permission.UserID );
				Assert.False( Permission.HavePermission( PermissionsItemType.Keynotes, PermissionsActionType.Modify, false ) );
				Assert.Equal( new[] { "You do not have permission to Open '" + master.Name + "'" + Contact },
					Answer( () => Assert.False( Permission.HaveMasterPermission( master.Id, PermissionsMasterActionType.Open ) ) ) );

				// Switched off for everybody: every check passes.
				Permission.PermissionsEnabled = false;
				Assert.False( PermissionsDalc.GetPermissionsEnabled() );
				Assert.Empty( Answer( () => Assert.True( Permission.HavePermission( PermissionsItemType.Keynotes, PermissionsActionType.Delete ) &&
					Permission.HaveMasterPermission( master.Id, PermissionsMasterActionType.Open ) ) ) );
			}
			finally
			{
				PermissionsDalc.SetPermissionsEnabled( enabled );
				DeleteGroups( name );
			}
		}

		private static string Unique( string prefix )
		{
			// Ten hex characters of a GUID keep names unique across runs.
			return prefix + "-" + Guid.NewGuid().ToString( "N" ).Substring( 0, 10 );
		}

		private static User AddUser( int group, bool administrator )
		{
			var user = new User { LoginName = Unique( "user" ), GroupID = group, IsAdministrator = administrator, Password = "pw" };
			PermissionsDalc.InsertUser( user );
			return user;
		}

		private static List<string> Login( LicenseEntryForm form, string login, string password )
		{
			Type( form, "Login", login );
			// The password field is a masked text box, not one of the "textBox" controls Type
			// reaches.
			Get<MaskedTextBox>( form, "maskedTextBoxPassword" ).Text = password;
			return Answer( () => Call( form, "buttonLogin_Click" ) );
		}

		private static void Type( Form form, string textBox, string text )
		{
			Get<TextBox>( form, "textBox" + textBox ).Text = text;
		}

		private static void Press( Form form, string button )
		{
			Get<Button>( form, button ).PerformClick();
		}

		private static CheckBox Box( Form form, string name )
		{
			return Get<CheckBox>( form, "checkBox" + name );
		}

		private static List<string> Granted( Permissions permissions )
		{
			var granted = new List<string>();
			// Walks every item and action value from 0 up to the Max entry, item-major.
			for ( var item = (PermissionsItemType) 0; item < PermissionsItemType.Max; item++ )
				for ( var action = (PermissionsActionType) 0; action < PermissionsActionType.Max; action++ )
					if ( permissions.GetHavePermission( item, action ) )
						granted.Add( item + "." + action );
			return granted;
		}

		private static void DeleteGroups( params string[] names )
		{
			foreach ( string name in names )
			{
				int group = PermissionsDalc.FindUserGroup( name );
				// FindUserGroup gives 0 when no group has the name, so nothing is deleted for it.
				if ( group == 0 )
					continue;
				foreach ( User user in PermissionsDalc.LoadUsers( group ) )
				{
					// Child rows go before the user, and the group's own rows before the group
					// itself.
					PermissionsDalc.DeleteUserPermissions( user.UserID );
					PermissionsDalc.DeleteUserMasterPermissions( user.UserID );
					PermissionsDalc.DeleteUser( user.LoginName );
				}
				PermissionsDalc.DeleteGroupPermissions( group );
				PermissionsDalc.DeleteGroupMasterPermissions( group );
				PermissionsDalc.DeleteUserGroup( group );
			}
		}
	}
}
