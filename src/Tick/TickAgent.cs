using System.Collections.Generic;

namespace ValleRia.Tick {
	/// <summary>
	/// Calls its listeners on every Tick. Whoever owns the agent drives Tick, e.g. a frame loop.
	/// </summary>
	public class TickAgent {
		#region Private and protected variables
		private List<ITickListener> m_listeners = new List<ITickListener>();
		#endregion

		#region Public methods
		public void AddListener(ITickListener _listener) {
			lock (m_listeners) {
				m_listeners.Add(_listener);
			}
		}

		public void RemoveListener(ITickListener _listener) {
			lock (m_listeners) {
				m_listeners.Remove(_listener);
			}
		}

		public void Tick(float _dt) {
			// Listeners are called over a snapshot, so they may add or remove listeners while they
			// run. One removed earlier in this tick, such as a cancelled timeout, is skipped.
			List<ITickListener> listeners;
			lock (m_listeners) {
				listeners = new List<ITickListener>(m_listeners);
			}
			foreach (ITickListener listener in listeners) {
				bool listening;
				lock (m_listeners) {
					listening = m_listeners.Contains(listener);
				}
				if (listening) {
					listener.Tick(_dt);
				}
			}
		}
		#endregion
	} // end class
} // end namespace
