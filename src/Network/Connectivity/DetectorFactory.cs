using System;
using System.Net;
using ValleRia.Logging;
using ValleRia.Tick;

namespace ValleRia.Network.Connectivity
{
	/// <summary>
	/// A factory class for creating detectors.
	/// </summary>
	public static class DetectorFactory
	{
		/// <summary>
		/// The defaults keep update (1 s) and timeout (8 s) below redetection (30 s), so the static
		/// constructor's normalization leaves them unchanged.
		/// </summary>
		public const float DEFAULT_REDETECTION_INTERVAL_SEC = 30f;

		public const float DEFAULT_UPDATE_INTERVAL_SEC = 1f;

		public const float DEFAULT_TIMEOUT_SEC = 8f;

		private static float s_redetectionIntervalSec;
		private static float s_updateIntervalSec;
		private static float s_timeoutSec;

		static DetectorFactory()
		{
			s_redetectionIntervalSec = DEFAULT_REDETECTION_INTERVAL_SEC;
			s_updateIntervalSec = DEFAULT_UPDATE_INTERVAL_SEC;
			s_timeoutSec = DEFAULT_TIMEOUT_SEC;

			UpdateWithParams(GetNormalizedForRedetectionValue(
				s_redetectionIntervalSec,
				s_updateIntervalSec,
				s_timeoutSec));
		}

		public static float RedetectionIntervalSec
		{
			get { return s_redetectionIntervalSec; }
			// Setting redetection keeps the new value and shrinks the others: with 4 s, update 1 s
			// and timeout 8 s, the timeout becomes 3 s (4 × 0.75).
			set
			{
				s_redetectionIntervalSec = value;
				UpdateWithParams(GetNormalizedForRedetectionValue(
					s_redetectionIntervalSec,
					s_updateIntervalSec,
					s_timeoutSec));
			}
		}

		public static float UpdateIntervalSec
		{
			get { return s_updateIntervalSec; }
			// Setting update keeps it and raises redetection if needed: 45 s against redetection
			// 30 s and timeout 8 s gives redetection ceil(45 × 1.2) = 54 s.
			set
			{
				s_updateIntervalSec = value;
				UpdateWithParams(GetNormalizedForUpdateValue(
					s_redetectionIntervalSec,
					s_updateIntervalSec,
					s_timeoutSec));
			}
		}

		public static float TimeoutSec
		{
			get { return s_timeoutSec; }
			// Setting timeout keeps it and raises redetection if needed: 40 s against redetection
			// 30 s gives redetection ceil(40 × 1.2) = 48 s.
			set
			{
				s_timeoutSec = value;
				UpdateWithParams(GetNormalizedForTimeoutValue(
					s_redetectionIntervalSec,
					s_updateIntervalSec,
					s_timeoutSec));
			}
		}

		/// <summary>
		/// Create a generic detector which bases its computation on Google's 204 response.
		/// </summary>
		public static IBroadcastingDetector CreateGoogle204Detector(TimeSpan _detectionInterval = default(TimeSpan), TimeSpan _updateInterval = default(TimeSpan), TimeSpan _timeout = default(TimeSpan))
		{
			return MakeStandard(CreateRawGoogle204Detector(), _detectionInterval, _updateInterval, _timeout);
		}

		/// <summary>
		/// Create a generic detector which bases its computation on Microsoft's NCSI response.
		/// </summary>
		public static IBroadcastingDetector CreateMicrosoftNCSIDetector(TimeSpan _detectionInterval = default(TimeSpan), TimeSpan _updateInterval = default(TimeSpan), TimeSpan _timeout = default(TimeSpan))
		{
			return MakeStandard(CreateRawMicrosoftNCSIDetector(), _detectionInterval, _updateInterval, _timeout);
		}

		/// <summary>
		/// Create a generic detector which bases its computation on Apple's 1st alternative response.
		/// </summary>
		public static IBroadcastingDetector CreateApple1Detector(TimeSpan _detectionInterval = default(TimeSpan), TimeSpan _updateInterval = default(TimeSpan), TimeSpan _timeout = default(TimeSpan))
		{
			return MakeStandard(CreateRawApple1Detector(), _detectionInterval, _updateInterval, _timeout);
		}

		/// <summary>
		/// Create a generic detector which bases its computation on Apple's 2nd alternative response.
		/// </summary>
		public static IBroadcastingDetector CreateApple2Detector(TimeSpan _detectionInterval = default(TimeSpan), TimeSpan _updateInterval = default(TimeSpan), TimeSpan _timeout = default(TimeSpan))
		{
			return MakeStandard(CreateRawApple2Detector(), _detectionInterval, _updateInterval, _timeout);
		}

