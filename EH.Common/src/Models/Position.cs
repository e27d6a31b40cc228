/*
 * Models a position as a count in a fractional unit plus an incalculable marker, and a range built
 * from an in point and a duration; both compare and copy recursively.
 */
namespace CYLAREX.EDIUS.Hub.Models;

public class Position : IDeepEquatable<Position>, IDeepCloneable<Position>
{
    public long? pos { get; set; }
    public Fraction? unit { get; set; }
    public Incalculable? incalc { get; set; }

    public bool DeepEquals(Position? v)
    {
        // The unit is compared as a fraction field by field, so a unit of 1/30 never matches 2/60.
        return pos == v.pos && unit.SafeDeepEquals(v.unit) && incalc == v.incalc;
    }

    public Position DeepClone()
    {
        return new() { pos = pos, unit = unit?.DeepClone(), incalc = incalc };
    }
}

public class Range : IDeepEquatable<Range>, IDeepCloneable<Range>
{
    public Position? inPoint { get; set; }
    public Position? duration { get; set; }

    public bool DeepEquals(Range? v)
    {
        return inPoint.SafeDeepEquals(v.inPoint) && duration.SafeDeepEquals(v.duration);
    }

    public Range DeepClone()
    {
        return new() { inPoint = inPoint?.DeepClone(), duration = duration?.DeepClone() };
    }
}
