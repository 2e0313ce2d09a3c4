using System;

namespace ValleRia.Tick {
	/// <summary>
	/// A one-shot timeout: when the summed ticks reach the time, it leaves its agent and calls back.
	/// </summary>
	public class TickReceiver : ITickListener {
		#region Private and protected variables
		private TimeSpan m_time;
		private Action<float> m_callback;
		private float m_elapsedSec = 0f;
		#endregion

		#region Constructor
		public TickReceiver(TickAgent _agent, TimeSpan _time, Action<float> _callback) {
			Agent = _agent;
			m_time = _time;
			m_callback = _callback;
		}
		#endregion

		/// <summary>
		/// The agent this receiver listens to
		/// </summary>
		public TickAgent Agent { get; private set; }

		#region ITickListener implementation
		public void Tick(float _dt) {
			m_elapsedSec += _dt;
			if (m_elapsedSec >= m_time.TotalSeconds) {
				Agent.RemoveListener(this);
				m_callback(_dt);
			}
		}
		#endregion
	} // end class
} // end namespace