		/// <summary>
		/// Create a detector which combines the responses of several endpoints.
		/// </summary>
		public static IBroadcastingDetector CreateCompositeDetector(TimeSpan _detectionInterval = default(TimeSpan), TimeSpan _updateInterval = default(TimeSpan), TimeSpan _timeout = default(TimeSpan))
		{
			// The three raw detectors are combined into one detector before the same standard
			// wrapping the single ones get.
			return MakeStandard(new BroadcastingDetector(new CombinedORDetector(
					CreateRawGoogle204Detector(),
					CreateRawMicrosoftNCSIDetector(), 
					CreateRawApple2Detector()),
				new TickBasedScheduler(GlobalTick.Agent, _updateInterval)),
				_detectionInterval, _updateInterval, _timeout);
		}

		/// <summary>
		/// Fetch a raw detector which checks for Google's 204 response.
		/// </summary>
		public static WebRequestDetector CreateRawGoogle204Detector()
		{
			// Only a 204 No Content status counts as online; any other status, 200 included,
			// counts as offline.
			return CreateStatusBasedWebRequestDetector("http://clients3.google.com/generate_204", HttpStatusCode.NoContent); 
		}

		/// <summary>
		/// Fetch a raw detector which checks for Microsoft's NCSI response.
		/// </summary>
		public static WebRequestDetector CreateRawMicrosoftNCSIDetector()
		{
			// Exact match on the whole body, so any extra text or whitespace counts as offline.
			return CreateResponseStringBasedWebRequestDetector("http://www.msftncsi.com/ncsi.txt", "Microsoft NCSI");
		}

		/// <summary>
		/// Fetch a raw detector which checks for Apple's 1st alternative response.
		/// </summary>
		public static WebRequestDetector CreateRawApple1Detector()
		{
			// Contains, so the expected word may sit inside surrounding markup.
			return CreateResponseStringBasedWebRequestDetector("http://www.apple.com/library/test/success.html", "Success", ContentMatchingType.Contains);
		}

		/// <summary>
		/// Fetch a raw detector which checks for Apple's 2nd alternative response.
		/// </summary>
		public static WebRequestDetector CreateRawApple2Detector()
		{
			return CreateResponseStringBasedWebRequestDetector("http://captive.apple.com/hotspot-detect.html", "Success", ContentMatchingType.Contains);
		}

		/// <summary>
		/// Fetch a detector which checks for a response with an expected status code.
		/// </summary>
		public static IBroadcastingDetector CreateCustomDetector(string _url, HttpStatusCode _status = HttpStatusCode.OK, TimeSpan _detectionInterval = default(TimeSpan), TimeSpan _updateInterval = default(TimeSpan), TimeSpan _timeout = default(TimeSpan))
		{
			return MakeStandard(CreateStatusBasedWebRequestDetector(_url, _status), _detectionInterval, _updateInterval, _timeout);
		}

		/// <summary>
		/// Fetch a detector which checks for a response with an expected string in it.
		/// </summary>
		public static IBroadcastingDetector CreateCustomDetector(string _url, string _responseString, ContentMatchingType _matchingType = ContentMatchingType.Equals, TimeSpan _detectionInterval = default(TimeSpan), TimeSpan _updateInterval = default(TimeSpan), TimeSpan _timeout = default(TimeSpan))
		{
			return MakeStandard(CreateResponseStringBasedWebRequestDetector(_url, _responseString, _matchingType), _detectionInterval, _updateInterval, _timeout);
		}

		/// <summary>
		/// A generic web request detector factory method.
		/// Creates a detector with "response string" based verification method.
		/// </summary>
		public static WebRequestDetector CreateResponseStringBasedWebRequestDetector(string _url, string _validString, ContentMatchingType _matchingType = ContentMatchingType.Equals)
		{
			return new WebRequestDetector(
				new AsyncWebRequestExecutor(), 
				new WebResponseInspectorResponseString(_validString, _matchingType),
				CreateRequestFactory(_url));
		}

		/// <summary>
		/// A generic web request detector factory method.
		/// Creates a detector with "status code" based verification method.
		/// </summary>
		public static WebRequestDetector CreateStatusBasedWebRequestDetector(string _url, HttpStatusCode _code)
		{
			return new WebRequestDetector(
				new AsyncWebRequestExecutor(), 
				new WebResponseInspectorStatus(_code),
				CreateRequestFactory(_url));
		}

