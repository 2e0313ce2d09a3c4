using System;
using System.Collections.Generic;
using ValleRia.Tick;
using ValleRia.Utils;

namespace ValleRia.Events {
	/// <summary>
	/// A special IEventDispatcher proxy that queues up incoming events and releases them when Tick is called.
	/// 
	/// This class is used to work around Unity framework limitations (where most API calls must be called on the main thread.)
	/// It is a thread-safe dispatcher that is usable from any thread.
	/// </summary>
	/// <example>
	/// MainThreadEventDispatcher dispatcher = new MainThreadEventDispatcher();
	/// void ThreadFunc() {
	///		dispatcher.DispatchEvent(new Event(...));
	///	}
	///	// on the main thread
	///	void Update() {
	///		GlobalTick.Agent.Tick(Time.dt);
	///	}
	///	// back on the main thread
	/// </example>
	public class MainThreadEventDispatcher : IEventDispatcher, ITickListener {
		#region Private and protected variables
		/// <summary>
		/// The queue of incoming events that have yet to be dispatched
		/// </summary>
		private List<Event> m_eventQueue = null;

		/// <summary>
		/// The dispatcher we are decorating
		/// </summary>
		private EventDispatcher m_innerDispatcher = null;

		/// <summary>
		/// Object instance counter
		/// </summary>
		private InstanceCounter m_instanceCnt = null;
		#endregion

		#region Constructor 
		/// <summary>
		/// Creates a new event dispatcher
		/// </summary>
		public MainThreadEventDispatcher() {
			m_instanceCnt = new InstanceCounter(typeof(MainThreadEventDispatcher));
			m_innerDispatcher = new EventDispatcher();
			m_eventQueue = new List<Event>();
			// Registering in the constructor means GlobalTick.Agent must already be assigned when
			// an instance is created. Events queued before the first Tick are held until it runs.
			GlobalTick.Agent.AddListener(this);
		}
		#endregion

		#region IEventDispatcher implementation
		public void AddListener(IEventReceiver _listener, int _priority) {
			lock (m_innerDispatcher) {
				m_innerDispatcher.AddListener(_listener, _priority);
			}
		}

		public void AddListener(IEventReceiver _listener) {
			AddListener(_listener, 0);
		}

		public void RemoveListener(IEventReceiver _listener) {
			lock (m_innerDispatcher) {
				m_innerDispatcher.RemoveListener(_listener);
			}
		}

		public bool HasListener(IEventReceiver _listener) {
			lock (m_innerDispatcher) {
				return m_innerDispatcher.HasListener(_listener);
			}
		}

		public bool HasListener(IEventReceiver _listener, int _priority) {
			lock (m_innerDispatcher) {
				return m_innerDispatcher.HasListener(_listener, _priority);
			}
		}

		/// <summary>
		/// Queues an event which will be dispatched on the main thread.
		/// Since this class implements ITickListener, its Tick method gets called before Update() as part of the Script Lifecycle:
		/// http://docs.unity3d.com/ScriptReference/MonoBehaviour.html
		/// </summary>
		/// <param name="_event">The event to dispatch</param>
		public void DispatchEvent(Event _event) {
			// The queue has its own lock, separate from the dispatcher's, so threads queuing
			// events never wait for listeners running on the main thread.
			lock (m_eventQueue) {
				m_eventQueue.Add(_event);
			}
		}
		#endregion

		#region Tick method
		public void Tick(float _dt) {
			List<Event> eventsToDispatch = null;
			lock (m_eventQueue) {
				// Copy and clear under the lock, then dispatch outside it. Events queued while
				// listeners run, including events queued by the listeners themselves, wait for the
				// next Tick instead of extending this loop.
				eventsToDispatch = new List<Event>(m_eventQueue);
				m_eventQueue.Clear();
			}
			foreach (Event ev in eventsToDispatch) {
				// The dispatcher lock is taken once per event, so listener changes from other
				// threads can land between two events of the same batch.
				lock (m_innerDispatcher) {
					m_innerDispatcher.DispatchEvent(ev);
				}
			}
		}
		#endregion

		#region ToString 
		public override string ToString() {
			return string.Format("[MainThreadEventDispatcher {0}, InnerDispatcher={1}]", m_instanceCnt, m_innerDispatcher);
		}
		#endregion
	} // end class
} // end namespace
