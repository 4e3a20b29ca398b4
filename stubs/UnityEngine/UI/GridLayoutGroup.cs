// Stand-in of the Unity engine: GridLayoutGroup, a grid layout's cell settings (no layout runs here).
namespace UnityEngine.UI
{
	public class GridLayoutGroup : LayoutGroup
	{
		public enum Constraint
		{
			Flexible,
			FixedColumnCount,
			FixedRowCount
		}

		[SerializeField] private Vector2 _cellSize = new Vector2(100f, 100f);
		[SerializeField] private Vector2 _spacing = Vector2.zero;
		[SerializeField] private Constraint _constraint = Constraint.Flexible;
		[SerializeField] private int _constraintCount = 2;

		public Vector2 cellSize { get { return _cellSize; } set { _cellSize = value; } }
		public Vector2 spacing { get { return _spacing; } set { _spacing = value; } }
		public Constraint constraint { get { return _constraint; } set { _constraint = value; } }
		/// <summary>Columns or rows of a fixed constraint, at least 1.</summary>
		public int constraintCount { get { return _constraintCount; } set { _constraintCount = Mathf.Max(1, value); } }
	}
}