		/// <summary>
		/// Wrap a single detector into a more capable one.
		/// Turns it into a complete operating <see cref="IBroadcastingDetector"/> one.
		/// </summary>
		public static IBroadcastingDetector MakeStandard(IBroadcastingDetector _detector, TimeSpan _detectionInterval = default(TimeSpan), TimeSpan _updateInterval = default(TimeSpan), TimeSpan _timeout = default(TimeSpan))
		{
			// Must be taken before zero arguments are replaced by global values; afterwards every
			// argument would look supplied.
			ConfigParams.NormalizationBase normalizationBase = GetNormalizationBase(_detectionInterval, _updateInterval, _timeout);

			// default(TimeSpan) is zero, so an explicit zero also means "use the global value".
			if (_detectionInterval == default(TimeSpan))
			{
				_detectionInterval = TimeSpan.FromSeconds(RedetectionIntervalSec);
			}

			if (_updateInterval == default(TimeSpan))
			{
				_updateInterval = TimeSpan.FromSeconds(UpdateIntervalSec);
			}

			if (_timeout == default(TimeSpan))
			{
				_timeout = TimeSpan.FromSeconds(TimeoutSec);
			}

			ConfigParams normalizedParams = GetParamsByNormalizationBase(normalizationBase, _detectionInterval, _updateInterval, _timeout);
			// Bad combinations are not rejected: the normalized values replace the supplied ones,
			// an error is logged, and the detector is still built.
			if (normalizedParams.Modified)
			{
				ConfigParams attemptedParams = new ConfigParams(false, _detectionInterval, _updateInterval, _timeout);
				_detectionInterval = normalizedParams.RedetectionInterval;
				_updateInterval = normalizedParams.UpdateInterval;
				_timeout = normalizedParams.Timeout;

				Logger.Error("Error using supplied config params, had to normalize them so that they work properly. " +
					$"Supplied params: {attemptedParams}, " +
					$"Normalized params: {normalizedParams}");
			}

			// Hard timeout is innermost, then scheduling, then broadcasting; DetectNow starts a
			// first detection right away.
			BroadcastingDetector broadcastingDetector = MakeBroadcasting(MakeScheduled(MakeHardTimeout(_detector, _timeout), _detectionInterval), _updateInterval);
			broadcastingDetector.DetectNow();
			return broadcastingDetector;
		}

		/// <summary>
		/// Wrap the detector into a broadcasting detector which will broadcast every detection completion.
		/// The broadcast will take effect after defined update interval timeout.
		/// </summary>
		public static BroadcastingDetector MakeBroadcasting(IConnectivityDetector _detector, TimeSpan _updateInterval = default(TimeSpan))
		{
			// Zero falls back to the global setting read at call time; changing the static values
			// later does not touch detectors already built.
			if (_updateInterval == default(TimeSpan))
			{
				_updateInterval = TimeSpan.FromSeconds(UpdateIntervalSec);
			}

			return new BroadcastingDetector(_detector, new TickBasedScheduler(GlobalTick.Agent, _updateInterval));
		}

		/// <summary>
		/// Wrap the detector into a scheduled detector which will call DetectNow on every defined redetection interval period timeout.
		/// </summary>
		public static ScheduledDetector MakeScheduled(IBroadcastingDetector _detector, TimeSpan _detectionInterval = default(TimeSpan))
		{
			if (_detectionInterval == default(TimeSpan))
			{
				_detectionInterval = TimeSpan.FromSeconds(RedetectionIntervalSec);
			}

			return new ScheduledDetector(_detector, new TickBasedScheduler(GlobalTick.Agent, _detectionInterval));
		}

		/// <summary>
		/// Wrap the detector into a hard timeout detector which will perform a hard timeout aborting everything if the detection takes too long.
		/// </summary>
		public static HardTimeoutDetector MakeHardTimeout(IBroadcastingDetector _detector, TimeSpan _timeout = default(TimeSpan))
		{
			if (_timeout == default(TimeSpan))
			{
				_timeout = TimeSpan.FromSeconds(TimeoutSec);
			}

			return new HardTimeoutDetector(_detector, _timeout);
		}
		
		private static IWebRequestFactory CreateRequestFactory(string _url)
		{
			return new ResetRequestFactory(new SpawnedURLRequestFactory(_url));
		}

		/// <summary>
		/// Interval trio in seconds plus Modified, which is true only when normalization changed a
		/// value.
		/// </summary>
		private class ConfigParams
        {
            public enum NormalizationBase
            {
                Redetection,
                Update,
                Timeout
            }

			public readonly bool Modified;
			public readonly TimeSpan RedetectionInterval;
			public readonly TimeSpan UpdateInterval;
			public readonly TimeSpan Timeout;

			public ConfigParams(bool _modified, TimeSpan _redetection, TimeSpan _update, TimeSpan _timeout)
			{
				Modified = _modified;
				RedetectionInterval = _redetection;
				UpdateInterval = _update;
				Timeout = _timeout;
			}

