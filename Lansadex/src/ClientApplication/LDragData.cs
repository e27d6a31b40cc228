using System.Collections.Generic;
using System.Linq;

namespace Days.ClientApplication
{
    /// <summary>
    /// The data of an asset drag: the asset under the pointer, the ids of all dragged assets and
    /// an optional source object.
    /// </summary>
    public class LDragData
    {
        public LDragData(ulong id, IEnumerable<ulong> ids, object source)
        {
            ID = id;
            IDs = ids.ToList();
            Source = source;
        }

        public ulong ID { get; }
        public List<ulong> IDs { get; }
        public object Source { get; }
    }
}
