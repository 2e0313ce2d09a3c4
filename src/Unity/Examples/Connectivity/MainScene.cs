using System;
using ValleRia.Events;
using ValleRia.Logging;
using ValleRia.Network.Connectivity;
using ValleRia.Network.Connectivity.Events;
using ValleRia.Unity.Network.Connectivity;
using ValleRia.Utils;
using UnityEngine;
using Logger = ValleRia.Logging.Logger;
using Event = ValleRia.Events.Event;

namespace ValleRia.Unity.Examples.Connectivity {
	/// <summary>
	/// 2D scene main script
	/// </summary>
	public class MainScene : MonoBehaviour, IEventReceiver {
		#region Public variables 

		/// <summary>
		/// Detector types available in this scene
		/// </summary>
		private enum DetectorType {
			Google204,
			MicrosoftNCSI,
			Apple1,
			Apple2,
			Composite
		};
		/// <summary>
		/// This picks both the detector that is created and the address that is shown.
		/// CreateDetector and GetGenericDetectorURL must cover the same members.
		/// </summary>
		private DetectorType m_genericDetectorType = DetectorType.Composite;
		// backend
		private bool m_useBackend = true;
		/// <summary>
		/// This is passed to the backend detector together with HttpStatusCode.OK, and is shown as
		/// that detector's address.
		/// </summary>
		private string m_backendURL = "http://www.mybackendservice.com";
		// display
		private const string TITLE = "ValleRia Connectivity";

		#endregion
		#region Private and protected variables
		#endregion

		#region Init, static ctor 

		/// <summary>
		/// Initialization
		/// </summary>
		private void Start() {
			// Logger
			Logger.SetLogger(new SimpleUnityLogger());
			// Unity connectivity init
			UnityConnectivity.Init();
			// Certificate fix
			ConnectivityInitializer.FixSSLCertificateIssue();
			// Detection defaults
			DetectorFactory.RedetectionIntervalSec = 10;
			// These are set in Start together with the redetection interval, before the button can
			// create any detector. OnGUI displays all three values.
			DetectorFactory.TimeoutSec = 5;
			DetectorFactory.UpdateIntervalSec = 1;
		}
		#endregion

		#region Create detector
		/// <summary>
		/// This runs only from the button, while no generic detector exists. Each detector is
		/// registered first, and then this scene subscribes to it.
		/// </summary>
		private void CreateDetectors() {
			// Create a generic detector of desired type
			DetectorLocator.Instance.AddGenericDetector(CreateDetector(m_genericDetectorType));
			// Listen to connectivity results from this detecton
			DetectorLocator.Instance.GetGenericDetector().AddListener(this);
			// OnGUI reads m_useBackend again each frame to fetch, show and force the backend
			// detector. Its value at creation and its value afterwards must agree.
			if (m_useBackend) {
				// Create a backend-facing connectivity detector
				DetectorLocator.Instance.AddBackendDetector(DetectorFactory.CreateCustomDetector(m_backendURL, System.Net.HttpStatusCode.OK));
				// Listen to connectivity results from this detecton
				DetectorLocator.Instance.GetBackendDetector().AddListener(this);
			}
		}
		#endregion

