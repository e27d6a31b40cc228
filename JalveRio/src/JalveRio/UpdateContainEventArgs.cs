using System;

namespace Days.JalveRio
{
    /// <summary>
    /// carries the index range to be updated
    /// </summary>
    public class UpdateContainEventArgs : EventArgs
    {
        #region Instance Fields

        private int _minIndex;
        private int _maxIndex;

        #endregion

        #region Properties

        /// <summary>
        /// gets first index of the range
        /// </summary>
        public int minIndex
        {
            get { return _minIndex; }
            // Private setter keeps the range fixed once constructed, so every handler sees the
            // same values.
            private set { _minIndex = value; }
        }

        /// <summary>
        /// gets last index of the range
        /// </summary>
        public int maxIndex
        {
            get { return _maxIndex; }
            private set { _maxIndex = value; }
        }

        #endregion

        #region Construction

        /// <summary>
        /// creates new UpdateContainEventArgs object
        /// </summary>
        /// <param name="min">first index of the range</param>
        /// <param name="max">last index of the range</param>
        public UpdateContainEventArgs(int min, int max)
        {
            // Stored as given: min is not checked against max, and neither is range-checked, so a
            // handler should not assume min <= max or that both indices lie inside the list.
            minIndex = min;
            maxIndex = max;
        }

        #endregion
    }
}
