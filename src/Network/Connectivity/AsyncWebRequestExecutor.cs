using System;

using ValleRia.Collections;
using ValleRia.Events;
using ValleRia.Network.Connectivity.Events;
using ValleRia.StlAbstraction.Net;

namespace ValleRia.Network.Connectivity
{
    /// <summary>
    /// Starts requests without blocking and broadcasts a WebRequestComplete carrying either the
    /// response or the exception.
    /// </summary>
    public class AsyncWebRequestExecutor : EventDispatcher, IWebRequestExecutor
    {
        /// <summary>
        /// Starts a request in an asynchronous manner.
        /// </summary>
        public void ExecuteRequest(IWebRequest _request)
        {
            RequestState reqState = new RequestState();
            reqState.Request = _request;

            try
            {
                // An exception thrown while starting the request is broadcast as a failed result
                // instead of reaching the caller.
                _request.BeginGetResponse(new AsyncCallback(FinishWebRequest), reqState);
            }
            catch (Exception e)
            {
                BroadcastResponse(null, e);
            }
        }

        /// <summary>
        /// Ends a request in an asynchronous manner and broadcasts the response, or the exception
        /// raised while obtaining it. This method is not intended to be executed by the user
        /// whenever a request is performed. It is automatically called when the async
        /// request returns.
        /// </summary>
        /// <param name="_result">The implementation-related result containing information of the request</param>
        private void FinishWebRequest(IAsyncResult _result)
        {
            // The request travels to the callback through AsyncState.
            RequestState reqState = (RequestState)_result.AsyncState;
            IWebRequest request = reqState.Request;

            try
            {
                // The response is disposed as soon as the listeners return. Listeners must read it
                // within their handler and not keep it.
                using (IWebResponse response = request.EndGetResponse(_result))
                {
                    BroadcastResponse(response);
                }
            }
            catch (Exception e)
            {
                // Any exception from EndGetResponse or from the listeners is broadcast as a failed
                // result with no response.
                BroadcastResponse(null, e);
            }
        }

        private void BroadcastResponse(IWebResponse _response, Exception _exception = null)
        {
            this.DispatchEvent(new WebRequestComplete(_response, _exception));
        }
    }

    /// <summary>
    /// Holder passed as AsyncState so the callback can reach the request.
    /// </summary>
    public class RequestState
    {
        public IWebRequest Request;

        public RequestState()
        {
            Request = null;
        }
    }
}
