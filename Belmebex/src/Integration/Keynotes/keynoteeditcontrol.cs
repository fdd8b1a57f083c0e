/*
 * A WinForms user control edits one keynote. The key is a read-only section number, a suffix and a
 * two-digit suffix modifier, and the keynote also has a text value. Setting KeynoteType switches
 * between the section and annotation layouts and refills the suffix list. KeynoteSet must be
 * assigned before SectionId, suffix edits, StartNew or validation can use the set's sections and
 * keynotes. Typing a suffix refills the modifier list and proposes a modifier. RememberCurrentKey
 * records the starting key, so Validating checks whether the key is available only when it
 * differs, and cancels with an error for a missing suffix, a bad or taken modifier, or an empty
 * value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Belmebex.ErrorHandling;
using Belmebex.Especs;

namespace Belmebex.Integration.Keynotes
{
   public class KeynoteEditControl : System.Windows.Forms.UserControl
   {

      // Define the required components.
      private KeynoteType               keynoteType;
      /// <summary>
      /// Mirrors the Enabled state of the suffix and modifier combo boxes, which the CanChangeKey
      /// setter keeps in step.
      /// </summary>
      private bool                      canChangeKey;
      /// <summary>
      /// Starts at -1 until a caller sets SectionId, and selects which section's keynotes are read
      /// for modifiers and validation.
      /// </summary>
      private long                      sectionId;
      /// <summary>
      /// Captured by RememberCurrentKey. While it is -1, HasKeyChanged is always true, because the
      /// modifier box is filtered to digits and so SuffixModifier never returns a negative number.
      /// </summary>
      private int                       originalModifier;
      private string                    originalSuffix;
      private KeynoteSet                keynoteSet;


      public KeynoteEditControl()
      {
         // This call is required by the Windows.Forms Designer
         InitializeComponent();

         this.sectionId          = -1;
         this.keynoteSet         = null;
         this.originalModifier   = -1;
         this.originalSuffix     = "";

         // Three characters let a modifier such as 123 be entered, although the setter pads only
         // to two digits.
         this.textBoxValue.MaxLength           = 256;
         this.comboBoxSuffixModifier.MaxLength = 3;

         // Goes through the property rather than the field so the layout switch runs and the
         // suffix list is filled.
         this.KeynoteType = KeynoteType.SectionKeynote;

         this.CanChangeKey = true;
      }


      // Define public properties.
      #region Public Properties

      /// <summary> Relevant to a new key only. Existing keys can always be changed. </summary>
      public bool CanChangeKey
      {
         get
         {
            return this.canChangeKey;
         }
         set
         {
            this.canChangeKey                   = value;
            this.comboBoxSuffix.Enabled         = value;
            this.comboBoxSuffixModifier.Enabled = value;
         }
      }// CanChangeKey


      /// <summary>Determines if the suffix or suffix modifier changed since last remember.</summary>
      public bool HasKeyChanged
      {
         get
         {
            // Compares trimmed and parsed values. With a remembered key of A and 5, the text "A"
            // and "05" parses back to 5, so the key counts as unchanged.
            return (this.originalSuffix != this.Suffix || this.originalModifier != this.SuffixModifier);
         }
      }


      public KeynoteSet KeynoteSet
      {
         get
         {
            return this.keynoteSet;
         }
         set
         {
            this.keynoteSet = value;
         }
      }


      public KeynoteType KeynoteType
      {
         get
         {
            return this.keynoteType;
         }
         set
         {
            this.keynoteType = value;
            // Any other KeynoteType value only stores the field and leaves the layout and suffix
            // list as they were.
            switch(this.keynoteType) 
            {
               case KeynoteType.SectionKeynote:
               {
                  this.textBoxSection.Visible    = true;
                  this.labelSectionSeparator.Visible = true;
                  // A section suffix is one character in a narrow box placed after the section
                  // number and the "." label.
                  this.comboBoxSuffix.MaxLength  = 1;
                  this.comboBoxSuffix.Size       = new System.Drawing.Size(32, 21);
                  this.comboBoxSuffix.Location   = new System.Drawing.Point(89, 18);
                  this.PopulateSuffixes();
                  break;
               }//case section
               case KeynoteType.AnnotationKeynote:
               {
                  this.textBoxSection.Visible = false;
                  this.labelSectionSeparator.Visible = false;
                  // Annotation keys have no visible section number, so the suffix box widens to
                  // hold up to 10 characters and moves into the hidden section box's place.
                  this.comboBoxSuffix.MaxLength  = 10;
                  this.comboBoxSuffix.Size       = new System.Drawing.Size(115, 21);
                  this.comboBoxSuffix.Location   = this.textBoxSection.Location;
                  this.PopulateSuffixes();
                  break;
               }//case anno
            }//switch
         }
      }


      public long SectionId
      {
         get
         {
            return this.sectionId;
         }
         set
         {
           this.sectionId = value;
           // Without a KeynoteSet, or if the id is not found, only the id is stored and the
           // section box keeps its previous text.
           if (this.keynoteSet != null) 
           {
              SectionCollection sections = this.keynoteSet.GetSections();
              Section section = null;
              if(sections.TryGetSection(this.sectionId, out section))
              {
                 this.textBoxSection.Text = section.GetDisplayNumber();
              }
           }
         }
      }


      public string Suffix
      {
         get
         {
            return this.comboBoxSuffix.Text.Trim();
         }
         set
         {
            // Trim is called on the value, so a null suffix throws.
            this.comboBoxSuffix.Text = value.Trim();
         }
      }


      /// <summary>Returns 0 on invalid.</summary>
      public int SuffixModifier
      {
         get
         {
            string s        = this.SuffixModifierText;
            int    modifier = -1;
            if (int.TryParse(s, out modifier))
            {
               return modifier;
            }
            // Empty text also falls back to 0. For example "" gives 0 and "7" gives 7.
            return 0;
         }
         set
         {
            // D2 pads to two digits, so 5 becomes "05" and 123 stays "123". A negative value such
            // as -1 becomes "-01", which the modifier TextChanged handler then reduces to "01".
            this.SuffixModifierText = string.Format("{0:D2}", value);
         }
      }


      /// <summary>You must run Validate properly for Modifier to be updated.</summary>
      protected string SuffixModifierText
      {
         get
         {
            return this.comboBoxSuffixModifier.Text.Trim();
         }
         set
         {
            this.comboBoxSuffixModifier.Text = value.Trim();
         }
      }


      public string Value
      {
         get
         {
            return this.textBoxValue.Text.Trim();
         }
         set
         {
            this.textBoxValue.Text = value.Trim();
         }
      }

      #endregion//Public Properties


      #region Public Methds

      /// <summary>Remembers the current values of suffix and modifier.</summary>
      public void RememberCurrentKey()
      {
         // Reads through the properties so the trimmed suffix and the parsed modifier are stored,
         // matching how HasKeyChanged compares them later.
         this.originalModifier = this.SuffixModifier;
         this.originalSuffix   = this.Suffix;
      }


      public void SelectSuffix()
      {
         this.comboBoxSuffix.Focus();
         this.comboBoxSuffix.SelectAll();
      }


      public void SelectSuffixModifier()
      {
         this.comboBoxSuffixModifier.Focus();
         this.comboBoxSuffixModifier.SelectAll();
      }


      public void SelectValue()
      {
         this.textBoxValue.Focus();
         this.textBoxValue.SelectAll();
      }


      public void StartNew()
      {
         // Proposes a modifier for whatever suffix is already shown, then puts the caret in the
         // value box.
         this.PopulateSuffixModifiers(this.Suffix);
         this.SelectValue();
      }

      #endregion//Public Methds


      #region Event Handlers

      private void comboBoxSuffix_TextChanged(object sender, System.EventArgs e)
      {
         // Upper-casing lets lower-case typing be accepted. The caret is saved because assigning
         // Text moves it.
         string upper  = this.comboBoxSuffix.Text.ToUpper();
         int    cursor = this.comboBoxSuffix.SelectionStart;
         if (this.KeynoteType == KeynoteType.SectionKeynote)
         {
            // A valid section suffix moves focus straight to the modifier box, so a key can be
            // typed without tabbing. Invalid input clears the box.
            if (Keynote.IsValidSectionSuffix(upper))
            {
               this.comboBoxSuffix.Text = upper;
               this.PopulateSuffixModifiers(upper);
               this.SelectSuffixModifier();
            }
            else
            {
               this.comboBoxSuffix.Text = string.Empty;
               this.comboBoxSuffix.SelectionStart = cursor;
            }
         }
         else
         {
            // Annotation suffixes are free text, so they are only upper-cased. The modifiers are
            // refilled on every keystroke.
            this.comboBoxSuffix.Text = upper;
            this.comboBoxSuffix.SelectionStart = cursor;
            this.PopulateSuffixModifiers(upper);
         }
      }


      private void PopulateSuffixes()
      {
         this.comboBoxSuffix.Items.Clear();
         switch (this.KeynoteType)
         {
            case KeynoteType.SectionKeynote:
            {
               string upper = "ABCDEFGHJKLMNPQRSTUVWXYZ";
               for (int i = 0; i < upper.Length; i++)
               {
                  char c = upper[i];
                  this.comboBoxSuffix.Items.Add(c);
               }
               break;
            }// case section keynote
            case KeynoteType.AnnotationKeynote:
            {
               // Add existing N keynote suffixes.
               if(this.KeynoteSet != null)
               {
                  // Offers suffixes already used in the annotation section, and adds NOTE if it is
                  // not among them.
                  KeynoteSuffixDictionary suffixes = this.KeynoteSet.GetKeynotesBySection(Keynote.AnnotationSectionID);

                  if(suffixes != null)
                  {
                     foreach(string suffix in suffixes.Suffixes)
                     {
                        this.comboBoxSuffix.Items.Add(suffix);
                     }
                  }
               }

               if(!this.comboBoxSuffix.Items.Contains("NOTE"))
               {
                  this.comboBoxSuffix.Items.Add("NOTE");
               }

               break;
            }// case annotation keynote
         }
      }


      private void PopulateSuffixModifiers(string suffix)
      {
         // Needs KeynoteSet assigned and a dictionary for sectionId, because both are used without
         // a check.
         KeynoteSuffixDictionary suffixes = this.keynoteSet.GetKeynotesBySection(this.sectionId);

         this.comboBoxSuffixModifier.Items.Clear();
         foreach(int modifier in suffixes.GetAvailableSuffixModifiers(suffix))
         {
            this.comboBoxSuffixModifier.Items.Add(modifier);
         }

         // If the suffix is back to the remembered one, the original modifier is restored so an
         // existing keynote keeps its number. Otherwise the next free modifier for that suffix is
         // proposed.
         if (this.Suffix == this.originalSuffix)
         {
            this.SuffixModifier = this.originalModifier;
         }
         else
         {
            this.SuffixModifier = suffixes.GetNextSuffixModifier(suffix);
         }
      }


      private void comboBoxSuffixModifier_TextChanged(object sender, System.EventArgs e)
      {
         int    cursor = this.comboBoxSuffixModifier.SelectionStart;
         string text   = this.comboBoxSuffixModifier.Text.Trim();
         string result = "";
         // Keeps digits only, so "1a2" becomes "12". Assigning the filtered text raises
         // TextChanged again, but digit-only text passes through unchanged.
         foreach (char c in text)
         {
            if (char.IsDigit(c))
            {
               result += c;
            }
         }
         this.comboBoxSuffixModifier.Text  = result;
         // Restores the caret to where it was before filtering, since assigning Text resets it.
         this.comboBoxSuffixModifier.SelectionStart = cursor;
      }


      private void comboBoxSuffix_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
      {
         int keyValue = -1;
         switch (e.KeyCode)
         {
            case Keys.D0:
            case Keys.NumPad0:   { keyValue = 0; break; }
            case Keys.D1:
            case Keys.NumPad1:   { keyValue = 1; break; }
            case Keys.D2:
            case Keys.NumPad2:   { keyValue = 2; break; }
            case Keys.D3:
            case Keys.NumPad3:   { keyValue = 3; break; }
            case Keys.D4:
            case Keys.NumPad4:   { keyValue = 4; break; }
            case Keys.D5:
            case Keys.NumPad5:   { keyValue = 5; break; }
            case Keys.D6:
            case Keys.NumPad6:   { keyValue = 6; break; }
            case Keys.D7:
            case Keys.NumPad7:   { keyValue = 7; break; }
            case Keys.D8:
            case Keys.NumPad8:   { keyValue = 8; break; }
            case Keys.D9:
            case Keys.NumPad9:   { keyValue = 9; break; }
         }//switch

         // A digit typed in the suffix box starts the modifier instead. The modifier box gets that
         // digit, focus moves there, and the caret sits after it.
         if (-1 != keyValue)
         {
            this.comboBoxSuffixModifier.Text = string.Format("{0}", keyValue);
            this.comboBoxSuffixModifier.Focus();
            this.comboBoxSuffixModifier.SelectionStart  = 1;
         }
      }


      private void comboBoxSuffixModifier_Validated(object sender, System.EventArgs e)
      {
         // The round trip normalises the text: "5" becomes "05", and text that does not parse
         // becomes "00".
         this.SuffixModifier = this.SuffixModifier;
      }


      private void KeynoteEditControl_Validating(object sender, System.ComponentModel.CancelEventArgs e)
      {
         KeynoteSuffixDictionary suffixes = this.keynoteSet.GetKeynotesBySection(this.SectionId);

         // An unknown section cancels the focus change and throws instead of reporting through
         // ErrorReporter.
         if (suffixes == null)
         {
            e.Cancel = true;
            throw new Exception("Tried adding Keynote to non-existent section.");
         }

         // Only the first failing check is reported. A modifier problem puts focus back on the
         // suffix box.
         if (string.IsNullOrEmpty(this.Suffix))
         {
            e.Cancel = true;
            ErrorReporter.ReportError("Keynote needs a suffix.");
            this.SelectSuffix();
         }
         else if (!Keynote.IsValidSuffixModifier(this.SuffixModifier))
         {
            e.Cancel = true;
            ErrorReporter.ReportError(string.Format ("Suffix modifier ({0:D2}) is not valid.", this.SuffixModifier));
            this.SelectSuffix();
         }
         else if (this.HasKeyChanged && !suffixes.IsSuffixModifierAvailable(this.Suffix, this.SuffixModifier))
         {
            e.Cancel = true;
            ErrorReporter.ReportError(string.Format("The suffix ({0}{1:D2}) is not available.", this.Suffix, this.SuffixModifier));
            this.SelectSuffix();
         }
         else if (string.IsNullOrEmpty(this.Value))
         {
            e.Cancel = true;
            ErrorReporter.ReportError("Keynote needs a value.");
            this.SelectValue();
         }
      }

      #endregion//Event Handlers


      #region Windows Form Designer generated code

      protected override void Dispose(bool disposing)
      {
         if (disposing && components != null)
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private System.ComponentModel.IContainer components;
      private System.Windows.Forms.GroupBox groupBoxKey;
      private System.Windows.Forms.GroupBox groupBoxValue;
      private System.Windows.Forms.Label labelSectionSeparator;
      private System.Windows.Forms.TextBox textBoxSection;
      private System.Windows.Forms.Label labelKeyValueSeparator;
      private System.Windows.Forms.TextBox textBoxValue;
      private System.Windows.Forms.ComboBox comboBoxSuffixModifier;
      private System.Windows.Forms.ComboBox comboBoxSuffix;


      /// <summary>
      /// The suffix TextChanged and PreviewKeyDown handlers are attached after the suffix Text is
      /// set to "A", so that initial value does not run them.
      /// </summary>
      private void InitializeComponent()
      {
         this.groupBoxKey = new System.Windows.Forms.GroupBox();
         this.comboBoxSuffixModifier = new System.Windows.Forms.ComboBox();
         this.comboBoxSuffix = new System.Windows.Forms.ComboBox();
         this.textBoxSection = new System.Windows.Forms.TextBox();
         this.labelSectionSeparator = new System.Windows.Forms.Label();
         this.groupBoxValue = new System.Windows.Forms.GroupBox();
         this.textBoxValue = new System.Windows.Forms.TextBox();
         this.labelKeyValueSeparator = new System.Windows.Forms.Label();
         this.groupBoxKey.SuspendLayout();
         this.groupBoxValue.SuspendLayout();
         this.SuspendLayout();
         // 
         // groupBoxKey
         // 
         this.groupBoxKey.Controls.Add(this.comboBoxSuffixModifier);
         this.groupBoxKey.Controls.Add(this.comboBoxSuffix);
         this.groupBoxKey.Controls.Add(this.textBoxSection);
         this.groupBoxKey.Controls.Add(this.labelSectionSeparator);
         this.groupBoxKey.Location = new System.Drawing.Point(3, 3);
         this.groupBoxKey.Name = "groupBoxKey";
         this.groupBoxKey.Size = new System.Drawing.Size(177, 48);
         this.groupBoxKey.TabIndex = 1;
         this.groupBoxKey.TabStop = false;
         this.groupBoxKey.Text = "&Key";
         // 
         // comboBoxSuffixModifier
         // 
         this.comboBoxSuffixModifier.DropDownHeight = 314;
         this.comboBoxSuffixModifier.FormatString = "D2";
         this.comboBoxSuffixModifier.FormattingEnabled = true;
         this.comboBoxSuffixModifier.IntegralHeight = false;
         this.comboBoxSuffixModifier.Location = new System.Drawing.Point(127, 18);
         this.comboBoxSuffixModifier.Name = "comboBoxSuffixModifier";
         this.comboBoxSuffixModifier.Size = new System.Drawing.Size(44, 21);
         this.comboBoxSuffixModifier.TabIndex = 3;
         this.comboBoxSuffixModifier.Text = "999";
         this.comboBoxSuffixModifier.TextChanged += new System.EventHandler(this.comboBoxSuffixModifier_TextChanged);
         this.comboBoxSuffixModifier.Validated += new System.EventHandler(this.comboBoxSuffixModifier_Validated);
         // 
         // comboBoxSuffix
         // 
         this.comboBoxSuffix.DropDownHeight = 314;
         this.comboBoxSuffix.FormattingEnabled = true;
         this.comboBoxSuffix.IntegralHeight = false;
         this.comboBoxSuffix.Location = new System.Drawing.Point(89, 18);
         this.comboBoxSuffix.Name = "comboBoxSuffix";
         this.comboBoxSuffix.Size = new System.Drawing.Size(32, 21);
         this.comboBoxSuffix.Sorted = true;
         this.comboBoxSuffix.TabIndex = 2;
         this.comboBoxSuffix.Text = "A";
         this.comboBoxSuffix.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.comboBoxSuffix_PreviewKeyDown);
         this.comboBoxSuffix.TextChanged += new System.EventHandler(this.comboBoxSuffix_TextChanged);
         // 
         // textBoxSection
         // 
         this.textBoxSection.Location = new System.Drawing.Point(6, 18);
         this.textBoxSection.Name = "textBoxSection";
         this.textBoxSection.ReadOnly = true;
         this.textBoxSection.Size = new System.Drawing.Size(73, 20);
         this.textBoxSection.TabIndex = 0;
         this.textBoxSection.TabStop = false;
         this.textBoxSection.Text = "99 99 99.99";
         this.textBoxSection.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
         // 
         // labelSectionSeparator
         // 
         this.labelSectionSeparator.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.labelSectionSeparator.Location = new System.Drawing.Point(80, 16);
         this.labelSectionSeparator.Name = "labelSectionSeparator";
         this.labelSectionSeparator.Size = new System.Drawing.Size(12, 23);
         this.labelSectionSeparator.TabIndex = 1;
         this.labelSectionSeparator.Text = ".";
         this.labelSectionSeparator.TextAlign = System.Drawing.ContentAlignment.TopCenter;
         // 
         // groupBoxValue
         // 
         this.groupBoxValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.groupBoxValue.Controls.Add(this.textBoxValue);
         this.groupBoxValue.Location = new System.Drawing.Point(199, 3);
         this.groupBoxValue.Name = "groupBoxValue";
         this.groupBoxValue.Size = new System.Drawing.Size(247, 48);
         this.groupBoxValue.TabIndex = 0;
         this.groupBoxValue.TabStop = false;
         this.groupBoxValue.Text = "&Value";
         // 
         // textBoxValue
         // 
         this.textBoxValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.textBoxValue.Location = new System.Drawing.Point(6, 18);
         this.textBoxValue.Name = "textBoxValue";
         this.textBoxValue.Size = new System.Drawing.Size(234, 20);
         this.textBoxValue.TabIndex = 0;
         this.textBoxValue.Text = "Super Califragilistic Expialidocious";
         // 
         // labelKeyValueSeparator
         // 
         this.labelKeyValueSeparator.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.labelKeyValueSeparator.Location = new System.Drawing.Point(183, 19);
         this.labelKeyValueSeparator.Name = "labelKeyValueSeparator";
         this.labelKeyValueSeparator.Size = new System.Drawing.Size(14, 23);
         this.labelKeyValueSeparator.TabIndex = 0;
         this.labelKeyValueSeparator.Text = "-";
         this.labelKeyValueSeparator.TextAlign = System.Drawing.ContentAlignment.TopCenter;
         // 
         // KeynoteEditControl
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.labelKeyValueSeparator);
         this.Controls.Add(this.groupBoxValue);
         this.Controls.Add(this.groupBoxKey);
         this.Name = "KeynoteEditControl";
         this.Size = new System.Drawing.Size(449, 54);
         this.Validating += new System.ComponentModel.CancelEventHandler(this.KeynoteEditControl_Validating);
         this.groupBoxKey.ResumeLayout(false);
         this.groupBoxKey.PerformLayout();
         this.groupBoxValue.ResumeLayout(false);
         this.groupBoxValue.PerformLayout();
         this.ResumeLayout(false);

      }
      #endregion
   }
}// Integration.Keynotes
