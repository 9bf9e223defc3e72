// Stand-in for the Unity engine: immediate-mode GUI. Label, Box and DrawTexture are recorded in draw
// order for the frame, with the colours and the style's text settings, so the host can print the
// screen. Fonts and textures are named placeholders.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class Font : Object { }

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public class GUIStyle
	{
		public Font font;
		public int fontSize;
		public TextAnchor alignment;
		public bool wordWrap;
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset border = new RectOffset(0, 0, 0, 0), padding = new RectOffset(0, 0, 0, 0);
	}

	/// <summary>One thing drawn this frame: a text label or box, or a texture.</summary>
	public class GUIDraw
	{
		public Rect rect;
		public string text;
		public Texture texture, background;
		public Color color, backgroundColor, contentColor, textColor;
		public TextAnchor alignment;
		public int fontSize;
		public Font font;
	}

	public static class GUI
	{
		public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
		public static int depth;
		/// <summary>What this frame's OnGUI calls drew, in order.</summary>
		public static List<GUIDraw> drawn = new List<GUIDraw>();

		internal static void BeginFrame()
		{
			drawn = new List<GUIDraw>();
			color = backgroundColor = contentColor = Color.white;
			depth = 0;
		}

		static void Add(Rect r, string text, Texture texture, GUIStyle style)
		{
			drawn.Add(new GUIDraw { rect = r, text = text, texture = texture, color = color, backgroundColor = backgroundColor, contentColor = contentColor,
				background = style?.normal.background, textColor = style != null ? style.normal.textColor : Color.white,
				alignment = style != null ? style.alignment : TextAnchor.MiddleCenter, fontSize = style != null ? style.fontSize : 0, font = style?.font });
		}

		public static void Label(Rect position, string text, GUIStyle style) { Add(position, text, null, style); }
		public static void Box(Rect position, string text) { Add(position, text, null, null); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { Add(position, null, image, null); }
		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill); }
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	public class TextMesh : Component
	{
		public string text = "";
		public float characterSize = 1;
	}
}
