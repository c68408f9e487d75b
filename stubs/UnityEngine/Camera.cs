// Stands in for the Unity engine's Camera: orthographic screen/world mapping only; draws nothing.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		/// <summary>Half the view height in world units: 100 shows the game's 320x200 world on a 16:10 screen.</summary>
		public float orthographicSize = 100f;
		public float nearClipPlane = 0.3f;
		/// <summary>Viewport on the screen, normalized (0..1).</summary>
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		/// <summary>The first enabled camera of an active object tagged "MainCamera", else the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Object o in FindSceneObjectsOfType(typeof(Camera)))
				{
					Camera c = o as Camera;
					if (c == null || !c.enabled || !c.gameObject.activeInHierarchy)
						continue;
					if (c.gameObject.tag == "MainCamera")
						return c;
					if (first == null)
						first = c;
				}
				return first;
			}
		}

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}

		/// <summary>Width over height of the viewport.</summary>
		public float aspect
		{
			get
			{
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
		}

		/// <summary>Screen pixels (origin bottom-left; z = distance from the camera) to world.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect r = pixelRect;
			float nx = (position.x - r.x) / r.width * 2f - 1f;
			float ny = (position.y - r.y) / r.height * 2f - 1f;
			Vector3 local = new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, position.z);
			return transform.position + transform.rotation * local;
		}

		/// <summary>World to screen pixels (origin bottom-left); z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float sx = r.x + (local.x / (orthographicSize * aspect) + 1f) * 0.5f * r.width;
			float sy = r.y + (local.y / orthographicSize + 1f) * 0.5f * r.height;
			return new Vector3(sx, sy, local.z);
		}

		/// <summary>A ray from the near plane at that screen point, along the camera's forward axis.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(origin, transform.rotation * Vector3.forward);
		}
	}
}
