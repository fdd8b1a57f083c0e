/*
 * Contract for a tag, covering its value, note, order, owning collection, type flags and paragraph
 * mappings. Value is exposed both as a property and through the GetValue and SetValue methods.
 */
namespace Belmebex.Especs {
    //! Interface for accessing information about an e-SPECS tag.
    public interface ITag {
        TagCollection   Collection          { get; }
        string          ExtendedValue       { get; set; }
        int             Id                  { get; set; }
        bool            IsManufacturersHeaderTag    { get; }
        string          Note                { get; set; }
        int             Order               { get; set; }
        int             RequiredTagID       { get; set; }
        TagType         TagType             { get; set; }
        string          Value               { get; set; }

        /// <summary>
        /// TagType is a flags enum, so AddType and HasType work on bits, and a tag can carry
        /// several types at once.
        /// </summary>
        void                AddType( TagType type );
        MappingCollection   GetMappings();
        int                 GetParentTagID();
        int                 GetTagID();
        string              GetValue();
        bool                HasType( TagType type );
        void                SetMappings( MappingCollection newMappings );
        void                SetValue( string value );
    }
}
