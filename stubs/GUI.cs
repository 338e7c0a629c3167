// Stand-in for the engine's immediate-mode GUI (UnityEngine): GUI, its styles and skins. Nothing is
// drawn; a button reports the host's click (Host.click) when it falls inside the button's rectangle,
// and what would be drawn is listed for the host (GUI.drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft }

	public class Font : Object {}
	public class GUISkin : Object {}

	public class RectOffset
	{
		public RectOffset(int left, int right, int top, int bottom) {}
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public Font font;
		public TextAnchor alignment;
		public RectOffset padding = new RectOffset(0, 0, 0, 0);
		public bool wordWrap;

		// A style named by a string (the skin's style of that name); nothing is drawn, so a plain one does.
		public static implicit operator GUIStyle(string name) { return new GUIStyle(); }
	}

	public static class GUI
	{
		public static GUISkin skin;
		public static Color color = Color.white;
		public static int depth;

		// Groups and scroll views: where their contents' origin lies on screen, and what they clip to.
		struct Area { public Vector2 origin; public Rect clip; }
		static Stack<Area> areas = new Stack<Area>();
		static int areasFrame = -1;

		static GUI() {
			Host.resetHooks.Add(() => { skin = null; color = Color.white; depth = 0; areas.Clear(); areasFrame = -1; shown.Clear(); });
		}

		// Not engine API: the boxes, labels (their text) and textures ("") drawn this frame, placed on
		// screen, with the colour's alpha they were drawn in; the host's view of the screen.
		public struct Drawn { public Rect rect; public string text; public float alpha; }
		static List<Drawn> shown = new List<Drawn>();
		static int shownFrame = -1;
		public static List<Drawn> drawn {
			get {
				if (shownFrame != Time.frameCount) { shown.Clear(); shownFrame = Time.frameCount; }
				return shown;
			}
		}
		static void Draw(Rect position, string text)
		{
			Area a = Current;
			drawn.Add(new Drawn { rect = new Rect(a.origin.x + position.x, a.origin.y + position.y, position.width, position.height), text = text, alpha = color.a });
		}

		// A group left open by a failed OnGUI is dropped on the next frame.
		static Stack<Area> Areas() {
			if (areasFrame != Time.frameCount) { areas.Clear(); areasFrame = Time.frameCount; }
			return areas;
		}
		static Area Current {
			get { return Areas().Count > 0 ? areas.Peek() : new Area { clip = new Rect(0, 0, Screen.width, Screen.height) }; }
		}

		static void Push(Rect position, Vector2 contentOffset)
		{
			Area outer = Current;
			Rect r = new Rect(outer.origin.x + position.x, outer.origin.y + position.y, position.width, position.height);
			float x = Mathf.Max(r.xMin, outer.clip.xMin), y = Mathf.Max(r.yMin, outer.clip.yMin);
			Rect clip = new Rect(x, y, Mathf.Max(0, Mathf.Min(r.xMax, outer.clip.xMax) - x), Mathf.Max(0, Mathf.Min(r.yMax, outer.clip.yMax) - y));
			areas.Push(new Area { origin = new Vector2(r.x - contentOffset.x, r.y - contentOffset.y), clip = clip });
		}

		static void Pop() { if (Areas().Count > 0) areas.Pop(); }

		public static void BeginGroup(Rect position) { Push(position, Vector2.zero); }
		public static void EndGroup() { Pop(); }

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return BeginScrollView(position, scrollPosition, viewRect, false, false); }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			Push(position, new Vector2(scrollPosition.x - viewRect.x, scrollPosition.y - viewRect.y));
			return scrollPosition;
		}
		public static void EndScrollView() { Pop(); }

		// True when the host's click falls inside the button as placed by its groups; the click is used up.
		public static bool Button(Rect position, string text)
		{
			if (!Host.click.HasValue) return false;
			Area a = Current;
			Vector2 c = Host.click.Value;
			Rect r = new Rect(a.origin.x + position.x, a.origin.y + position.y, position.width, position.height);
			if (!r.Contains(c) || !a.clip.Contains(c)) return false;
			Host.click = null;
			return true;
		}

		public static void Label(Rect position, string text) { Draw(position, text); }
		public static void Label(Rect position, string text, GUIStyle style) { Draw(position, text); }
		public static void Box(Rect position, string text) { Draw(position, text); }
		public static void DrawTexture(Rect position, Texture image) { Draw(position, ""); }

		// No typing reaches the stand-in's fields: the text stays as it was.
		public static string TextField(Rect position, string text, int maxLength) { return text; }

		// Names matter only for keyboard focus, which nothing reads back here.
		public static void SetNextControlName(string name) {}
		public static void FocusControl(string name) {}
	}
}
