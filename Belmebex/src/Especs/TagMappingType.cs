using System;
namespace Belmebex.Especs {
    //! Allowable e-SPECS tag mapping types (mapped to paragraph or option item).
    [Flags]
    public enum TagMappingType {
        None      = 0,
        Paragraph = 1 << 0, //!< 1
        OptionItem= 1 << 3, //!< 8
        Default   = 1 << 13 //!< 1<<13
    }
}
