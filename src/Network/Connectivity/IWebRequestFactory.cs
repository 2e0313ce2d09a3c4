using ValleRia.StlAbstraction.Net;

namespace ValleRia.Network.Connectivity
{
	/// <summary>
	/// Hands out the request for each detection
	/// </summary>
	public interface IWebRequestFactory
	{
		IWebRequest GetRequest();
	}
}
