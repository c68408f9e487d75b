// Stands in for the Unity engine's Mesh: keeps the arrays and their bounds; draws nothing.
namespace UnityEngine
{
	public class Mesh : Object
	{
		private Vector3[] _vertices = new Vector3[0];

		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		/// <summary>Setting the vertices recalculates the bounds, as Unity does.</summary>
		public Vector3[] vertices
		{
			get { return _vertices; }
			set { _vertices = value ?? new Vector3[0]; RecalculateBounds(); }
		}

		public Bounds bounds { get; set; }

		public void RecalculateBounds()
		{
			if (_vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Vector3 lo = _vertices[0], hi = _vertices[0];
			foreach (Vector3 v in _vertices)
			{
				lo = new Vector3(Mathf.Min(lo.x, v.x), Mathf.Min(lo.y, v.y), Mathf.Min(lo.z, v.z));
				hi = new Vector3(Mathf.Max(hi.x, v.x), Mathf.Max(hi.y, v.y), Mathf.Max(hi.z, v.z));
			}
			bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
		}
	}
}
