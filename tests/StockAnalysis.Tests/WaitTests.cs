using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Caliburn.Micro;
using StockAnalysis.Caliburn;
using StockAnalysis.Tools;
using Xunit;

namespace StockAnalysis.Tests
{
	// Job 7: the busy indicator follows the work run through CaliburnExt.Async.
	public class WaitTests
	{
		private class Waits : IHandle<EventDesc<int>>
		{
			public readonly List<EventType> Seen = new List<EventType>();

			public void Handle(EventDesc<int> message) => Seen.Add(message.Type);
		}

		[Fact]
		public async Task Async_EndsTheWait_AlsoWhenTheWorkThrows()
		{
			// CaliburnExt resolves the window manager when first touched; no window is needed here.
			IoC.GetInstance = IoC.GetInstance ?? ((service, key) => null);
			var events = new EventAggregator();
			var waits = new Waits();
			events.Subscribe(waits);
			Action work = () => throw new InvalidOperationException();

			await Assert.ThrowsAsync<InvalidOperationException>(() => CaliburnExt.Async<int>(() => throw new InvalidOperationException(), events));
			await Assert.ThrowsAsync<InvalidOperationException>(() => work.Async<int>(events));

			Assert.Equal(new[] { EventType.StartWait, EventType.StopWait, EventType.StartWait, EventType.StopWait }, waits.Seen.ToArray());
		}
	}
}
