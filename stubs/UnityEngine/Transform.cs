// Stand-in of the Unity engine: Transform, the position, rotation and scale of a GameObject and its place in the hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public class Transform : Component, IEnumerable {

		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		private Vector3 _localPosition;
		private Quaternion _localRotation = Quaternion.identity;
		private Vector3 _localScale = new Vector3(1f, 1f, 1f);

		/// <summary>Takes other's place in the hierarchy (AddComponent&lt;RectTransform&gt; replaces the Transform).</summary>
		internal void ReplaceInHierarchy(Transform other) {
			_parent = other._parent;
			_children.AddRange(other._children);
			if (!ReferenceEquals(_parent, null)) {
				_parent._children[_parent._children.IndexOf(other)] = this;
			}
			foreach (Transform child in _children) {
				child._parent = this;
			}
			_localRotation = other._localRotation;
			_localScale = other._localScale;
			SetLocalPosition(other.GetLocalPosition());
		}

		/// <summary>Copies the local placement of other (Instantiate).</summary>
		internal virtual void CopyLocal(Transform other) {
			_localPosition = other._localPosition;
			_localRotation = other._localRotation;
			_localScale = other._localScale;
		}

		// ---- hierarchy ----

		public Transform parent {
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent) {
			SetParent(parent, true);
		}

		/// <summary>
		/// Moves this transform under parent (null: to the root). With worldPositionStays the world position,
		/// rotation and scale are kept, else the local ones.
		/// </summary>
		public void SetParent(Transform parent, bool worldPositionStays) {
			if (ReferenceEquals(parent, _parent)) {
				return;
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (!ReferenceEquals(_parent, null)) {
				_parent._children.Remove(this);
			}
			_parent = parent;
			if (!ReferenceEquals(parent, null)) {
				parent._children.Add(this);
			}
			if (worldPositionStays) {
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = ReferenceEquals(parent, null) ? new Vector3(1f, 1f, 1f) : parent.lossyScale;
				_localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
			EngineLoop.OnHierarchyActiveChanged(gameObject, wasActive);
		}

		private static float Divide(float a, float b) {
			return b == 0f ? a : a / b;
		}

		public Transform root {
			get {
				Transform t = this;
				while (!ReferenceEquals(t._parent, null)) {
					t = t._parent;
				}
				return t;
			}
		}

		public int childCount {
			get { return _children.Count; }
		}

		public Transform GetChild(int index) {
			return _children[index];
		}

		/// <summary>Finds a descendant by name or "a/b" path, through inactive objects too.</summary>
		public Transform Find(string n) {
			Transform current = this;
			foreach (string part in n.Split('/')) {
				Transform next = null;
				foreach (Transform child in current._children) {
					if (child.gameObject.name == part) {
						next = child;
						break;
					}
				}
				if (ReferenceEquals(next, null)) {
					return null;
				}
				current = next;
			}
			return current;
		}

		/// <summary>The index among the parent's children; for a root, among the roots of its scene.</summary>
		public int GetSiblingIndex() {
			return ReferenceEquals(_parent, null) ? EngineLoop.RootIndex(gameObject) : _parent._children.IndexOf(this);
		}

		public void SetAsFirstSibling() {
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling() {
			if (!ReferenceEquals(_parent, null)) {
				SetSiblingIndex(_parent._children.Count - 1);
			}
		}

		public void SetSiblingIndex(int index) {
			if (ReferenceEquals(_parent, null)) {
				return;
			}
			_parent._children.Remove(this);
			_parent._children.Insert(Mathf.Clamp(index, 0, _parent._children.Count), this);
		}

		public IEnumerator GetEnumerator() {
			return new List<Transform>(_children).GetEnumerator();
		}

		// ---- space ----

		public Vector3 localPosition {
			get { return GetLocalPosition(); }
			set { SetLocalPosition(value); }
		}

		/// <summary>RectTransform derives its local position from its anchors and anchoredPosition.</summary>
		internal virtual Vector3 GetLocalPosition() {
			return _localPosition;
		}

		internal virtual void SetLocalPosition(Vector3 value) {
			_localPosition = value;
		}

		public Quaternion localRotation {
			get { return _localRotation; }
			set { _localRotation = value; }
		}

		public Vector3 localScale {
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 localEulerAngles {
			get { return _localRotation.eulerAngles; }
			set { _localRotation = Quaternion.Euler(value); }
		}

		public Vector3 position {
			get { return ReferenceEquals(_parent, null) ? GetLocalPosition() : _parent.TransformPoint(GetLocalPosition()); }
			set { SetLocalPosition(ReferenceEquals(_parent, null) ? value : _parent.InverseTransformPoint(value)); }
		}

		public Quaternion rotation {
			get { return ReferenceEquals(_parent, null) ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = ReferenceEquals(_parent, null) ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>The world scale, as the product of the local scales up the hierarchy.</summary>
		public Vector3 lossyScale {
			get {
				Vector3 parentScale = ReferenceEquals(_parent, null) ? new Vector3(1f, 1f, 1f) : _parent.lossyScale;
				return Scale(parentScale, _localScale);
			}
		}

		public Vector3 forward {
			get { return rotation * new Vector3(0f, 0f, 1f); }
		}

		public Vector3 right {
			get { return rotation * new Vector3(1f, 0f, 0f); }
		}

		public Vector3 up {
			get { return rotation * new Vector3(0f, 1f, 0f); }
		}

		public Matrix4x4 localToWorldMatrix {
			get {
				Matrix4x4 local = Matrix4x4.TRS(GetLocalPosition(), _localRotation, _localScale);
				return ReferenceEquals(_parent, null) ? local : _parent.localToWorldMatrix * local;
			}
		}

		public Vector3 TransformPoint(Vector3 position) {
			Vector3 p = GetLocalPosition() + _localRotation * Scale(_localScale, position);
			return ReferenceEquals(_parent, null) ? p : _parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position) {
			Vector3 p = ReferenceEquals(_parent, null) ? position : _parent.InverseTransformPoint(position);
			Vector3 local = Quaternion.Inverse(_localRotation) * (p - GetLocalPosition());
			return new Vector3(Divide(local.x, _localScale.x), Divide(local.y, _localScale.y), Divide(local.z, _localScale.z));
		}

		/// <summary>Rotates a direction into world space (scale does not apply).</summary>
		public Vector3 TransformDirection(Vector3 direction) {
			return rotation * direction;
		}

		/// <summary>Rotates and scales a vector into world space (position does not apply).</summary>
		public Vector3 TransformVector(Vector3 vector) {
			Vector3 v = _localRotation * Scale(_localScale, vector);
			return ReferenceEquals(_parent, null) ? v : _parent.TransformVector(v);
		}

		/// <summary>Rotates by angle degrees around axis, in local space.</summary>
		public void Rotate(Vector3 axis, float angle) {
			_localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
		}

		public void LookAt(Transform target) {
			LookAt(target.position);
		}

		/// <summary>Turns the forward axis toward worldPosition, keeping world up as up.</summary>
		public void LookAt(Vector3 worldPosition) {
			Vector3 direction = worldPosition - position;
			if (direction.x != 0f || direction.y != 0f || direction.z != 0f) {
				rotation = Quaternion.LookRotation(direction, new Vector3(0f, 1f, 0f));
			}
		}

		private static Vector3 Scale(Vector3 a, Vector3 b) {
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}
	}
}
