namespace StockAnalysis.Helper
{
    using System.Collections.Generic;

    /// <summary>
    /// A queue holding at most Capacity items, dropping the oldest when full.
    /// </summary>
    public class CapacityQueue<T> : Queue<T>
    {
        public int Capacity { get; private set; }

        /// <summary>
        /// One extra slot since an item is added before the overflow item is removed.
        /// </summary>
        public CapacityQueue(int capacity) : base(capacity + 1)
        {
            Capacity = capacity;
        }

        /// <returns>Returns object if capacity was exceeded</returns>
        public new T Enqueue(T item)
        {
            base.Enqueue(item);

            // If the capacity is fine return default (null, default(T));
            return Count <= Capacity ? default(T) : Dequeue();
        }
    }
}
