using System;
using ValleRia.Network.Connectivity.Events;
using ValleRia.Tick;

namespace ValleRia.Network.Connectivity
{
	/// <summary>
	/// Dispatches a DetectionDirective each time the interval has passed in the agent's ticks; with
	/// a zero interval, on every tick.
	/// </summary>
	public class TickBasedScheduler : AbstractDetectionScheduler, ITickListener
	{
		private readonly TickAgent m_agent;
		private readonly TimeSpan m_interval;
		private bool m_running;
		private float m_elapsedSec;

		public TickBasedScheduler(TickAgent _agent, TimeSpan _interval)
		{
			m_agent = _agent;
			m_interval = _interval;
		}

		public override bool IsRunning
		{
			get { return m_running; }
		}

		public override void Start()
		{
			if (!m_running)
			{
				m_running = true;
				m_elapsedSec = 0f;
				m_agent.AddListener(this);
			}
		}

		public override void Stop()
		{
			m_running = false;
			m_agent.RemoveListener(this);
		}

		public void Tick(float _dt)
		{
			m_elapsedSec += _dt;
			if (m_elapsedSec >= m_interval.TotalSeconds)
			{
				m_elapsedSec = 0f;
				DispatchEvent(new DetectionDirective());
			}
		}
	}
}
