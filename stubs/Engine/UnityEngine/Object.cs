// Stand-in for UnityEngine.Object (the Unity engine is not here): the base of every engine object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Engine object whose == and bool conversion treat a destroyed object as null. Destroy only
    /// queues the object with a due time, and ProcessDestroys later runs DestroyNow on the entries
    /// that are due. Instantiate copies through Cloner, which builds the whole tree with lifecycle
    /// calls suspended, copies fields with references into the tree remapped, then activates the
    /// copy.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        static readonly List<(Object obj, float time)> pendingDestroys = new List<(Object, float)>();

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object ob ? this == ob : o == null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // Instantiate: a deep copy of a GameObject tree (or of a component's GameObject); other objects are copied field by field.
        public static Object Instantiate(Object original)
        {
            if (original is GameObject go) return Cloner.Clone(go);
            if (original is Component c)
            {
                var map = new Dictionary<Object, Object>();
                Cloner.Clone(c.gameObject, map);
                return map[c];
            }
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            // A plain object is copied field by field, so it shares every reference-type field
            // with the original, while Unity gives the clone its own copy of the serialized data.
            var copy = (Object)original.MemberwiseClone();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Instantiate(original);
            Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }

        public static void DestroyObject(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            pendingDestroys.Add((obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj) => DestroyNow(obj);
        /// <summary>
        /// allowDestroyingAssets is ignored and any object is destroyed, whereas Unity refuses to
        /// destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in GameObject.scene.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }

        // Runs the destroys that are due (called at the end of each frame).
        internal static void ProcessDestroys()
        {
            for (int i = 0; i < pendingDestroys.Count; i++)
            {
                var (obj, time) = pendingDestroys[i];
                if (time > Time.time) continue;
                pendingDestroys.RemoveAt(i--);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Transform) Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead.");
            else if (obj is Component c) c.DestroyComponent();
            else obj.destroyed = true;
        }

        internal static void ResetDestroys() => pendingDestroys.Clear();
    }

    // Copies a GameObject tree with its components, remapping references that point inside the copied tree.
    static class Cloner
    {
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            return Clone(original, map);
        }

        internal static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy;
            MonoBehaviour.suspendLifecycle++;
            try
            {
                copy = CopyTree(original, null, map);
                copy.name = original.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
            }
            finally { MonoBehaviour.suspendLifecycle--; }
            MonoBehaviour.Activate(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(original.name);
            map[original] = go;
            go.layer = original.layer;
            go.SetActive(original.activeSelf);
            Transform s = original.transform, t = go.transform;
            map[s] = t;
            if (parent != null) t.SetParent(parent, false);
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            foreach (Component c in original.components)
            {
                if (c is Transform) continue;
                map[c] = go.AttachComponent(c.GetType());
            }
            foreach (Transform child in s.children.ToArray()) CopyTree(child.gameObject, t, map);
            return go;
        }

        static bool EngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // Game scripts keep only their serialized fields (public or [SerializeField]); engine parts copy their whole state.
                    if (!EngineType(t) && !f.IsPublic && !f.GetCustomAttributes(true).Any(a => a.GetType().Name == "SerializeFieldAttribute")) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                }
            if (src is Behaviour sb) ((Behaviour)dst).enabledValue = sb.enabledValue;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (depth > 8) return v;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            Type type = v.GetType();
            if (v is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object e in list) copy.Add(CopyValue(e, map, depth + 1));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && type.GetConstructor(Type.EmptyTypes) != null && !typeof(IEnumerable).IsAssignableFrom(type))
            {
                object copy = Activator.CreateInstance(type);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
                return copy;
            }
            // Anything else, such as a Dictionary or an instance of a class without
            // [Serializable], stays shared with the original, whereas Unity does not serialize
            // such fields and leaves the clone its own value.
            return v;
        }
    }
}
