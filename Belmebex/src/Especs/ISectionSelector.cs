/*
 * Contract for a section-picking control that reports double-clicks and can enable or disable
 * sections.
 */
using System;
using System.ComponentModel;

namespace Belmebex.Especs
{
    /// <summary>
    /// Inherits INotifyPropertyChanged, so implementers raise PropertyChanged when their properties
    /// change.
    /// </summary>
    public interface ISectionSelector : INotifyPropertyChanged {
        event EventHandler      SectionDoubleClicked;

        SectionCollection       Sections                { get; }
        Section                 SelectedSection         { get; set; }
        string                  SelectedSectionNumber   { get; set; }
        bool                    Visible                 { get; set; }

        void                    DisableSectionsNotIn( SectionCollection sections );
        void                    EnableAllSections( bool enable );
        void                    SelectMatchingSection( Section section );
    }
}
