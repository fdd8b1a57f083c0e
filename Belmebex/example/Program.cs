using System;
using System.Configuration;
using System.Linq;
using System.Windows.Forms;
using Belmebex.AccessControl;
using Belmebex.Connectivity;
using Belmebex.Connectivity.Servers;
using Belmebex.Especs;
using Belmebex.Licensing;
using Belmebex.Licensing.Dalc;
using Belmebex.UserPermissions;

namespace Belmebex.Example
{
	/// <summary>
	/// Does the host's part (normally a CAD add-in's): sets the spec server's connection settings from
	/// App.config, signs the user in (a licence seat, then the permission session), then opens the
	/// dialog named on the command line and exits when it closes.
	/// </summary>
	internal static class Program
	{
		[STAThread]
		private static int Main( string[] args )
		{
			var settings = ActiveServer.ConnectionSettings;
			settings.ConnectionType = ConnectionType.SQL;
			settings.AuthType = AuthType.SQL;
			settings.ServerAddress = ConfigurationManager.AppSettings["ServerAddress"];
			settings.Login = ConfigurationManager.AppSettings["Login"];
			settings.Password = ConfigurationManager.AppSettings["Password"];

			Application.EnableVisualStyles();

			if ( args.Length > 0 && args[0] == "server" )
				return Open( args );
			// The host signs in as the signed-in user: a seat of an unexpired licence, or no dialog opens.
			// A user who already holds a seat (another run) signs in on it; only a seat taken here is given back.
			var license = new EspecsLicense( new EspecsUser( Environment.UserName ) );
			bool seatTaken = !license.IsLoggedin;
			LoginError loginError = LicensingDalc.EspecsExpirationDate() < DateTime.Today ? LoginError.LicenseExpired : license.Login();
			if ( loginError != LoginError.None )
			{
				Console.Error.WriteLine( "Sign-in refused: " + loginError );
				return 1;
			}
			try
			{
				Permission.Startup( Environment.UserName );
				return Open( args );
			}
			finally
			{
				if ( seatTaken )
					license.Logout();
			}
		}

