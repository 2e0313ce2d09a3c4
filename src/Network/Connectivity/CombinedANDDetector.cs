/*
 * A composite detector that reports active only when every child detector does.
 */
using System.Collections.Generic;

namespace ValleRia.Network.Connectivity
{
    public class CombinedANDDetector : CompositeDetector
    {
        public CombinedANDDetector(IEnumerable<IConnectivityDetector> _detectors = null) : base(USE_ALL_DETECTORS, _detectors) { }
    }
}
