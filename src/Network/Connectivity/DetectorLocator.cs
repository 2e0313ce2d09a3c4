/*
 * Keeps a process-wide registry of broadcasting detectors keyed by string ID. It dispatches
 * DetectorRegistered and DetectorUnregistered events as entries change, and DetectorStatusObserver
 * listens to these to track each detector. Two well-known IDs give shortcuts for a generic
 * detector and a backend detector.
 */
using System.Collections.Generic;
using System.Linq;
using ValleRia.Events;
using ValleRia.Network.Connectivity.Events;

namespace ValleRia.Network.Connectivity
{
	/// <summary>
	/// A central point for accessing registered connectivity detectors in the application.
	/// </summary>
	public class DetectorLocator : EventDispatcher 
	{
		public const string GENERIC_DETECTOR = "generic_detector";
		public const string BACKEND_DETECTOR = "backend_detector";

		private static DetectorLocator s_instance;
		private IDictionary<string, IBroadcastingDetector> m_detectorsByID;

		/// <summary>
		/// Creates the single instance on first access; the constructor is private, so this is the
		/// only way to get one.
		/// </summary>
		public static DetectorLocator Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new DetectorLocator();
				}

				return s_instance;
			}
		}

		private DetectorLocator()
		{
			m_detectorsByID = new Dictionary<string, IBroadcastingDetector>();
		}

		/// <summary>
		/// Replacing an existing ID first announces the old detector as unregistered, so listeners
		/// detach from it before the new one is announced.
		/// </summary>
		public void AddDetector(string _id, IBroadcastingDetector _detector)
		{
			IBroadcastingDetector oldDetector = GetDetector(_id);
			if (oldDetector != null)
			{
				DispatchEvent(new DetectorUnregistered(_id, oldDetector));
			}

			m_detectorsByID[_id] = _detector;
			DispatchEvent(new DetectorRegistered(_id, _detector));
		}

		/// <summary>
		/// Sends DetectorUnregistered before removing the entry; an unknown ID sends no event and
		/// returns false.
		/// </summary>
		public bool RemoveDetector(string _id)
		{
			IBroadcastingDetector oldDetector = GetDetector(_id);
			if (oldDetector != null)
			{
				DispatchEvent(new DetectorUnregistered(_id, oldDetector));
			}

			return m_detectorsByID.Remove(_id);
		}

		public void AddGenericDetector(IBroadcastingDetector _detector)
		{
			AddDetector(GENERIC_DETECTOR, _detector);
		}

		public void AddBackendDetector(IBroadcastingDetector _detector)
		{
			AddDetector(BACKEND_DETECTOR, _detector);
		}

		public IBroadcastingDetector GetDetector(string _id)
		{
			return GetDetector<IBroadcastingDetector>(_id);
		}

		/// <summary>
		/// Returns default(T) for an unknown ID; a stored detector of another type makes the cast
		/// throw InvalidCastException.
		/// </summary>
		public T GetDetector<T>(string _id) where T : IBroadcastingDetector
		{
			IBroadcastingDetector result;
			if (!m_detectorsByID.TryGetValue(_id, out result))
			{
				return default(T);
			}

			return (T)result;
		}

		public IBroadcastingDetector GetGenericDetector()
		{
			return GetDetector(GENERIC_DETECTOR); 
		}

		public IBroadcastingDetector GetBackendDetector()
		{
			return GetDetector(BACKEND_DETECTOR);
		}

		public T GetGenericDetector<T>() where T : IBroadcastingDetector
		{
			return GetDetector<T>(GENERIC_DETECTOR);
		}

		public T GetBackendDetector<T>() where T : IBroadcastingDetector
		{
			return GetDetector<T>(BACKEND_DETECTOR);
		}

		/// <summary>
		/// Returns a copy of the keys, so later registry changes don't alter the returned list.
		/// </summary>
		public IList<string> RegisteredLocatorIDs
		{
			get
			{
				return m_detectorsByID.Keys.ToList();
			}
		}
	}
}
