using ValleRia.Events;

namespace ValleRia.Network.Connectivity.Events
{
	/// <summary>
	/// An inspector's verdict on a response
	/// </summary>
	public class WebResponseInspectionComplete : Event
	{
		private readonly bool m_valid;

		public WebResponseInspectionComplete(bool _valid) : base("ResponseInspectionComplete")
		{
			m_valid = _valid;
		}

		public bool IsResponseValid()
		{
			return m_valid;
		}
	}
}
