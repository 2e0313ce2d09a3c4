namespace ValleRia.Network.Connectivity
{
	/// <summary>
	/// What a ConnectivityResult reports
	/// </summary>
	public enum ConnectionResultType
	{
		QueryCompleted,
		StatusChanged,
		StableStatusChanged,
		DetectionCompleted
	}
}
