/*
 * Tags a class with one ChangeType value that is fixed when the attribute is constructed, and
 * assembles Fraction, Position, Range and FrameSize models from plain values. The long-based
 * BuildRange reuses BuildPosition for both ends. BuildJsonPatch returns a dictionary shaped like
 * one JSON Patch operation.
 */
using System.Diagnostics.CodeAnalysis;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Models.Search;


namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// AllowMultiple is false, so a class carries at most one of these and reading it yields a
    /// single ChangeType.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ChangeTypeAttribute : System.Attribute
    {
        // See the attribute guidelines at
        //  http://go.microsoft.com/fwlink/?LinkId=85236
        readonly ChangeType _changeType;

        //This is a positional argument
        public ChangeTypeAttribute(ChangeType type)
        {
            this._changeType = type;
        }

        /// <summary>
        /// Read-only; the value can only be set through the constructor.
        /// </summary>
        public ChangeType ChangeType
        {
            get { return _changeType; }
        }
    }

    #region Common examples
    [ExcludeFromCodeCoverage]
    public class CommonExample
    {
        public Fraction BuildFraction(int numerator, int denominator)
        {
            return new Fraction
            {
                numerator = numerator,
                denominator = denominator,
            };
        }

        public Position BuildPosition(long pos)
        {
            return new Position
            {
                pos = pos,
            };
        }

        /// <summary>
        /// Only incalc is set; pos keeps its default.
        /// </summary>
        public Position BuildPosition(Incalculable incalc)
        {
            return new Position
            {
                incalc = incalc,
            };
        }

        public Range BuildRange(Position inPoint, Position duration)
        {
            return new Range
            {
                inPoint = inPoint,
                duration = duration,
            };
        }

        /// <summary>
        /// A null duration gives a Range whose duration is null, not a zero Position; e.g.
        /// BuildRange(100, null) yields inPoint.pos = 100 and duration = null.
        /// </summary>
        public Range BuildRange(long inPoint, long? duration)
        {
            return new Range
            {
                inPoint = BuildPosition(inPoint),
                duration = duration != null? BuildPosition(duration.Value): null,
            };
        }

        public FrameSize BuildFrameSize(int width, int height)
        {
            return new FrameSize
            {
                width = width,
                height = height,
            };
        }

        /// <summary>
        /// The value is stored as given, null included, under the keys "op", "path" and "value".
        /// </summary>
        public static object BuildJsonPatch(string op, string path, object value)
        {
            return new Dictionary<string, object>()
            {
                { "op", op },
                { "path", path },
                { "value", value },
            };
        }
    }
    #endregion
}
