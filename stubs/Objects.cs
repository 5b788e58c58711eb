// Stand-in for the engine (UnityEngine): objects, game objects, components, scripts, transforms
// and coroutines, written from the game's calls. The engine itself is a host these machines lack.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        int instanceId = ++lastId;
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public int GetInstanceID() { return instanceId; }

        internal void NewIdentity() { instanceId = ++lastId; destroyed = false; }

        internal Object Copy() { var copy = (Object)MemberwiseClone(); copy.NewIdentity(); return copy; }

        // A destroyed object compares equal to null, as the engine's objects do.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null, bNull = b is null;
            if (aNull && bNull) return true;
            if (bNull) return a.destroyed;
            if (aNull) return b.destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !(o == null); }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        public override int GetHashCode() { return instanceId; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { if (obj != null) Host.destroyQueue.Add(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity keeps only root objects across loads and warns when given a child; this stub
            // instead marks the root of whatever object it is given.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static Object Instantiate(Object original)
        {
            // Unity can clone any Object, but this stub casts anything that is not a GameObject to
            // Component, so other objects throw InvalidCastException here.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = GameObject.CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (Object made in map.Values)
                if (made is Component c) c.CopyState(map);
            Host.Wake(copy);
            return map[original];
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeFlag = true;
        internal bool isAsset;
        internal bool keepOnLoad;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tr = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            tr.gameObject = this;
            this.components.Add(tr);
            Host.objects.Add(this);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeFlag; } }
        public bool activeInHierarchy { get { return !destroyed && activeFlag && (tr.parentT == null || tr.parentT.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            bool was = activeInHierarchy;
            activeFlag = value;
            if (was != activeInHierarchy) Host.ActivationChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in rc.types)
                    if (GetComponent(needed) == null) AddComponent(needed);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Host.Added(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component[] GetComponents(Type type)
        {
            var found = new List<Component>();
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
            return found.ToArray();
        }

        public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }

        // The object itself is always searched; inactive children are skipped.
        internal void CollectInChildren(Type type, List<Component> found, bool self)
        {
            if (!self && !activeFlag) return;
            found.AddRange(GetComponents(type));
            foreach (Transform child in tr.children) child.gameObject.CollectInChildren(type, found, false);
        }

        public Component GetComponentInChildren(Type type)
        {
            var found = new List<Component>();
            CollectInChildren(type, found, true);
            return found.Count > 0 ? found[0] : null;
        }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

        public Component[] GetComponentsInChildren(Type type)
        {
            var found = new List<Component>();
            CollectInChildren(type, found, true);
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>() { return Array.ConvertAll(GetComponentsInChildren(typeof(T)), c => (T)(object)c); }

        // Calls the named method, private or public, on every script of this object.
        public void SendMessage(string methodName, object value = null)
        {
            // By default, Unity logs an error when no script has the method; this stub does
            // nothing then, and it calls every method of that name whose parameter count fits.
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour)) continue;
                foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == methodName && m.GetParameters().Length == (value == null ? 0 : 1))
                        m.Invoke(c, value == null ? null : new[] { value });
            }
        }

        // "a/b/c" is an object c whose parent is b whose parent is a; a leading "/" anchors at a root.
        public static GameObject Find(string name)
        {
            string[] parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            foreach (GameObject go in Host.objects)
            {
                if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy || go.isAsset) continue;
                Transform t = go.tr;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parentT;
                    match = t != null && t.name == parts[i];
                }
                if (match && name.StartsWith("/") && t.parentT != null) match = false;
                if (match) return go;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // Unity throws for a tag that is not defined; this stub accepts any tag and returns an
            // empty array when no object carries it.
            return Host.objects.FindAll(go => go.tag == tag && go.activeInHierarchy && !go.isAsset).ToArray();
        }

        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = (GameObject)source.Copy();
            copy.isAsset = false;
            copy.keepOnLoad = false;
            copy.components = new List<Component>();
            map[source] = copy;
            Host.objects.Add(copy);
            foreach (Component c in source.components)
            {
                // Unity's Instantiate copies only serialized fields and leaves the others at their
                // defaults; this stub clones every field, and CopyState then remaps the
                // references.
                var cc = (Component)c.Copy();
                cc.gameObject = copy;
                cc.awoken = cc.started = cc.live = false;
                copy.components.Add(cc);
                map[c] = cc;
                if (cc is Transform t)
                {
                    copy.tr = t;
                    t.parentT = null;
                    t.children = new List<Transform>();
                }
            }
            foreach (Transform child in source.tr.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.tr.parentT = copy.tr;
                copy.tr.children.Add(childCopy.tr);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        internal bool awoken, started, live;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.tr; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public Component[] GetComponentsInChildren(Type type) { return gameObject.GetComponentsInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

        // After a copy is made, references into the copied hierarchy point at the copies, and
        // lists and arrays are the copy's own.
        internal virtual void CopyState(Dictionary<Object, Object> map)
        {
            for (Type t = GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(this);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                        f.SetValue(this, mapped);
                    else if (value is Object[] objects)
                    {
                        var copy = (Object[])objects.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy[i] != null && map.TryGetValue(copy[i], out Object item)) copy[i] = item;
                        f.SetValue(this, copy);
                    }
                    else if (value is ICloneable cloneable && !(value is string))
                        f.SetValue(this, cloneable.Clone());
                    else if (value != null && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                        f.SetValue(this, Activator.CreateInstance(f.FieldType, value));
                }
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy) Host.EnableChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Unity logs an error and does not start a coroutine on an inactive object; this stub
            // starts it anyway.
            var co = new Coroutine(this, routine);
            Host.coroutines.Add(co);
            co.Advance();
            return co;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        object waitingFor;
        int yieldFrame;
        float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal bool Ready
        {
            get
            {
                if (waitingFor is Coroutine other) return other.done;
                if (waitingFor is WaitForSeconds) return Time.time >= resumeAt;
                return Time.frameCount > yieldFrame;
            }
        }

        internal void Advance()
        {
            try
            {
                if (!routine.MoveNext()) { done = true; return; }
            }
            catch (Exception e)
            {
                done = true;
                Host.Report(owner, "coroutine", e);
                return;
            }
            waitingFor = routine.Current;
            yieldFrame = Time.frameCount;
            if (waitingFor is WaitForSeconds w) resumeAt = Time.time + w.seconds;
        }
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        Vector3 local;
        Vector3 euler;

        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            if (parentT != null) parentT.children.Remove(this);
            parentT = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays) position = world;
        }

        public Transform root { get { return parentT == null ? this : parentT.root; } }

        public Vector3 position
        {
            // Unity applies the parents' rotation and scale to the world position; this stub only
            // adds up the parents' positions, so rotated or scaled parents give other results.
            get { return parentT == null ? local : parentT.position + local; }
            set { local = parentT == null ? value : value - parentT.position; }
        }

        public Vector3 localPosition { get { return local; } set { local = value; } }
        /// <summary>
        /// In Unity, eulerAngles and rotation are world values that combine the parents' rotations;
        /// here they are the object's own angles, the same as its local ones.
        /// </summary>
        public Vector3 eulerAngles { get { return euler; } set { euler = Quaternion.Euler(value).eulerAngles; } }
        public Quaternion rotation { get { return Quaternion.Euler(euler); } set { euler = value.eulerAngles; } }

        internal Vector3 lossyScale
        {
            get
            {
                Vector3 s = parentT == null ? Vector3.one : parentT.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        /// <summary>
        /// Unity's Translate moves along the object's rotated axes by default; this stub adds the
        /// offset straight to the local position and ignores rotation.
        /// </summary>
        public void Translate(float x, float y, float z) { local += new Vector3(x, y, z); }

        // Looks among the children, inactive ones included.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                t = t.children.Find(c => c.name == part && !c.destroyed);
                if (t == null) return null;
            }
            return t;
        }

        internal override void CopyState(Dictionary<Object, Object> map) { }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            // Unity measures anchoredPosition from the anchors' reference point; this stub has no
            // anchors and reuses the local x and y.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        public RequireComponent(Type requiredComponent) { types = new[] { requiredComponent }; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }
}
