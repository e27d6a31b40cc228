using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub
{
    /// <summary>
    /// IDeepEquatable 인스턴스를 비교하기 위한 구현
    /// (HashSet.SymmetricExceptWith와 같은 LINQ-To-Set 함수를 쓰기 위함)
    /// </summary> 
    public class DeepEqComparer<T> : IEqualityComparer<T> where T : IDeepEquatable<T>
    {
        public bool Equals(T? lhs, T? rhs)
        {
            bool flag;
            // Two nulls are equal, and a null against a non-null is unequal.
            flag = lhs.SafeDeepEquals(rhs);
            return flag;
        }

        public int GetHashCode(T obj)
        {
            // A constant hash means any two items are compared with Equals; this stays correct
            // however DeepEquals is defined.
            return 0;
        }
    }
}
