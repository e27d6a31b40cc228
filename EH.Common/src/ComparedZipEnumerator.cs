/*
 * Merges two sequences into one stream of pairs after sorting both with the same comparer: items
 * the comparer calls equal come out together, and an item found on one side only comes out with
 * default on the other side. The outer class only stores the sources and the comparer, and every
 * GetEnumerator call builds a new inner enumerator that sorts and walks both. MoveNext advances a
 * side and stores the comparison in a shared field, and Current reads that field to build the
 * pair.
 */
using System.Collections;

namespace CYLAREX.EDIUS.Hub
{
    /// <summary>
    /// 두 IEnumerable을 정렬 된 상태로 짝지어 열거하는 구현
    /// </summary> 
    public class ComparedZipEnumerator<T> : IEnumerable<(T?, T?)>
    {
        private class Enumerator : IEnumerator<(T?, T?)>
        {
            private IEnumerator<T> enum1;
            private IEnumerator<T> enum2;
            /// <summary>
            /// Both start false, so the first MoveNext takes the branch that advances both sources.
            /// Later, false means that source has run out.
            /// </summary>
            private bool next1, next2;
            private IComparer<T> comparer;
            /// <summary>
            /// Result of comparing the two current items, set only while both sources have one. For
            /// a = {1,3} and b = {2,3} it goes below zero, above zero, then zero, giving
            /// (1,default), (default,2), (3,3).
            /// </summary>
            private int comp;
            internal Enumerator(ComparedZipEnumerator<T> parent)
            {
                this.comparer = parent.comparer;
                // OrderBy is deferred, so the sort runs on this enumerator's first MoveNext.
                // Duplicates pair off one to one: {1,1} with {1} gives (1,1), then (1,default).
                this.enum1 = parent.enum1.OrderBy(x => x, this.comparer).GetEnumerator();
                this.enum2 = parent.enum2.OrderBy(x => x, this.comparer).GetEnumerator();
            }

            object IEnumerator.Current => this.Current;

            public (T?, T?) Current
            {
                get
                {
                    if (next1 && next2)
                    {
                        if (comp == 0)
                        {
                            return (enum1.Current, enum2.Current);
                        }
                        else if (comp < 0)
                        {
                            return (enum1.Current, default(T));
                        }
                        else
                        {
                            return (default(T), enum2.Current);
                        }
                    }
                    else if (next1)
                    {
                        return (enum1.Current, default(T));
                    }
                    else if (next2)
                    {
                        return (default(T), enum2.Current);
                    }
                    // Reached before the first MoveNext, or once both sources are exhausted.
                    return (default(T), default(T));
                }
            }


            /// <summary>
            /// Advances only the side whose item was just returned, or both after a match. It then
            /// recompares if both still have items, and returns true while either source has items
            /// left.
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
                    comp = comparer.Compare(enum1.Current, enum2.Current);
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
        public ComparedZipEnumerator(IEnumerable<T>? enum1, IEnumerable<T>? enum2, IComparer<T>? comparer)
        {
            this.enum1 = enum1 ?? Enumerable.Empty<T>();
            this.enum2 = enum2 ?? Enumerable.Empty<T>();
            this.comparer = comparer!;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public IEnumerator<(T?, T?)> GetEnumerator()
        {
            return new Enumerator(this);
        }

    }
}
