/*
 * Lists section refresh actions. None, the zero default, has no Description, unlike the three
 * actions.
 */
using System.ComponentModel;

namespace Belmebex.Integration.SectionRefresh
{
  public enum RefreshSectionAction
  {
    None,
      [Description( "Add Section" )]      AddSection,
      [Description( "Remove Section" )]   RemoveSection,
      [Description( "Update Checklist Selection" )] UpdateSectionChecklist
  }
}
