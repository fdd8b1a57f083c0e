/*
 * Extends the common section contract with project-only data: published and legacy content,
 * markup, checkout state, checklist and tag selection, paragraph ids and page count. As in the
 * base contract, each content kind has property or Set, Get and Store members.
 */
using System;
using Belmebex.Especs.Projects.Dalc;

namespace Belmebex.Especs.Projects
{
    //! Project section property sheet interface.
    public interface IProjectSection : IEspecsSection
    {
        event EventHandler Published;

        byte[] LegacyContent { get; set; }
        bool NeedReapplyChecklist { get; set; }
        int PageCount { get; set; }
        Project Project { get; }
        string PublishedContent { get; set; }
        int SQLID { get; set; }
        /// <summary>
        /// Redeclaring StyleFlag from IEspecsSection hides the base member. An implementer may bind
        /// the two separately, so reads through each interface can differ.
        /// </summary>
        int StyleFlag { get; set; }
        int StyleSheetID { get; set; }

        MarkupDocument GetArchivedMarkup( string archiver, DateTime date );
        string GetCheckoutAuthor( SectionCheckoutType checkoutType );
        MarkupDocument GetMarkup();
        string GetNextParagraphId();
        string GetPublishedContent();
        void GetPublishedContentToFile( string fileName );
        ProjectSectionMarkup GetSectionMarkup();
        int GetStyleFlag();
        bool IsCalledFor();
        /// <summary>
        /// Returns a bool for checkout by a different author and passes that author's name out
        /// through the out parameter.
        /// </summary>
        bool IsCheckedOutByDifferentAuthor( SectionCheckoutType checkoutType, out string checkoutAuthorName );
        bool IsChecklistUpdateNeeded();
        bool IsSaved();
        void SaveAs( string newNumber, string newName );
        void SelectTags( TagCollection tagsToSelect, SelectionOrigin source );
        void SetLegacyContentFromFile( string fileName );
        void SetNextParagraphID( string id );
        void SetPublishedContentFromFile( string fileName );
        void StoreInProject();
        void StoreLegacyContent();
        void StoreNextParagraphId();
        void StorePublishedContent();
        void UpdateChecklistFromBindings();
    }
}
