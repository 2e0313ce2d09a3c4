/*
 * Detects connectivity by sending a web request and judging the response. DetectNow builds a fresh
 * request from the factory and hands it to the executor. The executor's WebRequestComplete event
 * either fails the detection on an exception or passes the response to the inspector, whose
 * ResponseInspectionComplete event sets the cached active flag. Each outcome goes through
 * SendConnectivityResult, which stamps the detection time, clears the in-progress flag and
 * dispatches a ConnectivityResult through an owned MainThreadEventDispatcher. The in-progress flag
 * gates both events, so responses that arrive after StopDetection or after a result has been sent
 * are dropped.
 */
using System;

using ValleRia.Events;
using ValleRia.StlAbstraction.Net;
using ValleRia.Network.Connectivity.Events;

namespace ValleRia.Network.Connectivity
{
    public class WebRequestDetector : IBroadcastingDetector
    {
        private IWebRequestExecutor m_requestExecutor;
        private IWebResponseInspector m_responseInspector;
        private IWebRequestFactory m_requestFactory;

        /// <summary>
        /// The request from the latest DetectNow; it stays null until the first call, which is why
        /// URI and ToString check it.
        /// </summary>
        private IWebRequest m_request;

        private bool m_cachedConnectionActive;
        /// <summary>
        /// DateTime.MinValue means no detection has happened yet; both CurrentStatus and
        /// LastDetectionTime test for it.
        /// </summary>
        private DateTime m_lastDetectionTime;
        private bool m_currentlyDetecting;
        
        private IEventDispatcher m_dispatcher;
        private Boolean m_firstTime;
        
        /// <summary>
        /// The URL form wraps a SpawnedURLRequestFactory in a ResetRequestFactory and delegates to
        /// the factory constructor.
        /// </summary>
        public WebRequestDetector(IWebRequestExecutor _requestExecutor, IWebResponseInspector _responseInspector, String _url)
            : this(_requestExecutor, _responseInspector, new ResetRequestFactory(new SpawnedURLRequestFactory(_url)))
        {
        }

        public WebRequestDetector(IWebRequestExecutor _requestExecutor, IWebResponseInspector _responseInspector, IWebRequestFactory _requestFactory)
        {
            this.m_requestExecutor = _requestExecutor;
            this.m_responseInspector = _responseInspector;
            this.m_requestFactory = _requestFactory;

            if (m_requestExecutor == null)
                throw new ArgumentNullException("Passing a null requestExecutor is not allowed.");
            if (m_responseInspector == null)
                throw new ArgumentNullException("Passing a null responseInspector is not allowed.");
            if(m_requestFactory == null)
                throw new ArgumentNullException("Passing a null requestFactory is not allowed.");

            // Listeners are registered on this dispatcher rather than on the detector itself, and
            // every result goes out through it.
            this.m_dispatcher = new MainThreadEventDispatcher();

            // Subscribes to both the executor and the inspector, so notify receives their
            // completion events.
            this.m_requestExecutor.AddListener(this);
            this.m_responseInspector.AddListener(this);
            m_lastDetectionTime = DateTime.MinValue;
            m_currentlyDetecting = false;
            m_firstTime = true;
        }

        /// <summary>
        /// Returns the flag set by the last completed or failed detection, which is false before
        /// any detection.
        /// </summary>
        public Boolean IsConnectionActive()
        {
            return m_cachedConnectionActive;
        }

        // = IConnectivityDetector =================================================================

        public ConnectionStatus CurrentStatus
        {
            get
            {
                // NeverDetected takes precedence here. The first DetectNow sends a result that
                // stamps the time, so this case is not reached after that.
                if (m_lastDetectionTime == DateTime.MinValue)
                    return ConnectionStatus.NeverDetected;
                
                if (m_currentlyDetecting)
                    return ConnectionStatus.CurrentlyDetecting;
                else if (IsConnectionActive())
                    return ConnectionStatus.Online;

                return ConnectionStatus.Offline;
            }
        }

        public void DetectNow()
        {
            SetNewRequest();

            // On the first call, a StatusChanged result is sent before the request. No response
            // has set the flag yet, so that result reports inactive and Offline.
            if (m_firstTime)
            {
                this.SendConnectivityResult(ConnectionResultType.StatusChanged);
                m_firstTime = false;
            }

            // Must be set before the request runs, and after the send above, which clears it:
            // notify ignores any response arriving while this is false.
            m_currentlyDetecting = true;

            m_requestExecutor.ExecuteRequest(m_request);
        }

