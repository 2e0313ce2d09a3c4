namespace ValleRia.Events {
	/// <summary>
	/// An object that dispatches events to its listeners
	/// </summary>
	public interface IEventDispatcher {
		/// <summary>
		/// Adds a listener; listeners with a higher priority are notified first
		/// </summary>
		void AddListener(IEventReceiver _listener, int _priority);

		/// <summary>
		/// Adds a listener with priority 0
		/// </summary>
		void AddListener(IEventReceiver _listener);

		void RemoveListener(IEventReceiver _listener);

		bool HasListener(IEventReceiver _listener);

		void DispatchEvent(Event _event);
	} // end interface
} // end namespace
