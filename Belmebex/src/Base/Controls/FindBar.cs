using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Belmebex.Base.Controls
{
	/// <summary>
	/// A tool strip with a label, a search box and Next/Previous buttons. It raises
	/// <see cref="FindRequested"/>; the host does the search. Enter searches forward, Shift+Enter
	/// backward. Items added by the host come after these.
	/// </summary>
	public class FindBar : ToolStrip
	{
		/// <summary>
		/// Handles a find request.
		/// </summary>
		public delegate void FindTextEventHandler(object sender, FindBarEventArgs e);

		/// <summary>
		/// Initializes the find bar.
		/// </summary>
		public FindBar()
		{
			label = new ToolStripLabel("Find:");
			textBox = new ToolStripTextBox();
			// A minimum width: sized to its (empty) text the box would all but vanish.
			textBox.TextBox.MinimumSize = new System.Drawing.Size(150, 0);
			buttonNext = new ToolStripButton("Next");
			buttonPrevious = new ToolStripButton("Previous");

			textBox.KeyDown += textBox_KeyDown;
			buttonNext.Click += (sender, e) => RequestFind(FindOccurrence.Next);
			buttonPrevious.Click += (sender, e) => RequestFind(FindOccurrence.Previous);

			Items.AddRange(new ToolStripItem[] { label, textBox, buttonNext, buttonPrevious });
		}

		/// <summary>
		/// Initializes the find bar and adds it to a container.
		/// </summary>
		public FindBar(IContainer container)
			: this()
		{
			container.Add(this);
		}

		/// <summary>
		/// Occurs when the user asks to find the search text.
		/// </summary>
		[Category("Action")]
		public event FindTextEventHandler FindRequested;

		/// <summary>
		/// Gets or sets the label text in front of the search box.
		/// </summary>
		[Category("Appearance")]
		public string LabelText
		{
			get { return label.Text; }
			set { label.Text = value; }
		}

		/// <summary>
		/// Gets or sets the text in the search box.
		/// </summary>
		[Category("Appearance")]
		public string SearchText
		{
			get { return textBox.Text; }
			set { textBox.Text = value; }
		}

		protected virtual void OnFindRequested(FindBarEventArgs e)
		{
			var handler = FindRequested;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// An empty search box asks for nothing.
		/// </summary>
		private void RequestFind(FindOccurrence occurrence)
		{
			if (string.IsNullOrEmpty(SearchText))
			{
				return;
			}

			OnFindRequested(new FindBarEventArgs(SearchText, occurrence));
		}

		private void textBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				RequestFind(e.Shift ? FindOccurrence.Previous : FindOccurrence.Next);
				e.Handled = true;
				e.SuppressKeyPress = true;
			}
		}

		private ToolStripButton buttonNext;
		private ToolStripButton buttonPrevious;
		private ToolStripLabel label;
		private ToolStripTextBox textBox;
	}
}
