// Stands in for the Unity engine's BoxCollider: a box for Physics.Raycast; draws nothing.
using System;

namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		private Vector3 _size = Vector3.one;
		private Vector3 _center;
		private bool _fitted;

		/// <summary>Local size; when first used, fitted to the MeshFilter's mesh, as Unity does when the collider is added.</summary>
		public Vector3 size { get { Fit(); return _size; } set { Fit(); _size = value; } }
		public Vector3 center { get { Fit(); return _center; } set { Fit(); _center = value; } }

		private void Fit()
		{
			if (_fitted)
				return;
			_fitted = true;
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter != null && filter.mesh != null && filter.mesh.vertices.Length > 0)
			{
				_size = filter.mesh.bounds.size;
				_center = filter.mesh.bounds.center;
			}
		}

		/// <summary>Slab test in the collider's local space (position, rotation, scale of the transform).</summary>
		internal override float Intersect(Ray ray)
		{
			Vector3 scale = transform.lossyScale;
			if (scale.x == 0f || scale.y == 0f || scale.z == 0f)
				return -1f;
			Quaternion inv = Quaternion.Inverse(transform.rotation);
			Vector3 o = inv * (ray.origin - transform.position);
			Vector3 d = inv * ray.direction;
			o = new Vector3(o.x / scale.x, o.y / scale.y, o.z / scale.z);
			d = new Vector3(d.x / scale.x, d.y / scale.y, d.z / scale.z);
			Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, los = { lo.x, lo.y, lo.z }, his = { hi.x, hi.y, hi.z };
			for (int i = 0; i < 3; i++)
			{
				float l = Math.Min(los[i], his[i]), h = Math.Max(los[i], his[i]);
				if (Math.Abs(ds[i]) < 1E-12f)
				{
					if (os[i] < l || os[i] > h)
						return -1f;
					continue;
				}
				float t1 = (l - os[i]) / ds[i], t2 = (h - os[i]) / ds[i];
				tMin = Math.Max(tMin, Math.Min(t1, t2));
				tMax = Math.Min(tMax, Math.Max(t1, t2));
			}
			return (tMin <= tMax && tMin >= 0f) ? tMin : -1f;
		}
	}
}
