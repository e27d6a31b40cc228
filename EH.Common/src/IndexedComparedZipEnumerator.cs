/*
 * Does the same sorted merge as the comparer-based zip, but also reports each item's position in
 * its own source before sorting. Each source is numbered with Select before OrderBy, and the
 * comparer looks only at the item. Each output tuple holds the two items followed by their two
 * positions, with -1 as the position of a missing side. Every GetEnumerator call builds a fresh
 * inner enumerator, and Current reads the comparison that the preceding MoveNext stored.
 */
using System.Collections;

namespace CYLAREX.EDIUS.Hub
{
    /// <summary>
    /// 두 IEnumerable을 정렬 된 상태로 짝지어 열거하면서 
    /// 각각의 Enumerable의 인덱스도 포함하여 열거하는 구현
    /// </summary> 
    public class IndexedComparedZipEnumerator<T> : IEnumerable<(T?, T?, int, int)>
    {
        private class Enumerator : IEnumerator<(T?, T?, int, int)>
        {
            private IEnumerator<(T, int)> enum1;
            private IEnumerator<(T, int)> enum2;
            /// <summary>
            /// Both start false, so the first MoveNext advances both sources. Later, false marks a
            /// source as exhausted, and from then on only the other side is advanced and reported.
            /// </summary>
            private bool next1, next2;
            private IComparer<T> comparer;
            /// <summary>
            /// Comparison of the two current items, recomputed only while both sources have one.
            /// Both Current and the next MoveNext use it to choose the side.
            /// </summary>
            private int comp;
            internal Enumerator(IndexedComparedZipEnumerator<T> parent)
            {
                this.comparer = parent.comparer;
                // Positions are taken before sorting, so they index the caller's original order.
                // OrderBy is stable, so equal items keep ascending positions. For a = {20,10} and
                // b = {10} this yields (10,10,1,0), then (20,default,0,-1).
                this.enum1 = parent.enum1.Select((t, i) => (t, i)).OrderBy(x => x.Item1, this.comparer).GetEnumerator();
                this.enum2 = parent.enum2.Select((t, i) => (t, i)).OrderBy(x => x.Item1, this.comparer).GetEnumerator();
            }

            object IEnumerator.Current => this.Current;

            public (T?, T?, int, int) Current
            {
                get
                {
                    if (next1 && next2)
                    {
                        if (comp == 0)
                        {
                            return (enum1.Current.Item1, enum2.Current.Item1, enum1.Current.Item2, enum2.Current.Item2);
                        }
                        else if (comp < 0)
                        {
                            return (enum1.Current.Item1, default(T), enum1.Current.Item2, -1);
                        }
                        else
                        {
                            return (default(T), enum2.Current.Item1, -1, enum2.Current.Item2);
                        }
                    }
                    else if (next1)
                    {
                        return (enum1.Current.Item1, default(T), enum1.Current.Item2, -1);
                    }
                    else if (next2)
                    {
                        return (default(T), enum2.Current.Item1, -1, enum2.Current.Item2);
                    }
                    // Reached before the first MoveNext or after both sources end, so both
                    // positions are -1.
                    return (default(T), default(T), -1, -1);
                }
            }


            /// <summary>
            /// Advances the side just reported, or both sides after a match, then recompares when
            /// both still hold items. Returns true while either side has items left.
            /// </summary>
            bool IEnumerator.MoveNext()
            {
                if (next1 && next2)
                {
                    if (comp == 0)
                    {
                        next1 = enum1.MoveNext();
                        next2 = enum2.MoveNext();
                    }
                    else if (comp < 0)
                    {
                        next1 = enum1.MoveNext();
                    }
                    else
                    {
                        next2 = enum2.MoveNext();
                    }
                }
                else if (next1)
                {
                    next1 = enum1.MoveNext();
                }
                else if (next2)
                {
                    next2 = enum2.MoveNext();
                }
                else
                {
                    next1 = enum1.MoveNext();
                    next2 = enum2.MoveNext();
                }
                if (next1 && next2)
                {
                    comp = comparer.Compare(enum1.Current.Item1, enum2.Current.Item1);
                }
                return next1 || next2;
            }

            void IEnumerator.Reset()
            {
                enum1.Reset();
                enum2.Reset();
            }

            void IDisposable.Dispose()
            {
                enum1.Dispose();
                enum2.Dispose();
            }
        }
        private IEnumerable<T> enum1;
        private IEnumerable<T> enum2;
        private IComparer<T> comparer;
        public IndexedComparedZipEnumerator(IEnumerable<T>? enum1, IEnumerable<T>? enum2, IComparer<T>? comparer)
        {
            this.enum1 = enum1 ?? Enumerable.Empty<T>();
            this.enum2 = enum2 ?? Enumerable.Empty<T>();
            this.comparer = comparer!;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public IEnumerator<(T?, T?, int, int)> GetEnumerator()
        {
            return new Enumerator(this);
        }

    }
}
