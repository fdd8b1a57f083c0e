using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Belmebex.Especs;
using Belmebex.ErrorHandling;

namespace Belmebex.Integration.Keynotes
{
  /// <summary>
  /// Represents a form which allows for the selection of a keynote to use as a binding key.
  /// </summary>
  public partial class KeynoteBindingChangeKeyForm : Base.Forms.PersistentForm
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="section">the section the keynote bindings belong to</param>
    /// <param name="ignoredKeys">the keys that are invalid or in use by other bindings within the section</param>
    public KeynoteBindingChangeKeyForm(BaseDocumentSection section, IList<string> ignoredKeys)
    {
      InitializeComponent();

      Section = section;
      IgnoredKeys = ignoredKeys;
      // Populating here, in the constructor, means OnShown can check the keynote count before the
      // user sees an empty list; Section and IgnoredKeys must already be set because the filter
      // reads them.
      PopulateKeynotes();
    }

    /// <summary>
    /// The selected keynote. If no keynote selected, this will be null.
    /// </summary>
    public Keynote SelectedKeynote
    {
      // Read straight from the selection control each time, so it reflects the current choice
      // rather than a value captured at close.
      get { return keynoteSelectionControl1.SelectedKeynote; }
    }

    /// <summary>
    /// The section the keynote bindings belong to.
    /// </summary>
    public BaseDocumentSection Section { get; private set; }

    /// <summary>
    /// The keys that are invalid or in use by other bindings within the section.
    /// </summary>
    public IList<string> IgnoredKeys { get; private set; }

    /// <summary>
    /// Validate that the proper options are set before closing.
    /// </summary>
    /// <param name="e">the cancel event args</param>
    protected override void OnClosing(CancelEventArgs e)
    {
      // Only an OK close needs a keynote; Cancel or the window close box passes through without a
      // selection.
      if (DialogResult == DialogResult.OK && SelectedKeynote == null)
      {
        e.Cancel = true;
        ErrorReporter.ShowMessage("Please select a keynote.");
      }

      // base.OnClosing is skipped when the close was cancelled, so Closing handlers run only for a
      // close that will go ahead.
      if (!e.Cancel)
      {
        base.OnClosing(e);
      }
    }
    
    /// <summary>
    /// Don't display the form if there are no keynotes.
    /// </summary>
    /// <param name="e">the event args</param>
    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);

      // The form cancels itself after it is shown, so callers of ShowDialog get
      // DialogResult.Cancel back when the section has no usable keynotes.
      if (keynoteSelectionControl1.Keynotes.Count == 0)
      {
        ErrorReporter.ShowMessage("Cannot change binding key; there are no available (unbound) keynotes in the section.");
        DialogResult = DialogResult.Cancel;
        Close();
      }
    }

    /// <summary>
    /// Populate the keynotes.
    /// </summary>
    private void PopulateKeynotes()
    {
      KeynoteSuffixDictionary keynotes = Section.BaseDoc.GetKeynotes().GetKeynotesBySection(Section.Id);
      // Only keynotes that are selected and whose key is not in IgnoredKeys are offered; a key
      // already used by another binding can never be picked twice.
      keynoteSelectionControl1.Populate(keynotes,
        (x => x.Selected && !IgnoredKeys.Contains(x.Key)));
    }
  }
}
