// Stand-in for UnityEngine.GameObject: a named node of the scene tree holding components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // Every GameObject of the scene (assets such as loaded prefabs are not in it), in creation order.
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset, keepOnLoad;
        bool activeValue = true;

        public Transform transform { get; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any value is kept here; Unity accepts only layers 0 to 31 and logs an error for any
        /// other.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (!asset) scene.Add(this);
        }

        public bool activeSelf => activeValue;
        public bool activeInHierarchy => activeValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (activeValue == value) return;
            bool was = activeInHierarchy;
            activeValue = value;
            MonoBehaviour.HierarchyChanged(this, was);
        }

        public Animation animation => GetComponent<Animation>();
        public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
        public Renderer renderer => GetComponent<Renderer>();

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type || c.GetType().FullName == type);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public Component GetComponentInChildren(Type type) => GetComponentsInChildren(type).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Subtree(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Subtree(includeInactive).SelectMany(g => g.components.Where(type.IsInstanceOfType)).ToArray();

        // This object and its descendants, depth first; inactive ones (and what is under them) only when asked.
        internal IEnumerable<GameObject> Subtree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in transform.children.ToArray())
                foreach (GameObject g in child.gameObject.Subtree(includeInactive)) yield return g;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            Component c = AttachComponent(componentType);
            if (c is MonoBehaviour mb) MonoBehaviour.Activate(mb);
            return c;
        }
        static ConstructorInfo Plain(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        // A script without a constructor taking no parameters is made without running its own (its field initializers
        // too), only those of the first base class that has one.
        static object Uninitialized(Type type)
        {
            object o = RuntimeHelpers.GetUninitializedObject(type);
            Type b = type.BaseType;
            while (Plain(b) == null) b = b.BaseType;
            Plain(b).Invoke(o, null);
            return o;
        }
        internal Component AttachComponent(Type type)
        {
            var c = (Component)(Plain(type) != null ? Activator.CreateInstance(type, true) : Uninitialized(type));
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        /// <summary>
        /// Scripts are called even when this object is inactive; Unity's SendMessage does not send
        /// to inactive objects.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
                received |= mb.Message(methodName, value, value != null);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (GameObject g in Subtree(false).ToArray())
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                    received |= mb.Message(methodName, parameter, parameter != null);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);

        // Find: an active object by name, or by path "a/b/c" (an object c under b under a, anywhere; "/a/b" when a is a root).
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string[] parts = name.TrimStart('/').Split('/');
            bool fromRoot = name[0] == '/';
            return scene.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && At(g.transform, parts, parts.Length - 1, fromRoot));
        }

        static bool At(Transform t, string[] parts, int i, bool fromRoot)
        {
            if (t == null || t.gameObject.name != parts[i]) return false;
            if (i == 0) return !fromRoot || t.parent == null;
            return At(t.parent, parts, i - 1, fromRoot);
        }

        // Takes this tree out of the scene as a prefab asset (no callbacks).
        internal void MakeAsset()
        {
            foreach (GameObject g in Subtree(true).ToArray()) { g.isAsset = true; scene.Remove(g); }
        }

        // Removes this object and everything under it from the scene: OnDisable, then OnDestroy, for every script.
        internal void DestroyTree()
        {
            if (destroyed) return;
            GameObject[] all = Subtree(true).ToArray();
            if (activeInHierarchy) MonoBehaviour.Deactivate(this);
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToArray()) c.DestroyComponent();
            transform.SetParentQuiet(null);
            foreach (GameObject g in all) { g.destroyed = true; scene.Remove(g); }
        }

        internal static void ResetScene()
        {
            foreach (GameObject g in scene) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
            scene.Clear();
        }
    }
}
