using ValleRia.Events;

namespace ValleRia.Network.Connectivity
{
	/// <summary>
	/// Dispatches "DetectionDirective" events to its listeners while it runs.
	/// </summary>
	public abstract class AbstractDetectionScheduler : EventDispatcher
	{
		public abstract void Start();

		public abstract void Stop();

		public abstract bool IsRunning { get; }
	}
}
