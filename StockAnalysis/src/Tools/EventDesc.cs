/*
 * Pairs an event payload of any type with its EventType; both are set only by the constructor.
 */
namespace StockAnalysis.Tools
{
	public class EventDesc<T>
	{
		public EventDesc(T content, EventType type)
		{
			Content = content;
			Type = type;
		}

		public T Content { get; private set; }
		public EventType Type { get; private set; }
	}
}
