/*
 * Drives the connectivity detectors end to end against a loopback ProbeServer, which is usually
 * installed as the default web proxy so the factory detectors' real probe URLs are answered
 * locally. A test builds detectors, gathers their ConnectivityResult events through a listener,
 * and pumps the shared TickAgent until the expected status shows, because results reach listeners
 * only on a tick. The constructor points GlobalTick at this class's agent, routes logged errors
 * into a list, and resets the static factory intervals before every test; Dispose removes the
 * logger again. Other tests cover the locator, the status observer, interval normalization,
 * composite quorum rules and the certificate callback.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using ValleRia.Events;
using ValleRia.Logging;
using ValleRia.Network.Connectivity;
using ValleRia.Network.Connectivity.Events;
using ValleRia.Tick;
using Xunit;

namespace ValleRia.Tests
{
	public class DetectionTests : IDisposable
	{
		private readonly TickAgent m_agent = new TickAgent();
		private readonly List<string> m_errors = new List<string>();

		public DetectionTests()
		{
			GlobalTick.Agent = m_agent;
			Logger.SetLogger(new ErrorLog(m_errors));
			// The three setters can rewrite one another, as the normalization test shows, so all
			// three are put back to the values the other tests expect before every test.
			DetectorFactory.RedetectionIntervalSec = 30;
			DetectorFactory.TimeoutSec = 8;
			DetectorFactory.UpdateIntervalSec = 1;
		}

		public void Dispose()
		{
			Logger.SetLogger(null);
		}

		/// <summary>
		/// Returns a creator rather than a detector, so each using block below gets a fresh
		/// detector made after its proxy is in place. Any kind not matched, such as "Composite",
		/// falls to the composite detector.
		/// </summary>
		private static Func<IBroadcastingDetector> Factory(string _kind)
		{
			switch (_kind)
			{
				case "Google204": return () => DetectorFactory.CreateGoogle204Detector();
				case "MicrosoftNCSI": return () => DetectorFactory.CreateMicrosoftNCSIDetector();
				case "Apple1": return () => DetectorFactory.CreateApple1Detector();
				case "Apple2": return () => DetectorFactory.CreateApple2Detector();
				default: return () => DetectorFactory.CreateCompositeDetector();
			}
		}

		/// <summary>
		/// Near misses of the probe pages: 200 for the 204 page, a trailing newline after the NCSI
		/// text, pages without the word Success
		/// </summary>
		private static Tuple<int, string> NearMisses(string _url)
		{
			if (_url.EndsWith("generate_204"))
				return Tuple.Create(200, "");
			if (_url.EndsWith("ncsi.txt"))
				return Tuple.Create(200, "Microsoft NCSI\n");
			// Any other URL gets a 200 page without the success text that AsProbes serves for
			// .html pages.
			return Tuple.Create(200, "<HTML><BODY>Failure</BODY></HTML>");
		}

		/// <summary>
		/// Registers a typed listener that appends every ConnectivityResult the detector
		/// dispatches, and returns the live list. Callers therefore register it before pumping, so
		/// that no result is missed.
		/// </summary>
		private static List<ConnectivityResult> Results(IEventDispatcher _detector)
		{
			List<ConnectivityResult> results = new List<ConnectivityResult>();
			_detector.AddListener(new EventReceiver<ConnectivityResult>(results.Add));
			return results;
		}

		[Theory]
		[InlineData("Google204")]
		[InlineData("MicrosoftNCSI")]
		[InlineData("Apple1")]
		[InlineData("Apple2")]
		[InlineData("Composite")]
		public void FactoryDetectorReadsOnlineOnItsFirstDetectionAndOfflineOnANearMiss(string _kind)
		{
			// Disposing the server at the end of the block also restores the earlier default
			// proxy.
			using (new ProbeServer(ProbeServer.AsProbes).AsProxy())
			{
				IBroadcastingDetector detector = Factory(_kind)();
				List<ConnectivityResult> results = Results(detector);
				// Pump ticks with zero delta until the status flips, which gives the background
				// request and the tick-driven dispatch time to finish.
				Assert.True(ProbeServer.Pump(m_agent, () => detector.CurrentStatus == ConnectionStatus.Online));
				Assert.True(detector.IsConnectionActive());
				Assert.DoesNotContain(results, _r => _r.Exception != null);
			}

			// The composite's behaviour with a failing endpoint is checked by
			// CompositeStaysOnlineWithOneEndpointFailing instead.
			if (_kind == "Composite")
				return;
			using (new ProbeServer(NearMisses).AsProxy())
			{
				// A new detector is made under the near-miss server, so its first detection reads
				// the wrong answers.
				IBroadcastingDetector detector = Factory(_kind)();
				Assert.True(ProbeServer.Pump(m_agent, () => detector.CurrentStatus == ConnectionStatus.Offline));
				Assert.False(detector.IsConnectionActive());
			}
		}

		[Fact]
		public void CompositeStaysOnlineWithOneEndpointFailing()
		{
			// Only the 204 probe gets a near miss; every other probe URL is answered correctly.
			using (ProbeServer server = new ProbeServer(_url => _url.EndsWith("generate_204") ? NearMisses(_url) : ProbeServer.AsProbes(_url)).AsProxy())
			{
				IBroadcastingDetector detector = DetectorFactory.CreateCompositeDetector();
				// Waiting for three requests as well as Online gives the composite time to probe
				// beyond its first endpoint before the status is judged.
				Assert.True(ProbeServer.Pump(m_agent, () => detector.CurrentStatus == ConnectionStatus.Online && server.Requests.Count == 3));
				// With an always-true condition, Pump ticks exactly once, here moving the agent 10
				// seconds ahead so that pending updates run before the status is checked again.
				Assert.True(ProbeServer.Pump(m_agent, () => true, 10f));
				Assert.Equal(ConnectionStatus.Online, detector.CurrentStatus);
			}
		}

		[Fact]
		public void WrappedBroadcasterRelaysEachResultOnceAndLeavesItsOtherListenersTheirSender()
		{
			using (new ProbeServer(ProbeServer.AsProbes).AsProxy())
			{
				// The raw detector is wrapped twice: first into a broadcaster, then by
				// MakeStandard, whose results carry the outer detector as sender.
				BroadcastingDetector inner = DetectorFactory.MakeBroadcasting(DetectorFactory.CreateRawGoogle204Detector());
				List<ConnectivityResult> innerResults = Results(inner);
				IBroadcastingDetector outer = DetectorFactory.MakeStandard(inner);
				List<ConnectivityResult> outerResults = Results(outer);

				Assert.True(ProbeServer.Pump(m_agent, () => outerResults.Exists(_r => _r.ConnectionActive)));
				// A further 2-second tick lets later updates arrive, so a duplicated relay would
				// show up in the single-result check below.
				Assert.True(ProbeServer.Pump(m_agent, () => true, 2f));
				Assert.Single(outerResults, _r => _r.ConnectionResultType == ConnectionResultType.StableStatusChanged);
				// Each list sees only its own detector as sender, so relaying does not rewrite the
				// results the inner detector gives its own listeners.
				Assert.All(outerResults, _r => Assert.Same(outer, _r.Detector));
				Assert.All(innerResults, _r => Assert.Same(inner, _r.Detector));
			}
		}

		[Fact]
		public void CustomDetectorsMatchStatusAndBodyAsAsked()
		{
			// The body is padded with spaces, and /missing answers 404, so each detector below
			// meets a different case.
			using (ProbeServer server = new ProbeServer(_url => Tuple.Create(_url.EndsWith("/missing") ? 404 : 200, "  all Good  ")))
			{
				IBroadcastingDetector byStatus = DetectorFactory.CreateCustomDetector(server.Url + "ok", HttpStatusCode.OK);
				IBroadcastingDetector byMissing = DetectorFactory.CreateCustomDetector(server.Url + "missing", HttpStatusCode.NotFound);
				IBroadcastingDetector byContains = DetectorFactory.CreateCustomDetector(server.Url + "ok", "Good", ContentMatchingType.Contains);
				// With no matching type given, the check is stricter than Contains: the padded
				// body does not match "Good", as the Offline expectation below shows.
				IBroadcastingDetector byEquals = DetectorFactory.CreateCustomDetector(server.Url + "ok", "Good");
				List<ConnectivityResult> missingResults = Results(byMissing);

				Assert.True(ProbeServer.Pump(m_agent, () => byStatus.CurrentStatus == ConnectionStatus.Online
					&& byContains.CurrentStatus == ConnectionStatus.Online
					&& byEquals.CurrentStatus == ConnectionStatus.Offline
					&& byMissing.CurrentStatus == ConnectionStatus.Offline
					// Any status outside 2xx fails the request itself, before the inspector sees it.
					// The result reaches listeners on a tick after the status has changed.
					&& missingResults.Exists(_r => _r.Exception is WebException)));
			}
		}

		[Fact]
		public void ServerThatDoesNotAnswerInTimeEndsOfflineWithATimeout()
		{
			// A null answer keeps the connection open, so the request can end only through the
			// detector's timeout.
			using (ProbeServer server = new ProbeServer(_url => null))
			{
				// The spans are, in order, redetection 30 s, update 1 s and timeout 2 s; the
				// normalization test's log line shows the same order.
				IBroadcastingDetector detector = DetectorFactory.CreateCustomDetector(server.Url, HttpStatusCode.OK, TimeSpan.FromSeconds(30), TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2));
				List<ConnectivityResult> results = Results(detector);

				// Ticks of half a second move the agent's clock past the 2-second timeout within a
				// few iterations, while the held connection never answers.
				Assert.True(ProbeServer.Pump(m_agent, () => results.Exists(_r => _r.Exception is TimeoutException), 0.5f));
				Assert.Equal(ConnectionStatus.Offline, detector.CurrentStatus);
				Assert.False(detector.IsConnectionActive());
			}
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void RefusedConnectionEndsOfflineWithTheExceptionKept(bool _sync)
		{
			// Both executor kinds are checked, to show they report a refused connection the same
			// way.
			IWebRequestExecutor executor = _sync ? (IWebRequestExecutor)new SyncWebRequestExecutor() : new AsyncWebRequestExecutor();
			// A bare detector with no factory wrapper dispatches exactly two results here:
			// StatusChanged, then DetectionCompleted carrying the exception.
			WebRequestDetector detector = new WebRequestDetector(executor, new WebResponseInspectorStatus(HttpStatusCode.OK), ProbeServer.ClosedUrl());
			List<ConnectivityResult> results = Results(detector);

			detector.DetectNow();
			Assert.True(ProbeServer.Pump(m_agent, () => results.Count == 2));
			Assert.Equal(ConnectionResultType.StatusChanged, results[0].ConnectionResultType);
			Assert.Equal(ConnectionResultType.DetectionCompleted, results[1].ConnectionResultType);
			Assert.Equal(ConnectionStatus.Offline, results[1].Status);
			Assert.IsType<WebException>(results[1].Exception);
			Assert.Equal(ConnectionStatus.Offline, detector.CurrentStatus);
		}

		[Fact]
		public void ObserverFollowsRegisterStableChangesAndUnregister()
		{
			// The handler lambda captures this flag, so flipping it switches the next request
			// between 200 and 500.
			bool up = true;
			ConnectivityInitializer.Init();
			using (ProbeServer server = new ProbeServer(_url => Tuple.Create(up ? 200 : 500, "")))
			{
				IBroadcastingDetector detector = DetectorFactory.CreateCustomDetector(server.Url);
				// Adding the detector to the locator is what makes the observer follow it under
				// the id "observed"; the removal checks at the end show the reverse.
				DetectorLocator.Instance.AddDetector("observed", detector);
				DetectorStatusObserver observer = DetectorStatusObserver.Instance;
				// The detector's own status changes before its result is dispatched on a tick, so the
				// wait is for the observer's view.
				Func<ConnectionStatus, bool> reaches = _status => ProbeServer.Pump(m_agent, () =>
					observer.GetConnectivityStatusInfo("observed").LastStableStatusDuration.First == _status);

				Assert.True(reaches(ConnectionStatus.Online));
				ConnectivityStatusInfo info = observer.GetConnectivityStatusInfo("observed");
				Assert.Equal(ConnectionStatus.Online, info.CurrentStatusDuration.First);
				Assert.InRange(info.CurrentStatusDuration.Second, TimeSpan.Zero, TimeSpan.FromSeconds(5));
				Assert.Null(info.Exception);

				up = false;
				// DetectNow sends a new request at once instead of waiting for the redetection
				// interval.
				detector.DetectNow();
				Assert.True(reaches(ConnectionStatus.Offline));
				info = observer.GetConnectivityStatusInfo("observed");
				Assert.Equal(ConnectionStatus.Offline, info.CurrentStatusDuration.First);
				Assert.IsType<WebException>(info.Exception);

				up = true;
				detector.DetectNow();
				Assert.True(reaches(ConnectionStatus.Online));
				info = observer.GetConnectivityStatusInfo("observed");
				Assert.Null(info.Exception);
				// The history keeps one entry per stable change, in order: online, offline,
				// online.
				Assert.Equal(new[] { true, false, true }, info.StatusHistory.History.ConvertAll(_e => _e.First));

				// Removing the detector makes the observer drop its info and history and stop
				// listening to it.
				Assert.True(DetectorLocator.Instance.RemoveDetector("observed"));
				Assert.Null(observer.GetConnectivityStatusInfo("observed"));
				Assert.Null(observer.GetStatusHistory("observed"));
				Assert.False(detector.HasListener(observer));
			}
		}

		[Fact]
		public void LocatorUnregistersTheOldDetectorBeforeRegisteringItsReplacement()
		{
			// Raw detectors are enough here, since only their identities are compared and no
			// detection is awaited.
			IBroadcastingDetector first = DetectorFactory.CreateRawGoogle204Detector();
			IBroadcastingDetector second = DetectorFactory.CreateRawApple1Detector();
			List<string> events = new List<string>();
			EventReceiver log = new EventReceiver(_ev => {
				DetectorRegistered registered = _ev as DetectorRegistered;
				DetectorUnregistered unregistered = _ev as DetectorUnregistered;
				// Each event is logged as + or - plus 1 or 2 for the detector it carries. Any
				// event that is not DetectorRegistered is treated as DetectorUnregistered.
				events.Add(registered != null ? "+" + (registered.Detector == first ? 1 : 2) : "-" + (unregistered.Detector == first ? 1 : 2));
			});
			DetectorLocator.Instance.AddListener(log);

			DetectorLocator.Instance.AddDetector("located", first);
			// Adding under an id already in use replaces the detector, and the old one is
			// unregistered first, which gives "-1" before "+2".
			DetectorLocator.Instance.AddDetector("located", second);
			Assert.Same(second, DetectorLocator.Instance.GetDetector("located"));
			Assert.Contains("located", DetectorLocator.Instance.RegisteredLocatorIDs);
			Assert.True(DetectorLocator.Instance.RemoveDetector("located"));
			// A second removal finds nothing, returns false and fires no event.
			Assert.False(DetectorLocator.Instance.RemoveDetector("located"));
			DetectorLocator.Instance.RemoveListener(log);

			Assert.Equal(new[] { "+1", "-1", "+2", "-2" }, events);
			Assert.Null(DetectorLocator.Instance.GetDetector("located"));
		}

		[Fact]
		public void IntervalSettersNormalizeTheOthersAsTheirCommentsSay()
		{
			// Each case raises one value past the others and checks how the setter moves them. A
			// redetection of 4 pulls the timeout from 8 down to 3, an update of 45 lifts
			// redetection from 30 to 54, and a timeout of 40 lifts redetection to 48.
			DetectorFactory.RedetectionIntervalSec = 4;
			Assert.Equal(new[] { 4f, 1f, 3f }, new[] { DetectorFactory.RedetectionIntervalSec, DetectorFactory.UpdateIntervalSec, DetectorFactory.TimeoutSec });

			DetectorFactory.RedetectionIntervalSec = 30;
			DetectorFactory.TimeoutSec = 8;
			DetectorFactory.UpdateIntervalSec = 45;
			Assert.Equal(54f, DetectorFactory.RedetectionIntervalSec);

			DetectorFactory.RedetectionIntervalSec = 30;
			DetectorFactory.UpdateIntervalSec = 1;
			DetectorFactory.TimeoutSec = 40;
			Assert.Equal(new[] { 48f, 1f, 40f }, new[] { DetectorFactory.RedetectionIntervalSec, DetectorFactory.UpdateIntervalSec, DetectorFactory.TimeoutSec });
			// None of these global adjustments is logged as an error, unlike the per-detector case
			// in the next test.
			Assert.Empty(m_errors);
		}

		[Fact]
		public void MakeStandardNormalizesABadCombinationAndLogsIt()
		{
			// A timeout of 15 s exceeds the redetection interval of 10 s; the log shows it brought
			// down to 7.5. The closed URL keeps the test off the network.
			IBroadcastingDetector detector = DetectorFactory.CreateCustomDetector(ProbeServer.ClosedUrl(), HttpStatusCode.OK, TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(15));

			Assert.NotNull(detector);
			Assert.Contains("Normalized params: [ConfigParams Redetection=10, Update=1, Timeout=7.5]", Assert.Single(m_errors));
			// The global settings are left alone.
			Assert.Equal(8f, DetectorFactory.TimeoutSec);
		}

		[Fact]
		public void CompositeQuorumDecidesActivityAndStatus()
		{
			FixedDetector on = new FixedDetector(ConnectionStatus.Online);
			FixedDetector off = new FixedDetector(ConnectionStatus.Offline);
			FixedDetector never = new FixedDetector(ConnectionStatus.NeverDetected);

			// AND needs every child online, so one offline child makes the whole detector inactive
			// and Offline.
			CombinedANDDetector and = new CombinedANDDetector(new IConnectivityDetector[] { on, on, off });
			Assert.False(and.IsConnectionActive());
			Assert.Equal(ConnectionStatus.Offline, and.CurrentStatus);

			CombinedORDetector or = new CombinedORDetector(off, off, on);
			Assert.True(or.IsConnectionActive());
			Assert.Equal(ConnectionStatus.Online, or.CurrentStatus);

			// With a quorum of 2, one online child and two never-detected ones is not active and
			// reads as CurrentlyDetecting. Adding a second online child then meets the quorum.
			CompositeDetector twoOfThree = new CompositeDetector(2, new IConnectivityDetector[] { on, never, never });
			Assert.False(twoOfThree.IsConnectionActive());
			Assert.Equal(ConnectionStatus.CurrentlyDetecting, twoOfThree.CurrentStatus);
			twoOfThree.AddDetector(on);
			Assert.True(twoOfThree.IsConnectionActive());
			Assert.Equal(ConnectionStatus.NeverDetected, new CombinedORDetector(never, never).CurrentStatus);
			// A quorum above the child count still passes when every child is online, so here the
			// child count limits the quorum.
			Assert.True(new CompositeDetector(5, new IConnectivityDetector[] { on, on }).IsConnectionActive());
			// An AND with no children is neither active nor online.
			Assert.False(new CombinedANDDetector().IsConnectionActive());
			Assert.Equal(ConnectionStatus.Offline, new CombinedANDDetector().CurrentStatus);

			// The quorum must be at least 1.
			Assert.Throws<ArgumentOutOfRangeException>(() => new CompositeDetector(0));
			Assert.Throws<ArgumentOutOfRangeException>(() => new CompositeDetector(-2));
		}

		[Fact]
		public void InstalledCertificateCallbackAcceptsCleanCertificatesAndRejectsNameMismatch()
		{
			// FixSSLCertificateIssue installs a process-wide ServicePointManager callback, which
			// is read back and called directly with only the policy errors set.
			ConnectivityInitializer.FixSSLCertificateIssue();
			RemoteCertificateValidationCallback callback = ServicePointManager.ServerCertificateValidationCallback;

			Assert.True(callback(null, null, null, SslPolicyErrors.None));
			// A name mismatch is rejected both on its own and combined with chain errors.
			Assert.False(callback(null, null, null, SslPolicyErrors.RemoteCertificateNameMismatch));
			Assert.False(callback(null, null, null, SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateChainErrors));
		}

		/// <summary>
		/// Keeps only errors, in the list the tests check; warnings are dropped.
		/// </summary>
		private class ErrorLog : ILogger
		{
			private readonly List<string> m_errors;

			public ErrorLog(List<string> _errors)
			{
				m_errors = _errors;
			}

			public void Warning(string _message)
			{
			}

			public void Error(string _message)
			{
				m_errors.Add(_message);
			}
		}

		/// <summary>
		/// A child detector whose status the test fixes
		/// </summary>
		private class FixedDetector : IConnectivityDetector
		{
			public FixedDetector(ConnectionStatus _status)
			{
				CurrentStatus = _status;
			}

			public ConnectionStatus CurrentStatus { get; private set; }

			public bool IsConnectionActive()
			{
				return CurrentStatus == ConnectionStatus.Online;
			}

			/// <summary>
			/// These calls do nothing, so the status stays as fixed for the composite under test.
			/// </summary>
			public void DetectNow()
			{
			}

			public void StopDetection()
			{
			}

			public TimeSpan LastDetectionTime
			{
				get { return TimeSpan.Zero; }
			}

			public void HandleExternalDetectionFailure()
			{
			}
		}
	}
}
