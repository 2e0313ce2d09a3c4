using System;
using ValleRia.Events;
using ValleRia.StlAbstraction.Net;

namespace ValleRia.Network.Connectivity.Events
{
	/// <summary>
	/// A request finished with a response, or failed with an exception
	/// </summary>
	public class WebRequestComplete : Event
	{
		public IWebResponse Response { get; private set; }
		public Exception Exception { get; private set; }

		public WebRequestComplete(IWebResponse _response, Exception _exception) : base("WebRequestComplete")
		{
			Response = _response;
			Exception = _exception;
		}
	}
}
