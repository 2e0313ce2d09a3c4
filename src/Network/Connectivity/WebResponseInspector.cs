/*
 * Two inspectors check a web response and report the verdict by dispatching a
 * WebResponseInspectionComplete event rather than returning it. One compares the body text and the
 * other compares the HTTP status code. A null response reports invalid in both.
 */
using System;
using System.IO;
using System.Net;
using ValleRia.Events;
using ValleRia.Network.Connectivity.Events;
using ValleRia.StlAbstraction.Net;

namespace ValleRia.Network.Connectivity
{
	public class WebResponseInspectorResponseString : EventDispatcher, IWebResponseInspector
	{
		private readonly string m_responseString;
		private readonly ContentMatchingType m_matchingType;

		public WebResponseInspectorResponseString(string _responseString, ContentMatchingType _matchingType = ContentMatchingType.Equals)
		{
			m_responseString = _responseString;
			m_matchingType = _matchingType;
		}

		public void ValidateResponse(IWebResponse _response)
		{
			bool connectionValid;
			if (_response != null)
			{
				using (Stream responseStream = _response.GetResponseStream())
				{
					StreamReader responseReader = new StreamReader(responseStream);
					// The whole body is read into one string before matching.
					string responseStr = responseReader.ReadToEnd();
					connectionValid = MatchesResponse(responseStr);
					BroadcastResponse(connectionValid);
				}
			}
			else
			{
				BroadcastResponse(false);
			}
		}

		private bool MatchesResponse(string _str)
		{
			switch (m_matchingType)
			{
				// Equals needs the exact body, so an extra trailing newline fails it. Contains
				// accepts the text anywhere, for example "Success" inside an HTML page.
				case ContentMatchingType.Equals:
					return _str == m_responseString;
				case ContentMatchingType.Contains:
					return _str.Contains(m_responseString);
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		private void BroadcastResponse(bool _valid)
		{
			DispatchEvent(new WebResponseInspectionComplete(_valid));
		}
	}

	public class WebResponseInspectorStatus : EventDispatcher, IWebResponseInspector
	{
		private readonly HttpStatusCode m_status;

		public WebResponseInspectorStatus(HttpStatusCode _status)
		{
			m_status = _status;
		}

		public void ValidateResponse(IWebResponse _response)
		{
			if (_response != null)
			{
				// Only an exact status match counts; for example, when NoContent (204) is
				// expected, a 200 reply is invalid.
				bool connectionValid = _response.StatusCode == m_status;
				BroadcastResponse(connectionValid);
			}
			else
			{
				BroadcastResponse(false);
			}
		}

		private void BroadcastResponse(bool _valid)
		{
			DispatchEvent(new WebResponseInspectionComplete(_valid));
		}
	}
}
