using ValleRia.StlAbstraction.Net;

namespace ValleRia.Network.Connectivity
{
	/// <summary>
	/// Creates a new request for its URL on every call.
	/// </summary>
	public class SpawnedURLRequestFactory : IWebRequestFactory
	{
		private readonly string m_url;

		public SpawnedURLRequestFactory(string _url)
		{
			m_url = _url;
		}

		public IWebRequest GetRequest()
		{
			return new StandardWebRequest(m_url);
		}
	}
}
