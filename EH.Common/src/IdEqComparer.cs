using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
    /// <summary>
    /// id 기준으로 객체를 비교하기 위한 구현
    /// </summary> 
    public class IdEqComparer<T> : IEqualityComparer<T> where T : IIDHolder
    {
        public bool Equals(T? lhs, T? rhs)
        {
            // Throws if either argument is null.
            return lhs!.id == rhs!.id;
        }

        public int GetHashCode(T obj)
        {
            // Every item gets the same hash, so equality by id alone decides matches in hash-based
            // sets.
            return 0;
        }
    }
}
