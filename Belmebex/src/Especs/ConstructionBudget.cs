/*
 * Lists budget ranges, and each Description attribute gives the dollar-range label. Undefined, the
 * zero default, shows as empty text, and NotListed is value 1.
 */
namespace Belmebex.Especs {
    public enum ConstructionBudget {
        [System.ComponentModel.Description( "")] Undefined,
        [System.ComponentModel.Description( "Not Listed")] NotListed,
        [System.ComponentModel.Description( "$0-$1 Million")] ZeroToOneMillion,
        [System.ComponentModel.Description( "$1-$5 Million")] OneToFiveMillion,
        [System.ComponentModel.Description( "$5-$20 Million")] FiveToTwentyMillion,
        [System.ComponentModel.Description( "$20-$50 Million")] TwentyToFiftyMillion,
        [System.ComponentModel.Description( "More than $50 Million")] OverFiftyMillion
    }
}
