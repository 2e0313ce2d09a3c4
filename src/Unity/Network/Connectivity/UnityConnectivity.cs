using ValleRia.Network.Connectivity;

namespace ValleRia.Unity.Network.Connectivity {
	/// <summary>
	/// Mono/Unity connectivity helper methods
	/// </summary>
	public static class UnityConnectivity {
		#region Private and protected variables
		private static bool s_initialized = false;
		#endregion
		#region Initialization
		/// <summary>
		/// Initializes connectivity system by providing a UnityTickAgent and create a DetectorStatusObserver instance
		/// </summary>
		public static void Init() {
			// Later calls do nothing, so the first tick agent and status observer stay in place.
			if (!s_initialized) {
				s_initialized = true;
				// The agent is assigned first. Anything created after this point that registers
				// with GlobalTick.Agent needs it set, as the MainThreadEventDispatcher constructor
				// does.
				Tick.GlobalTick.Agent = new Tick.UnityTickAgent();
				ConnectivityInitializer.CreateStatusObserver();
			}
		}
		#endregion

		#region Unity network info
		/// <summary>
		/// Wrapper around UnityEngine.Application.internetReachability which shows us what Unity thinks about device connectivity
		/// </summary>
		public static UnityEngine.NetworkReachability DeviceReachability {
			get { return UnityEngine.Application.internetReachability; }
		}
		#endregion
	} // end class
} // end namespace
