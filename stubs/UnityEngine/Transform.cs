// Stand-in for the engine's Transform: a parent/child tree of local position, rotation and
// scale, with world values worked out through the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> _children = new List<Transform>();
        Transform _parent;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];

        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place, unlike Unity, which reorders roots within the scene
            // as well.
            if (_parent == null)
            {
                return;
            }
            _parent._children.Remove(this);
            _parent._children.Insert(System.Math.Min(index, _parent._children.Count), this);
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var pos = position;
            var rot = rotation;
            var scale = lossyScale;
            if (_parent != null)
            {
                _parent._children.Remove(this);
            }
            else
            {
                World.RemoveRoot(gameObject);
            }
            _parent = newParent;
            if (_parent != null)
            {
                _parent._children.Add(this);
            }
            else
            {
                World.AddRoot(gameObject);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = _parent == null ? Vector3.one : _parent.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            World.Refresh(gameObject);
        }

        static float Div(float a, float b) => b == 0 ? a : a / b;

        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = Quaternion.Inverse(rotation) * (point - position);
            var s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }

        /// <summary>
        /// Searches direct children by exact name only; unlike Unity's Transform.Find, a path such
        /// as a/b is not followed.
        /// </summary>
        public Transform Find(string childName)
        {
            foreach (var child in _children)
            {
                if (child.name == childName)
                {
                    return child;
                }
            }
            return null;
        }

        public IEnumerator GetEnumerator() => new List<Transform>(_children).GetEnumerator();
    }
}
