namespace ValleRia.Events {
	/// <summary>
	/// Base of every event. Receivers tell events apart by their type string.
	/// </summary>
	public class Event {
		#region Public variables
		/// <summary>
		/// The event's type, e.g. "ConnectivityResult"
		/// </summary>
		public readonly string type;
		#endregion

		#region Constructor
		/// <summary>
		/// Creates a new event
		/// </summary>
		/// <param name="_type">The event's type</param>
		public Event(string _type) {
			type = _type;
		}
		#endregion

		#region ToString
		public override string ToString() {
			return string.Format("[Event type={0}]", type);
		}
		#endregion
	} // end class
} // end namespace
