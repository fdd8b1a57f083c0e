/*
 * Fills a ComboBox with StyleSheet objects and exposes the selection typed as StyleSheet. Populate
 * must be called before anything can be selected; it clears the list first, so calling it again
 * reloads rather than appends.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Linq;

namespace Belmebex.Especs
{
    public class StyleSheetComboBox : ComboBox
    {
        private IContainer components;

        public StyleSheetComboBox()
        {
            this.InitializeComponent();
        }

        public StyleSheet SelectedStyleSheet
        {
            get
            {
                // Returns null when nothing is selected or the selected item is not a StyleSheet.
                return this.SelectedItem as StyleSheet;
            }
            set
            {
                this.SelectedItem = value;
            }
        }

        public void Populate()
        {
            this.Items.Clear();
            var styleSheets = StyleSheet.GetStyleSheets();
            this.Items.AddRange(styleSheets.ToArray());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
