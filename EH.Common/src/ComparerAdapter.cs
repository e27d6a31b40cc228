namespace CYLAREX.EDIUS.Hub
{
    /// <summary>
    /// Comparer의 Compare를 구현하는 delegate로 객체를 생성할 수 있게 하는 어댑터
    /// </summary> 
    public class ComparerAdapter<T> : IComparer<T>
    {
        private Func<T, T, int> compareTo;
        /// <summary>
        /// 생성자
        /// </summary> 
        public ComparerAdapter(Func<T, T, int> compareTo)
        {
            this.compareTo = compareTo;
        }
        /// <summary>
        /// compareTo delegate를 반환하는 인터페이스 구현
        /// </summary> 
        public int Compare(T? x, T? y)
        {
            // Nulls are passed through unchanged to the delegate, which must handle them itself.
            return compareTo(x!, y!);
        }
    }
}
