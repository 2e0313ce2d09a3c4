// Stand-in for the Unity engine's immediate-mode GUI (Unity can't run here): it draws nothing and
// records the text of each frame instead, labels as their text and buttons as [label].
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public static GUISkin skin = new GUISkin();

		private static readonly List<string> s_drawing = new List<string>();
		private static string s_pressRequest;
		private static string s_pressed;

		/// <summary>
		/// The text that the last complete frame drew, one item a line.
		/// </summary>
		public static string Drawn { get; private set; } = "";

		/// <summary>
		/// Presses the button with this label in the next frame.
		/// </summary>
		public static void Press(string _label)
		{
			s_pressRequest = _label;
		}

		internal static void BeginFrame()
		{
			s_drawing.Clear();
			s_pressed = s_pressRequest;
			s_pressRequest = null;
		}

		internal static void EndFrame()
		{
			Drawn = string.Join("\n", s_drawing.ToArray());
		}

		public static void Label(Rect _position, string _text, GUIStyle _style)
		{
			s_drawing.Add(_text);
		}

		public static bool Button(Rect _position, string _text)
		{
			s_drawing.Add("[" + _text + "]");
			return _text == s_pressed;
		}
	}

	public class GUISkin
	{
		public GUIStyle button = new GUIStyle();
	}

	public class GUIStyle
	{
		public int fontSize;
		public FontStyle fontStyle;
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public enum FontStyle
	{
		Normal,
		Bold
	}

	public struct Color
	{
		public static readonly Color white = new Color(1f, 1f, 1f);

		public float r;
		public float g;
		public float b;

		public Color(float _r, float _g, float _b)
		{
			r = _r;
			g = _g;
			b = _b;
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float _x, float _y, float _width, float _height)
		{
			x = _x;
			y = _y;
			width = _width;
			height = _height;
		}
	}
}
