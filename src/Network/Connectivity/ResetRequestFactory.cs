using ValleRia.StlAbstraction.Net;

namespace ValleRia.Network.Connectivity
{
	/// <summary>
	/// Hands out the inner factory's requests with keep-alive off, so that every detection opens a
	/// new connection instead of reusing a pooled one.
	/// </summary>
	public class ResetRequestFactory : IWebRequestFactory
	{
		private readonly IWebRequestFactory m_factory;

		public ResetRequestFactory(IWebRequestFactory _factory)
		{
			m_factory = _factory;
		}

		public IWebRequest GetRequest()
		{
			IWebRequest request = m_factory.GetRequest();
			request.KeepAlive = false;
			return request;
		}
	}
}
