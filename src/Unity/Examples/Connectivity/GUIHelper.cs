using System;
using UnityEngine;

namespace ValleRia.Unity.Examples.Connectivity {
	/// <summary>
	/// GUI helper class for the sample scenes
	/// </summary>
	public static class GUIHelper {
		private const float LEFT_X = 30f;
		private const float RIGHT_X = 230f;

		public const string S_TITLE = "title";
		public const string S_HEADER = "header";
		public const string S_LABEL = "label";
		public const string S_NORMAL = "normal";

		public const string R_TITLE = "title";
		public const string R_DETECT_BTN = "detect_btn";

		public const string R_CONFIG_H = "config_header";
		public const string R_GENERIC_H = "generic_detector_header";
		public const string R_BACKEND_H = "backend_detector_header";

		public const string R_CONFIG_LBL = "config_label";
		public const string R_GENERIC_LBL = "generic_detector_label";
		public const string R_BACKEND_LBL = "backend_detector_label";

		public const string R_CONFIG_TXT = "config_text";
		public const string R_GENERIC_TXT = "generic_detector_text";
		public const string R_BACKEND_TXT = "backend_detector_text";

		/// <summary>
		/// True if static ctor has run
		/// </summary>
		private static bool s_initialized = false;

		/// <summary>
		/// Static ctor
		/// </summary>
		static GUIHelper() {
			// The static constructor runs on first use of GUIHelper. All styles and rects are
			// sized from the screen dimensions at that moment and do not follow a later resolution
			// change.
			CreateStyles();
			CreateRects();
		}

		/// <summary>
		/// Initializes GUIHelper. Must be called from MonoBehaviour.OnGUI
		/// </summary>
		public static void Init() {
			// This is kept out of the static constructor because GUI.skin may only be used while
			// OnGUI runs.
			if (!s_initialized) {
				// GUI.skin.button is the skin's own style object, so these changes apply to every
				// button drawn with the current skin.
				GUIStyle guiStyle = GUI.skin.button;
				guiStyle.fontSize = AdjustSize(13);
				guiStyle.fontStyle = FontStyle.Bold;
				GUI.skin.button = guiStyle;

				s_initialized = true;
			}
		}

		/// <summary>
		/// Creates all GUI styles
		/// </summary>
		private static void CreateStyles() {
			// main scene title style
			GUIStyle titleStyle = new GUIStyle();
			titleStyle.fontSize = AdjustSize(22);
			titleStyle.normal.textColor = new Color(0xf6 / 255f, 0x79 / 255f, 0x07 / 255f);
			titleStyle.fontStyle = FontStyle.Bold;
			GUIRepo.AddStyle(S_TITLE, titleStyle);

			// header style
			GUIStyle headerStyle = new GUIStyle();
			headerStyle.fontSize = AdjustSize(16);
			headerStyle.fontStyle = FontStyle.Bold;
			headerStyle.normal.textColor = new Color(0x50 / 255f, 0x9b / 255f, 0xc8 / 255f);
			GUIRepo.AddStyle(S_HEADER, headerStyle);

			//label style
			GUIStyle labelStyle = new GUIStyle();
			labelStyle.fontSize = AdjustSize(14);
			labelStyle.fontStyle = FontStyle.Bold;
			labelStyle.normal.textColor = new Color(0xa5 / 255f, 0xc3 / 255f, 0xe1 / 255f);
			GUIRepo.AddStyle(S_LABEL, labelStyle);

			GUIStyle normalStyle = new GUIStyle();
			normalStyle.fontSize = AdjustSize(14);
			normalStyle.normal.textColor = Color.white;
			GUIRepo.AddStyle(S_NORMAL, normalStyle);
		}

		private static void CreateRects () {
			// Rects are given in an 800 by 600 layout and scaled to the screen by AdjustRect.
			GUIRepo.AddRect(R_TITLE, AdjustRect(new Rect(LEFT_X, LEFT_X, 400, 50)));
			GUIRepo.AddRect(R_DETECT_BTN, AdjustRect(new Rect(520, 34, 160, 42)));

			GUIRepo.AddRect(R_CONFIG_H, AdjustRect(new Rect(LEFT_X, 76, 400, 120)));
			GUIRepo.AddRect(R_CONFIG_LBL, AdjustRect(new Rect(LEFT_X, 100, 500, 80)));
			GUIRepo.AddRect(R_CONFIG_TXT, AdjustRect(new Rect(RIGHT_X, 100, 500, 80)));

			GUIRepo.AddRect(R_GENERIC_H, AdjustRect(new Rect(LEFT_X, 184, 400, 120)));
			GUIRepo.AddRect(R_GENERIC_LBL, AdjustRect(new Rect(LEFT_X, 208, 500, 80)));
			GUIRepo.AddRect(R_GENERIC_TXT, AdjustRect(new Rect(RIGHT_X, 208, 500, 80)));

			GUIRepo.AddRect(R_BACKEND_H, AdjustRect(new Rect(LEFT_X, 388, 400, 120)));
			GUIRepo.AddRect(R_BACKEND_LBL, AdjustRect(new Rect(LEFT_X, 414, 500, 80)));
			GUIRepo.AddRect(R_BACKEND_TXT, AdjustRect(new Rect(RIGHT_X, 414, 500, 80)));
		}

		/// <summary>
		/// Shows the scene title
		/// </summary>
		/// <param name="_title">The title</param>
		public static void ShowSceneTitle(string _title) {
			GUI.Label(GUIRepo.GetRect(R_TITLE), _title, GUIRepo.GetStyle(S_TITLE));
		}

		#region Utils
		/// <summary>
		/// Adjusts a rect's size based on screen dimensions
		/// </summary>
		/// <param name="_rect">The original rect</param>
		/// <returns>The resized size</returns>
		public static Rect AdjustRect(Rect _rect) {
			// Each axis scales independently, so the aspect ratio follows the screen: Rect(30, 30,
			// 400, 50) on a 1600 by 900 screen becomes (60, 45, 800, 75).
			float w = _rect.width / 800.0f * Screen.width;
			float h = _rect.height / 600.0f * Screen.height;
			float x = _rect.x / 800.0f * Screen.width;
			float y = _rect.y / 600.0f * Screen.height;
			return new Rect(x, y, w, h);
		}

		/// <summary>
		/// Returns the adjusted size based on screen dimensions
		/// </summary>
		/// <param name="_size">The original size</param>
		/// <returns>The resized size</returns>
		public static int AdjustSize(int _size) {
			// Font sizes follow screen width only. _size * Screen.width is integer math done
			// before the division: 14 at 1024 wide gives 14336 / 800 = 17.92, rounded to 18.
			return (int)Math.Round(_size * Screen.width / 800.0f);
		}
		#endregion
	} // end class
} // end namespace
