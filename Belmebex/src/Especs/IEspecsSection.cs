/*
 * Common contract for both project and base-document sections, covering content, versions, tags,
 * display text and keynote status. Content can be read as a string, a byte array, a file or a
 * temporary file, and written from a string or a file. Content, versions, tags and keynote status
 * each have separate Store members, and the interface does not tie a Set call to a Store call.
 */
using System;
using Belmebex.Integration.Keynotes;
using Belmebex.Utilities;

namespace Belmebex.Especs {
    //! Interface for accessing information about an e-SPECS section.
    /*! This is the parent interface for both Project and BaseDocument sections.
     */
    public interface IEspecsSection {
        /// <summary>
        /// Id is long, the same type that IBaseDocument.GetSection and DeleteSection take.
        /// </summary>
        long Id                 { get; set; }
        int StyleFlag           { get; set; }

        ITag                AddDefaultTag( TagCollection collection );
        /// <summary>
        /// Takes the concrete Section class rather than this interface, so only a Section can be
        /// passed for comparison.
        /// </summary>
        int                 CompareVersions( Section other );
        int                 GetBaseDocumentID();
        string              GetContent();
        byte[]              GetContentasByteArray();
        void                GetContentToFile( string path );
        TempFile            GetContentToTempFile();
        SectionContentType  GetContentType();
        string              GetDisplayNumber();
        /// <summary>
        /// These overloads let the caller pick a SectionNumberSpacing for the number or title text.
        /// </summary>
        string              GetDisplayNumber( SectionNumberSpacing spacing );
        string              GetDisplayTitle();
        string              GetDisplayTitle( SectionNumberSpacing sectionNumberSpacing );
        BaseDocumentDivision GetDivision();
        MasterFormat        GetFormat();
        SectionKeynoteStatus    GetKeynoteStatus();
        DateTime                GetLastModifiedDate();
        string              GetMajorVersion();
        string              GetMinorVersion();
        string              GetNormalizedNumber();
        SectionOrigin       GetOrigin();
        string              GetShortTitle();
        TagCollection       GetTags();
        string              GetTitle();
        string              GetVersion();

        void SetContent       ( string content );
        void SetContentFromFile( string filePath );
        void SetMajorVersion( string majorVersion );
        void SetMinorVersion( string minorVersion );
        void SetTags        ( TagCollection newTags );

        bool                ShowProperties();

        void                StoreContent();
        void                StoreKeynoteStatus( SectionKeynoteStatus status );
        void                StoreTags();
        void                StoreVersion();
    }
}
