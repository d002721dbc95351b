// Stand-in for the Unity engine's Transform and RectTransform: a parent and children, positions
// in the world and local to the parent, scale and angles. Rotation is kept but not applied.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		private Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 eulerAngles;

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value); }
		}

		/// <summary>
		/// Parenting here keeps localPosition, so the world position moves with the new parent;
		/// Unity's SetParent and the parent setter keep the world position by default.
		/// </summary>
		public void SetParent(Transform newParent)
		{
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent == null) return;
			newParent.children.Add(this);
			if (gameObject.activeInHierarchy) Engine.AwakeTree(gameObject);
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition); }
			set
			{
				if (parentTransform == null)
				{
					localPosition = value;
					return;
				}
				Vector3 s = parentTransform.lossyScale, d = value - parentTransform.position;
				localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
			}
		}

		public void SetAsLastSibling()
		{
			List<Transform> siblings = parentTransform?.children;
			if (siblings != null)
			{
				siblings.Remove(this);
				siblings.Add(this);
			}
			else
			{
				Engine.objects.Remove(gameObject);
				Engine.objects.Add(gameObject);
			}
		}
	}

	public class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }

		public Vector2 sizeDelta;

		/// <summary>
		/// Takes sizeDelta as the whole size around a centred pivot; in Unity, rect also depends on
		/// the anchors and the pivot.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			if (axis == Axis.Horizontal) sizeDelta.x = size;
			else sizeDelta.y = size;
		}
	}
}
