// Stand-in for the Unity engine's Transform and RectTransform: a real hierarchy with position, rotation and scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentRef;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPos = Vector3.zero;
		internal Quaternion localRot = Quaternion.identity;
		internal Vector3 localScl = Vector3.one;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value.normalized; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		Vector3 LocalToParent(Vector3 p) => localRot * Vector3.Scale(localScl, p) + localPos;
		Vector3 ParentToLocal(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(localRot) * (p - localPos);
			return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
		}
		static float Div(float a, float b) => b == 0f ? 0f : a / b;

		public Vector3 position
		{
			get { return parentRef == null ? localPos : parentRef.TransformPoint(localPos); }
			set { localPos = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentRef == null ? localRot : parentRef.rotation * localRot; }
			set { localRot = (parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value).normalized; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale => parentRef == null ? localScl : Vector3.Scale(parentRef.lossyScale, localScl);

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

		public Vector3 TransformPoint(Vector3 p) { Vector3 r = LocalToParent(p); return parentRef == null ? r : parentRef.TransformPoint(r); }
		public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
		public Vector3 InverseTransformPoint(Vector3 p) => ParentToLocal(parentRef == null ? p : parentRef.InverseTransformPoint(p));
		public Vector3 TransformDirection(Vector3 d) => rotation * d;

		public Transform parent { get { return parentRef; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentRef != null) t = t.parentRef; return t; } }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentRef) if (t == p) return true; return false; }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentRef) return;
			for (Transform t = p; t != null; t = t.parentRef) if (t == this) return;
			Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
			bool before = gameObjectRef.activeInHierarchy;
			parentRef?.children.Remove(this);
			parentRef = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			bool after = gameObjectRef.activeInHierarchy;
			if (before != after) Engine.ActivationChanged(gameObjectRef, after);
		}
		public void SetSiblingIndex(int index)
		{
			// A root transform keeps its place here, while Unity's SetSiblingIndex also reorders
			// root objects among the scene's roots.
			if (parentRef == null) return;
			parentRef.children.Remove(this);
			parentRef.children.Insert(Mathf.Clamp(index, 0, parentRef.children.Count), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }

		public Transform Find(string path)
		{
			Transform cur = this;
			foreach (string part in path.Split('/'))
			{
				cur = cur.children.FirstOrDefault(c => c.name == part);
				if (cur == null) return null;
			}
			return cur;
		}

		public void Rotate(Vector3 euler, Space space)
		{
			Quaternion q = Quaternion.Euler(euler);
			if (space == Space.Self) localRotation = localRot * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space space)
		{
			if (space == Space.Self) localRotation = localRot * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100, 100);
		/// <summary>
		/// With no anchors in this stub, the anchored position is just the local x and y, which in
		/// Unity holds only when both anchors sit at the parent's pivot.
		/// </summary>
		public Vector2 anchoredPosition { get { return new Vector2(localPosition.x, localPosition.y); } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector2 offsetMin { get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); } set { Vector2 d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); } }
		/// <summary>
		/// The rect is always sizeDelta in size here; in Unity that holds only while the anchors do
		/// not stretch.
		/// </summary>
		public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
	}
}
