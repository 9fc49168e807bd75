// Stands in for UnityEngine.Transform and RectTransform: parent chain, local/world pose, child order, Find.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		internal Transform() { }

		public bool hasChanged { get; set; }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; hasChanged = true; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = Quaternion.Normalize(value); hasChanged = true; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; hasChanged = true; } }

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return m_Parent == null ? local : m_Parent.TransformPoint(local);
		}
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}
		public Vector3 TransformVector(Vector3 v)
		{
			Vector3 local = m_LocalRotation * Vector3.Scale(m_LocalScale, v);
			return m_Parent == null ? local : m_Parent.TransformVector(local);
		}
		public Vector3 InverseTransformVector(Vector3 v)
		{
			if (m_Parent != null) v = m_Parent.InverseTransformVector(v);
			v = Quaternion.Inverse(m_LocalRotation) * v;
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public void Translate(Vector3 t) { Translate(t, Space.Self); }
		public void Translate(Vector3 t, Space relativeTo) { position += relativeTo == Space.World ? t : TransformDirection(t); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			if (relativeTo == Space.Self) localRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { Vector3 d = worldPosition - position; if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, worldUp); }
		public void LookAt(Transform target) { LookAt(target.position); }

		// ---- hierarchy ----

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
		public int childCount { get { return m_Children.Count; } }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == this || ReferenceEquals(p, m_Parent)) return;
			for (Transform t = p; t != null; t = t.m_Parent) if (t == this) return;
			GameObject go = m_GameObject;
			bool wasActive = go.activeInHierarchy;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			string oldScene = root.m_GameObject.sceneName;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null) p.m_Children.Add(this);
			else go.sceneName = oldScene;
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			hasChanged = true;
			if (go.isTemplate || go.m_Destroyed) return;
			bool nowActive = go.activeInHierarchy;
			if (!wasActive && nowActive) Lifecycle.Activate(go);
			else if (wasActive && !nowActive) Lifecycle.Deactivate(go);
		}

		public Transform GetChild(int index) { return m_Children[index]; }
		public void SetSiblingIndex(int index)
		{
			if (m_Parent == null) return;
			List<Transform> list = m_Parent.m_Children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform ch in t.m_Children) if (ch.m_GameObject.name == part) { next = ch; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
	}

	public class RectTransform : Transform
	{
		internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		internal Vector2 m_SizeDelta = new Vector2(100f, 100f);

		public Vector2 anchoredPosition { get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); } set { localPosition = new Vector3(value.x, value.y, m_LocalPosition.z); } }
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
		public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
		public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
		public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }
		public Rect rect { get { return new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y); } }

	}
}
