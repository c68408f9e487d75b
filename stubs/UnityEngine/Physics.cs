// Stands in for the Unity engine's Physics: ray casts against box colliders; draws nothing.
namespace UnityEngine
{
	public static class Physics
	{
		/// <summary>The nearest enabled collider of an active object in the layer mask, within the distance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (Object o in Object.FindSceneObjectsOfType(typeof(Collider)))
			{
				Collider c = o as Collider;
				if (c == null || !c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				float t = c.Intersect(ray);
				if (t < 0f || t > distance || t >= best)
					continue;
				best = t;
				hitInfo = new RaycastHit { collider = c };
			}
			return hitInfo.collider != null;
		}
	}
}
