/*
 * Wraps a connectivity detector and turns its state into ConnectivityResult events that are
 * classified against a cached view. Each DetectionDirective from the scheduler samples the inner
 * detector's current status without asking it to detect. Each result relayed from an inner
 * broadcasting detector is applied the same way. ApplyNewStatus compares the new status with the
 * cached active flag and cached status, dispatches one event, then updates the cache. Queries and
 * commands such as CurrentStatus and DetectNow pass straight to the inner detector.
 */
using System;

using ValleRia.Events;
using ValleRia.Network.Connectivity.Events;

namespace ValleRia.Network.Connectivity
{
    public class BroadcastingDetector : EventDispatcher, IBroadcastingDetector
    {
        private IConnectivityDetector m_detector;
        private AbstractDetectionScheduler m_scheduler;

        private Boolean m_hasConnection;
        /// <summary>
        /// m_hasConnection is set by ApplyNewStatus from Online or Offline only, and it is cleared
        /// by HandleExternalDetectionFailure. m_cachedStatus is the last status applied, of any
        /// kind.
        /// </summary>
        private ConnectionStatus m_cachedStatus;
        
        public BroadcastingDetector(IConnectivityDetector _detector, AbstractDetectionScheduler _scheduler, int _eventPriority = 0)
        {
            if (_detector == null)
                throw new ArgumentNullException("The given network detector cannot be null.");
            if (_scheduler == null)
                throw new ArgumentNullException("The given detection scheduler cannot be null.");

            this.m_detector = _detector;
            this.m_scheduler = _scheduler;
            this.m_hasConnection = false;
            // Starts from the inner status with no connection, so the first Online status applied
            // counts as a stable change.
            this.m_cachedStatus = _detector.CurrentStatus;
            this.m_scheduler.AddListener(this, _eventPriority);

            // Only an inner detector that broadcasts can push results here; any other detector is
            // just sampled on scheduler directives.
            IBroadcastingDetector innerBroadcaster = this.m_detector as IBroadcastingDetector;
            if (innerBroadcaster != null)
                innerBroadcaster.AddListener(this);
            // The scheduler is started from the constructor, so no separate Start call is needed.
            this.Start();
        }

        /// <summary>
        /// Answers from the inner detector, not from the cached m_hasConnection flag.
        /// </summary>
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

        /// <summary>
        /// Clears the cached flag without dispatching anything, so the next Online status applied
        /// reports StableStatusChanged.
        /// </summary>
        public void HandleExternalDetectionFailure()
        {
            this.m_hasConnection = false;
            this.m_detector.HandleExternalDetectionFailure();
        }

        // =========================================================================================

        public void Start()
        {
            this.m_scheduler.Start();
        }

        public void Stop()
        {
            this.m_scheduler.Stop();
        }

        // =========================================================================================

        private void CheckNow()
        {
            // Reads the inner status as it stands and does not start a new detection.
            ApplyNewStatus(this.m_detector.CurrentStatus, ConnectionResultType.QueryCompleted, null);
        }

        private void ApplyNewStatus(ConnectionStatus _status, ConnectionResultType _completionType, Exception _exception)
        {
            Boolean oldActive = this.m_hasConnection;
            ConnectionStatus oldStatus = this.m_cachedStatus;

            // CurrentlyDetecting and NeverDetected keep the previous flag, so a detection in
            // progress does not drop an active connection.
            Boolean newActive = oldActive;
            if (_status == ConnectionStatus.Online || _status == ConnectionStatus.Offline)
                newActive = (_status == ConnectionStatus.Online);
            ConnectionStatus newStatus = _status;

            ConnectionResultType type;
            // A change in the active flag outranks a status change, which outranks a plain
            // completion of the given type. For example, Online to CurrentlyDetecting is
            // StatusChanged, and CurrentlyDetecting to Offline after having been online is
            // StableStatusChanged.
            if (newActive != oldActive)
                type = ConnectionResultType.StableStatusChanged;
            else if (newStatus != oldStatus)
                type = ConnectionResultType.StatusChanged;
            else
                type = _completionType;

            // The event carries both the old and the new status, taken before the cache is
            // overwritten below.
            this.DispatchEvent(new ConnectivityResult(this, newActive, newStatus, oldStatus, type, _exception));

            this.m_hasConnection = newActive;
            this.m_cachedStatus = newStatus;
        }

        public void notify(Event _event)
        {
            if (_event.type == "DetectionDirective")
            {
                CheckNow();
            }
            else if (_event.type == "ConnectivityResult")
            {
                ConnectivityResult result = _event as ConnectivityResult;
                // Listeners get one event per relayed result, computed by ApplyNewStatus with this
                // as sender. It keeps the inner exception, and a detection completion that changes
                // nothing stays one. The inner event is left as it is for its other listeners.
                ApplyNewStatus(result.Status, result.ConnectionResultType == ConnectionResultType.DetectionCompleted ? ConnectionResultType.DetectionCompleted : ConnectionResultType.QueryCompleted, result.Exception);
            }
        }

        public override String ToString()
        {
            // Prints the cached stable flag, not the inner detector's status.
            return String.Format("[BroadcastingDetector LastStatus: {0}]", m_hasConnection);
        }
    }
}
