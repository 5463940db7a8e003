using UnityEngine;

namespace Common
{
	/// <summary>
	/// Helpers shared by the panels and the world: child lookups, colours for NGUI text,
	/// positions that mark "none" (far outside any map or screen) and the UI's size.
	/// </summary>
	public static partial class GameUtil
	{
		public static readonly Vector2 Impossible_2DPosition = new Vector2(-99999f, -99999f);
		public static readonly Vector3 Impossible_3DPosition = new Vector3(-99999f, -99999f, -99999f);
		/// <summary>
		/// A rectangle (left, bottom, right, top) far outside the screen.
		/// </summary>
		public static readonly Vector4 Impossible_Position_UIDimensions = new Vector4(-99999f, -99999f, -99998f, -99998f);

		/// <summary>
		/// The component T of the object at path under parent, or null when either is missing.
		/// </summary>
		public static T GetComponent<T>(Transform parent, string path) where T : Component
		{
			if (parent == null)
			{
				return null;
			}
			Transform child = parent.Find(path);
			return child != null ? child.GetComponent<T>() : null;
		}

		public static T GetComponent<T>(GameObject parent, string path) where T : Component
		{
			return parent != null ? GetComponent<T>(parent.transform, path) : null;
		}

		/// <summary>
		/// "RRGGBB" or "RRGGBBAA" (a leading '#' allowed) as a colour; the alpha is read only
		/// when hasAlpha is set, else it is 1. Unreadable text gives white.
		/// </summary>
		public static Color HexToColor(string hex, bool hasAlpha = true)
		{
			if (string.IsNullOrEmpty(hex))
			{
				return Color.white;
			}
			if (hex[0] == '#')
			{
				hex = hex.Substring(1);
			}
			uint value;
			if (hex.Length < 6 || !uint.TryParse(hex.Substring(0, hex.Length >= 8 ? 8 : 6), System.Globalization.NumberStyles.HexNumber, null, out value))
			{
				return Color.white;
			}
			if (hex.Length < 8)
			{
				value = (value << 8) | 0xFF;
			}
			float a = hasAlpha ? (value & 0xFF) / 255f : 1f;
			return new Color(((value >> 24) & 0xFF) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, a);
		}

		/// <summary>
		/// str in the colour given as hex, in NGUI's markup: "[a6ff7aff]text[-]".
		/// </summary>
		public static string ColourStringForNGUI(string color, string str)
		{
			return "[" + color + "]" + str + "[-]";
		}

		public static string StringFormat(string format, params object[] args)
		{
			return string.Format(format, args);
		}

		/// <summary>
		/// The screen's height in UI units (the UI root's active height).
		/// </summary>
		public static int GetUIScreenHeight()
		{
			UIRoot uiRoot = UIManager.Instance.root != null ? UIManager.Instance.root.GetComponent<UIRoot>() : null;
			return uiRoot != null ? uiRoot.activeHeight : Screen.height;
		}

		/// <summary>
		/// The screen's width in UI units (the UI height scaled by the screen's aspect).
		/// </summary>
		public static int GetUIScreenWidth()
		{
			return Mathf.RoundToInt(GetUIScreenHeight() * (float)Screen.width / Screen.height);
		}

		/// <summary>
		/// Has the open panel of that type show its data again (it is disabled and enabled).
		/// </summary>
		public static void RefrashUIScene(string typeName)
		{
			UIScene scene = UIManager.Instance.FindScene(typeName);
			if (scene != null && scene.gameObject.activeSelf)
			{
				scene.gameObject.SetActive(false);
				scene.gameObject.SetActive(true);
			}
		}
	}
}
