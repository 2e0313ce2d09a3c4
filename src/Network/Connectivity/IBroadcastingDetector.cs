using ValleRia.Events;

namespace ValleRia.Network.Connectivity
{
	/// <summary>
	/// A detector that broadcasts ConnectivityResult events to its listeners, and receives the
	/// events of the parts it wraps.
	/// </summary>
	public interface IBroadcastingDetector : IConnectivityDetector, IEventDispatcher, IEventReceiver
	{
	}
}
