using ValleRia.Events;

namespace ValleRia.Network.Connectivity.Events
{
	/// <summary>
	/// A scheduler's order to detect now
	/// </summary>
	public class DetectionDirective : Event
	{
		public DetectionDirective() : base("DetectionDirective")
		{
		}
	}
}
