namespace StockAnalysis.Helper
{

    /// <summary>
    /// Represents event
    /// </summary>
    /// <typeparam name="TDesc">Type of object</typeparam>
    public class EventDesc<TDesc>
    {
        public EventType Type { get; private set; }

        public TDesc Message { get; private set; }

        public EventDesc(TDesc message, EventType type)
        {
            Message = message;
            Type = type;
        }

    }

}
