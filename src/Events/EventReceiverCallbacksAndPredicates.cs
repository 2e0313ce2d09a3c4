/*
 * Declares callback and predicate delegate types over Event subtypes, plus one parameterless
 * boolean predicate.
 */
using ValleRia.Logging;

namespace ValleRia.Events {
	public delegate void EventReceiverCallback<E>(E _ev) where E : Event;
	public delegate bool EventReceiverPredicate<E>(E _ev) where E : Event;
	public delegate bool EventReceiverWaitPredicate();
} // end namespace