		#region Render
		/// <summary>
		/// Renders screen
		/// </summary>
		private void OnGUI() {
			// This must come first. It runs inside OnGUI as GUI.skin requires, and touching
			// GUIHelper also runs its static constructor, which fills GUIRepo before the GetRect
			// and GetStyle calls below.
			GUIHelper.Init();

			GUIHelper.ShowSceneTitle(TITLE);

			GUI.Label(GUIRepo.GetRect(GUIHelper.R_CONFIG_H), "Default config values", GUIRepo.GetStyle(GUIHelper.S_HEADER));
			// The line order here must match the three values in the next label.
			GUI.Label(GUIRepo.GetRect(GUIHelper.R_CONFIG_LBL), "Detection interval: \nUpdate interval: \nTimeout: ", GUIRepo.GetStyle(GUIHelper.S_LABEL));
			GUI.Label(GUIRepo.GetRect(GUIHelper.R_CONFIG_TXT), DetectorFactory.RedetectionIntervalSec.ToString("0.0") + " sec, \n" + DetectorFactory.UpdateIntervalSec.ToString("0.0") + " sec, \n" + DetectorFactory.TimeoutSec.ToString("0.0") + " sec", GUIRepo.GetStyle(GUIHelper.S_NORMAL));

			IBroadcastingDetector genericDetector = DetectorLocator.Instance.GetGenericDetector();
			// A null generic detector means detection has not started. Both the button label and
			// the button's action depend on this.
			string detectorBtnLabel = (genericDetector != null) ? "FORCE DETECTION" : "START DETECTION";

			GUI.Label(GUIRepo.GetRect(GUIHelper.R_GENERIC_H), "Generic Detector", GUIRepo.GetStyle(GUIHelper.S_HEADER));
			GUI.Label(GUIRepo.GetRect(GUIHelper.R_BACKEND_H), "Backend Detector", GUIRepo.GetStyle(GUIHelper.S_HEADER));
			// Both sections share the eight header lines. These must stay in the order in which
			// GetDetailedText and GetEmptyText produce their lines.
			GUI.Label(GUIRepo.GetRect(GUIHelper.R_GENERIC_LBL), GetAllLabelText(), GUIRepo.GetStyle(GUIHelper.S_LABEL));
			GUI.Label(GUIRepo.GetRect(GUIHelper.R_BACKEND_LBL), GetAllLabelText(), GUIRepo.GetStyle(GUIHelper.S_LABEL));
		
			if (genericDetector != null) {
				ConnectivityStatusInfo genericStatusInfo = DetectorStatusObserver.Instance.GetConnectivityStatusInfo(DetectorLocator.GENERIC_DETECTOR);
				GUI.Label(GUIRepo.GetRect(GUIHelper.R_GENERIC_TXT), GetDetailedText(GetGenericDetectorURL(m_genericDetectorType), genericDetector, genericStatusInfo), GUIRepo.GetStyle(GUIHelper.S_NORMAL));

				if (m_useBackend) {
					IBroadcastingDetector backendDetector = DetectorLocator.Instance.GetBackendDetector();
					ConnectivityStatusInfo backendStatusInfo = DetectorStatusObserver.Instance.GetConnectivityStatusInfo(DetectorLocator.BACKEND_DETECTOR);
					GUI.Label(GUIRepo.GetRect(GUIHelper.R_BACKEND_TXT), GetDetailedText("Custom: " + m_backendURL, backendDetector, backendStatusInfo), GUIRepo.GetStyle(GUIHelper.S_NORMAL));
				}
			} else {
				GUI.Label(GUIRepo.GetRect(GUIHelper.R_GENERIC_TXT), GetEmptyText(GetGenericDetectorURL(m_genericDetectorType)), GUIRepo.GetStyle(GUIHelper.S_NORMAL));
				GUI.Label(GUIRepo.GetRect(GUIHelper.R_BACKEND_TXT), GetEmptyText(m_backendURL), GUIRepo.GetStyle(GUIHelper.S_NORMAL));
			}

			// GUI.Button returns true only on the click. The first click creates the detectors,
			// and later clicks force detection on each.
			if (GUI.Button(GUIRepo.GetRect(GUIHelper.R_DETECT_BTN), detectorBtnLabel)) {
				if (genericDetector == null) {
					CreateDetectors();
				} else {
					genericDetector.DetectNow();
					if (m_useBackend) {
						DetectorLocator.Instance.GetBackendDetector().DetectNow();
					}
				}
			}
		}

		/// <summary>
		/// Gets detector detailed text
		/// </summary>
		/// <returns>Detector detailed text</returns>
		private string GetDetailedText(string _url, IConnectivityDetector _detector, ConnectivityStatusInfo _info) {
			// A negative span shows as never. The cast truncates, so 12.7 seconds shows as 12 sec
			// ago.
			int lastDetection = (int)_detector.LastDetectionTime.TotalSeconds;
			// Without status info the helpers show No info and the lines read from it show dashes.
			if (_info == null) {
				return _url + "\n" + GetLastStableStatusDurStr(_info) + "\n" + GetCurrentStatusDurStr(_info) + "\n" + (lastDetection < 0 ? "never" : (lastDetection + " sec ago")) + "\n-\n-\n-\n-";
			}
			// TotalPercentOnline is a fraction and is scaled by 100 for display: 0.875 shows as
			// 87.5%. History entries are shown as On or Off in list order, joined by commas.
			return _url + "\n" + GetLastStableStatusDurStr(_info) + "\n" + GetCurrentStatusDurStr(_info) + "\n" + (lastDetection < 0 ? "never" : (lastDetection + " sec ago")) + "\n" + (100.0f * _info.StatusHistory.TotalPercentOnline).ToString("0.0") + "%\n" + _info.StatusHistory.TotalTimesOnline + " / " + _info.StatusHistory.TotalTimesOffline + "\n" + string.Join(",", _info.StatusHistory.History.ConvertAll(delegate (Pair<bool, DateTime> item) {
				return item.First ? "On" : "Off"; 
			} ).ToArray()) + "\n" + (_info.Exception != null ? _info.Exception.Message : "-");
		}

