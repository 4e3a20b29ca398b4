// Stand-in of the Unity engine: Text, a UI label (kept, not drawn).
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		[SerializeField] private string _text = string.Empty;
		[SerializeField] private Font _font;
		[SerializeField] private int _fontSize = 14;
		[SerializeField] private FontStyle _fontStyle = FontStyle.Normal;
		[SerializeField] private TextAnchor _alignment = TextAnchor.UpperLeft;
		[SerializeField] private HorizontalWrapMode _horizontalOverflow = HorizontalWrapMode.Wrap;
		[SerializeField] private VerticalWrapMode _verticalOverflow = VerticalWrapMode.Truncate;
		[SerializeField] private bool _resizeTextForBestFit;
		[SerializeField] private bool _supportRichText = true;
		private TextGenerator _generator;

		public virtual string text { get { return _text; } set { _text = value ?? string.Empty; } }
		public Font font { get { return _font; } set { _font = value; } }
		public int fontSize { get { return _fontSize; } set { _fontSize = value; } }
		public FontStyle fontStyle { get { return _fontStyle; } set { _fontStyle = value; } }
		public TextAnchor alignment { get { return _alignment; } set { _alignment = value; } }
		public HorizontalWrapMode horizontalOverflow { get { return _horizontalOverflow; } set { _horizontalOverflow = value; } }
		public VerticalWrapMode verticalOverflow { get { return _verticalOverflow; } set { _verticalOverflow = value; } }
		public bool resizeTextForBestFit { get { return _resizeTextForBestFit; } set { _resizeTextForBestFit = value; } }
		public bool supportRichText { get { return _supportRichText; } set { _supportRichText = value; } }

		/// <summary>The layout of the current text.</summary>
		public TextGenerator cachedTextGenerator {
			// The counts are re-read from _text at each query, so they follow every change at
			// once. Unity's cached generator keeps the last layout it was populated with, which
			// uses font, size and wrap settings.
			get { return _generator ?? (_generator = new TextGenerator(() => _text)); }
		}
	}
}
