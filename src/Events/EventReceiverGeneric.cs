namespace ValleRia.Events {
	/// <summary>
	/// An event receiver that calls its callback for the events that are an E and, when a type is
	/// given, of that type.
	/// </summary>
	/// <typeparam name="E">The event class this receiver is notified of</typeparam>
	public class EventReceiver<E> : IEventReceiver where E : Event {
		#region Private and protected variables
		private EventReceiverCallback<E> m_callback = null;
		private string m_type = null;
		#endregion

		#region Constructors
		public EventReceiver() {}

		public EventReceiver(EventReceiverCallback<E> _cb) : this(_cb, null) {}

		public EventReceiver(EventReceiverCallback<E> _cb, string _type) {
			m_callback = _cb;
			m_type = _type;
		}
		#endregion

		#region IEventReceiver implementation
		public void notify(Event _event) {
			E ev = _event as E;
			if (ev != null && m_callback != null && (m_type == null || ev.type == m_type)) {
				m_callback(ev);
			}
		}
		#endregion
	} // end class
} // end namespace
