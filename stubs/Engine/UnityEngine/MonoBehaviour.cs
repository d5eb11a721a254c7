// Stand-in for UnityEngine.MonoBehaviour: a script component driven by the engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabled;
        internal static int suspendLifecycle;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = FindMethod(GetType(), methodName, value != null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return Coroutine.Start(this, routine, methodName);
        }
        public void StopCoroutine(string methodName) => Coroutine.Stop(c => ReferenceEquals(c.owner, this) && c.methodName == methodName);
        public void StopCoroutine(IEnumerator routine) => Coroutine.Stop(c => ReferenceEquals(c.owner, this) && c.routine == routine);
        public void StopCoroutine(Coroutine routine) => Coroutine.Stop(c => c == routine);
        public void StopAllCoroutines() => Coroutine.Stop(c => ReferenceEquals(c.owner, this));

        // Invoke: calls a method by name after a delay in game time.
        class Invocation { public MonoBehaviour owner; public string name; public float time; }
        static readonly List<Invocation> invocations = new List<Invocation>();

        public void Invoke(string methodName, float time) =>
            invocations.Add(new Invocation { owner = this, name = methodName, time = Time.time + time });
        public bool IsInvoking() => invocations.Any(i => ReferenceEquals(i.owner, this));
        public bool IsInvoking(string methodName) => invocations.Any(i => ReferenceEquals(i.owner, this) && i.name == methodName);
        public void CancelInvoke() => invocations.RemoveAll(i => ReferenceEquals(i.owner, this));
        public void CancelInvoke(string methodName) => invocations.RemoveAll(i => ReferenceEquals(i.owner, this) && i.name == methodName);

        internal static void RunInvokes()
        {
            foreach (Invocation i in invocations.ToArray())
            {
                if (i.owner.destroyed) { invocations.Remove(i); continue; }
                if (i.time > Time.time || !invocations.Contains(i)) continue;
                invocations.Remove(i);
                if (!i.owner.Message(i.name, null, false))
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
            }
        }

        // Messages: a method of the concrete class (any visibility, base classes too) called by name.
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            if (methods.TryGetValue((type, name, withArg), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition).ToList();
                found = all.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0)) ?? all.FirstOrDefault();
            }
            return methods[(type, name, withArg)] = found;
        }

        // Calls the named method if the class has one; a returned IEnumerator runs as a coroutine. False when there is none.
        internal bool Message(string name, object arg, bool withArg)
        {
            MethodInfo m = FindMethod(GetType(), name, withArg);
            if (m == null) return false;
            object result = null;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null
                    : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
                result = m.Invoke(this, args);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            if (result is IEnumerator routine && !destroyed && gameObject.activeInHierarchy) StartCoroutine(routine);
            return true;
        }
        internal bool HasMethod(string name) => FindMethod(GetType(), name, false) != null;

        // Lifecycle: Awake once the object is first active, OnEnable/OnDisable as activity or enabled changes.
        internal override void EnabledChanged()
        {
            if (suspendLifecycle > 0 || !awoken || destroyed || !gameObject.activeInHierarchy) return;
            if (enabledValue && !onEnabled) { onEnabled = true; Message("OnEnable", null, false); }
            else if (!enabledValue && onEnabled) { onEnabled = false; Message("OnDisable", null, false); }
        }

        internal static void Activate(MonoBehaviour mb)
        {
            GameObject go = mb.gameObject;
            if (suspendLifecycle > 0 || mb.destroyed || go.isAsset || !go.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; mb.Message("Awake", null, false); }
            if (mb.enabledValue && !mb.onEnabled && !mb.destroyed && go.activeInHierarchy) { mb.onEnabled = true; mb.Message("OnEnable", null, false); }
        }

        internal static void Activate(GameObject go)
        {
            if (suspendLifecycle > 0 || go.isAsset) return;
            foreach (GameObject g in go.Subtree(false).ToArray())
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray()) Activate(mb);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (GameObject g in go.Subtree(true).ToArray())
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    mb.StopAllCoroutines();
                    if (mb.onEnabled) { mb.onEnabled = false; mb.Message("OnDisable", null, false); }
                }
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (suspendLifecycle > 0) return;
            bool now = go.activeInHierarchy;
            if (!wasActive && now) Activate(go);
            else if (wasActive && !now) Deactivate(go);
        }

        internal override void DestroyComponent()
        {
            if (destroyed) return;
            StopAllCoroutines();
            CancelInvoke();
            if (onEnabled) { onEnabled = false; Message("OnDisable", null, false); }
            if (awoken) Message("OnDestroy", null, false);
            base.DestroyComponent();
        }

        // The frame's passes over the scripts of active objects.
        static IEnumerable<MonoBehaviour> Running() => GameObject.scene.ToArray()
            .Where(g => !g.destroyed && g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray());

        /// <summary>
        /// OnGUI comes through here only once per frame, whereas Unity calls OnGUI several times
        /// per frame, at least once for layout and once for repaint.
        /// </summary>
        internal static void RunUpdates(string name)
        {
            if (name == "Update")
                foreach (MonoBehaviour mb in Running().ToArray())
                    if (!mb.started && mb.awoken && mb.enabledValue && !mb.destroyed && mb.gameObject.activeInHierarchy)
                    {
                        mb.started = true;
                        mb.Message("Start", null, false);
                    }
            foreach (MonoBehaviour mb in Running().ToArray())
                if (mb.started && mb.enabledValue && !mb.destroyed && mb.gameObject.activeInHierarchy && mb.HasMethod(name))
                    mb.Message(name, null, false);
        }

        internal static void SendToAll(string name, object arg)
        {
            foreach (MonoBehaviour mb in Running().ToArray())
                if (mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) mb.Message(name, arg, true);
        }

        internal static void ResetInvokes()
        {
            invocations.Clear();
            suspendLifecycle = 0;
        }
    }
}
