using System;
using System.Net;

using ValleRia.Events;
using ValleRia.Network.Connectivity.Events;
using ValleRia.StlAbstraction.Net;

namespace ValleRia.Network.Connectivity
{
    public class SyncWebRequestExecutor : EventDispatcher, IWebRequestExecutor
    {
        /// <summary>
        /// Execute a web request in a sychronous manner, blocking the caller thread until a response is returned.
        /// Please note: Synchronous calls cannot be executed within Unity's MainThread, a 
        /// SocketException would be thrown because the recieving of the response would block
        /// the thread, impeding the execution of the callbacks for the timely response of the corresponding
        /// call.
        /// </summary>
        /// <param name="_request"></param>
        public void ExecuteRequest(IWebRequest _request)
        {
            try
            {
                // Blocks the calling thread until the response arrives. Listeners run before
                // ExecuteRequest returns.
                IWebResponse response = _request.GetResponse();
                BroadcastResponse(response);
            }
            catch (WebException e)
            {
                // Only a WebException becomes a failed result. Any other exception, including one
                // thrown by a listener, propagates to the caller.
                BroadcastResponse(null, e);
            }
        }

        private void BroadcastResponse(IWebResponse _response, Exception _exception = null)
        {
            this.DispatchEvent(new WebRequestComplete(_response, _exception));
        }
    }
}
