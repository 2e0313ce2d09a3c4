/*
 * Runs the MainScene example component through PlayerLoop frames, reads what it drew from
 * GUI.Drawn, and presses its buttons through GUI.Press. The first test routes requests through a
 * ProbeServer proxy, then checks that both detectors the scene registers come online and that
 * forcing detection sends new requests to each. The second drops the status observer singleton by
 * reflection to show what the scene draws for detectors the observer knows nothing about. Both
 * tests remove the generic and backend detectors from the locator at the end, because the locator
 * outlives a single test.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using ValleRia.Network.Connectivity;
using ValleRia.Unity.Examples.Connectivity;
using Xunit;

namespace ValleRia.Tests
{
	public class MainSceneTests
	{
		/// <summary>
		/// Runs frames until the drawn text satisfies the condition, for up to ten seconds
		/// </summary>
		private static bool RunFramesUntil(Func<string, bool> _condition)
		{
			Stopwatch clock = Stopwatch.StartNew();
			// Real time bounds the loop, and the short sleep after each frame lets background
			// requests finish.
			while (clock.Elapsed < TimeSpan.FromSeconds(10))
			{
				PlayerLoop.RunFrame();
				if (_condition(GUI.Drawn))
					return true;
				Thread.Sleep(20);
			}
			return false;
		}

		private static int RequestsTo(ProbeServer _server, string _host)
		{
			// Counts matching URLs among all requests so far, so callers compare the result
			// against a count taken earlier.
			return _server.Requests.Count(_url => _url.Contains(_host));
		}

		[Fact]
		public void StartDetectionShowsBothDetectorsOnlineAndForceDetectionRunsThemAgain()
		{
			using (ProbeServer server = new ProbeServer(ProbeServer.AsProbes).AsProxy())
			{
				new GameObject("MainScene").AddComponent<MainScene>();
				Assert.True(RunFramesUntil(_text => _text.Contains("[START DETECTION]")));
				// The interval values appear in the drawn text before detection starts.
				Assert.Contains("10.0 sec, \n1.0 sec, \n5.0 sec", GUI.Drawn);

				GUI.Press("START DETECTION");
				Assert.True(RunFramesUntil(_text =>
					_text.Contains("Multiple addresses\nOnline, running for") &&
					_text.Contains("Custom: http://www.mybackendservice.com\nOnline, running for")));
				Assert.Contains("[FORCE DETECTION]", GUI.Drawn);
				Assert.NotNull(DetectorLocator.Instance.GetGenericDetector());

				// These counts are taken before the press, so the wait below needs fresh requests
				// to both hosts.
				int backendRequests = RequestsTo(server, "mybackendservice");
				int probeRequests = RequestsTo(server, "generate_204");
				GUI.Press("FORCE DETECTION");
				Assert.True(RunFramesUntil(_text =>
					RequestsTo(server, "mybackendservice") > backendRequests && RequestsTo(server, "generate_204") > probeRequests));
				Assert.True(RunFramesUntil(_text => _text.Contains("Custom: http://www.mybackendservice.com\nOnline, running for")));

				// Removed so the next test starts with neither detector in the locator.
				DetectorLocator.Instance.RemoveDetector(DetectorLocator.GENERIC_DETECTOR);
				DetectorLocator.Instance.RemoveDetector(DetectorLocator.BACKEND_DETECTOR);
			}
		}

		[Fact]
		public void DetectorsRegisteredBeforeTheObserverExistsShowNoInfo()
		{
			new GameObject("MainScene").AddComponent<MainScene>();
			PlayerLoop.RunFrame();
			// The observer is created anew after the detectors are registered, so it holds no
			// status info for them.
			typeof(DetectorStatusObserver).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			DetectorLocator.Instance.AddGenericDetector(DetectorFactory.CreateRawGoogle204Detector());
			DetectorLocator.Instance.AddBackendDetector(DetectorFactory.CreateRawGoogle204Detector());
			try
			{
				PlayerLoop.RunFrame();
				// The observer has no info on either raw detector, so the section shows "No info",
				// "never" and dashes.
				Assert.Contains("Multiple addresses\nNo info\nNo info\nnever\n-\n-\n-\n-", GUI.Drawn);
			}
			finally
			{
				DetectorLocator.Instance.RemoveDetector(DetectorLocator.GENERIC_DETECTOR);
				DetectorLocator.Instance.RemoveDetector(DetectorLocator.BACKEND_DETECTOR);
			}
		}
	}
}
