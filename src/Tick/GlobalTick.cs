namespace ValleRia.Tick {
	/// <summary>
	/// The tick agent that the library's timers and schedulers use. Unset until
	/// UnityConnectivity.Init sets it.
	/// </summary>
	public static class GlobalTick {
		public static TickAgent Agent { get; set; }
	} // end class
} // end namespace
