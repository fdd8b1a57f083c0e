/*
 * Contract for importing one section given as an IEspecsSection.
 */
namespace Belmebex.Especs {
    public interface IEspecsSectionImporter {
        void ImportSection( IEspecsSection section );
    }
}
