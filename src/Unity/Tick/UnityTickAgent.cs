using UnityEngine;

namespace ValleRia.Tick {
	/// <summary>
	/// A tick agent that Unity's frame loop drives: it ticks once a frame with Time.deltaTime.
	/// </summary>
	public class UnityTickAgent : TickAgent {
		public UnityTickAgent() {
			new GameObject("UnityTickAgent").AddComponent<UnityTickBehaviour>().Agent = this;
		}
	} // end class

	/// <summary>
	/// The behaviour whose Update ticks a UnityTickAgent
	/// </summary>
	public class UnityTickBehaviour : MonoBehaviour {
		public UnityTickAgent Agent;

		private void Update() {
			Agent.Tick(Time.deltaTime);
		}
	} // end class
} // end namespace
