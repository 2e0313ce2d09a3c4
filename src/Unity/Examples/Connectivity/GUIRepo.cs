using System.Collections.Generic;
using UnityEngine;

namespace ValleRia.Unity.Examples.Connectivity {
	/// <summary>
	/// Stores object repository for GUI objects: rects, styles and ints
	/// </summary>
	public static class GUIRepo {
		/// <summary>
		/// Stores named rects
		/// </summary>
		private static Dictionary<string, Rect> m_rects = null;
		/// <summary>
		/// Stores named styles
		/// </summary>
		private static Dictionary<string, GUIStyle> m_styles = null;
		/// <summary>
		/// Stores named ints
		/// </summary>
		private static Dictionary<string, int> m_intSizes = null;

		/// <summary>
		/// Creates all repository objects
		/// </summary>
		static GUIRepo () {
			// Entries are added by name, and adding an existing name replaces it. Reading a name
			// that was never added throws KeyNotFoundException, so every name must be registered
			// before OnGUI reads it.
			m_styles = new Dictionary<string, GUIStyle>();
			m_rects = new Dictionary<string, Rect>();
			m_intSizes = new Dictionary<string, int>();
		}

		/// <summary>
		/// Adds a style to repo
		/// </summary>
		/// <param name="_name">Style name</param>
		/// <param name="_style">The style</param>
		public static void AddStyle(string _name, GUIStyle _style) {
			m_styles[_name] = _style;
		}


		/// <summary>
		/// Adds a rect to repo
		/// </summary>
		/// <param name="_name">Rect name</param>
		/// <param name="_rect">The rect</param>
		public static void AddRect(string _name, Rect _rect) {
			m_rects[_name] = _rect;
		}

		/// <summary>
		/// Adds an int to repo
		/// </summary>
		/// <param name="_name">Int name</param>
		/// <param name="_size">The int value</param>
		public static void AddSize(string _name, int _size) {
			m_intSizes[_name] = _size;
		}

		/// <summary>
		/// Returns a style by name
		/// </summary>
		/// <param name="_name">Style name</param>
		/// <returns>The style stored under this name</returns>
		public static GUIStyle GetStyle(string _name) {
			// The stored GUIStyle instance is returned, so changes to it show up for every later
			// caller.
			return m_styles[_name];
		}


		/// <summary>
		/// Gets a rect by name
		/// </summary>
		/// <param name="_name">Rect name</param>
		/// <returns>The rect stored under this name</returns>
		public static Rect GetRect(string _name) {
			// Rect is a struct, so the caller gets a copy.
			return m_rects[_name];
		}


		/// <summary>
		/// Gets an int by name
		/// </summary>
		/// <param name="_name">Int name</param>
		/// <returns>The int stored under this name</returns>
		public static int GetIntSize(string _name) {
			return m_intSizes[_name];
		}
	} // end class
} // end namespace
