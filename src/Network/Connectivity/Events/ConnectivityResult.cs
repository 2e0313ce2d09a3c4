using System;
using ValleRia.Events;

namespace ValleRia.Network.Connectivity.Events
{
	/// <summary>
	/// The outcome of a detection or a status check, as broadcast by a detector
	/// </summary>
	public class ConnectivityResult : Event
	{
		/// <summary>
		/// The sender; each wrapping detector relays a copy with itself here
		/// </summary>
		public IConnectivityDetector Detector { get; private set; }
		public bool ConnectionActive { get; private set; }
		public ConnectionStatus Status { get; private set; }
		public ConnectionStatus OldStatus { get; private set; }
		public ConnectionResultType ConnectionResultType { get; private set; }
		public Exception Exception { get; private set; }

		/// <summary>
		/// A result that does not know the previous status; OldStatus is the new one
		/// </summary>
		public ConnectivityResult(IConnectivityDetector _detector, bool _connectionActive, ConnectionStatus _status, ConnectionResultType _type, Exception _exception)
			: this(_detector, _connectionActive, _status, _status, _type, _exception)
		{
		}

		public ConnectivityResult(IConnectivityDetector _detector, bool _connectionActive, ConnectionStatus _status, ConnectionStatus _oldStatus, ConnectionResultType _type, Exception _exception)
			: base("ConnectivityResult")
		{
			Detector = _detector;
			ConnectionActive = _connectionActive;
			Status = _status;
			OldStatus = _oldStatus;
			ConnectionResultType = _type;
			Exception = _exception;
		}

		public override string ToString()
		{
			return string.Format("[ConnectivityResult {0}: {1} -> {2}, active={3}{4}]", ConnectionResultType, OldStatus, Status, ConnectionActive,
				Exception != null ? ", " + Exception.Message : "");
		}
	}
}
