using System;
namespace Belmebex.Especs {

    //! Allowable e-SPECS tag types.
    [Flags]
    public enum TagType {
        None                = 0,
        Exclusive           = 1 << 1,   //!< 2
        LogicalAndRequisite = 1 << 2,   //!< 4
        LogicalNotRequisite = 1 << 4,   //!< 16
        LogicalOrRequisite  = 1 << 5,   //!< 32
        NoDisplay           = 1 << 6,   //!< 64
        /// <summary>
        /// At most one title tag among siblings is checked. Bits 1 and 8 are left free because
        /// stored tag types also carry TagMappingType bits.
        /// </summary>
        Title               = 1 << 7,   //!< 128
        Requisite           = 1 << 9,   //!<512
        /// <summary>
        /// A tag's types are combined with |. Disabled and NoDisplay are flags, not states.
        /// </summary>
        Disabled            = 1 << 12,  //!<4096
        Default             = 1 << 13,  //!< 8192
        Project             = 1 << 14   //!< 16384
    }

}
