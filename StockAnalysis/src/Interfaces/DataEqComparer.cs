namespace StockAnalysis.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// Treats two data items as equal when their dates match and ignores every other field, so
    /// distinct or set operations keep one item per date.
    /// </summary>
    public class DataEqComparer<T> : IEqualityComparer<T> where T : IData
    {

        public bool Equals(T d1, T d2)
        {
            return d1.Date == d2.Date;
        }

        public int GetHashCode(T data)
        {
            return data.Date.GetHashCode();
        }

    }

}
