namespace Belmebex.Especs {
    //! Creates empty instances of IEspecsSection and SectionCollections.
    public interface IEspecsSectionFactory {
        IEspecsSection CreateSection( string number, string name, string release, string revision );
    }
}
