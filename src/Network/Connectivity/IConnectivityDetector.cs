using System;

namespace ValleRia.Network.Connectivity
{
	/// <summary>
	/// Detects whether the connection is up, and caches the verdict of its last detection.
	/// </summary>
	public interface IConnectivityDetector
	{
		Boolean IsConnectionActive();

		ConnectionStatus CurrentStatus { get; }

		void DetectNow();

		void StopDetection();

		/// <summary>
		/// Time since the last detection, -1 second when it never ran
		/// </summary>
		TimeSpan LastDetectionTime { get; }

		/// <summary>
		/// Marks the detection as failed from outside, e.g. on a timeout
		/// </summary>
		void HandleExternalDetectionFailure();
	}
}
