/*
 * Adapts HttpWebResponse to IWebResponse, passing status code, body stream and disposal straight
 * to the inner response.
 */
using System.IO;
using System.Net;

namespace ValleRia.StlAbstraction.Net
{
    /// <summary>
    /// Standard IWebResponse implementation over System.Net.HttpWebResponse
    /// </summary>
    public class StandardWebResponse : IWebResponse
    {
        private readonly HttpWebResponse m_response;

        public StandardWebResponse(HttpWebResponse _response)
        {
            m_response = _response;
        }

        public HttpStatusCode StatusCode
        {
            get { return m_response.StatusCode; }
        }

        public Stream GetResponseStream()
        {
            return m_response.GetResponseStream();
        }

        /// <summary>
        /// Disposing closes the inner response and with it its stream, so read the body before
        /// this.
        /// </summary>
        public void Dispose()
        {
            m_response.Dispose();
        }
    }
}
