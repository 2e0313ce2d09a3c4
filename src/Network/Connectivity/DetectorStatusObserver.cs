/*
 * Tracks every detector registered with DetectorLocator. On DetectorRegistered it stores the
 * detector, gives it a fresh StatusHistory and subscribes to its events; on DetectorUnregistered
 * it drops all state for that ID and unsubscribes. Each ConnectivityResult updates a per-ID table
 * of when each status began, along with the stored exception and the history.
 * GetConnectivityStatusInfo turns that table into durations against DateTime.Now. Creating the
 * singleton subscribes it to the locator, so it only sees detectors added after its first use.
 */
using System;
using System.Collections.Generic;
using ValleRia.Collections;
using ValleRia.Events;
using ValleRia.Logging;
using ValleRia.Network.Connectivity.Events;
using ValleRia.Utils;

namespace ValleRia.Network.Connectivity
{
	public class DetectorStatusObserver : IEventReceiver
	{
		private static DetectorStatusObserver s_instance;
		private readonly Dictionary<string, IConnectivityDetector> m_detectorsByID;
		private readonly Dictionary<string, Exception> m_exceptionsByID;
		/// <summary>
		/// Per detector, the time each status began. A stable result clears the table down to that
		/// status, so it holds the latest stable status plus any other statuses seen since.
		/// </summary>
		private readonly Dictionary<string, Dictionary<ConnectionStatus, DateTime>> m_statusChangeByID;
		private readonly Dictionary<string, StatusHistory> m_historyByID;

		public static DetectorStatusObserver Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new DetectorStatusObserver();
				}

