namespace ValleRia.Logging {
	/// <summary>
	/// A log writer that Logger forwards to
	/// </summary>
	public interface ILogger {
		void Warning(string _message);
		void Error(string _message);
	} // end interface
} // end namespace
