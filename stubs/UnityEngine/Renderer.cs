// Stands in for the Unity engine's Renderer: keeps enabled and the material; draws nothing.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Renderer : Component
	{
		// Which material each renderer owns (kept outside the fields so that a clone does not share it).
		private static readonly ConditionalWeakTable<Renderer, Material> owned = new ConditionalWeakTable<Renderer, Material>();

		private Material _material;

		public bool enabled = true;

		/// <summary>The renderer's own material: the shared one is copied (or an empty one made) on first use.</summary>
		public Material material
		{
			get
			{
				Material mine;
				if (_material == null || !owned.TryGetValue(this, out mine) || mine != _material)
				{
					_material = _material == null ? new Material() : new Material(_material);
					owned.AddOrUpdate(this, _material);
				}
				return _material;
			}
			set
			{
				_material = value;
				owned.AddOrUpdate(this, value);
			}
		}

		/// <summary>World box of the MeshFilter's mesh (position, rotation and scale of the transform).</summary>
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Bounds local = (filter != null && filter.mesh != null) ? filter.mesh.bounds : new Bounds();
				Vector3 scale = transform.lossyScale;
				Vector3 size = Vector3.Scale(local.size, scale);
				Vector3 center = transform.position + transform.rotation * Vector3.Scale(local.center, scale);
				return new Bounds(center, new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
			}
		}
	}
}
