namespace ValleRia.Logging {
	/// <summary>
	/// Forwards log messages to the logger that was set; silent while none is.
	/// </summary>
	public static class Logger {
		#region Private and protected variables
		private static ILogger s_logger = null;
		#endregion

		#region Public methods
		public static void SetLogger(ILogger _logger) {
			s_logger = _logger;
		}

		public static void Warning(string _message) {
			if (s_logger != null) {
				s_logger.Warning(_message);
			}
		}

		public static void Error(string _message) {
			if (s_logger != null) {
				s_logger.Error(_message);
			}
		}
		#endregion
	} // end class
} // end namespace