		/// <summary>
		/// Opens the dialog named on the command line and prints what came back.
		/// </summary>
		private static int Open( string[] args )
		{
			switch ( args.Length > 0 ? args[0] : string.Empty )
			{
				case "server":
					Console.WriteLine( "Spec server version: " + ActiveServer.GetEspecsServerVersion() );
					Console.WriteLine( "Data directory: " + ActiveServer.GetDataDirectory() );
					return 0;
				case "synchronize-task": // <local folder> <other folder>; the host's task keeps two folders' files in step
					Console.WriteLine( new FolderSynchronizeForm( args[1], args[2] ).ShowDialog() );
					return 0;
				case "refresh-sections": // <project> [include assemblies: true|false]
					var refresh = new Belmebex.Integration.SectionRefresh.RefreshSectionsForm( Belmebex.Especs.Projects.Projects.GetProject( args[1] ), args.Length < 3 || bool.Parse( args[2] ) );
					Console.WriteLine( refresh.ShowDialog() + ( refresh.GetSections() == null ? "" : string.Format( ": added {0}, removed {1}, updated {2}",
						refresh.GetSections().AddedSections.Cast<object>().Count(), refresh.GetSections().RemovedSections.Cast<object>().Count(),
						refresh.GetSections().UpdatedSections.Cast<object>().Count() ) ) );
					return 0;
				case "start-page": // <home url> <version url> [recent project]...
					var startPage = new Belmebex.Especs.StartupScreenCtrl { HomeURL = args[1], VersionUrl = args[2] };
					string[] recent = args.Skip( 3 ).Concat( new[] { "", "", "", "", "" } ).ToArray();
					startPage.Project1 = recent[0]; startPage.Project2 = recent[1]; startPage.Project3 = recent[2]; startPage.Project4 = recent[3]; startPage.Project5 = recent[4];
					var startWindow = new Form { Text = "Start Page", ClientSize = startPage.Size };
					startPage.Dock = DockStyle.Fill;
					startWindow.Controls.Add( startPage );
					startPage.mainwndhandle = startWindow.Handle.ToInt32();
					startPage.openprojectmessageid = 0x8001;
					startPage.LoadProjectList();
					startPage.updateDocument();
					startWindow.ShowDialog();
					Console.WriteLine( "BPMImageID: " + startPage.BPMImageID );
					return 0;
				// Base documents and sections. <master> is a base-document id, <section> a section number.
				case "choose-base-document":
					BaseDocument chosen = BaseDocuments.ChooseBaseDocument();
					Console.WriteLine( "Chosen: " + ( chosen == null ? "(none)" : chosen.Id + " " + chosen.GetName() ) );
					return 0;
				case "new-master": // [version]: the host's new-master wizard step; OK creates the master
					var namePanel = new NewMasterStepPanel();
					return Host( namePanel, () =>
					{
						string invalid = null;
						if ( !namePanel.ValidateInput( ref invalid ) )
							return invalid;
						BaseDocument created = BaseDocuments.Create( namePanel.Text, namePanel.Text.Replace( ' ', '_' ), MasterFormat.MF04,
							args.Length > 1 ? args[1] : string.Empty, BaseDocuments.GetNextCustomBaseDocumentId() );
						return "Created " + created.Id + " " + created.GetName();
					} );
				case "section-properties": // <master> <section>
					BaseDocumentSection props = BaseDocuments.GetSection( Section.GetSectionIdFromDisplayNumber( args[2] ), int.Parse( args[1] ) );
					Console.WriteLine( props.ShowProperties() ? "Stored release " + props.GetMajorVersion() + ", revision " + props.GetMinorVersion() : "Cancelled" );
					return 0;
				case "base-document-section-selector": // [master]
					var sectionSelector = new BaseDocumentSectionSelector();
					if ( args.Length > 1 )
						sectionSelector.BaseDocument = BaseDocuments.GetBaseDocument( int.Parse( args[1] ) );
					return Host( sectionSelector, () => sectionSelector.BaseDocumentName + ": " + sectionSelector.SelectedSectionNumber );
				case "multi-source-section-selector": // [folder of .doc/.docx/.rtf section files]
					var sourceSelector = new MultiSourceSectionSelector();
					if ( args.Length > 1 )
					{
						sourceSelector.SectionSource = SectionSource.File;
						sourceSelector.RootDirectory = args[1];
					}
					return Host( sourceSelector, () => sourceSelector.SectionSource + ": " + sourceSelector.SelectedSectionNumber );
				case "base-document-selection-grid":
					var grid = new BaseDocumentSelectionGridView();
					grid.SetBaseDocuments( BaseDocuments.GetBaseDocuments() );
					return Host( grid, () => string.Join( ", ", grid.GetCheckedBaseDocuments().Cast<BaseDocument>().Select( d => d.GetName() ) ) );
				case "multi-base-doc-section-tree":
				case "multi-base-doc-tag-tree":
					var multiTree = new MultiBaseDocSectionTreeView { CheckBoxes = true };
					if ( args[0] == "multi-base-doc-tag-tree" )
						multiTree.SetData( new MultiBaseDocTagTree( BaseDocuments.GetBaseDocuments() ) );
					else
						multiTree.SetBaseDocuments( BaseDocuments.GetBaseDocuments() );
					return Host( multiTree, () => multiTree.Nodes.Count + " masters" );
				case "section-tag-tree": // <master> <section>
					var tagTree = new BaseDocumentSectionTagTreeView();
					tagTree.SetData( new BaseDocumentSectionTagTree( BaseDocuments.GetSection( Section.GetSectionIdFromDisplayNumber( args[2] ), int.Parse( args[1] ) ) ) );
					return Host( tagTree, () => tagTree.GetNodeCount( true ) + " nodes" );
				case "style-sheet-combo":
					var styleSheets = new StyleSheetComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
					styleSheets.Populate();
					return Host( styleSheets, () => styleSheets.SelectedStyleSheet == null ? "(none)" : styleSheets.SelectedStyleSheet.Name );
				// Projects. <project> is a project name, <master> a base-document id.
				case "choose-project":
					Belmebex.Especs.Projects.Project chosenProject = Belmebex.Especs.Projects.Projects.ChooseProject();
					Console.WriteLine( "Chosen: " + ( chosenProject == null ? "(none)" : chosenProject.GetClientName() + " / " + chosenProject.Name ) );
					return 0;
				case "choose-project-group":
					Belmebex.Especs.Projects.Client chosenClient = Belmebex.Especs.Projects.Clients.ChooseClient();
					Console.WriteLine( "Chosen: " + ( chosenClient == null ? "(none)" : chosenClient.Name ) );
					return 0;
				case "project-tailoring": // <project>
					var tailoring = new Belmebex.Especs.Projects.ProjectLevelTagSelectionForm( Belmebex.Especs.Projects.Projects.GetProject( args[1] ) );
					Console.WriteLine( tailoring.ShowDialog() + ": " + string.Join( ", ", tailoring.Project.GetProjectLevelTags().Where( t => t.Selected ).Select( t => t.Name ) ) );
					return 0;
				case "project-files": // <project> [assembly code]
					var projectFiles = new Belmebex.Especs.Projects.ProjectFilesForm { ProjectName = args[1], SelectAssembly = args.Length > 2 ? args[2] : "" };
					Console.WriteLine( projectFiles.ShowDialog() + ": " + ( projectFiles.SelectedAssemblyNode == null ? "(no assembly)" : projectFiles.SelectedAssemblyNode.Text ) );
					return 0;
				case "project-file-list": // <project>
					Belmebex.Especs.Projects.Projects.GetProject( args[1] ).DisplayProjectFileList();
					return 0;
				case "project-notes": // <project> <author>
				case "master-notes": // <master> <author>
					var notes = new Belmebex.Especs.Projects.ProjectNotesForm { CurrentAuthor = args[2], sorttype = "NOTES BY SECTION" };
					if ( args[0] == "master-notes" )
					{
						notes.Master = BaseDocuments.GetBaseDocument( int.Parse( args[1] ) );
						notes.projectnotes = notes.Master.GetMasterNotes();
					}
					else
					{
						notes.project = Belmebex.Especs.Projects.Projects.GetProject( args[1] );
						notes.projectnotes = notes.project.GetProjectNotes();
						notes.Text = "Project Notes - " + notes.project.Name;
					}
					Console.WriteLine( notes.ShowDialog() );
					return 0;
				case "import-sections": // <project>
					Belmebex.Especs.Projects.Project importInto = Belmebex.Especs.Projects.Projects.GetProject( args[1] );
					var import = new Belmebex.Especs.Projects.ProjectSectionImportForm( importInto );
					if ( import.ShowDialog() == DialogResult.OK )
						foreach ( Section imported in import.SelectedSections )
						{
							new Belmebex.Especs.Projects.ProjectSectionImporter( importInto ).ImportSection( imported );
							Console.WriteLine( "Imported " + imported.GetTitle() );
						}
					return 0;
				case "please-wait": // [seconds]: the modal wait window shows while a job runs in the background
					using ( var wait = new Belmebex.Especs.Projects.PleaseWaitForm() )
					using ( var job = new System.ComponentModel.BackgroundWorker() )
					{
						job.DoWork += ( sender, e ) => System.Threading.Thread.Sleep( 1000 * ( args.Length > 1 ? int.Parse( args[1] ) : 3 ) );
						job.RunWorkerCompleted += ( sender, e ) => wait.Close();
						wait.Shown += ( sender, e ) => job.RunWorkerAsync();
						wait.ShowDialog();
					}
					Console.WriteLine( "Done" );
					return 0;
				// Submissions. <project> and <submission> are names; the host loads the submission first.
				case "submission-preview": // <project> <submission>
					var preview = new VersionControl.Forms.SubmissionPreviewForm { Submission = GetSubmission( args[1], args[2] ), bLoadSubmission = true, bIncludeVolumes = true, bIncludeSubgroups = true, bIncludeDates = true, bIncludeAuthors = true, bIncludePageCounts = true };
					preview.ShowDialog();
					Console.WriteLine( preview.success ? "Previewed " + args[2] : "No entries" );
					return 0;
				case "submission-template": // <project> <submission>; Save (or Yes on closing) stores the styles
					VersionControl.Submission template = GetSubmission( args[1], args[2] );
					DialogResult saved = new VersionControl.Forms.SubmissionPreviewForm { Submission = template, bLoadTemplate = true }.ShowDialog();
					if ( saved == DialogResult.Yes || saved == DialogResult.OK )
						foreach ( VersionControl.SubmissionParagraphStyle style in new[] { template.HeaderStyle, template.VolumeStyle, template.SubgroupStyle, template.DivisionStyle, template.EntryStyle } )
							style.UpdateStyleSettings();
					Console.WriteLine( saved + ": entry tabs " + string.Join( " ", template.EntryStyle.Tabs ) );
					return 0;
				case "submission-toc": // <project> <submission> <rtf file>
					var toc = new VersionControl.Forms.SubmissionPreviewForm { Submission = GetSubmission( args[1], args[2] ), bLoadSubmission = true, bPreviewTOC = true, RTFOutputPath = args[3], bRetainRTF = true };
					Console.WriteLine( toc.ShowDialog() + ": " + args[3] );
					return 0;
				case "submission-output": // <project> <submission> <output folder>
					VersionControl.Submission manual = GetSubmission( args[1], args[2] );
					var output = new VersionControl.Forms.SubmissionPreviewForm { Submission = manual, bLoadManual = true, RTFOutputPath = System.IO.Path.Combine( args[3], "manual.rtf" ), bRetainRTF = true,
						itemCount = manual.Volumes.SubmissionVolumes.SelectMany( v => v.Subgroups.SubmissionSubgroups ).SelectMany( g => g.SubmissionDivisions.SubmissionDivisions ).Sum( d => d.entries.SubmissionEntries.Count ),
						labelProgress = new Label { Dock = DockStyle.Bottom }, progressBar = new ProgressBar { Dock = DockStyle.Bottom } };
					output.Controls.AddRange( new Control[] { output.labelProgress, output.progressBar } );
					output.ShowDialog();
					Console.WriteLine( string.Join( Environment.NewLine, System.IO.Directory.GetFiles( args[3] ) ) );
					return 0;
				// Assemblies and bindings. <project> is a project name, <master> a base-document id, <section> a section number.
				case "assembly-code": // [code] [category]
					var codeForm = new Integration.Assemblies.AssemblyCodeForm( args.Length > 1 ? args[1] : "", args.Length > 2 ? args[2] : "" );
					Console.WriteLine( codeForm.ShowDialog() + ": " + ( codeForm.SelectedCode == null ? "(none)" : codeForm.SelectedCode.ToString() ) + " [" + codeForm.SelectedCategory + "]" );
					return 0;
				case "assembly-section-association": // <project>
					new Integration.Assemblies.AssemblyToSectionAssociationForm { ProjectID = Especs.Projects.Projects.GetProject( args[1] ).GetId() }.ShowDialog();
					foreach ( var association in Especs.Projects.Projects.GetProject( args[1] ).GetAllAssociatedSections() )
						Console.WriteLine( association.Key + ": " + string.Join( ", ", association.Value ) );
					return 0;
				case "keynote-binding-add": // <master> <section>...
					var addBinding = new Integration.Keynotes.KeynoteBindingAddForm( args.Skip( 2 ).Select( s => BaseDocuments.GetSection( Section.GetSectionIdFromDisplayNumber( s ), int.Parse( args[1] ) ) ).ToList() );
					Console.WriteLine( addBinding.ShowDialog() + ": " + string.Join( ", ", addBinding.SelectedKeynotes.Select( k => k.Key ) ) );
					return 0;
				case "keynote-binding-change-key": // <master> <section> [key bound already]...
					var changeKey = new Integration.Keynotes.KeynoteBindingChangeKeyForm( BaseDocuments.GetSection( Section.GetSectionIdFromDisplayNumber( args[2] ), int.Parse( args[1] ) ), args.Skip( 3 ).ToList() );
					Console.WriteLine( changeKey.ShowDialog() + ": " + ( changeKey.SelectedKeynote == null ? "(none)" : changeKey.SelectedKeynote.Key ) );
					return 0;
				case "imported-binding-grid": // <base-document id of the imported bindings>...
					var importedGrid = new Integration.Bindings.ImportedBindingBaseDocSelectorGridView();
					importedGrid.SetBaseDocumentIDs( MasterFormat.MF04, args.Skip( 1 ).Select( int.Parse ) );
					return Host( importedGrid, () => string.Join( ", ", importedGrid.GetBaseDocumentAssociations().Select( a => a.Key + " -> " + a.Value ) ) );
				case "binding-tree": // [master]...
					BaseDocumentCollection bindingDocs = BaseDocuments.GetBaseDocuments();
					if ( args.Length > 1 )
					{
						bindingDocs = new BaseDocumentCollection();
						foreach ( string master in args.Skip( 1 ) )
							bindingDocs.Add( BaseDocuments.GetBaseDocument( int.Parse( master ) ) );
					}
					var bindingTree = new Integration.Bindings.BindingTree( bindingDocs );
					var bindingTreeView = new MultiBaseDocSectionTreeView { CheckBoxes = true };
					bindingTreeView.SetData( bindingTree );
					return Host( bindingTreeView, () =>
					{
						var checkedTags = new System.Collections.Generic.List<string>();
						foreach ( Base.Collections.DataTreeNode root in bindingTree.Roots )
							root.ForEachDescendant( n => { if ( n.Checked && n.Data is Tag ) checkedTags.Add( ( (Tag) n.Data ).Collection.Section.Id + ":" + ( (Tag) n.Data ).Id ); } );
						return "Checked tags: " + string.Join( ", ", checkedTags );
					} );
				// Keynotes. <project> is a project name, <master> a base-document id, <section> a section number;
				// <author> is the host's author name (checkouts). Closing the window checks its sections in.
				case "keynotes-project": // <project> [author] [section]
				case "keynotes-master": // <master>
					Especs.EspecsApplicationSettings.AuthorName = args.Length > 2 ? args[2] : Environment.UserName;
					var hostWindow = new Form { Text = "Host" }; // the CAD host's main window, whose handle the host passes
					if ( args[0] == "keynotes-master" )
						Integration.Keynotes.KeynotesFormSingleton.InitializeForm( BaseDocuments.GetBaseDocument( int.Parse( args[1] ) ), hostWindow.Handle );
					else
						Integration.Keynotes.KeynotesFormSingleton.InitializeForm( Especs.Projects.Projects.GetProject( args[1] ), hostWindow.Handle );
					Integration.Keynotes.KeynotesForm keynotes = Integration.Keynotes.KeynotesFormSingleton.Form;
					keynotes.VisibleChanged += ( s, e ) => { if ( !keynotes.Visible ) Application.ExitThread(); };
					if ( args.Length > 3 )
						keynotes.Show( Section.GetSectionIdFromDisplayNumber( args[3] ) );
					else
						keynotes.Show();
					Application.Run();
					return 0;
				case "keynotes-control": // <project> [author]
					Especs.EspecsApplicationSettings.AuthorName = args.Length > 2 ? args[2] : Environment.UserName;
					var keynotesControl = new Integration.Keynotes.KeynotesFormControl();
					keynotesControl.KeynotesForm.SetProject( Especs.Projects.Projects.GetProject( args[1] ) );
					Host( keynotesControl, () => { keynotesControl.KeynotesForm.CheckInAllSections(); return "Checked in"; }, true );
					return 0;
				case "keynote-edit": // host API: <master> <section> <key, e.g. 092900.A01>
					Integration.Keynotes.MasterKeynoteSet masterKeynotes = BaseDocuments.GetBaseDocument( int.Parse( args[1] ) ).GetKeynotes();
					Integration.Keynotes.Keynote edited = masterKeynotes.GetKeynotesBySection( Section.GetSectionIdFromDisplayNumber( args[2] ) ).Single( k => k.Key == args[3] );
					Console.WriteLine( masterKeynotes.EditKeynote( edited.SectionId, edited.Id ) + ": " + edited.Key + " " + edited.Value );
					return 0;
				case "keynotes-console": // <project>
					var consoleView = new Integration.Keynotes.KeynotesTreeView();
					consoleView.SetKeynotes( Especs.Projects.Projects.GetProject( args[1] ).GetConsoleKeynotes() );
					return Host( consoleView, () => consoleView.GetNodeCount( true ) + " nodes" );
				default:
					Console.Error.WriteLine( "usage: BelmebexExample.exe <dialog> [arguments] (the dialogs are listed in the README)" );
					return 1;
			}
		}