				return s_instance;
			}
		}

		private DetectorStatusObserver()
		{
			DetectorLocator.Instance.AddListener(this);

			m_detectorsByID = new Dictionary<string, IConnectivityDetector>();
			m_exceptionsByID = new Dictionary<string, Exception>();
			m_statusChangeByID = new Dictionary<string, Dictionary<ConnectionStatus, DateTime>>();
			m_historyByID = new Dictionary<string, StatusHistory>();
		}

		public ConnectivityStatusInfo GetConnectivityStatusInfo(string _detectorID)
		{
			IConnectivityDetector detector = GetDetectorByID(_detectorID);

			if (detector == null)
			{
				return null;
			}

			Dictionary<ConnectionStatus, DateTime> statusTable = GetStatusChangeTable(_detectorID);

			TimeSpan currentStatusTime = GetTimeDiff(GetLastChangeTime(statusTable, detector.CurrentStatus));
			var currentStatus = new Pair<ConnectionStatus, TimeSpan>(detector.CurrentStatus, currentStatusTime);

			// The stable status comes from the table, with Online checked before Offline. It falls
			// back to the status implied by IsConnectionActive when neither is recorded.
			ConnectionStatus storedStatus = GetStoredStatus(statusTable, detector.IsConnectionActive());
			TimeSpan lastStableStatusTime = GetTimeDiff(GetLastChangeTime(statusTable, storedStatus));
			var stableStatus = new Pair<ConnectionStatus, TimeSpan>(storedStatus, lastStableStatusTime);

			return new ConnectivityStatusInfo(
				_detectorID,
				currentStatus,
				stableStatus,
				GetException(_detectorID),
				GetStatusHistory(_detectorID));
		}

		public Exception GetException(string _detectorID)
		{
			return m_exceptionsByID.Get(_detectorID);
		}

		public StatusHistory GetStatusHistory(string _detectorID)
		{
			return m_historyByID.Get(_detectorID);
		}

		private ConnectionStatus GetStoredStatus(Dictionary<ConnectionStatus, DateTime> _table, bool _currentlyActive)
		{
			if (_table.ContainsKey(ConnectionStatus.Online))
			{
				return ConnectionStatus.Online;
			}

			if (_table.ContainsKey(ConnectionStatus.Offline))
			{
				return ConnectionStatus.Offline;
			}

			return ConnectivityUtils.GetStatusByActive(_currentlyActive);
		}

		private TimeSpan GetTimeDiff(DateTime _lastTime)
		{
			// MinValue marks a status with no recorded time; returning -1 seconds lets callers
			// tell that case apart from a zero duration.
			if (_lastTime == DateTime.MinValue)
			{
				return TimeSpan.FromSeconds(-1);
			}

			return DateTime.Now - _lastTime;
		}

		private void HandleRegisteredDetector(DetectorRegistered _event)
		{
			string id = _event.RegisteredID;
			m_detectorsByID[id] = _event.Detector;
			m_historyByID[id] = new StatusHistory();
			// This subscription is what routes the detector's ConnectivityResult events into
			// notify.
			_event.Detector.AddListener(this);
		}

		private void HandleUnregisteredDetector(DetectorUnregistered _event)
		{
			string id = _event.RegisteredID;
			m_detectorsByID.Remove(id);
			m_statusChangeByID.Remove(id);
			m_exceptionsByID.Remove(id);
			m_historyByID.Remove(id);
			_event.Detector.RemoveListener(this);
		}

		private void HandleConnectivityResult(ConnectivityResult _event)
		{
			// Reverse lookup by reference; results from detectors that are unregistered or were
			// never registered are ignored.
			string detectorID = GetDetectorID(_event.Detector);

			if (detectorID == null)
			{
				return;
			}

			Dictionary<ConnectionStatus, DateTime> statusTable = GetStatusChangeTable(detectorID);

			ConnectionStatus status = _event.Status;
			bool isStableStatus = ConnectivityUtils.IsStatusStable(status);
			// MaxValue is returned when the status has no entry, which makes the check below
			// record the current time.
			DateTime statusTime = statusTable.Get(status, DateTime.MaxValue);

			// A stable result wipes the table but keeps this status's original start time, so
			// repeated identical stable results don't reset its duration.
			if (isStableStatus)
			{
				statusTable.Clear();

				if (statusTime != DateTime.MaxValue)
				{
					statusTable[status] = statusTime;
				}
			}

			bool updateTime = true;

			// An earlier time is kept and only a first sighting gets DateTime.Now. For example,
			// Offline seen at t=0 and again at t=5 s keeps t=0.
			if (statusTime < DateTime.Now)
			{
				updateTime = false;
			}

			if (updateTime)
			{
				statusTable[status] = DateTime.Now;
			}

			// Stored only for stable results that carry an exception or have a result type other
			// than QueryCompleted. This can store null, overwriting an earlier exception.
			if (isStableStatus && (_event.Exception != null || _event.ConnectionResultType != ConnectionResultType.QueryCompleted))
			{
				m_exceptionsByID[detectorID] = _event.Exception;
			}

			ConnectionResultType resultType = _event.ConnectionResultType;

			StatusHistory history = GetStatusHistory(detectorID);
			// Adds an entry on each stable status change, plus one for the first
			// DetectionCompleted so the initial state is recorded; && binds tighter than ||.
			if (resultType == ConnectionResultType.StableStatusChanged ||
				resultType == ConnectionResultType.DetectionCompleted && history.TotalChanges == 0)
			{
				history.AddEntry(_event.ConnectionActive);
			}
		}

		private Dictionary<ConnectionStatus, DateTime> GetStatusChangeTable(string _detectorID)
		{
			Dictionary<ConnectionStatus, DateTime> changeTable;

			if (!m_statusChangeByID.TryGetValue(_detectorID, out changeTable))
			{
				m_statusChangeByID[_detectorID] = new Dictionary<ConnectionStatus, DateTime>();
				changeTable = m_statusChangeByID[_detectorID];
			}

			return changeTable;
		}

		private string GetDetectorID(IConnectivityDetector _detector)
		{
			foreach (var kvp in m_detectorsByID)
			{
				if (kvp.Value == _detector)
				{
					return kvp.Key;
				}
			}

			return null;
		}

		private IConnectivityDetector GetDetectorByID(string _id)
		{
			IConnectivityDetector result;
			if (!m_detectorsByID.TryGetValue(_id, out result))
			{
				return null;
			}

			return result;
		}

		private DateTime GetLastChangeTime(Dictionary<ConnectionStatus, DateTime> _dic, ConnectionStatus _status)
		{
			DateTime result;
			if (!_dic.TryGetValue(_status, out result))
			{
				return DateTime.MinValue;
			}

			return result;
		}

		/// <summary>
		/// Routes events by their type string; any other type is ignored.
		/// </summary>
		public void notify(Event _event)
		{
			if (_event.type == "DetectorRegistered")
			{
				HandleRegisteredDetector(_event as DetectorRegistered);
			}
			else if (_event.type == "DetectorUnregistered")
			{
				HandleUnregisteredDetector(_event as DetectorUnregistered);
			}
			else if (_event.type == "ConnectivityResult")
			{
				HandleConnectivityResult(_event as ConnectivityResult);
			}
		}
	}
}