		/// <summary>
		/// Gets all the headers as a multiline string
		/// </summary>
		/// <returns>Headers multiline string</returns>
		private string GetAllLabelText() {
			// There are eight lines, in the same order as the values from GetDetailedText.
			return "Address: \nStable status: \nCurrent Status: \nLast detection: \nPercent online: \nTimes online/offline: \nChange history: \nLast error: ";
		}

		/// <summary>
		/// Returns a URL text with "detection never ran" message
		/// </summary>
		/// <param name="_url">A URL to display</param>
		/// <returns>A string containing URl and empty-data text</returns>
		private string GetEmptyText(string _url) {
			// The address plus seven dashes keeps the eight-line layout of the headers.
			return _url + "\n-\n-\n-\n-\n-\n-\n-";
		}

		/// <summary>
		/// Builds a label message describing current connectivity status duration
		/// </summary>
		/// <param name="_info">Datasource object</param>
		/// <returns>Status text</returns>
		private string GetCurrentStatusDurStr(ConnectivityStatusInfo _info) {
			if (_info == null) {
				return "No info";
			}
			return GetStatusDurStr(_info.CurrentStatusDuration);
		}

		/// <summary>
		/// Builds a label message describing last stable status duration
		/// </summary>
		/// <param name="_info">Datasource object</param>
		/// <returns>Status text</returns>
		private string GetLastStableStatusDurStr(ConnectivityStatusInfo _info) {
			if (_info == null) {
				return "No info";
			}
			return GetStatusDurStr(_info.LastStableStatusDuration);
		}

		/// <summary>
		/// Builds a label message describing a status duration
		/// </summary>
		/// <param name="_statusPair">key-val pair to turn into a message</param>
		/// <returns>Status text</returns>
		private string GetStatusDurStr(Pair<ConnectionStatus, TimeSpan> _statusPair) {
			// Seconds are truncated, so 59.9 shows as running for 59 sec.
			return string.Format("{0}, running for {1} sec", _statusPair.First, (int)_statusPair.Second.TotalSeconds);
		}

		/// <summary>
		/// Returns URL for current generic detector type
		/// </summary>
		private string GetGenericDetectorURL(DetectorType _type) {
			switch (_type) {
				case DetectorType.Google204:
					return "Google 204 page: http://clients3.google.com/generate_204";
				case DetectorType.MicrosoftNCSI:
					return "Microsoft NCSI page: http://www.msftncsi.com/ncsi.txt";
				case DetectorType.Apple1:
					return "Apple success page: http://www.apple.com/library/test/success.html";
				case DetectorType.Apple2:
					return "Apple hotspot page: http://captive.apple.com/hotspot-detect.html";
				case DetectorType.Composite:
					return "Multiple addresses";
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
		#endregion

		#region IEventReceiver implementation 
		/// <summary>
		/// Listens for connectivity status update events, logs them.
		/// </summary>
		/// <param name="_event">Event passed down from the dispatcher</param>
		public void notify(Event _event) {
			// Only ConnectivityResult events are examined. Of those, only stable-status changes
			// are logged, as warnings.
			if (_event.type == "ConnectivityResult") {
				ConnectivityResult res = _event as ConnectivityResult;
				if (res.ConnectionResultType == ConnectionResultType.StableStatusChanged) {
					// change stable connectivity status to something else to see logging in action.
					Logger.Warning("IMPORTANT event: " + _event);
				}
			}
		}
		#endregion

		#region Factory call
		/// <summary>
		/// Calls a detector creation factory method based on the given detector type
		/// </summary>
		/// <returns>IConnectivityDetector</returns>
		private IBroadcastingDetector CreateDetector(DetectorType _type) {
			// Each enum member maps to one factory method. An unlisted value throws
			// ArgumentOutOfRangeException.
			switch (_type) {
				case DetectorType.Google204:
					return DetectorFactory.CreateGoogle204Detector();
				case DetectorType.MicrosoftNCSI:
					return DetectorFactory.CreateMicrosoftNCSIDetector();
				case DetectorType.Apple1:
					return DetectorFactory.CreateApple1Detector();
				case DetectorType.Apple2:
					return DetectorFactory.CreateApple2Detector();
				case DetectorType.Composite:
					return DetectorFactory.CreateCompositeDetector();
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
		#endregion
	} // end class
} // end namespace
