namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// Type of a metadata property value. The names are the wire names, in wire order; the Array
    /// forms hold a JSON array of the element type.
    /// </summary>
    public enum MetadataType
    {
        Int8,
        Int16,
        Int32,
        Int64,
        UInt8,
        UInt16,
        UInt32,
        UInt64,
        Binary,
        String,
        Boolean,
        Double,
        DateTime,
        Position,
        Frame,
        Sample,
        Range,
        TimeCode,
        Fraction,
        UFraction,
        Size,
        SearchRequest,
        Any,
        Int8Array,
        Int16Array,
        Int32Array,
        Int64Array,
        UInt8Array,
        UInt16Array,
        UInt32Array,
        UInt64Array,
        StringArray,
        BooleanArray,
        DoubleArray,
        DateTimeArray,
        FrameArray,
        SampleArray,
        PositionArray,
        RangeArray,
        TimeCodeArray,
        FractionArray,
        UFractionArray,
        SizeArray,
    }
}
