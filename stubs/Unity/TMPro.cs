// Stand-in for the Unity package TextMesh Pro (namespace TMPro): text components that hold their text and settings and draw nothing.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public enum TextAlignmentOptions
	{
		TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264,
		Left = 513, Center = 514, Right = 516, Justified = 520,
		BottomLeft = 1025, Bottom = 1026, BottomRight = 1028,
		BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052,
		MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100,
		CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196
	}
	public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64 }
	public class TMP_FontAsset : ScriptableObject { public Material material { get; set; } }

	public abstract class TMP_Text : MaskableGraphic
	{
		string textField = "";
		public virtual string text { get { return textField; } set { textField = value ?? ""; } }
		public TMP_FontAsset font { get; set; }
		public float fontSize { get; set; } = 36;
		public FontStyles fontStyle { get; set; }
		public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
		public float lineSpacing { get; set; }
		public Vector4 margin { get; set; }
		/// <summary>
		/// Width here is a fixed half font size per character and height is one font size at any
		/// line count; TextMesh Pro measures the laid-out glyphs.
		/// </summary>
		public override float preferredWidth { get { return text.Length * fontSize * 0.5f; } }
		public override float preferredHeight { get { return fontSize; } }
		public void SetText(string value) { text = value; }
		public void SetText(string format, float arg0) { text = format.Replace("{0}", arg0.ToString()); }
	}
	public class TextMeshProUGUI : TMP_Text { }
	public class TextMeshPro : TMP_Text
	{
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
	}
}
