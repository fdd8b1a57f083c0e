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
  /// Represents a form which allows the user to select a document section and the keynotes of that section to add bindings for.
  /// </summary>
  public partial class KeynoteBindingAddForm : Base.Forms.PersistentForm
  {
    KeynoteBindingFormSettings settings;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="sections">the sections</param>
    public KeynoteBindingAddForm(IList<BaseDocumentSection> sections)
      : this(sections, new List<string>())
    {
      
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="sections">the sections</param>
    /// <param name="ignoredKeys">the keys to ignore</param>
    public KeynoteBindingAddForm(IList<BaseDocumentSection> sections, IList<string> ignoredKeys)
    {
      InitializeComponent();

      // The keynote list is enabled only while "specific keynote" is checked; OnPropertyChanged
      // updates it as soon as the radio button changes.
      this.keynoteSelectionControl1.DataBindings.Add("Enabled", this.radioButtonSpecificKeynote, "Checked", true, DataSourceUpdateMode.OnPropertyChanged);

      Sections = sections;
      IgnoredKeys = ignoredKeys;
      
      // Sections are filled before settings are loaded, so the radio change fired by LoadSettings
      // fills the keynotes of the section already selected.
      PopulateSections();
      LoadSettings();
    }

    /// <summary>
    /// The list of selected keynotes.
    /// </summary>
    public IList<Keynote> SelectedKeynotes
    {
      get
      {
        if (radioButtonAllKeynotes.Checked)
        {
          // In all-keynotes mode every bindable keynote of the chosen section is returned,
          // whatever is highlighted in the list.
          return keynoteSelectionControl1.Keynotes;
        }
        else
        {
          var selectedKeynotes = new List<Keynote>();
          if (keynoteSelectionControl1.SelectedKeynote != null)
          {
            selectedKeynotes.Add(keynoteSelectionControl1.SelectedKeynote);
          }
          return selectedKeynotes;
        }
      }
    }

    /// <summary>
    /// The list of bindable sections to target.
    /// </summary>
    protected IList<BaseDocumentSection> Sections { get; private set; }

    /// <summary>
    /// The list of invalid masterformat master keynote keys.
    /// </summary>
    protected IList<string> IgnoredKeys { get; private set; }

    /// <summary>
    /// Populate the sections list.
    /// </summary>
    private void PopulateSections()
    {
      foreach (BaseDocumentSection section in Sections)
      {
        // only add sections with atleast one keynote
        if (GetKeynotes(section).Count > 0)
        {
          comboBoxSection.Items.Add(section);
        }
      }

      if (comboBoxSection.Items.Count > 0)
      {
        comboBoxSection.SelectedIndex = 0;
      }
    }

    /// <summary>
    /// Gets a sorted list of bindable keynotes for the given section.
    /// </summary>
    /// <param name="section">the section</param>
    /// <returns>the sorted bindable keynotes</returns>
    private IList<Keynote> GetKeynotes(BaseDocumentSection section)
    {
      KeynoteSuffixDictionary keynotes = section.BaseDoc.GetKeynotes().GetKeynotesBySection(section.Id);
      
      List<Keynote> result = new List<Keynote>();

      foreach (Keynote keynote in keynotes)
      {
        if (IsKeynoteBindable(keynote))
        {
          result.Add(keynote);
        }
      }

      // Sorts by Keynote's own comparison; GetKeynotes is called per section while populating, so
      // each call walks that section's keynotes again.
      result.Sort();

      return result;
    }

    /// <summary>
    /// Populates the keynote list when the user selects a different section.
    /// </summary>
    /// <param name="sender">the sender</param>
    /// <param name="e">the event args</param>
    private void comboBoxSection_SelectedIndexChanged(object sender, EventArgs e)
    {
      PopulateKeynotes();
    }

    private void LoadSettings()
    {
      settings = new KeynoteBindingFormSettings();
      // Any saved mode other than all-keynotes is treated as the specific-keynote mode.
      if (settings.BindingCreationMode == KeynoteBindingCreationMode.CreateBindingsForAllKeynotesInSection)
      {
        radioButtonAllKeynotes.Checked = true;
      }
      else
      {
        radioButtonSpecificKeynote.Checked = true;
      }
    }

    private void SaveSettings()
    {
      if (radioButtonAllKeynotes.Checked)
      {
        settings.BindingCreationMode = KeynoteBindingCreationMode.CreateBindingsForAllKeynotesInSection;
      }
      else
      {
        settings.BindingCreationMode = KeynoteBindingCreationMode.CreateBindingsForSpecificKeynote;
      }

      settings.Save();
    }

    private void KeynoteBindingForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Runs on every close, including Cancel, so the chosen mode is remembered anyway; a close
      // blocked in OnClosing still saves.
      SaveSettings();
    }

    private void radioButtonSpecificKeynote_CheckedChanged(object sender, EventArgs e)
    {
      PopulateKeynotes();
    }
    
    /// <summary>
    /// Populate the keynotes.
    /// </summary>
    private void PopulateKeynotes()
    {
      // SelectedIndex is below zero while the combo box is empty or during the radio change in
      // LoadSettings before a section is picked.
      if (comboBoxSection.SelectedIndex < 0)
      {
        return;
      }

      BaseDocumentSection section = (BaseDocumentSection)comboBoxSection.SelectedItem;

      IList<Keynote> keynotes = GetKeynotes(section);

      // The list was already filtered by IsKeynoteBindable; the same test is passed again as the
      // control's filter.
      keynoteSelectionControl1.Populate(keynotes, IsKeynoteBindable);
    }

    /// <summary>
    /// Determines if the keynote can be bound to.
    /// </summary>
    /// <param name="keynote">the keynote</param>
    /// <returns>true if the keynote can be bound to</returns>
    private bool IsKeynoteBindable(Keynote keynote)
    {
      return keynote.Selected && !IgnoredKeys.Contains(keynote.Key);
    }

    /// <summary>
    /// Validate that the proper options are set before closing.
    /// </summary>
    /// <param name="e">the cancel event args</param>
    protected override void OnClosing(CancelEventArgs e)
    {
      // In all-keynotes mode the count is of the section's bindable keynotes, which is never zero
      // for a listed section.
      if (DialogResult == DialogResult.OK && SelectedKeynotes.Count == 0)
      {
        ErrorReporter.ShowMessage("Please select a keynote to create a binding for.");
        e.Cancel = true;
      }

      if (!e.Cancel)
      {
        base.OnClosing(e);
      }
    }

    /// <summary>
    /// Don't display the form if no sections with bindable keynotes exist; display a message instead.
    /// </summary>
    /// <param name="e">the event args</param>
    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);

      // Every section had no bindable keynote, so the dialog closes itself with Cancel right after
      // it is shown.
      if (comboBoxSection.Items.Count == 0)
      {
        ErrorReporter.ShowMessage("No bindable keynotes were found; bindings may already exist for all keynotes in the sections.");
        DialogResult = DialogResult.Cancel;
        Close();
      }
    }
  }
}
