using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Belmebex.Especs.Dalc;

namespace Belmebex.Especs
{
    /// <summary>
    /// Two style sheets are equal when their names match, regardless of ID or formats.
    /// </summary>
    public class StyleSheet : IStyleSheet, IEquatable<IStyleSheet>
    {
        public const string DefaultStyleSheetName = "Default Style Guide";

        /// <summary>
        /// -1 marks format IDs that have not been assigned.
        /// </summary>
        public StyleSheet()
        {
            DefaultFontId = -1;
            OutlineFormatId = -1;
            PageFormatId = -1;
        }

        public virtual StyleSheetFontFormat DefaultFontFormat
        {
            get
            {
                // Loaded once from the store by DefaultFontId. Assigning null forces a reload on
                // the next read.
                if (defaultFontFormatValue == null)
                {
                    defaultFontFormatValue = StyleSheetDalc.GetFontFormat(DefaultFontId);
                }
                return defaultFontFormatValue;
            }
            set { defaultFontFormatValue = value; }
        }

        internal int DefaultFontId { get; set; }

        public int Id { get; set; }

        [XmlAttribute]
        public DateTime LastModified { get; set; }

        public StyleSheetOutlineFormat OutlineFormat
        {
            get
            {
                // Loaded once from the store by OutlineFormatId. Assigning null forces a reload on
                // the next read.
                if (outlineFormatValue == null)
                {
                    outlineFormatValue = StyleSheetDalc.GetOutlineFormat(OutlineFormatId);
                }
                return outlineFormatValue;
            }
            set { outlineFormatValue = value; }
        }

        [XmlAttribute]
        public string Name { get; set; }

        internal int OutlineFormatId { get; set; }

        public virtual StyleSheetPageFormat PageFormat
        {
            get
            {
                if (pageFormatValue == null)
                {
                    return StyleSheetDalc.GetPageFormat(PageFormatId);
                }
                return pageFormatValue;
            }
            set { pageFormatValue = value; }
        }

        internal int PageFormatId { get; set; }

        #region Static methods

        /// <summary>
        /// Returns a <see cref="List&lt;string&gt;"/> of all style sheet names in the database.  This should consist of all style sheets
        /// that have been created previously.
        /// </summary>
        public static List<string> GetStyleSheetNames()
        {
            return StyleSheetDalc.GetStyleSheetNames();
        }

        /// <summary>
        /// Returns a <see cref="List&lt;StyleSheet&gt;"/> of all style sheets in the database.  This should consist of all style sheets that have been created previously.
        /// </summary>
        public static IList<StyleSheet> GetStyleSheets()
        {
            return StyleSheetDalc.GetStyleSheets();
        }

        /// <summary>
        /// Store this style sheet as a new style sheet.  It does not modify an existing style guide, but rather adds
        /// a new one.
        /// </summary>
        public virtual void Store()
        {
            StyleSheetDalc.StoreStyleSheet(this);
        }

        #endregion

        public override string ToString()
        {
            return Name;
        }

        #region IEquatable<IStyleSheet> Members

        public bool Equals(IStyleSheet other)
        {
            // Compares by current culture ignoring case, so "Default Style Guide" equals "default
            // style guide".
            return Name.Equals(other.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        #endregion

        private StyleSheetFontFormat defaultFontFormatValue;
        private StyleSheetOutlineFormat outlineFormatValue;
        private StyleSheetPageFormat pageFormatValue;
    }
}
