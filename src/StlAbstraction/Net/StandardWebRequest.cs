/*
 * Adapts HttpWebRequest to IWebRequest: each response, synchronous or asynchronous, comes back
 * wrapped in a StandardWebResponse, and KeepAlive reads and writes the inner request's setting.
 */
using System;
using System.Net;

namespace ValleRia.StlAbstraction.Net
{
    /// <summary>
    /// Standard IWebRequest implementation over System.Net.HttpWebRequest
    /// </summary>
    public class StandardWebRequest : IWebRequest
    {
        private readonly HttpWebRequest m_request;

        /// <summary>
        /// Creates a GET request for the given URL
        /// </summary>
        public StandardWebRequest(string _url)
        {
            // The cast throws InvalidCastException when the URL's scheme does not yield an
            // HttpWebRequest, e.g. a file URL.
            m_request = (HttpWebRequest)WebRequest.Create(_url);
        }

        public Uri RequestUri
        {
            get { return m_request.RequestUri; }
        }

        public bool KeepAlive
        {
            get { return m_request.KeepAlive; }
            set { m_request.KeepAlive = value; }
        }

        public IWebResponse GetResponse()
        {
            return new StandardWebResponse((HttpWebResponse)m_request.GetResponse());
        }

        /// <summary>
        /// The async result stays unwrapped; pass it to EndGetResponse to get the wrapped response.
        /// </summary>
        public IAsyncResult BeginGetResponse(AsyncCallback _callback, object _state)
        {
            return m_request.BeginGetResponse(_callback, _state);
        }

        public IWebResponse EndGetResponse(IAsyncResult _asyncResult)
        {
            return new StandardWebResponse((HttpWebResponse)m_request.EndGetResponse(_asyncResult));
        }
    }
}
