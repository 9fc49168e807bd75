// Stand-in for UnityEngine.Camera: Camera.main (named "Main Camera" or tagged MainCamera, else the first enabled) and screen <-> world conversions, orthographic and perspective.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public enum MonoOrStereoscopicEye { Left, Right, Mono }

		[SerializeField] private bool m_orthographic = false;
		[SerializeField] private float m_orthographicSize = 5f;
		[SerializeField] private float m_fieldOfView = 60f;
		[SerializeField] private float m_nearClipPlane = 0.3f;
		[SerializeField] private float m_farClipPlane = 1000f;

		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject go in GameObject.All)
				{
					if (go == null || !go.activeInHierarchy)
						continue;
					Camera cam = go.GetComponent<Camera>();
					if (cam == null || !cam.enabled)
						continue;
					if (go.name == "Main Camera" || go.tag == "MainCamera")
						return cam;
					if (first == null)
						first = cam;
				}
				return first;
			}
		}

		public bool orthographic { get { return m_orthographic; } set { m_orthographic = value; } }
		public float orthographicSize { get { return m_orthographicSize; } set { m_orthographicSize = value; } }
		public float fieldOfView { get { return m_fieldOfView; } set { m_fieldOfView = value; } }
		public float farClipPlane { get { return m_farClipPlane; } set { m_farClipPlane = value; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// Half extents of the view at distance z in front of the camera.
		private Vector2 HalfExtents(float z)
		{
			float halfHeight = m_orthographic ? m_orthographicSize : z * (float)Math.Tan(m_fieldOfView * 0.5f * Math.PI / 180.0);
			return new Vector2(halfHeight * aspect, halfHeight);
		}

		private Vector3 CameraToWorld(Vector3 local)
		{
			Quaternion rot = transform.rotation;
			return transform.position + rot * Vector3.right * local.x + rot * Vector3.up * local.y + rot * Vector3.forward * local.z;
		}

		private Vector3 WorldToCamera(Vector3 world)
		{
			Quaternion rot = transform.rotation;
			Vector3 d = world - transform.position;
			return new Vector3(Vector3.Dot(d, rot * Vector3.right), Vector3.Dot(d, rot * Vector3.up), Vector3.Dot(d, rot * Vector3.forward));
		}

		private Vector3 ViewportToWorldPoint(Vector3 viewport)
		{
			Vector2 half = HalfExtents(viewport.z);
			return CameraToWorld(new Vector3((viewport.x * 2f - 1f) * half.x, (viewport.y * 2f - 1f) * half.y, viewport.z));
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = WorldToCamera(position);
			Vector2 half = HalfExtents(local.z);
			return new Vector3((local.x / half.x + 1f) * 0.5f, (local.y / half.y + 1f) * 0.5f, local.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, m_nearClipPlane));
			Vector3 direction = m_orthographic ? transform.rotation * Vector3.forward : (origin - transform.position).normalized;
			return new Ray(origin, direction);
		}

		// Corners in camera space: bottom-left, top-left, top-right, bottom-right.
		public void CalculateFrustumCorners(Rect viewport, float z, MonoOrStereoscopicEye eye, Vector3[] outCorners)
		{
			Vector2 half = HalfExtents(z);
			float x0 = (viewport.xMin * 2f - 1f) * half.x, x1 = (viewport.xMax * 2f - 1f) * half.x;
			float y0 = (viewport.yMin * 2f - 1f) * half.y, y1 = (viewport.yMax * 2f - 1f) * half.y;
			outCorners[0] = new Vector3(x0, y0, z);
			outCorners[1] = new Vector3(x0, y1, z);
			outCorners[2] = new Vector3(x1, y1, z);
			outCorners[3] = new Vector3(x1, y0, z);
		}
	}
}
