using ValleRia.Events;
using ValleRia.StlAbstraction.Net;

namespace ValleRia.Network.Connectivity
{
	/// <summary>
	/// Judges a response and broadcasts a WebResponseInspectionComplete with the verdict.
	/// </summary>
	public interface IWebResponseInspector : IEventDispatcher
	{
		void ValidateResponse(IWebResponse _response);
	}
}
