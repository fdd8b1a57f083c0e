using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Belmebex.Integration.Keynotes
{
	/// <summary>
	/// Lists keynotes, shown as "key - value", and lets the user select one.
	/// </summary>
	public class KeynoteSelectionControl : UserControl
	{
		private ListBox listBoxKeynotes;
		private List<Keynote> keynotes = new List<Keynote>();

		public KeynoteSelectionControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The keynotes listed, in the order given to Populate.
		/// </summary>
		[Browsable(false)]
		public IList<Keynote> Keynotes
		{
			get { return keynotes.AsReadOnly(); }
		}

		/// <summary>
		/// The selected keynote, or null. Setting a keynote that is not listed, or null, clears the
		/// selection.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Keynote SelectedKeynote
		{
			get { return listBoxKeynotes.SelectedItem as Keynote; }
			set { listBoxKeynotes.SelectedIndex = (value == null) ? -1 : keynotes.IndexOf(value); }
		}

		/// <summary>
		/// Lists the keynotes that pass the filter. The selection is kept if its keynote is still
		/// listed; otherwise the first keynote is selected.
		/// </summary>
		/// <param name="keynotes">The keynotes to choose from.</param>
		/// <param name="filter">Tells which keynotes to list.</param>
		public void Populate(IEnumerable<Keynote> keynotes, Func<Keynote, bool> filter)
		{
			Keynote selected = SelectedKeynote;

			this.keynotes = keynotes.Where(filter).ToList();
			listBoxKeynotes.BeginUpdate();
			listBoxKeynotes.Items.Clear();
			listBoxKeynotes.Items.AddRange(this.keynotes.ToArray());
			listBoxKeynotes.EndUpdate();

			if (selected != null && this.keynotes.Contains(selected))
			{
				SelectedKeynote = selected;
			}
			else if (this.keynotes.Count > 0)
			{
				listBoxKeynotes.SelectedIndex = 0;
			}
		}

		private void InitializeComponent()
		{
			this.listBoxKeynotes = new ListBox();
			this.SuspendLayout();
			// 
			// listBoxKeynotes
			// 
			this.listBoxKeynotes.Dock = DockStyle.Fill;
			this.listBoxKeynotes.FormattingEnabled = true;
			this.listBoxKeynotes.HorizontalScrollbar = true;
			this.listBoxKeynotes.IntegralHeight = false;
			this.listBoxKeynotes.Name = "listBoxKeynotes";
			this.listBoxKeynotes.TabIndex = 0;
			// 
			// KeynoteSelectionControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.listBoxKeynotes);
			this.Name = "KeynoteSelectionControl";
			this.Size = new System.Drawing.Size(457, 69);
			this.ResumeLayout(false);
		}
	}
}
