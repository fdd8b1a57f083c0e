/*
 * Wraps a label, an ExtendedTextBox and an accept button in a three-column table layout and
 * exposes their texts as properties. Text changes and loading both run EnableControls to set
 * whether the button is enabled. Pressing Return in the box clicks the button, and a click raises
 * ButtonClicked through OnButtonClicked. LabelPosition moves the label between the top row, where
 * it spans all three columns, and the cell beside the box.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Belmebex.Base.Controls
{
    /// <summary>A user control containing a label and a text box (both optional).</summary>
    [DefaultEvent("ButtonClicked")]
    public partial class TextEntryControl : UserControl
    {
        /// <summary>
        /// Only the LabelPosition setter changes the label's table cell, so this field matches the
        /// layout only after that setter has run.
        /// </summary>
        private TextEntryLabelPosition labelPositionValue;

        /// <summary>Initializes a new instance of TextEntryControl.</summary>
        public TextEntryControl()
        {
            InitializeComponent();
        }

        /// <summary>Occurs when the button is clicked.</summary>
        public event EventHandler ButtonClicked;

        /// <summary>
        /// Text is redirected to the text box rather than the control's own caption, so designers
        /// and bindings read and write the entry itself.
        /// </summary>
        [Category("Appearance"), Description("The text in the text box."), DefaultValue(""), EditorBrowsable(EditorBrowsableState.Always), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Bindable(true)]
        public override string Text
        {
            get { return extendedTextBoxEntry.Text; }
            set { extendedTextBoxEntry.Text = value; }
        }

        /// <summary>Gets or set the text in the label.</summary>
        [Category("Appearance"), Description("The text of the entry label."), DefaultValue("Label:")]
        public string Label
        {
            get { return labelEntry.Text; }
            set { labelEntry.Text = value; }
        }

        [Category("Appearance"), Description("The text of the button."), DefaultValue("Accept")]
        public string ButtonLabel
        {
            get { return buttonAccept.Text; }
            set { buttonAccept.Text = value; }
        }

        [Category("Behavior"), Description("Whether to disable the button when the text box is empty."), DefaultValue(false)]
        public bool DisableButtonWhenTextEmpty { get; set; }

        [Category("Appearance"), Description("Whether to show the button."), DefaultValue(true)]
        public bool ShowButton
        {
            get { return buttonAccept.Visible; }
            set { buttonAccept.Visible = value; }
        }

        /// <summary>Gets or set whether to show the label above the text box.</summary>
        [Category("Appearance"), Description("Where to show the label."), DefaultValue("BesideTextBox")]
        public TextEntryLabelPosition LabelPosition
        {
            get { return labelPositionValue; }
            set
            {
                labelPositionValue = value;
                // AboveTextBox puts the label in row 0 spanning all three columns; any other value
                // returns it to row 1, column 0, beside the box.
                if (labelPositionValue == TextEntryLabelPosition.AboveTextBox)
                {
                    tableLayoutPanel1.SetColumnSpan(labelEntry, 3);
                    tableLayoutPanel1.SetRow(labelEntry, 0);
                }
                else
                {
                    tableLayoutPanel1.SetColumnSpan(labelEntry, 1);
                    tableLayoutPanel1.SetRow(labelEntry, 1);
                }
            }
        }

        private void extendedTextBoxEntry_TextChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        protected virtual void EnableControls()
        {
            // With DisableButtonWhenTextEmpty set, text of length 0 disables the button; otherwise
            // it stays enabled. Changing that property alone does not rerun this check, which
            // takes a text change or load.
            bool enableButton = DisableButtonWhenTextEmpty ? Text.Length > 0 : true;
            buttonAccept.Enabled = enableButton;
        }

        protected override void OnLoad(EventArgs e)
        {
            // Sets the button state from the initial text before any edit happens.
            EnableControls();
            base.OnLoad(e);
        }

        private void buttonAccept_Click(object sender, EventArgs e)
        {
            OnButtonClicked();
        }

        protected virtual void OnButtonClicked()
        {
            // The sender is this control, not the inner button.
            if (ButtonClicked != null) { ButtonClicked(this, new EventArgs()); }
        }

        private void extendedTextBoxEntry_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Return goes through the button's click path, so it raises ButtonClicked the same
                // way a mouse click does.
                buttonAccept.PerformClick();
            }
        }
    }
}
