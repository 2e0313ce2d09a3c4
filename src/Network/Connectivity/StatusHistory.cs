using System;
using System.Collections.Generic;
using ValleRia.Utils;

namespace ValleRia.Network.Connectivity
{
	/// <summary>
	/// The changes of a detector's stable status, oldest first, each with the time it happened.
	/// </summary>
	public class StatusHistory
	{
		private readonly List<Pair<bool, DateTime>> m_history = new List<Pair<bool, DateTime>>();

		public void AddEntry(bool _online)
		{
			m_history.Add(new Pair<bool, DateTime>(_online, DateTime.Now));
		}

		public List<Pair<bool, DateTime>> History
		{
			get { return m_history; }
		}

		public int TotalChanges
		{
			get { return m_history.Count; }
		}

		public int TotalTimesOnline
		{
			get { return m_history.FindAll(entry => entry.First).Count; }
		}

		public int TotalTimesOffline
		{
			get { return TotalChanges - TotalTimesOnline; }
		}

		/// <summary>
		/// The fraction, 0 to 1, of the time since the first entry that was spent online; 0 while
		/// empty. Right at the first entry, it is that entry's state.
		/// </summary>
		public float TotalPercentOnline
		{
			get
			{
				if (m_history.Count == 0)
					return 0f;

				DateTime now = DateTime.Now;
				TimeSpan total = now - m_history[0].Second;
				if (total <= TimeSpan.Zero)
					return m_history[m_history.Count - 1].First ? 1f : 0f;

				TimeSpan online = TimeSpan.Zero;
				for (int i = 0; i < m_history.Count; i++)
				{
					if (m_history[i].First)
					{
						DateTime end = (i + 1 < m_history.Count) ? m_history[i + 1].Second : now;
						online += end - m_history[i].Second;
					}
				}

				return (float)(online.TotalSeconds / total.TotalSeconds);
			}
		}
	}
}
