using ValleRia.Logging;

namespace ValleRia.Events {
	/// <summary>
	/// An EventReceiver is an object that receives events
	/// </summary>
	public class EventReceiver : EventReceiver<Event> {

		#region Constructors

		/// <summary>
		/// Creates a new event-receiver
		/// </summary>
		public EventReceiver() {}

		/// <summary>
		/// Creates a new event-receiver
		/// </summary>
		/// <param name="_cb">The callback to be invoked when an event is received</param>
		public EventReceiver(EventReceiverCallback<Event> _cb) : base(_cb) {}

		/// <summary>
		/// Creates a new event-receiver
		/// </summary>
		/// <param name="_cb">The callback to be invoked when an event is received</param>
		/// <param name="_type">This receiver will be notified of events matching this type</param>
		public EventReceiver(EventReceiverCallback<Event> _cb, string _type) : base(_cb, _type) {}

		#endregion
	} // end class
} // end namespace
