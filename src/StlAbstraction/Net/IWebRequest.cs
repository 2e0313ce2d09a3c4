using System;

namespace ValleRia.StlAbstraction.Net
{
    /// <summary>
    /// An HTTP request, so that the code does not depend on System.Net directly.
    /// </summary>
    public interface IWebRequest
    {
        Uri RequestUri { get; }

        /// <summary>
        /// Whether the connection may stay open and be reused after the response
        /// </summary>
        bool KeepAlive { get; set; }

        IWebResponse GetResponse();

        IAsyncResult BeginGetResponse(AsyncCallback _callback, object _state);

        IWebResponse EndGetResponse(IAsyncResult _asyncResult);
    }
}
