namespace StockAnalysis.Tools
{
	public class EventDesc<T>
	{
		public EventDesc(T content, EventType refresh)
		{
			Content = content;
			Type = refresh;
		}

		public T Content { get; private set; }
		public EventType Type { get; private set; }
	}
}