		/// <summary>
		/// Loads a project's submission as the host does before showing it: its stored TOC styles, then
		/// its volumes, subgroups, divisions and entries.
		/// </summary>
		private static VersionControl.Submission GetSubmission( string projectName, string submissionName )
		{
			var submissions = new VersionControl.SubmissionCollection();
			submissions.Load( Especs.Projects.Projects.GetProject( projectName ).GetId(), "Arial" );
			VersionControl.Submission submission = submissions.Submissions.Single( s => s.Name == submissionName );
			foreach ( VersionControl.SubmissionParagraphStyle style in new[] { submission.HeaderStyle, submission.VolumeStyle, submission.SubgroupStyle, submission.DivisionStyle, submission.EntryStyle } )
				style.LoadStyleSettings();
			submission.RefreshSubmissionData();
			foreach ( VersionControl.SubmissionVolume volume in submission.Volumes.SubmissionVolumes )
			{
				volume.RefreshSubgroups();
				volume.Subgroups.SubmissionSubgroups.ForEach( subgroup => subgroup.RefreshDivisions() );
			}
			return submission;
		}

		/// <summary>
		/// Shows a control the host places in its own windows (no dialog of the library opens it), and
		/// prints what the user chose when the window closes. With run, the window is shown as
		/// keynotes-project shows its own (Application.Run): under Mono a modal loop disables a Form
		/// hosted in the control (KeynotesFormControl).
		/// </summary>
		private static int Host( Control control, Func<string> result, bool run = false )
		{
			using ( var form = new Form { Text = control.GetType().Name, Width = 520, Height = 420 } )
			{
				control.Dock = DockStyle.Fill;
				form.Controls.Add( control );
				var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
				form.Controls.Add( ok );
				form.AcceptButton = ok;
				string chosen = null;
				form.FormClosing += ( sender, e ) => chosen = result();
				if ( run )
				{
					ok.Click += ( sender, e ) => form.Close();
					Application.Run( form );
				}
				else
					form.ShowDialog();
				Console.WriteLine( chosen );
			}
			return 0;
		}
	}
}
