/*
 * Two enumerations, each with three members, for event kinds and message levels.
 */
namespace StockAnalysis.Helper
{
	public enum EventType
	{
		ADD, DEL, REFRESH
	}

	public enum MsgType
	{
		INFO, ALERT, ERROR
	}
}
