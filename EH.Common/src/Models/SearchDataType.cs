/*
 * Search data type tags: Unsupported (0), then the scalar kinds, then the array kinds.
 */
using System;

namespace CYLAREX.EDIUS.Hub.Models
{
    public enum SearchDataType
    {
        Unsupported,

        Int32,
        Int64,
        UInt32,
        UInt64,
        String,
        Boolean,
        Double,
        DateTime,
        Position,
        Range,
        TimeCode,
        Fraction,
        Size,

        /// <summary>
        /// The array kinds repeat the scalar kinds in the same order, 13 values later, so Int32 is
        /// 1 and Int32Array is 14.
        /// </summary>
        Int32Array,
        Int64Array,
        UInt32Array,
        UInt64Array,
        StringArray,
        BooleanArray,
        DoubleArray,
        DateTimeArray,
        PositionArray,
        RangeArray,
        TimeCodeArray,
        FractionArray,
        SizeArray,
    }
}
