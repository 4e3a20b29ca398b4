// Stand-in of the Unity engine: TextGenerator, a Text's layout: no layout runs here, so every character is visible.
namespace UnityEngine
{
	public class TextGenerator
	{
		private readonly System.Func<string> _text;

		public TextGenerator() : this(() => string.Empty) { }

		internal TextGenerator(System.Func<string> text) { _text = text; }

		private string current { get { return _text() ?? string.Empty; } }

		public int characterCount { get { return current.Length; } }
		public int characterCountVisible { get { return current.Length; } }
		public int lineCount { get { return current.Length == 0 ? 0 : current.Split('\n').Length; } }
	}
}
