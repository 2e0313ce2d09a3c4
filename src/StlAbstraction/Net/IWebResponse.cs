using System;
using System.IO;
using System.Net;

namespace ValleRia.StlAbstraction.Net
{
    /// <summary>
    /// The response to an IWebRequest
    /// </summary>
    public interface IWebResponse : IDisposable
    {
        HttpStatusCode StatusCode { get; }

        Stream GetResponseStream();
    }
}
