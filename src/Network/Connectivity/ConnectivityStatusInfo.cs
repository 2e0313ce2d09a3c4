/*
 * Holds one detector's status snapshot, filled in by DetectorStatusObserver: its ID, its current
 * and last stable status each paired with how long it has held, its last stored exception and its
 * history.
 */
using System;
using ValleRia.Utils;

namespace ValleRia.Network.Connectivity
{
	public class ConnectivityStatusInfo
	{
		public string DetectorID { get; set; }
		/// <summary>
		/// A duration of -1 seconds means no start time was recorded for that status.
		/// </summary>
		public Pair<ConnectionStatus, TimeSpan> CurrentStatusDuration { get; set; }
		public Pair<ConnectionStatus, TimeSpan> LastStableStatusDuration { get; set;}
		public Exception Exception { get; set; }
		public StatusHistory StatusHistory { get; set; }

		public ConnectivityStatusInfo(string _detectorID, Pair<ConnectionStatus, TimeSpan> _currentStatus, Pair<ConnectionStatus, TimeSpan> _lastStableStatus, Exception _exception, StatusHistory _history)
		{
			DetectorID = _detectorID;
			CurrentStatusDuration = _currentStatus;
			LastStableStatusDuration = _lastStableStatus;
			Exception = _exception;
			StatusHistory = _history;
		}
	}
}
