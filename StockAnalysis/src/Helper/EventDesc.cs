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

        /// <summary>
        /// The second argument is stored as the event type despite its name.
        /// </summary>
        public EventDesc(TDesc message, EventType refresh)
        {
            Message = message;
            Type = refresh;
        }

    }

}
