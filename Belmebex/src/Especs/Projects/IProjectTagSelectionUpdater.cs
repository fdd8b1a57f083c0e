/*
 * Checks and updates project tags against project sections, and the update returns a
 * TagCollection.
 */
namespace Belmebex.Especs.Projects
{
    public interface IProjectTagSelectionUpdater
    {
        bool DoReferencedSectionTagsNeedUpdate( TagCollection projectTags, SectionCollection projectSections );
        TagCollection UpdateReferencedSectionTags( TagCollection projectTags, SectionCollection projectSections );
    }
}
