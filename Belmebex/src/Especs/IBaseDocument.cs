/*
 * Describes a base document through its sections, divisions, format, style sheet, tags, keynotes
 * and version data. Most data is exposed twice, as a settable property and as a Get method, such
 * as Sections and GetSections, and the interface itself does not link the two. Sections are added
 * and deleted one at a time through AddSection and DeleteSection.
 */
using System;
using Belmebex.Integration.Keynotes;

namespace Belmebex.Especs {
    //! Interface for accessing information about a BaseDocument.
    public interface IBaseDocument {
        DivisionCollection                  Divisions                   { get; set; }
        MasterFormat                        Format                      { get; set; }
        int                                 Id                          { get; set; }
        /// <summary>
        /// Unlike the other properties, IsMasterSpec and Type have no setter, so only the
        /// implementing class can set them.
        /// </summary>
        bool                                IsMasterSpec                { get; }
        string                              Name                        { get; set; }
        ProjectLevelTagDefinitionCollection ProjectLevelTagDefinitions  { get; set; }
        int                                 Rank                        { get; set; }
        string                              SchemaVersion               { get; set; }
        SectionCollection                   Sections                    { get; set; }
        StyleSheet                          StyleSheet                  { get; set; }
        BaseDocumentType                    Type                        { get; }
        string                              Version                     { get; set; }

        void                                        AddSection(BaseDocumentSection section);
        /// <summary>
        /// Section ids are long, matching IEspecsSection.Id, while the division ids passed to
        /// GetDivision are int.
        /// </summary>
        bool                                        DeleteSection(long sectionId);
        BaseDocumentDivision                        GetDivision(int divId);
        DivisionCollection                          GetDivisions();
        MasterFormat                                GetFormat();
        MasterKeynoteSet                            GetKeynotes();
        string                                      GetName();
        ProjectLevelTagDefinitionCollection         GetProjectLevelTagDefinitions();
        int                                         GetRank();
        string                                      GetSchema();
        BaseDocumentSection                         GetSection( long secId );
        /// <summary>
        /// The flag defaults to false, so pass true explicitly to include unlicensed sections.
        /// </summary>
        SectionCollection                           GetSections( bool includeUnlicensed = false );
        SectionCollection                           GetStubSections();
        StyleSheet                                  GetStyleSheet();
        string                                      GetVersion();
        bool                                        IsAccessible();
    }
}