        public void StopDetection()
        {
            // Only clears the flag; the executor's request is not cancelled, and notify just
            // ignores its response.
            m_currentlyDetecting = false;
        }

        public TimeSpan LastDetectionTime
        {
            get
            {
                if (m_lastDetectionTime == DateTime.MinValue)
                    return TimeSpan.FromSeconds(-1.0d);
                return DateTime.Now - m_lastDetectionTime;
            }
        }

        public void HandleExternalDetectionFailure()
        {
            // Marks the connection inactive and stamps the time without dispatching. The
            // in-progress flag is left as it is, so a pending response is still handled.
            this.m_cachedConnectionActive = false;
            this.m_lastDetectionTime = DateTime.Now;
        }

        // = Events ============================================================================

        /// <summary>
        /// Helper method to create and maintain an updated instance of the <code>WebRequest</code>
        /// </summary>
        private void SetNewRequest()
        {
            // Each detection gets a new request object from the factory.
            m_request = m_requestFactory.GetRequest();
        }

        // = IEventDispatcher ==================================================================

        public void AddListener(IEventReceiver _listener, int _priority)
        {
            m_dispatcher.AddListener(_listener, _priority);
        }

        public void AddListener(IEventReceiver _listener)
        {
            m_dispatcher.AddListener(_listener);
        }

        public void RemoveListener(IEventReceiver _listener)
        {
            m_dispatcher.RemoveListener(_listener);
        }

        public Boolean HasListener(IEventReceiver _listener)
        {
            return m_dispatcher.HasListener(_listener);
        }

        public void DispatchEvent(Event _event)
        {
            m_dispatcher.DispatchEvent(_event);
        }
        
        // = Event handlers ========================================================================

        /// <summary>
        /// Handle external inspection completion event. Dispatch to the observer a new inspection result
        /// event. The inspector and executor do not need to know what the request or response are, conncectivity-wise,
        /// that is why next to the execution, the validation on the response returned by the request is done in
        /// this WebRequestDetector class level.
        /// </summary>
        /// <param name="ev">The inspection completion event holding the validation result.</param>
        private void HandleInspectionComplete(WebResponseInspectionComplete ev)
        {
            // The inspector's verdict becomes the cached flag before the result is sent, so the
            // dispatched event and CurrentStatus both reflect it.
            m_cachedConnectionActive = ev.IsResponseValid();
            this.SendConnectivityResult(ConnectionResultType.DetectionCompleted);
        }

        private void SendConnectivityResult(ConnectionResultType _type, Exception _exception = null)
        {
            // The time and the flag are set before CurrentStatus is read, so the event carries
            // Online or Offline rather than NeverDetected or CurrentlyDetecting.
            m_lastDetectionTime = DateTime.Now;
            m_currentlyDetecting = false;

            this.DispatchEvent(new ConnectivityResult(this, m_cachedConnectionActive, CurrentStatus, _type, _exception));
        }
        
        public void notify(Event _event)
        {
            if (_event.type == "WebRequestComplete")
            {
                // Dropped unless a detection is in progress, which covers events after
                // StopDetection and completions after a result was already sent.
                if (m_currentlyDetecting)
                {
                    WebRequestComplete resultEvent = (WebRequestComplete) _event;

                    // A response without an exception goes to the inspector, whose
                    // ResponseInspectionComplete event finishes the detection.
                    if (resultEvent.Exception == null)
                        m_responseInspector.ValidateResponse(resultEvent.Response);
                    else
                    {
                        // A request that threw counts as offline, and the exception travels on the
                        // result.
                        m_cachedConnectionActive = false;
                        this.SendConnectivityResult(ConnectionResultType.DetectionCompleted, resultEvent.Exception);
                    }
                }
            }
            else if (_event.type == "ResponseInspectionComplete")
            {
                if (m_currentlyDetecting)
                {
                    WebResponseInspectionComplete resultEvent = (WebResponseInspectionComplete)_event;
                    HandleInspectionComplete(resultEvent);
                }
            }

        }

        /// <summary>
        /// Gets the uri of the last generated request; empty if URI has not been queried yet by one or
        /// more calls to <code>DetectNow()</code>
        /// </summary>
        /// <value>The URI.</value>
        public String URI
        {
            get
            {
                if (m_request == null)
                    return "";
                return m_request.RequestUri.AbsoluteUri;
            }
        }

        public override String ToString()
        {
            return String.Format("[WebRequestDetector uri={0} executor={1} inspector={2}]", m_request!=null?m_request.RequestUri.AbsoluteUri:"", m_requestExecutor, m_responseInspector);
        }
    }
}
