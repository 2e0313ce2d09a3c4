/*
 * A composite detector with a quorum of one, so any single active child makes the connection
 * active; children can be given as a sequence or an array.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValleRia.Network.Connectivity
{
    public class CombinedORDetector : CompositeDetector
    {
        public CombinedORDetector(IEnumerable<IConnectivityDetector> _detectors = null) : base(1, _detectors) { }

        public CombinedORDetector(params IConnectivityDetector[] _detectors) : this(_detectors.AsEnumerable())
        {
        }
    }
}
