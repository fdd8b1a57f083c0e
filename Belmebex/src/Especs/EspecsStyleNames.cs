/*
 * Holds the style names used to look up styles in specification documents as compile-time
 * constants, so every user refers to one spelling. Most are short letter codes, while
 * DefaultCharacterStyle and Normal hold full names.
 */
namespace Belmebex.Especs {
    public static class EspecsStyleNames {
        /// <summary>
        /// Being const, these values are copied into each calling assembly at compile time, so
        /// changing one requires every user to be rebuilt.
        /// </summary>
        public const string DefaultCharacterStyle = "Default Paragraph Font";
        public const string EndOfSection = "EOS";
        public const string Footer = "FTR";
        public const string Header = "HDR";
        public const string ImperialUnits = "IP";
        public const string MetricUnits = "SI";
        public const string Normal = "Normal";
        public const string SectionName = "NAM";
        public const string SectionNumber = "NUM";
        public const string SectionTitle = "SCT";
        public const string Stepparent = "esStepParent";
        public const string Table1 = "TB1";
        public const string Table2 = "TB2";
        public const string Table3 = "TB3";
        public const string Table4 = "TB4";
        public const string Table5 = "TB5";
        public const string TableCellEntry = "TCE";
        public const string TableCellHeader = "TCH";
        public const string TableOfContents1 = "esTOC1";
        public const string TableOfContents2 = "esTOC2";
        public const string UnitsOfMeasureDelimiter = "esUOMDelimiter";
        public const string Unnumbered = "esUnnumbered";
    }
}
