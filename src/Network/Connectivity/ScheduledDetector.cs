using System;

using ValleRia.Events;
using ValleRia.Network.Connectivity.Events;

namespace ValleRia.Network.Connectivity
{
    /// <summary>
    /// This class encapsulates an IConnectivityDetector to be used along with an
    /// AbstractDetectionScheduler.
    /// An AbstractDetectionScheduler sends an event of class DetectionDirective.
    /// This class scope is to redirect the method invocation to <code>DetectNow</code> after receiving
    /// the aforementioned Event.
    /// </summary>
    public class ScheduledDetector : EventDispatcher, IBroadcastingDetector
    {
        private IBroadcastingDetector m_detector;
        private AbstractDetectionScheduler m_scheduler;

        public ScheduledDetector(IBroadcastingDetector _detector, AbstractDetectionScheduler _scheduler, int _eventPriority = 0)
        {
            if (_detector == null)
                throw new ArgumentNullException("The given network detector cannot be null.");
            if (_scheduler == null)
                throw new ArgumentNullException("The given detection scheduler cannot be null.");

            this.m_detector = _detector;
            this.m_scheduler = _scheduler;

            // Listens to the scheduler for directives and to the inner detector for results.
            // Unlike BroadcastingDetector, it doesn't start the scheduler here.
            this.m_scheduler.AddListener(this, _eventPriority);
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
            // A manual DetectNow restarts a stopped scheduler, so calling it after Stop resumes
            // periodic detection.
            if (!this.m_scheduler.IsRunning)
                this.Start();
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

        // =========================================================================================

        /// <summary>
        /// Starts the attached <code>AbstractDetectionScheduler</code>
        /// </summary>
        public void Start()
        {
            this.m_scheduler.Start();
        }

        /// <summary>
        /// Stops the attached <code>AbstractDetectionScheduler</code>
        /// </summary>
        public void Stop()
        {
            this.m_scheduler.Stop();
        }

        public void notify(Event _event)
        {
            if (_event.type == "DetectionDirective")
            {
                // While the scheduler is running, a directive only triggers the inner detection.
                DetectNow();
            }
            else if (_event.type == "ConnectivityResult")
            {
                ConnectivityResult result = _event as ConnectivityResult;
                // Relayed as a copy with this wrapper as sender, so the shared event keeps its
                // sender for the inner detector's other listeners.
                this.DispatchEvent(new ConnectivityResult(this, result.ConnectionActive, result.Status, result.OldStatus, result.ConnectionResultType, result.Exception));
            }
        }
    }
}
