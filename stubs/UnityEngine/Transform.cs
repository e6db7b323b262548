// Stand-in for Unity's Transform and RectTransform: a hierarchy of local position, rotation and
// scale, with world values through the parents. Setting parent keeps the world position, rotation
// and scale, as in Unity.

using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		Vector3 localPos = Vector3.zero;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;
		Transform parentTrans;
		internal readonly List<Transform> children = new List<Transform> ();

		public Vector3 localPosition {
			get { return localPos; }
			set { localPos = value; }
		}

		public Quaternion localRotation {
			get { return localRot; }
			set { localRot = value; }
		}

		public Vector3 localScale {
			get { return localScl; }
			set { localScl = value; }
		}

		public Transform parent {
			get { return parentTrans; }
			set {
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				bool wasActive = gameObject.activeInHierarchy;
				Attach (value);
				localPos = value == null ? pos : value.InverseTransformPoint (pos);
				localRot = value == null ? rot : Quaternion.Inverse (value.rotation) * rot;
				localScl = value == null ? scale : Divide (scale, value.lossyScale);
				if (!wasActive)
					Engine.Activated (gameObject);
			}
		}

		internal void Attach (Transform newParent)
		{
			if (parentTrans != null)
				parentTrans.children.Remove (this);
			parentTrans = newParent;
			if (newParent != null)
				newParent.children.Add (this);
		}

		internal void CopyLocal (Transform t)
		{
			localPos = t.localPos;
			localRot = t.localRot;
			localScl = t.localScl;
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild (int index)
		{
			return children [index];
		}

		public Vector3 position {
			get { return parentTrans == null ? localPos : parentTrans.TransformPoint (localPos); }
			set { localPos = parentTrans == null ? value : parentTrans.InverseTransformPoint (value); }
		}

		public Quaternion rotation {
			get { return parentTrans == null ? localRot : parentTrans.rotation * localRot; }
			set { localRot = parentTrans == null ? value : Quaternion.Inverse (parentTrans.rotation) * value; }
		}

		/// <summary>
		/// Internal here, while Unity's lossyScale is public.
		/// </summary>
		internal Vector3 lossyScale {
			get { return parentTrans == null ? localScl : Vector3.Scale (parentTrans.lossyScale, localScl); }
		}

		public void Rotate (Vector3 eulers)
		{
			localRot = localRot * Quaternion.Euler (eulers);
		}

		Vector3 TransformPoint (Vector3 p)
		{
			Vector3 local = localPos + localRot * Vector3.Scale (localScl, p);
			return parentTrans == null ? local : parentTrans.TransformPoint (local);
		}

		Vector3 InverseTransformPoint (Vector3 p)
		{
			Vector3 local = parentTrans == null ? p : parentTrans.InverseTransformPoint (p);
			return Divide (Quaternion.Inverse (localRot) * (local - localPos), localScl);
		}

		// A zero scale maps everything to 0 rather than to infinity.
		static Vector3 Divide (Vector3 a, Vector3 b)
		{
			return new Vector3 (b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}
	}

	public class RectTransform : Transform
	{
		/// <summary>
		/// Here this is just the local x and y. In Unity it is the pivot's offset from the anchors,
		/// which in general differs from localPosition.
		/// </summary>
		public Vector2 anchoredPosition {
			get { return localPosition; }
			set { localPosition = new Vector3 (value.x, value.y, localPosition.z); }
		}
	}
}
