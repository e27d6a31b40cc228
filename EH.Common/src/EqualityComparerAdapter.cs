namespace CYLAREX.EDIUS.Hub
{
    /// <summary>
    /// When you need IEqualityComparer instance, this adapter class helps you without writing new class.
    /// </summary> 
    public class EqualityComparerAdapter<T> : IEqualityComparer<T>
    {
        private Func<T, T, bool> equals;
        private Func<T, int>? hash;
        public EqualityComparerAdapter(Func<T, T, bool> equals, Func<T, int>? hash = null)
        {
            this.equals = equals;
            this.hash = hash;
        }

        public bool Equals(T? lhs, T? rhs)
        {
            // Nulls are passed straight to the delegate.
            return equals(lhs!, rhs!);
        }

        public int GetHashCode(T obj)
        {
            // Without a hash delegate every item hashes to 0, which stays correct but makes
            // hash-based sets and lookups degrade to linear scans.
            return this.hash is not null ? this.hash(obj) : 0;
        }
    }
}
