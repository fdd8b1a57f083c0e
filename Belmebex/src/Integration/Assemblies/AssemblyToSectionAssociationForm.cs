/*
 * Lets the user link assembly codes to the sections of one project and then saves those links. On
 * load, the form reads the system code catalogue and the project's assemblies, sections, existing
 * links and bound sections, fills the left list, and builds the in-memory map of assembly code to
 * section titles. Selecting an assembly sets _selAssemblyCode and checks its sections on the
 * right; checking or unchecking a section adds or removes that title in the map and sets dirty.
 * Nothing reaches the project until Done is confirmed, which deletes the project's links and
 * reinserts every mapped one. Export and import use a CSV file whose first line is ES80.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using Belmebex.Base.Forms;
using Belmebex.Especs;
using Belmebex.Especs.Projects;
using Belmebex.Integration.SectionRefresh;

namespace Belmebex.Integration.Assemblies {
    public partial class AssemblyToSectionAssociationForm : PersistentForm {

        /// <summary>
        /// Built from ProjectID when the form loads, so ProjectID must be set before the form is
        /// shown.
        /// </summary>
        private Project _project = null;

        public int ProjectID = -1;

        /// <summary>
        /// Set while the lists are filled in code, so that CheckedlistBoxAssemblies_ItemCheck
        /// ignores the check changes this causes.
        /// </summary>
        private bool loading = false;
        private AssemblyCodeCollection _systemAssemblies = null;
        private AssemblyCollection _assemblyDescriptions = null;
        private SectionCollection _projectSections = null;
        private CalloffSectionCollection _boundSections = null;

        /// <summary>
        /// The links as read from the project; they are used only at load time to seed
        /// associations.
        /// </summary>
        private Dictionary<string, List<string>> _sectionAssociations = null;

        /// <summary>
        /// Set by any add, remove or import; Done offers to save only when it is set.
        /// </summary>
        private bool dirty = false;

        /// <summary>
        /// The code of the selected assembly row, used as the key into associations by the section
        /// handlers.
        /// </summary>
        private string _selAssemblyCode = "";

        /// <summary>
        /// The working map from assembly code to section titles, which are the texts shown in the
        /// section list. A key can remain with an empty list after its last section is removed.
        /// </summary>
        private Dictionary<string, List<string>> associations = new Dictionary<string, List<string>>();

        public AssemblyToSectionAssociationForm() {
            InitializeComponent();
        }

        private void _loadAssemblyMappings() {

            // The wait cursor covers several project reads; it is reset at the end of this method.
            Cursor = Cursors.WaitCursor;

            loading = true;

            _systemAssemblies = AssemblyCodes.GetAssemblyCodes();

            _project = new Project(ProjectID);

            _assemblyDescriptions = _project.GetAssemblies();
            _projectSections = _project.GetSections();

            _sectionAssociations = _project.GetAllAssociatedSections();

            _boundSections = _project.GetCalloffSections();

            // The section list is filled independently of the assembly list, so it can be built
            // first.
            _loadSections();

            int index = -1;
            List<string> foundSections;
            foreach (KeyValuePair<string, List<string>> pairs in _sectionAssociations) {
                AssemblyCode assembly;
                // Links whose code is not in the system catalogue are skipped entirely, together
                // with their sections.
                _systemAssemblies.TryGetAssemblyCode(pairs.Key, out assembly);

                if (assembly != null) {
                    if (!CheckedlistBoxAssemblies.Items.Contains(assembly)) {
                        index = CheckedlistBoxAssemblies.Items.Add(assembly);
                        // An assembly that has links at load time is shown checked; loading keeps
                        // this from reaching the ItemCheck handler.
                        CheckedlistBoxAssemblies.SetItemChecked(index, true);
                    }

                    foreach (string section in pairs.Value) {
                        // Links are merged into the working map, and the Contains test drops
                        // duplicate section titles.
                        associations.TryGetValue(pairs.Key, out foundSections);

                        if (foundSections == null) {
                            foundSections = new List<string>();
                            associations.Add(pairs.Key, foundSections);
                        }

                        if (!foundSections.Contains(section)) {
                            foundSections.Add(section);
                        }

                    }
                }
            }

            foreach (Assembly a in _assemblyDescriptions) {
                // FindString matches a case-insensitive prefix of each item's text. Assemblies
                // that have no links are added unchecked as plain "Code - Description" strings, so
                // the list holds both strings and AssemblyCode objects.
                if (-1 == CheckedlistBoxAssemblies.FindString(a.Code + " - " + a.Description)) {
                    CheckedlistBoxAssemblies.Items.Add(a.Code + " - " + a.Description);
                }
            }

            // Clearing the flag re-enables the confirmation logic in the ItemCheck handler.
            loading = false;

            Cursor = Cursors.Default;
        }

        private void _loadSections() {

            // Clearing the list drops all check marks, so callers must reapply them with
            // _checkAssociatedSections.
            checkedListBoxSections.Items.Clear();

            foreach (Section s in _projectSections) {
                // When "Show Bound Sections" is off, sections listed in _boundSections, matched by
                // id and base document id, are hidden. Their links stay in the map.
                if (checkBoxShowBoundSections.CheckState == CheckState.Unchecked) {
                    if (!_boundSections.ContainsSection(s.Id, s.GetBaseDocumentID())) {
                        checkedListBoxSections.Items.Add(s);
                    }
                }
                else {
                    checkedListBoxSections.Items.Add(s);
                }
            }
        }

        /// <summary>
        /// Syncs the assembly check marks with the map: a row is checked exactly when its code is a
        /// key, including a key whose list is empty.
        /// </summary>
        private void _checkAssociatedAssemblies() {

            string code;

            for (int i = 0; i < CheckedlistBoxAssemblies.Items.Count; i++) {
                string s = CheckedlistBoxAssemblies.GetItemText(CheckedlistBoxAssemblies.Items[i]);

                // The code is the text before the first " - ", so "A10 - Foundations" gives "A10".
                code = s.Substring(0, s.IndexOf(" - "));

                if (associations.ContainsKey(code)) {
                    CheckedlistBoxAssemblies.SetItemChecked(i, true);
                }
                else {
                    CheckedlistBoxAssemblies.SetItemChecked(i, false);
                }
            }
        }

        private void _checkAssociatedSections() {

            List<string> sections;

            // Uncheck all project sections
            for (int i = 0; i < checkedListBoxSections.Items.Count; i++) {
                checkedListBoxSections.SetItemChecked(i, false);
            }

            // Sections of the selected assembly that are hidden by the bound filter are not found
            // and stay unchecked.
            associations.TryGetValue(_selAssemblyCode, out sections);

            if (sections != null) {
                foreach (string s in sections) {

                    // This is a prefix match, so the first row whose text starts with the stored
                    // title is checked.
                    int index = checkedListBoxSections.FindString(s);

                    if (index > -1) {
                        checkedListBoxSections.SetItemChecked(index, true);
                    }
                }
            }
        }

        private void AssemblyToSectionAssociation_Load(object sender, EventArgs e) {
            _loadAssemblyMappings();
        }

        private void CheckedlistBoxAssemblies_SelectedIndexChanged(object sender, EventArgs e) {

            // The check marks are re-synced first, because a click on a row can toggle its box as
            // well as select it.
            _checkAssociatedAssemblies();

            string selAssembly = CheckedlistBoxAssemblies.Text;

            // The text is empty when no row is selected; _selAssemblyCode then keeps its previous
            // value.
            if (selAssembly == "") {
                return;
            }

            int i = selAssembly.IndexOf(" - ");

            // For example, "A10 - Foundations" gives "A10"; only this path trims the code.
            _selAssemblyCode = selAssembly.Substring(0, i).Trim();

            _checkAssociatedSections();
        }

        /// <summary>
        /// Callers select the assembly row first. Through SelectedIndexChanged, this sets
        /// _selAssemblyCode to that row's code, so the lookup key and the insert key name the same
        /// assembly.
        /// </summary>
        private void AddAssociation(string code, string section) {

            int index = CheckedlistBoxAssemblies.SelectedIndex;
            if (index == -1) {
                MessageBox.Show("Please select an assembly before setting associations.", "e-SPECS Section Associations", 
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // An assembly with at least one link is shown checked.
            CheckedlistBoxAssemblies.SetItemChecked(index, true);

            List<string> foundSections = null;

            associations.TryGetValue(code, out foundSections);

            if (foundSections == null) {
                foundSections = new List<string>();
                associations.Add(_selAssemblyCode, foundSections);
            }

            // Adding a title that is already present changes nothing, but the form is still marked
            // dirty.
            if (!foundSections.Contains(section)) {
                foundSections.Add(section);
            }

            dirty = true;
        }

        private void RemoveAssociation(string code, string section) {

            List<string> sections = null;

            associations.TryGetValue(code, out sections);

            if (sections != null) {
                sections.Remove(section);
            }
            else {
                return;  // Association already doesn't exist.
            }

            // Once the last section is gone, the selected assembly is unchecked; its key stays in
            // the map with an empty list.
            if (sections.Count == 0) {
                int index = CheckedlistBoxAssemblies.SelectedIndex;
                CheckedlistBoxAssemblies.SetItemChecked(index, false);
            }

            dirty = true;
        }

        /// <summary>
        /// CheckOnClick toggles the box on the click itself, so the check state read here is
        /// already the new one.
        /// </summary>
        private void checkedListBoxSections_SelectedIndexChanged(object sender, EventArgs e) {

            string selText = checkedListBoxSections.Text;
            int selIndex = checkedListBoxSections.SelectedIndex;

            if (checkedListBoxSections.GetItemCheckState(selIndex) == CheckState.Checked) {
                this.AddAssociation(_selAssemblyCode, selText);
            }
            else {
                this.RemoveAssociation(_selAssemblyCode, selText);
            }

            // With no assembly selected, AddAssociation has only warned, so the clicked section's
            // check is undone to match the map.
            if (CheckedlistBoxAssemblies.SelectedIndex == -1) {
                checkedListBoxSections.SetItemChecked(checkedListBoxSections.SelectedIndex, false);
            }
        }

        /// <summary>
        /// The space bar toggles the selected section's check without changing the selection, so
        /// the link is added or removed here as for a click.
        /// </summary>
        private void checkedListBoxSections_KeyUp(object sender, KeyEventArgs e) {

            if (e.KeyCode == Keys.Space && checkedListBoxSections.SelectedIndex > -1) {
                checkedListBoxSections_SelectedIndexChanged(sender, e);
            }
        }

        private void buttonAddAssembly_Click(object sender, EventArgs e) {

            // The selected row's code is passed to the picker; an empty string is passed when
            // nothing is selected.
            string code = "";
            string selAssembly = CheckedlistBoxAssemblies.Text;

            if (selAssembly != "") {
                int i = selAssembly.IndexOf(" - ");
                code = selAssembly.Substring(0, i);
            }

            AssemblyCodeForm codeForm = new AssemblyCodeForm(code, "");
            codeForm.ShowDialog();

            AssemblyCode selCode = codeForm.SelectedCode;

            // A null result means no code was chosen in the dialog.
            if (selCode == null) {
                return;
            }

            int index = CheckedlistBoxAssemblies.FindString(selCode.Code + " - " + selCode.Description);

            // A code that is already listed is selected rather than added twice; a new code is
            // added unchecked and not selected.
            if (index > -1) {
                CheckedlistBoxAssemblies.SelectedIndex = index;
            }
            else {
                CheckedlistBoxAssemblies.Items.Add(selCode);
            }
        }

        private void buttonRemoveAssembly_Click(object sender, EventArgs e) {

            if (CheckedlistBoxAssemblies.SelectedIndex == -1) {
                return;
            }

            // Only a checked row has links to clear; an unchecked row is simply removed from the
            // list.
            if (CheckedlistBoxAssemblies.GetItemCheckState(CheckedlistBoxAssemblies.SelectedIndex) == CheckState.Checked) {
                List<string> sections;
                associations.TryGetValue(_selAssemblyCode, out sections);

                if (sections != null) {
                    DialogResult res = MessageBox.Show("Remove all Section Association for this assembly?", "e-SPECS Section Associations",
                                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                    if (res == DialogResult.Cancel) {
                        return;
                    }

                    // Yes also unchecks the sections on screen. No leaves their checks showing,
                    // but the map entry is still removed below.
                    if (res == DialogResult.Yes) {
                        foreach (string s in sections) {
                            int i = checkedListBoxSections.FindString(s);
                            if (i > -1) {
                                checkedListBoxSections.SetItemChecked(i, false);
                            }
                        }
                    }
                }

                // Remove all cached section associations for assembly 
                associations.Remove(_selAssemblyCode);
            }

            CheckedlistBoxAssemblies.Items.Remove(CheckedlistBoxAssemblies.SelectedItem);
        }

        private void buttonClose_Click(object sender, EventArgs e) {
            
            // Closing without changes, or after choosing No, discards nothing that was ever saved,
            // because edits live only in the map.
            if (dirty) {
                DialogResult res = MessageBox.Show("Save Section Association changes?", "e-SPECS Section Associations",
                                                   MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                if (res == DialogResult.Cancel) {
                    return;
                }

                if (res == DialogResult.Yes) {
                    // This is a full replace: all of the project's links are deleted and every
                    // title in the map is inserted again.
                    _project.RemoveSectionAssociations();
                    _saveAssociations();
                    dirty = false;
                }
            }

            Close();
        }

        /// <summary>
        /// ItemCheck fires before the box changes, so the state read here is the old one. A Checked
        /// state means the user is unchecking the row, and this handler uses the selected row, not
        /// e.Index.
        /// </summary>
        private void CheckedlistBoxAssemblies_ItemCheck(object sender, ItemCheckEventArgs e) {

            if (loading) {
                return;
            }

            string code;
            string s = CheckedlistBoxAssemblies.GetItemText(CheckedlistBoxAssemblies.Items[CheckedlistBoxAssemblies.SelectedIndex]);

            code = s.Substring(0, s.IndexOf(" - "));

            // Unchecking an assembly that has no map entry, or checking any assembly, changes
            // nothing in the map.
            if (associations.ContainsKey(code)) {
                if (CheckedlistBoxAssemblies.GetItemCheckState(CheckedlistBoxAssemblies.SelectedIndex) == CheckState.Checked) {

                    if (DialogResult.Yes == MessageBox.Show("Remove all Section Associations?", "e-SPECS Section Associations", MessageBoxButtons.YesNo, MessageBoxIcon.Warning)) {
                        // remove all associations

                        List<string> foundSections;
                        associations.TryGetValue(_selAssemblyCode, out foundSections);

                        if (foundSections != null) {
                            foreach (string section in foundSections) {
                                int index = checkedListBoxSections.FindString(section);
                                if (index > -1) {
                                    checkedListBoxSections.SetItemChecked(index, false);
                                }
                            }
                            dirty = true;
                        }

                        // Yes removes the whole entry, so the assembly then counts as unlinked.
                        associations.Remove(_selAssemblyCode);
                    } else {
                        // else needs to re-check the checkbox in the list
                        e.NewValue = CheckState.Checked;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the id of the first section whose title matches exactly, or -1 when none does.
        /// </summary>
        private long _getSectionID(string title) {

            long ret = -1;

            foreach (Section s in _projectSections) {
                if (s.GetTitle() == title) {
                    return s.Id;
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the display number of the first section whose title matches exactly, or an empty
        /// string when none does.
        /// </summary>
        private string _getSectionNumber(string title) {

            string ret = "";

            foreach (Section s in _projectSections) {
                if (s.GetTitle() == title) {
                    return s.GetDisplayNumber();
                }
            }

            return ret;
        }

        private void _saveAssociations() {

            foreach (KeyValuePair<string, List<string>> pairs in associations) {
                foreach (string section in pairs.Value) {

                    // Titles that no longer match a project section are skipped; empty lists
                    // insert nothing.
                    long sectionID = _getSectionID(section);

                    if (sectionID > -1) {
                        _project.InsertSectionAssociation(Convert.ToString(sectionID), pairs.Key);
                    }
                }
            }
        }

        private void checkBoxShowBoundSections_CheckedChanged(object sender, EventArgs e) {
            // The list is rebuilt, which clears its checks, so the selected assembly's sections
            // are checked again afterwards.
            _loadSections();
            _checkAssociatedSections();
        }

        private void buttonExport_Click(object sender, EventArgs e) {

            saveFileDialog1.AddExtension = true;
            saveFileDialog1.CheckPathExists = true;
            saveFileDialog1.DefaultExt = "*.csv";
            saveFileDialog1.FileName = "*.csv";
            saveFileDialog1.Title = "e-SPECS Section Association Export";

            if (DialogResult.Cancel == saveFileDialog1.ShowDialog()) {
                return;
            }

            // After the header, each link becomes one line of code, section number, "code -
            // description" and section title, for example "A10,03 30 00,A10 -
            // Foundations,Concrete".
            string result = "ES80\r\n";

            foreach (KeyValuePair<string, List<string>> pairs in associations) {
                AssemblyCode code;
                _systemAssemblies.TryGetAssemblyCode(pairs.Key, out code);

                // Codes missing from the system catalogue are left out of the export.
                if (code != null) {
                    foreach (string section in pairs.Value) {
                        result += pairs.Key + "," + _getSectionNumber(section) + "," + code.Code + " - " + code.Description + "," + section + "\r\n";
                    }
                }
            }

            // WriteAllText replaces any existing file of that name.
            File.WriteAllText(saveFileDialog1.FileName, result);
        }

        private void buttonImport_Click(object sender, EventArgs e) {

            openFileDialog1.DefaultExt = "*.csv";
            openFileDialog1.FileName = "*.csv";

            if (DialogResult.Cancel == openFileDialog1.ShowDialog()) {
                return;
            }

            try {
                // simple csv reading
                // assume only associations to this project.
                if (File.Exists(openFileDialog1.FileName)) {
                    StreamReader reader = new StreamReader(openFileDialog1.FileName);

                    // The first line must be exactly ES80, the header that export writes.
                    if (reader.ReadLine() != "ES80") {
                        MessageBox.Show("Unsupported file type error.", "e-SPECS Section Associations", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                        return;
                    }

                    while (!reader.EndOfStream) {
                        string line = reader.ReadLine();

                        // Only the first two fields are read. For example, "A10,03 30 00,..."
                        // gives code "A10" and section number "03 30 00".
                        int i = line.IndexOf(",");
                        string code = line.Substring(0, i);

                        int l = line.IndexOf(",", i + 1);
                        string sectionNumber = line.Substring(i + 1, l - (i + 1));

                        Section section;
                        // Sections are matched by number within this project; lines for unknown
                        // sections or codes are skipped.
                        _projectSections.TryGetSectionByNumber(sectionNumber, out section);

                        if (section != null) {
                            AssemblyCode ac;
                            _systemAssemblies.TryGetAssemblyCode(code, out ac);

                            if (ac == null) {
                                continue;
                            }

                            int j = CheckedlistBoxAssemblies.FindString(ac.Code + " - " + ac.Description);

                            if (j > -1) {
                                // Selecting the row runs SelectedIndexChanged, which sets
                                // _selAssemblyCode before AddAssociation uses it.
                                CheckedlistBoxAssemblies.SelectedIndex = j;
                            }
                            else {
                                int index = CheckedlistBoxAssemblies.Items.Add(ac);
                                CheckedlistBoxAssemblies.SelectedIndex = index;
                            }

                            // The section is stored by title, as the section list and
                            // _saveAssociations expect.
                            AddAssociation(code, section.GetTitle());
                        }
                    }

                    reader.Close();

                    // dirty is set even when no line produced a link.
                    dirty = true;
                }
                // else do nothing
            }
            catch (Exception ex) {
                // Any read or parse error, such as a line with fewer than two commas, ends the
                // import and is shown in a message box; links added before the error stay in the
                // map.
                MessageBox.Show(ex.Message, "e-SPECS Section Associations", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }

    /// <summary>
    /// An Assembly subtype with a name and a class; it displays as its name alone, not in the "code
    /// - description" form.
    /// </summary>
    public class AssemblyMaterial : Assembly {

        private string _name;
        private string _class;

        public AssemblyMaterial() { }

        public AssemblyMaterial(string name) {
            _name = name;
        }

        public string Name {
            get { return _name; }
            set { _name = value; }
        }

        public string Class {
            get { return _class; }
            set { _class = value; }
        }

        public override string ToString() {
            return _name;
        }
    }
}
