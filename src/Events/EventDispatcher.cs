using ValleRia.Collections;

namespace ValleRia.Events {
	/// <summary>
	/// Notifies its listeners synchronously, higher priority first. Among equal priorities the
	/// listener added last is notified first.
	/// </summary>
	public class EventDispatcher : IEventDispatcher {
		#region Private and protected variables
		/// <summary>
		/// Listeners by priority, highest first
		/// </summary>
		private MultiMapSorted<int, IEventReceiver> m_listeners = new MultiMapSorted<int, IEventReceiver>(new ReverseComparer<int>());
		#endregion

		#region IEventDispatcher implementation
		public void AddListener(IEventReceiver _listener, int _priority) {
			m_listeners.Add(_priority, _listener);
		}

		public void AddListener(IEventReceiver _listener) {
			AddListener(_listener, 0);
		}

		public void RemoveListener(IEventReceiver _listener) {
			m_listeners.Remove(_listener);
		}

		public bool HasListener(IEventReceiver _listener) {
			return m_listeners.ContainsValue(_listener);
		}

		public bool HasListener(IEventReceiver _listener, int _priority) {
			return m_listeners.ContainsValue(_priority, _listener);
		}

		public void DispatchEvent(Event _event) {
			// Listeners are notified over a snapshot, so they may add or remove listeners while
			// they run.
			foreach (MultiMapSorted<int, IEventReceiver>.Pair p in m_listeners.GetValues()) {
				p.Value.notify(_event);
			}
		}
		#endregion
	} // end class
} // end namespace
