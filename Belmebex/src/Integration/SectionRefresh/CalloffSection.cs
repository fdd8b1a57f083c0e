/*
 * A base document section that also loads its project by ID through Projects.GetProject when
 * constructed, and whose origin is always reported as added by bindings.
 */
using Belmebex.Especs;
using Belmebex.Especs.Projects;

namespace Belmebex.Integration.SectionRefresh
{
    public class CalloffSection:BaseDocumentSection
    {
        public Project Project { get; private set; }

        public CalloffSection(long sectionID, int baseDocumentID, int projectID) : base(sectionID, baseDocumentID)
        {
            this.Project = Projects.GetProject(projectID);
        }

        public override SectionOrigin GetOrigin()
        {
            return SectionOrigin.AddedByBindings; 
        }
    }
}
