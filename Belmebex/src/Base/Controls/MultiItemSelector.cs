using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Belmebex.Utilities;

namespace Belmebex.Base.Controls
{
    ///<summary>A control for selecting one or more items from a list.</summary>
    public partial class MultiItemSelector : UserControl
    {
        private MultiItemSelectorSettings settings;

        /// <summary>Initializes a new instance of <see cref="MultiItemSelector"/>.</summary>
        public MultiItemSelector()
        {
            InitializeComponent();
            // This default matches the DefaultValue(true) attribute on the property.
            PopulateOnLoad = true;
        }

        /// <summary>Gets or sets whether the list of the items in this selector should be loaded when the component is loaded.</summary>
        [Description("Whether this selector should populate its list automatically when it is loaded."), Category("Behavior"), DefaultValue(true)]
        public bool PopulateOnLoad { get; set; }
        [Description("Whether this selector should retain its checked items between sessions."), Category("Behavior")]
        public bool PersistCheckedItems { get; set; }

        /// <summary>Gets the checked items in this control.</summary>
        [Browsable(false)]
        public IList CheckedItems
        {
            // This is the list box's live collection, so it reflects later check changes.
            get { return checkedListBox1.CheckedItems; }
        }

        public void SetItems(IEnumerable items)
        {
            // Clearing the items also drops all their check states.
            checkedListBox1.Items.Clear();
            foreach (object item in items) { checkedListBox1.Items.Add(item); }
        }

        public void SaveSettings()
        {
            // settings is assigned only in ReloadItems with PersistCheckedItems on. Until then
            // saving does nothing.
            if (settings != null && PersistCheckedItems)
            {
                List<string> savedItem = new List<string>();
                // Items are stored by their ToString text, so they are matched on reload by
                // display text.
                foreach (object item in checkedListBox1.CheckedItems) { savedItem.Add(item.ToString()); }
                settings.CheckedItems = savedItem;
                settings.Save();
            }
        }

        /// <summary>Raises the Load event.</summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            if (PopulateOnLoad) { ReloadItems(); }
            base.OnLoad(e);
        }

        /// <summary>Clears the list of items and checks and loads the items in again.</summary>
        public void ReloadItems()
        {
            // LoadItems is the subclass hook and does nothing here. Items otherwise come from
            // SetItems.
            LoadItems();
            if (PersistCheckedItems)
            {
                settings = new MultiItemSelectorSettings();
                foreach (string savedItem in settings.CheckedItems)
                {
                    foreach (object item in checkedListBox1.Items)
                    {
                        // Only the first item with matching text is checked. Later duplicates stay
                        // unchecked because of the break.
                        if (item.ToString().Equals(savedItem))
                        {
                            int index = checkedListBox1.Items.IndexOf(item);
                            checkedListBox1.SetItemChecked(index, true);
                            break;
                        }
                    }
                }
            }
        }

        protected virtual void LoadItems()
        {
        }

        private void buttonSelectAll_Click(object sender, EventArgs e)
        {
            SetAllChecked(true);
        }

        private void buttonClearAll_Click(object sender, EventArgs e)
        {
            SetAllChecked(false);
        }

        private void SetAllChecked(bool check)
        {
            for (int i = 0; i < checkedListBox1.Items.Count; i++)
            {
                checkedListBox1.SetItemChecked(i, check);
            }
        }
    }
}
