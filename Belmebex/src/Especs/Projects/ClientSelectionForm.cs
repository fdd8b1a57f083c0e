/*
 * The dialog lists the project groups from Clients and lets the user pick one or type a name and
 * create a new group. Creating rejects names holding any of Client.IllegalNameCharacters, asks
 * Clients to create the group, then relists every group and selects the new one by name; a
 * duplicate name shows the exception's message instead. EnableControls reruns after each
 * selection, text or creation change, so OK needs a selected item and Create needs non-blank text.
 * SelectedClient returns the selection only after an OK result.
 */
using System;
using System.Windows.Forms;

using Belmebex.Connectivity;
using Belmebex.ErrorHandling;
using Belmebex.Utilities;

namespace Belmebex.Especs.Projects
{
	/// <summary>
	/// Dialog for choosing a project group (client), or creating a new one by name.
	/// </summary>
	public class ClientSelectionForm : Belmebex.Base.Forms.HelpEnabledForm
	{
		private System.ComponentModel.IContainer components = null;
		private Label labelClients;
		private ListBox listBoxClients;
		private Label labelNewClient;
		private TextBox textBoxNewClient;
		private Button buttonCreate;
		private Button buttonOK;
		private Button buttonCancel;

		public ClientSelectionForm()
		{
			InitializeComponent();
			// The help file is expected in the same directory as the executing assembly, as for
			// ProjectSelectionForm.
			this.HelpFilePath = DirectoryGetter.GetExecutingDirectory() + @"\RevitPlug-in.chm";
			// Null selects nothing in the fresh list.
			PopulateClients(null);
			EnableControls();
		}

		/// <summary>
		/// Gets the chosen project group, or null if the dialog was cancelled or nothing was chosen.
		/// </summary>
		public Client SelectedClient
		{
			get
			{
				if (DialogResult != DialogResult.OK)
				{
					return null;
				}
				return listBoxClients.SelectedItem as Client;
			}
		}

		private void PopulateClients(string selectName)
		{
			// Clearing first keeps a refill after a create from listing each group twice.
			listBoxClients.Items.Clear();
			foreach (Client client in Clients.GetClients())
			{
				listBoxClients.Items.Add(client);
				// When several groups share the name, each match reselects, so the last one stays
				// selected.
				if (selectName != null && client.Name == selectName)
				{
					listBoxClients.SelectedItem = client;
				}
			}
		}

		private void EnableControls()
		{
			buttonOK.Enabled = listBoxClients.SelectedItem != null;
			// Trimming keeps a name of only spaces, e.g. "   " with length 0 after Trim, from
			// enabling Create.
			buttonCreate.Enabled = textBoxNewClient.Text.Trim().Length > 0;
		}

		private void buttonCreate_Click(object sender, EventArgs e)
		{
			string name = textBoxNewClient.Text.Trim();
			// The check runs on the trimmed name, so only characters inside it count.
			if (name.IndexOfAny(Client.IllegalNameCharacters.ToCharArray()) >= 0)
			{
				ErrorReporter.ShowMessage(string.Format("A project group name cannot contain any of these characters: {0}", Client.IllegalNameCharacters),
					MessageBoxIcon.Exclamation);
				return;
			}

			try
			{
				Client client = Clients.CreateClient(name, new ClientParameters());
				PopulateClients(client.Name);
				// Clearing the box raises TextChanged, which disables Create again.
				textBoxNewClient.Clear();
			}
			catch (EntityAlreadyExistsException ex)
			{
				// Only a duplicate name is caught here; any other exception leaves this handler.
				ErrorReporter.ShowMessage(ex.Message, MessageBoxIcon.Exclamation);
			}
			// Runs on both paths so the buttons match the new selection and text.
			EnableControls();
		}

		private void listBoxClients_SelectedIndexChanged(object sender, EventArgs e)
		{
			EnableControls();
		}

		private void listBoxClients_DoubleClick(object sender, EventArgs e)
		{
			// Only a double-click on an item chooses it.
			if (listBoxClients.IndexFromPoint(listBoxClients.PointToClient(Cursor.Position)) != ListBox.NoMatches)
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void textBoxNewClient_TextChanged(object sender, EventArgs e)
		{
			EnableControls();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelClients = new System.Windows.Forms.Label();
			this.listBoxClients = new System.Windows.Forms.ListBox();
			this.labelNewClient = new System.Windows.Forms.Label();
			this.textBoxNewClient = new System.Windows.Forms.TextBox();
			this.buttonCreate = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelClients
			// 
			this.labelClients.AutoSize = true;
			this.labelClients.Location = new System.Drawing.Point(12, 9);
			this.labelClients.Name = "labelClients";
			this.labelClients.Size = new System.Drawing.Size(75, 13);
			this.labelClients.TabIndex = 0;
			this.labelClients.Text = "Project &Group:";
			// 
			// listBoxClients
			// 
			this.listBoxClients.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.listBoxClients.FormattingEnabled = true;
			this.listBoxClients.IntegralHeight = false;
			this.listBoxClients.Location = new System.Drawing.Point(12, 25);
			this.listBoxClients.Name = "listBoxClients";
			this.listBoxClients.Size = new System.Drawing.Size(270, 180);
			this.listBoxClients.TabIndex = 1;
			this.listBoxClients.SelectedIndexChanged += new System.EventHandler(this.listBoxClients_SelectedIndexChanged);
			this.listBoxClients.DoubleClick += new System.EventHandler(this.listBoxClients_DoubleClick);
			// 
			// labelNewClient
			// 
			this.labelNewClient.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelNewClient.AutoSize = true;
			this.labelNewClient.Location = new System.Drawing.Point(12, 214);
			this.labelNewClient.Name = "labelNewClient";
			this.labelNewClient.Size = new System.Drawing.Size(100, 13);
			this.labelNewClient.TabIndex = 2;
			this.labelNewClient.Text = "&New project group:";
			// 
			// textBoxNewClient
			// 
			this.textBoxNewClient.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxNewClient.Location = new System.Drawing.Point(12, 230);
			this.textBoxNewClient.Name = "textBoxNewClient";
			this.textBoxNewClient.Size = new System.Drawing.Size(189, 20);
			this.textBoxNewClient.TabIndex = 3;
			this.textBoxNewClient.TextChanged += new System.EventHandler(this.textBoxNewClient_TextChanged);
			// 
			// buttonCreate
			// 
			this.buttonCreate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCreate.Location = new System.Drawing.Point(207, 228);
			this.buttonCreate.Name = "buttonCreate";
			this.buttonCreate.Size = new System.Drawing.Size(75, 23);
			this.buttonCreate.TabIndex = 4;
			this.buttonCreate.Text = "C&reate";
			this.buttonCreate.UseVisualStyleBackColor = true;
			this.buttonCreate.Click += new System.EventHandler(this.buttonCreate_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(126, 266);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 5;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(207, 266);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 6;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// ClientSelectionForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(294, 301);
			this.Controls.Add(this.labelClients);
			this.Controls.Add(this.listBoxClients);
			this.Controls.Add(this.labelNewClient);
			this.Controls.Add(this.textBoxNewClient);
			this.Controls.Add(this.buttonCreate);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(250, 250);
			this.Name = "ClientSelectionForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Project Group";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
