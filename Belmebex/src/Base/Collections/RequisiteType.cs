/*
 * Requisite kinds as bit flags, so they combine; for example LogicalAnd | LogicalNot is 5.
 */
using System;

namespace Belmebex.Base.Collections
{
    [Flags]
    public enum RequisiteType
    {
        None = 0,
        LogicalAnd = 1,
        LogicalOr = 2,
        LogicalNot = 4
    }
}
