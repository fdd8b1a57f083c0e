/*
 * Lists unit systems, where Imperial is 0 and so is the default.
 */
namespace Belmebex.Especs.Projects {
    //! Selects project units.
    public enum ProjectUnits {
        Imperial = 0,
        Metric   = 1,
        ImperialAndMetric = 2
    }
}
