using ValleRia.Events;

namespace ValleRia.Network.Connectivity.Events
{
	/// <summary>
	/// A detector was registered in the DetectorLocator under an id
	/// </summary>
	public class DetectorRegistered : Event
	{
		public string RegisteredID { get; private set; }
		public IBroadcastingDetector Detector { get; private set; }

		public DetectorRegistered(string _id, IBroadcastingDetector _detector) : base("DetectorRegistered")
		{
			RegisteredID = _id;
			Detector = _detector;
		}
	}
}
