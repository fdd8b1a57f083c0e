namespace Belmebex.Especs.Projects
{
    /// <summary>
    /// Summarizes a section's tag selection state within the project.
    /// </summary>
    public enum ProjectTagSelection
    {
        Unselected         = 0,   // No tags from this section have been selected in the project.
        Selected           = 1,   // All tags available in this section have been selected in the project.
        PartiallySelected  = 2    // Some tags in this section have been selected in the project, but not all.
    }
}
