// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World }

    /// <summary>Position, rotation and scale, relative to the parent; children move and turn with it.</summary>
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] private Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos = Vector3.zero;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 scale = Vector3.one;

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Vector3 localScale { get { return scale; } set { scale = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 up => rotation * Vector3.up;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        internal Transform root => parentTransform == null ? this : parentTransform.root;

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            // Only position and rotation are restored and localScale is left as it was. Unity also
            // adjusts localScale so that the world scale stays the same.
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            if (gameObject.activeInHierarchy != wasActive) Engine.ActiveChanged(gameObject, !wasActive);
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.World) rotation = turn * rotation;
            else localRot = localRot * turn;
        }

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(direction);
        }

        internal Vector3 TransformPoint(Vector3 point)
        {
            Vector3 scaled = new Vector3(point.x * scale.x, point.y * scale.y, point.z * scale.z);
            // Only this transform's own scale is applied, so a child's offset ignores its
            // grandparents' scale. Unity scales it by the product of every ancestor's scale.
            return position + rotation * scaled;
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }

        private static float Divide(float a, float b) => b == 0f ? 0f : a / b;

        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();
    }

    /// <summary>The transform of a UI element; anchoredPosition is its local x and y.</summary>
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
