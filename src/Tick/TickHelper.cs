using System;

namespace ValleRia.Tick {
	/// <summary>
	/// Timers driven by GlobalTick.Agent
	/// </summary>
	public static class TickHelper {
		/// <summary>
		/// Calls _callback once, when the ticks since now add up to _time
		/// </summary>
		/// <returns>The receiver, for RemoveReceiver</returns>
		public static TickReceiver SetTimeout(TimeSpan _time, Action<float> _callback) {
			TickReceiver receiver = new TickReceiver(GlobalTick.Agent, _time, _callback);
			GlobalTick.Agent.AddListener(receiver);
			return receiver;
		}

		/// <summary>
		/// Cancels a timeout. A null receiver does nothing.
		/// </summary>
		public static void RemoveReceiver(TickReceiver _receiver) {
			if (_receiver != null) {
				_receiver.Agent.RemoveListener(_receiver);
			}
		}
	} // end class
} // end namespace
