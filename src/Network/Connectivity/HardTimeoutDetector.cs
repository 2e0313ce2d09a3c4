/*
 * Wraps a broadcasting detector and bounds each detection with a timer. DetectNow arms a timeout
 * and a listener on the inner detector, then starts the inner detection. An active Online result
 * cancels the timer. If the timer fires first, the inner detection is stopped and marked as
 * failed, and an Offline result carrying a TimeoutException is dispatched. Results from the inner
 * detector are re-dispatched with this wrapper as sender.
 */
using System;

using ValleRia.Events;
using ValleRia.Network.Connectivity.Events;
using ValleRia.Tick;

namespace ValleRia.Network.Connectivity
{
    public class HardTimeoutDetector : EventDispatcher, IBroadcastingDetector
    {
        private IBroadcastingDetector m_detector;

        private TimeSpan m_timeoutDur;

        private TickReceiver m_timeout;
        private EventReceiver<ConnectivityResult> m_receiver;

        public HardTimeoutDetector(IBroadcastingDetector _detector, TimeSpan _timeout)
        {
            if (_detector == null)
                throw new ArgumentNullException("The given network detector cannot be null.");

            this.m_detector = _detector;

            this.m_timeoutDur = _timeout;

            this.m_detector.AddListener(this);
        }

        public Boolean IsConnectionActive()
        {
            return m_detector.IsConnectionActive();
        }

        // = IConnectivityDetector =================================================================

        public ConnectionStatus CurrentStatus
        {
            get { return m_detector.CurrentStatus; }
        }

        public void DetectNow()
        {
            // Clears the timer and listener left by any earlier call, so only one timeout is
            // pending per wrapper.
            TickHelper.RemoveReceiver(m_timeout);
            if (m_receiver != null)
                m_detector.RemoveListener(m_receiver);

            this.m_timeout = TickHelper.SetTimeout(m_timeoutDur, OnTimeout);
            this.m_receiver = new EventReceiver<ConnectivityResult>((ConnectivityResult _event) => {
                // Only an active Online result cancels the timer; an Offline result leaves it
                // running, so the timeout result still follows it.
                if (_event.ConnectionActive && _event.Detector.CurrentStatus == ConnectionStatus.Online)
                    TickHelper.RemoveReceiver(m_timeout);
            });
            m_detector.AddListener(this.m_receiver);
            // The inner detection starts only after the timer and listener are in place, so a
            // result dispatched during this call is still seen.
            m_detector.DetectNow();
        }

        public void StopDetection()
        {
            m_detector.StopDetection();
        }

        public TimeSpan LastDetectionTime
        {
            get { return m_detector.LastDetectionTime; }
        }

        public void HandleExternalDetectionFailure()
        {
            m_detector.HandleExternalDetectionFailure();
        }

        // = Event handlers ========================================================================

        private void OnTimeout(float _dt)
        {
            // Stops the inner detection and records the failure on it before reporting Offline to
            // this wrapper's listeners.
            StopDetection();
            m_detector.HandleExternalDetectionFailure();
            this.DispatchEvent(new ConnectivityResult(this, false, ConnectionStatus.Offline, ConnectionResultType.DetectionCompleted, new TimeoutException("The detection timed out (" + m_timeoutDur.TotalSeconds + " sec).")));
        }

        // = Event handlers ========================================================================
        
        public void notify(Event _event)
        {
            if (_event.type == "ConnectivityResult")
            {
                ConnectivityResult result = _event as ConnectivityResult;
                // Results are relayed as a copy with this wrapper as sender, so the shared event
                // keeps its sender for the inner detector's other listeners.
                this.DispatchEvent(new ConnectivityResult(this, result.ConnectionActive, result.Status, result.OldStatus, result.ConnectionResultType, result.Exception));
            }
        }

        public override String ToString()
        {
            return String.Format("[HardTimeoutDetector: CurrentStatus={0}, LastDetectionTime={1}]",
                CurrentStatus, LastDetectionTime);
        }
    }

}
