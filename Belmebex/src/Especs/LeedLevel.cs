/*
 * Lists certification levels. Undefined is the zero default with empty text, while None is a
 * separate member, value 1, shown as None.
 */
namespace Belmebex.Especs {
    public enum LeedLevel {
        [System.ComponentModel.Description( "")] Undefined,
        [System.ComponentModel.Description( "None")] None,
        [System.ComponentModel.Description( "Certified")] Certified,
        [System.ComponentModel.Description( "Silver")] Silver,
        [System.ComponentModel.Description( "Gold")] Gold,
        [System.ComponentModel.Description( "Platinum")] Platinum
    }
}
