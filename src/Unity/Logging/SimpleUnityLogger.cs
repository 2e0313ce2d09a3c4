namespace ValleRia.Logging {
	/// <summary>
	/// Writes log messages to the Unity console
	/// </summary>
	public class SimpleUnityLogger : ILogger {
		public void Warning(string _message) {
			UnityEngine.Debug.LogWarning(_message);
		}

		public void Error(string _message) {
			UnityEngine.Debug.LogError(_message);
		}
	} // end class
} // end namespace
