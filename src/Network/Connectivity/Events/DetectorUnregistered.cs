using ValleRia.Events;

namespace ValleRia.Network.Connectivity.Events
{
	/// <summary>
	/// A detector was removed from the DetectorLocator, or replaced under its id
	/// </summary>
	public class DetectorUnregistered : Event
	{
		public string RegisteredID { get; private set; }
		public IBroadcastingDetector Detector { get; private set; }

		public DetectorUnregistered(string _id, IBroadcastingDetector _detector) : base("DetectorUnregistered")
		{
			RegisteredID = _id;
			Detector = _detector;
		}
	}
}
