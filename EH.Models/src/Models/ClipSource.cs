/*
 * Identifies a source track by type and number plus an optional range, with field-by-field deep
 * equality and a deep clone that copies range through ?. so a null range stays null.
 */
using System;

namespace CYLAREX.EDIUS.Hub.Models
{
    public class ClipSource : IDeepEquatable<ClipSource>, IDeepCloneable<ClipSource>
    {
        public bool DeepEquals(ClipSource v)
        {
            return
                this.trackType == v.trackType &&
                this.trackNo == v.trackNo &&
                this.range.SafeDeepEquals(v.range);
        }

        public ClipSource DeepClone()
        {
            return new ClipSource
            {
                trackType = this.trackType,
                trackNo = this.trackNo,
                range = this.range?.DeepClone(),
            };
        }

        public SourceTrackType? trackType { get; set; }

        public int? trackNo { get; set; }

        public Range? range { get; set; }
    }
}
