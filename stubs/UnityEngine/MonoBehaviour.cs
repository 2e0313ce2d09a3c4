// Stand-in for the Unity engine (Unity can't run here): behaviours, game objects and the frame loop
// that the Unity player would run.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour
	{
		internal bool m_started;

		internal void Call(string _method)
		{
			MethodInfo method = GetType().GetMethod(_method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
				method.Invoke(this, null);
		}
	}

	public class GameObject
	{
		public string name;

		public GameObject(string _name)
		{
			name = _name;
		}

		public T AddComponent<T>() where T : MonoBehaviour, new()
		{
			T behaviour = new T();
			PlayerLoop.s_added.Add(behaviour);
			return behaviour;
		}
	}

	/// <summary>
	/// Runs frames as the Unity player does: Start once on each new behaviour, then Update and
	/// OnGUI on each. A behaviour added during a frame joins from the next frame.
	/// </summary>
	public static class PlayerLoop
	{
		internal static readonly List<MonoBehaviour> s_added = new List<MonoBehaviour>();
		private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		private static readonly Stopwatch s_clock = new Stopwatch();

		public static void RunFrame()
		{
			Time.deltaTime = s_clock.IsRunning ? (float)s_clock.Elapsed.TotalSeconds : 0f;
			s_clock.Restart();
			s_behaviours.AddRange(s_added);
			s_added.Clear();
			GUI.BeginFrame();

			foreach (MonoBehaviour behaviour in s_behaviours)
			{
				if (!behaviour.m_started)
				{
					behaviour.m_started = true;
					behaviour.Call("Start");
				}
			}
			foreach (MonoBehaviour behaviour in s_behaviours)
				behaviour.Call("Update");
			foreach (MonoBehaviour behaviour in s_behaviours)
				behaviour.Call("OnGUI");
			GUI.EndFrame();
		}
	}

	public static class Time
	{
		public static float deltaTime;
	}

	public static class Screen
	{
		public static int width = 800;
		public static int height = 600;
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		public static NetworkReachability internetReachability
		{
			get
			{
				return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
			}
		}
	}

	public static class Debug
	{
		public static void LogWarning(object _message)
		{
			Console.WriteLine("Warning: " + _message);
		}

		public static void LogError(object _message)
		{
			Console.WriteLine("Error: " + _message);
		}
	}
}
