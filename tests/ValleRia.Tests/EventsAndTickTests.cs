/*
 * Exercises the event dispatcher and the tick machinery: listener priority, changes to the
 * listener list made during a dispatch, type filtering, handing worker-thread events to the next
 * tick, and one-shot timeouts. Each tick test sets GlobalTick.Agent to a fresh TickAgent and moves
 * time only through its Tick calls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValleRia.Events;
using ValleRia.Network.Connectivity.Events;
using ValleRia.Tick;
using Xunit;

namespace ValleRia.Tests
{
	public class EventsAndTickTests
	{
		[Fact]
		public void DispatcherNotifiesByPriorityOverASnapshotAndFiltersTypedReceivers()
		{
			EventDispatcher dispatcher = new EventDispatcher();
			List<string> calls = new List<string>();
			EventReceiver late = new EventReceiver(_ev => calls.Add("late"));
			EventReceiver low = null;
			low = new EventReceiver(_ev => {
				calls.Add("low");
				dispatcher.RemoveListener(low);
				dispatcher.AddListener(late, 100);
			});
			// Listeners run from the highest priority down, and no priority means 0. Among equal
			// priorities the listener added later runs first, as "typed Other" before "zero" and
			// "directive" before "zero" show.
			dispatcher.AddListener(low, -5);
			dispatcher.AddListener(new EventReceiver(_ev => calls.Add("high")), 10);
			dispatcher.AddListener(new EventReceiver(_ev => calls.Add("zero")));
			dispatcher.AddListener(new EventReceiver<DetectionDirective>(_ev => calls.Add("directive")));
			// This receiver fires only for events of type "Other", while the typed
			// DetectionDirective receiver ignores the plain Event.
			dispatcher.AddListener(new EventReceiver(_ev => calls.Add("typed " + _ev.type), "Other"));

			dispatcher.DispatchEvent(new Event("Other"));
			// During this dispatch, "low" removes itself and adds "late", yet "late" does not run,
			// because the dispatch walks the listener set as it stood when it began.
			Assert.Equal(new[] { "high", "typed Other", "zero", "low" }, calls);

			calls.Clear();
			dispatcher.DispatchEvent(new DetectionDirective());
			Assert.Equal(new[] { "late", "high", "directive", "zero" }, calls);
			Assert.False(dispatcher.HasListener(low));
			Assert.True(dispatcher.HasListener(late, 100));
			// HasListener with a priority matches only the priority the listener was added with.
			Assert.False(dispatcher.HasListener(late, 0));
		}

		[Fact]
		public async Task MainThreadDispatcherHoldsEventsUntilItsAgentTicks()
		{
			TickAgent agent = new TickAgent();
			GlobalTick.Agent = agent;
			MainThreadEventDispatcher dispatcher = new MainThreadEventDispatcher();
			List<Event> received = new List<Event>();
			dispatcher.AddListener(new EventReceiver(received.Add));

			// Dispatching from a worker thread only queues the event, so listeners see nothing
			// until the agent ticks.
			await Task.Run(() => dispatcher.DispatchEvent(new Event("FromWorker")));
			Assert.Empty(received);

			agent.Tick(0.1f);
			Assert.Equal("FromWorker", Assert.Single(received).type);
			// The first tick drained the queue, so a second tick delivers nothing more.
			agent.Tick(0.1f);
			Assert.Single(received);
		}

		[Fact]
		public void TimeoutFiresOnceWhenTheTicksAddUpAndNotAtAllOnceRemoved()
		{
			TickAgent agent = new TickAgent();
			GlobalTick.Agent = agent;
			int fired = 0;
			int removedFired = 0;
			TickHelper.SetTimeout(TimeSpan.FromSeconds(1), _dt => fired++);
			TickReceiver removed = TickHelper.SetTimeout(TimeSpan.FromSeconds(0.5), _dt => removedFired++);
			TickHelper.RemoveReceiver(removed);
			// Removing null is accepted.
			TickHelper.RemoveReceiver(null);
			TickReceiver cancelledInTick = null;
			// The zero timeout fires on the first tick and removes cancelledInTick, which was
			// registered after it; removedFired staying 0 shows that one never runs.
			TickHelper.SetTimeout(TimeSpan.Zero, _dt => TickHelper.RemoveReceiver(cancelledInTick));
			cancelledInTick = TickHelper.SetTimeout(TimeSpan.FromSeconds(0.5), _dt => removedFired++);

			agent.Tick(0.6f);
			Assert.Equal(0, fired);
			// Time adds across ticks: the 1-second timeout misses at 0.6 s, fires at 1.2 s, and
			// never fires again.
			agent.Tick(0.6f);
			Assert.Equal(1, fired);
			agent.Tick(5f);
			Assert.Equal(1, fired);
			Assert.Equal(0, removedFired);
		}
	}
}
