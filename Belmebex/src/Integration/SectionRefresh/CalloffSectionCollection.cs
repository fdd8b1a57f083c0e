/*
 * A multi-base-document section collection type that declares no members of its own.
 */
using Belmebex.Especs;
using Belmebex.Especs.Projects;

namespace Belmebex.Integration.SectionRefresh
{
    public class CalloffSectionCollection : MultiBaseDocSectionCollection
    {
    }
}
