using ValleRia.Events;
using ValleRia.StlAbstraction.Net;

namespace ValleRia.Network.Connectivity
{
	/// <summary>
	/// Executes a request and broadcasts a WebRequestComplete with its response or exception.
	/// </summary>
	public interface IWebRequestExecutor : IEventDispatcher
	{
		void ExecuteRequest(IWebRequest _request);
	}
}
