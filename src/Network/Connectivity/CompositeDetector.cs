/*
 * Combines several connectivity detectors under a quorum, so the connection counts as active when
 * at least MinimumDetectors children say so. Status, activity and the most recent detection time
 * are derived from the children on each read. DetectNow, StopDetection and
 * HandleExternalDetectionFailure are forwarded to every child in list order. The quorum is
 * recomputed on each read from the current child count, so AddDetector can change it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValleRia.Collections;

namespace ValleRia.Network.Connectivity
{
    public class CompositeDetector : IConnectivityDetector
    {
        public const int USE_ALL_DETECTORS = -1;

        private IList<IConnectivityDetector> m_detectors;
        private int m_minimumDetectors;

        /// <summary>
        /// Accepts USE_ALL_DETECTORS or any positive count, and throws for zero or for values below
        /// -1. The detectors are copied into a new list, so later changes to the passed sequence
        /// are not seen.
        /// </summary>
        public CompositeDetector(int _minimumDetectors, IEnumerable<IConnectivityDetector> _detectors = null)
        {
            if (_minimumDetectors < USE_ALL_DETECTORS || _minimumDetectors == 0)
                throw new ArgumentOutOfRangeException("_minimumDetectors", "Invalid value for minimum connectors: " + _minimumDetectors + ". Use a positive int or USE_ALL_CONNECTORS(-1) for including all connectors to the decision");

            this.m_minimumDetectors = _minimumDetectors;

            if (_detectors != null)
                this.m_detectors = _detectors.ToList();
            else
                this.m_detectors = new List<IConnectivityDetector>();
        }

        public void AddDetector(IConnectivityDetector _detector)
        {
            // With USE_ALL_DETECTORS, each added child raises the quorum by one.
            this.m_detectors.Add(_detector);
        }

        public Boolean IsConnectionActive()
        {
            int activeCount = 0;
            int inactiveCount = 0;
            int minNeeded = this.MinimumDetectors;

            foreach (IConnectivityDetector detector in m_detectors)
            {
                if (detector.IsConnectionActive())
                    activeCount++;
                else
                    inactiveCount++;

                // Stops as soon as the outcome is fixed. With 3 children and a quorum of 2, two
                // inactive answers give 2 > 3 - 2, so it returns false without asking the third
                // child. An empty list skips the loop and returns false.
                if (activeCount >= minNeeded)
                    return true;
                else if (inactiveCount > m_detectors.Count - minNeeded)
                    return false;
            }

            return false;
        }

        public ConnectionStatus CurrentStatus
        {
            get
            {
                Dictionary<ConnectionStatus, int> tmpStatusCount = new Dictionary<ConnectionStatus, int>();

                foreach (IConnectivityDetector detector in m_detectors)
                {
                    ConnectionStatus tmpStatus = detector.CurrentStatus;

                    int tmpStatusSpecificCount;
                    if (!tmpStatusCount.TryGetValue(tmpStatus, out tmpStatusSpecificCount))
                        tmpStatusSpecificCount = 0;

                    tmpStatusCount[tmpStatus] = tmpStatusSpecificCount + 1;
                }

                int minNeeded = this.MinimumDetectors;

                int onlineCount = tmpStatusCount.Get(ConnectionStatus.Online, 0);

                if (onlineCount >= minNeeded)
                    return ConnectionStatus.Online;

                int offlineCount = tmpStatusCount.Get(ConnectionStatus.Offline, 0);

                // Returns Offline when the children that are not Offline cannot reach the quorum.
                // With 3 children, a quorum of 2 and the statuses Online, Offline and
                // CurrentlyDetecting, 3 - 1 = 2 is not below 2, so the result falls through to
                // CurrentlyDetecting.
                if (m_detectors.Count - offlineCount < minNeeded)
                    return ConnectionStatus.Offline;

                int neverDetectedCount = tmpStatusCount.Get(ConnectionStatus.NeverDetected, 0);

                // NeverDetected is returned only when every child reports it; any mix that passes
                // neither quorum check reads as CurrentlyDetecting.
                if (neverDetectedCount == m_detectors.Count)
                    return ConnectionStatus.NeverDetected;

                return ConnectionStatus.CurrentlyDetecting;
            }
        }
        
        public void DetectNow()
        {
            foreach (IConnectivityDetector detector in m_detectors)
                detector.DetectNow();
        }

        public void StopDetection()
        {
            foreach (IConnectivityDetector detector in m_detectors)
                detector.StopDetection();
        }

        public TimeSpan LastDetectionTime
        {
            get
            {
                // Keeps the smallest elapsed time, which is the most recent detection. A negative
                // value from a child wins, and an empty composite returns TimeSpan.MaxValue.
                TimeSpan shortest = TimeSpan.MaxValue;
                foreach (IConnectivityDetector detector in m_detectors)
                {
                    TimeSpan tmpTime = detector.LastDetectionTime;
                    if (tmpTime < shortest)
                        shortest = tmpTime;
                }

                return shortest;
            }
        }

        public void HandleExternalDetectionFailure()
        {
            foreach (IConnectivityDetector detector in m_detectors)
                detector.HandleExternalDetectionFailure();
        }

        protected int MinimumDetectors
        {
            get
            {
                int detectorCount = this.m_detectors.Count;

                int minNeeded = m_minimumDetectors;
                // Caps the quorum at the child count so it stays reachable. A requirement of 3
                // with only 2 children becomes 2 of 2. An empty composite keeps a quorum of 1,
                // which it can't meet, so it reads Offline.
                if (minNeeded > detectorCount || minNeeded == USE_ALL_DETECTORS)
                    minNeeded = Math.Max(detectorCount, 1);

                return minNeeded;
            }
        }
    }
}
