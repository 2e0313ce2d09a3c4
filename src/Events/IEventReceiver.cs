namespace ValleRia.Events {
	/// <summary>
	/// An object that is notified of the events dispatched to it
	/// </summary>
	public interface IEventReceiver {
		void notify(Event _event);
	} // end interface
} // end namespace