			public ConfigParams(bool _modified, float _redetectionSec, float _updateSec, float _timeoutSec)
				: this(_modified, TimeSpan.FromSeconds(_redetectionSec), TimeSpan.FromSeconds(_updateSec), TimeSpan.FromSeconds(_timeoutSec))
			{
			}

			public override string ToString()
			{
				return $"[ConfigParams Redetection={RedetectionInterval.TotalSeconds}, Update={UpdateInterval.TotalSeconds}, Timeout={Timeout.TotalSeconds}]";
			}
		}

		/// <summary>
		/// Redetection is kept; an update or timeout above it is cut to 75% of it, while equal
		/// values pass. Redetection 10 with timeout 15 gives timeout 7.5 and Modified true.
		/// </summary>
		private static ConfigParams GetNormalizedForRedetectionValue(float _redetection, float _update, float _timeout)
		{
			bool wasFixed = false;

			if (_redetection < _update)
			{
				_update = _redetection * 0.75f;
				wasFixed = true;
			}

			if (_redetection < _timeout)
			{
				_timeout = _redetection * 0.75f;
				wasFixed = true;
			}

			return new ConfigParams(wasFixed, _redetection, _update, _timeout);
		}

		/// <summary>
		/// Update and timeout are kept; when update exceeds redetection, redetection becomes
		/// ceil(1.2 × the larger of update and timeout). Only update is compared here.
		/// </summary>
		private static ConfigParams GetNormalizedForUpdateValue(float _redetection, float _update, float _timeout)
		{
			bool wasFixed = false;
			float waitMin = Math.Max(_timeout, _update);

			if (_update > _redetection)      
			{
				_redetection = (float)Math.Ceiling(waitMin * 1.2);
				wasFixed = true;
			}

			return new ConfigParams(wasFixed, _redetection, _update, _timeout);
		}

		/// <summary>
		/// Same rule triggered by timeout: timeout 40, update 1, redetection 30 gives redetection
		/// 48.
		/// </summary>
		private static ConfigParams GetNormalizedForTimeoutValue(float _redetection, float _update, float _timeout)
		{
			bool wasFixed = false;
			float waitMin = Math.Max(_timeout, _update);

			if (_timeout > _redetection)     
			{
				_redetection = (float)Math.Ceiling(waitMin * 1.2);
				wasFixed = true;
			}

			return new ConfigParams(wasFixed, _redetection, _update, _timeout);
		}

		/// <summary>
		/// The static settings change only when normalization altered a value.
		/// </summary>
		private static void UpdateWithParams(ConfigParams _params)
		{
			if (_params.Modified)
			{
				s_redetectionIntervalSec = (float)_params.RedetectionInterval.TotalSeconds;
				s_updateIntervalSec = (float)_params.UpdateInterval.TotalSeconds;
				s_timeoutSec = (float)_params.Timeout.TotalSeconds;
			}
		}

		/// <summary>
		/// Precedence: a supplied redetection wins, then a supplied timeout; update is the base
		/// only when neither was given, so the update argument is not read.
		/// </summary>
		private static ConfigParams.NormalizationBase GetNormalizationBase(TimeSpan _detectionInterval, TimeSpan _updateInterval, TimeSpan _timeout)
		{
			bool detection = _detectionInterval != default(TimeSpan);
			bool timeout = _timeout != default(TimeSpan);

			if (detection)
			{
				return ConfigParams.NormalizationBase.Redetection;
			}

			if (timeout)
			{
				return ConfigParams.NormalizationBase.Timeout;
			}

			return ConfigParams.NormalizationBase.Update;
		}

		private static ConfigParams GetParamsByNormalizationBase(ConfigParams.NormalizationBase _base, TimeSpan _detectionInterval, TimeSpan _updateInterval, TimeSpan _timeout)
		{
			switch (_base)
			{
				case ConfigParams.NormalizationBase.Redetection:
					return GetNormalizedForRedetectionValue((float)_detectionInterval.TotalSeconds, (float)_updateInterval.TotalSeconds, (float)_timeout.TotalSeconds);
				case ConfigParams.NormalizationBase.Update:
					return GetNormalizedForUpdateValue((float)_detectionInterval.TotalSeconds, (float)_updateInterval.TotalSeconds, (float)_timeout.TotalSeconds);
				case ConfigParams.NormalizationBase.Timeout:
					return GetNormalizedForTimeoutValue((float)_detectionInterval.TotalSeconds, (float)_updateInterval.TotalSeconds, (float)_timeout.TotalSeconds);

			}

			// Reached only by a base value the switch does not list.
			throw new ArgumentOutOfRangeException();
		}
	}
}
