/*
 * A detector's status; NeverDetected, value zero, is the enum's default.
 */
namespace ValleRia.Network.Connectivity
{
	public enum ConnectionStatus
	{
		NeverDetected,
		CurrentlyDetecting,
		Online,
		Offline
	}
}
