// Stand-in for UnityEngine.Transform: position, parent and children of a GameObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = new Quaternion(0, 0, 0, 1);
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        // World values: the parent's position plus the local one; rotations compose.
        public Vector3 position
        {
            // Unlike Unity, the parent's rotation and scale do not act on localPosition: the world
            // position is a plain sum, and the setter subtracts in the same way.
            get => parentValue == null ? localPosition : Add(parentValue.position, localPosition, 1);
            set => localPosition = parentValue == null ? value : Add(value, parentValue.position, -1);
        }
        public Quaternion rotation
        {
            get => parentValue == null ? localRotation : Mul(parentValue.rotation, localRotation);
            set => localRotation = parentValue == null ? value : Mul(Inverse(parentValue.rotation), value);
        }

        public Transform parent { get => parentValue; set => SetParent(value, true); }
        public Transform root => parentValue == null ? this : parentValue.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentValue) return;
            for (Transform p = newParent; p != null; p = p.parentValue)
                if (p == this) { Debug.LogError("A transform cannot be made a child of itself."); return; }
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            SetParentQuiet(newParent);
            // Only position and rotation are kept here; Unity also changes localScale so that the
            // world scale stays.
            if (worldPositionStays) { position = pos; rotation = rot; }
            MonoBehaviour.HierarchyChanged(gameObject, was);
        }
        internal void SetParentQuiet(Transform newParent)
        {
            parentValue?.children.Remove(this);
            parentValue = newParent;
            newParent?.children.Add(this);
        }

        // Find: a child by name, or a descendant by a path "a/b/c"; inactive children are found too.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.children.Find(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string name) => Find(name);

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = Mul(localRotation, Euler(xAngle, yAngle, zAngle));

        static Vector3 Add(Vector3 a, Vector3 b, float sign) => new Vector3(a.x + sign * b.x, a.y + sign * b.y, a.z + sign * b.z);
        static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        static Quaternion Mul(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        // Rotation by Euler angles in degrees, applied z, then x, then y.
        static Quaternion Euler(float x, float y, float z)
        {
            Quaternion Axis(float deg, float ax, float ay, float az)
            {
                double h = deg * Math.PI / 360;
                float s = (float)Math.Sin(h);
                return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(h));
            }
            return Mul(Axis(y, 0, 1, 0), Mul(Axis(x, 1, 0, 0), Axis(z, 0, 0, 1)));
        }
    }
}
