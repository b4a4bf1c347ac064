// Stand-in for the Unity engine's immediate-mode GUI (Event, GUI, GUILayout, GUIUtility, GUIStyle, GUISkin, GUIContent).
// Each draw call is written, one line with its rect and text, to the frame's screen list that the host reads;
// a Button returns true in the frame in which the host clicked a button with that text.
using System.Collections.Generic;
using System.Globalization;
using StandIn;

namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12 }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight }
	public enum TextClipping { Overflow, Clip }
	public enum FontStyle { Normal }
	public enum ImagePosition { ImageLeft }

	public class Event
	{
		public static Event current { get; set; } = new Event { type = EventType.Repaint };
		public EventType type;
		public KeyCode keyCode;
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState(), onHover = new GUIStyleState(), onActive = new GUIStyleState();
		public RectOffset padding = new RectOffset(), margin = new RectOffset(), border = new RectOffset(), overflow = new RectOffset();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public TextClipping clipping;
		public ImagePosition imagePosition;
		public bool wordWrap, richText = true, stretchWidth, stretchHeight;
		public float fixedWidth, fixedHeight;
		public Vector2 contentOffset;

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			if (other == null) return;
			name = other.name; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
			clipping = other.clipping; imagePosition = other.imagePosition; wordWrap = other.wordWrap; richText = other.richText;
			stretchWidth = other.stretchWidth; stretchHeight = other.stretchHeight; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
			contentOffset = other.contentOffset;
			normal = Copy(other.normal); hover = Copy(other.hover); active = Copy(other.active); focused = Copy(other.focused);
			onNormal = Copy(other.onNormal); onHover = Copy(other.onHover); onActive = Copy(other.onActive);
			padding = Copy(other.padding); margin = Copy(other.margin); border = Copy(other.border); overflow = Copy(other.overflow);
		}
		static GUIStyleState Copy(GUIStyleState s) { return new GUIStyleState { background = s.background, textColor = s.textColor }; }
		static RectOffset Copy(RectOffset r) { return new RectOffset(r.left, r.right, r.top, r.bottom); }

		/// A fixed width per character (half the font size, 7 at the default size) and one line's height.
		public Vector2 CalcSize(GUIContent content)
		{
			string text = content?.text ?? "";
			float size = fontSize > 0 ? fontSize : 14;
			return new Vector2(text.Length * size / 2f + padding.horizontal, size + 4 + padding.vertical);
		}
	}

	public class GUIContent
	{
		public string text = "";
		public GUIContent(string text) { this.text = text ?? ""; }
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle box = new GUIStyle { name = "box" }, label = new GUIStyle { name = "label" };
		public GUIStyle[] customStyles = new GUIStyle[0];
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
	}

	public sealed class GUILayoutOption { }

	public static class GUI
	{
		static readonly Stack<(Vector2, Rect)> groups = new Stack<(Vector2, Rect)>();
		static Vector2 offset;
		// What is drawn inside a group is clipped to it.
		static Rect clip = new Rect(-1e6f, -1e6f, 2e6f, 2e6f);
		static bool repaint;
		/// <summary>
		/// Nothing in this stub reads these tints, so changing them leaves the written lines
		/// unchanged; Unity tints the controls drawn after the change.
		/// </summary>
		public static Color color = Color.white, contentColor = Color.white, backgroundColor = Color.white;
		/// <summary>
		/// Setting enabled to false does not stop Button from reporting a click in this stub,
		/// unlike Unity, where disabled controls ignore input.
		/// </summary>
		public static bool enabled = true;
		public static int depth;
		public static GUISkin skin = new GUISkin();

		internal static void Reset() { color = contentColor = backgroundColor = Color.white; depth = 0; skin = new GUISkin(); enabled = true; }
		internal static void BeginFrame(bool isRepaint) { repaint = isRepaint; groups.Clear(); offset = Vector2.zero; clip = new Rect(-1e6f, -1e6f, 2e6f, 2e6f); GUILayout.BeginFrame(); }
		internal static void EndFrame() { repaint = false; }

		static string F(float v) { return v.ToString("0.#", CultureInfo.InvariantCulture); }
		internal static void Write(string kind, Rect r, string text)
		{
			if (!repaint) return;
			Rect a = Clip(new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height));
			if (a.width <= 0 || a.height <= 0) return;
			World.screenNow.Add(kind + " (" + F(a.x) + "," + F(a.y) + "," + F(a.width) + "," + F(a.height) + ") " + (text ?? ""));
		}
		/// True in the Repaint pass of a frame in which the host clicked a button with this text.
		internal static bool Clicked(string text) { return repaint && text != null && World.clicks.Contains(text); }
		internal static string Typed(string current) { return World.typed ?? current; }
		static string Name(Texture t) { return t == null ? "(none)" : t.name; }

		public static void Label(Rect position, string text) { Write("Label", position, text); }
		/// <summary>
		/// The style is ignored here, so a styled label is written like a plain one; Unity draws it
		/// with the style's font, colours and padding.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { Write("Label", position, text); }
		public static void Label(Rect position, Texture image) { Write("Label", position, "[" + Name(image) + "]"); }
		public static void Box(Rect position, string text) { Write("Box", position, text); }
		public static void Box(Rect position, string text, GUIStyle style) { Write("Box", position, text); }
		public static void DrawTexture(Rect position, Texture image) { Write("Texture", position, Name(image)); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { Write("Texture", position, Name(image)); }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { Write("Texture", position, Name(image)); }
		/// <summary>
		/// Unity's Button returns true while it handles the mouse-up event that ends the press, not
		/// in the Repaint pass as this stub does.
		/// </summary>
		public static bool Button(Rect position, string text) { Write("Button", position, text); return Clicked(text); }
		public static string TextField(Rect position, string text) { return TextArea(position, text, -1); }
		public static string TextArea(Rect position, string text, int maxLength)
		{
			string value = Typed(text) ?? "";
			if (maxLength >= 0 && value.Length > maxLength) value = value.Substring(0, maxLength);
			Write("TextField", position, value);
			return value;
		}
		static Rect Clip(Rect r)
		{
			float x = Mathf.Max(r.xMin, clip.xMin), y = Mathf.Max(r.yMin, clip.yMin);
			return new Rect(x, y, Mathf.Min(r.xMax, clip.xMax) - x, Mathf.Min(r.yMax, clip.yMax) - y);
		}
		public static void BeginGroup(Rect position)
		{
			groups.Push((offset, clip));
			offset += new Vector2(position.x, position.y);
			clip = Clip(new Rect(offset.x, offset.y, position.width, position.height));
		}
		public static void EndGroup() { if (groups.Count > 0) (offset, clip) = groups.Pop(); }
	}

	public static class GUIUtility
	{
		/// <summary>
		/// The body is empty in this stub, so later controls keep their rects; Unity scales the GUI
		/// matrix around the pivot.
		/// </summary>
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { }
	}

	/// Automatic layout: each control takes the next line of the current area, one line's height each.
	public static class GUILayout
	{
		static readonly Stack<(Rect, float)> areas = new Stack<(Rect, float)>();
		static Rect area;
		static float y;

		internal static void BeginFrame() { areas.Clear(); area = new Rect(0, 0, Screen.width, Screen.height); y = 0; }
		static Rect Next(string text, float height = 22f)
		{
			Rect r = new Rect(area.x, area.y + y, area.width, height);
			y += height;
			return r;
		}

		public static void BeginArea(Rect screenRect) { areas.Push((area, y)); area = screenRect; y = 0; }
		public static void EndArea() { if (areas.Count > 0) (area, y) = areas.Pop(); }
		public static void Space(float pixels) { y += pixels; }
		/// <summary>
		/// The layout options are ignored by every GUILayout control here, so a width or height
		/// option changes nothing; Unity sizes the control by them.
		/// </summary>
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Label(Next(text), text); }
		public static void Box(string text, params GUILayoutOption[] options) { GUI.Box(Next(text), text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Button(Next(text), text); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.TextField(Next(text), text); }
	}
}
