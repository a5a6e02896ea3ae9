// Plain stand-in of the engine's objects, components and transforms, written for this project's
// scripts; not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public string name
        {
            get { return this is Component c && c.gameObject is not null ? c.gameObject.name : objectName; }
            set { if (this is Component c && c.gameObject is not null) c.gameObject.name = value; else objectName = value; }
        }

        public HideFlags hideFlags { get; set; }

        static bool Alive(Object o) { return o is not null && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !Alive(a), bNull = !Alive(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive(this); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name; }

        /// <summary>Copies the object's fields; engine types with collections of their own copy them here.</summary>
        internal virtual Object CloneObject() { return (Object)MemberwiseClone(); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (obj is not null) EngineLoop.ScheduleDestroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // For a child, the root of its tree is marked here; Unity acts only on root objects
            // and warns when it is given a child.
            if (go is not null) go.transform.root.gameObject.persistent = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return EngineLoop.Instantiate(original, null, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return EngineLoop.Instantiate(original, null, position, rotation); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return EngineLoop.Instantiate(original, parent, null, null); }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> res = new List<T>();
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) res.Add(g);
                foreach (Component c in go.components)
                    if (c is T t && (c is not Behaviour b || b.enabled)) res.Add(t);
            }
            return res.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        internal bool persistent;
        bool active = true;

        public int layer;
        public string tag = "Untagged";
        Transform ownTransform;
        public Transform transform
        {
            get { if (destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it."); return ownTransform; }
            internal set { ownTransform = value; }
        }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            if (register)
            {
                inScene = true;
                EngineLoop.Register(this);
            }
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            // Only a switch into the active hierarchy calls the loop; turning an object off sends
            // no OnDisable here, unlike Unity.
            if (!was && activeInHierarchy) EngineLoop.WakeTree(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            if (c is RectTransform rt)
            {
                Transform old = transform;
                rt.localPosition = old.localPosition;
                rt.localRotation = old.localRotation;
                components.Remove(old);
                transform = rt;
                rt.gameObject = this;
                components.Insert(0, rt);
                rt.TakeOver(old);
                old.destroyed = true;
                return c;
            }
            // RequireComponent attributes on T are not read here, so nothing they name is added,
            // while Unity adds those components as well.
            Attach(c);
            EngineLoop.Woken(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> res = new List<T>();
            foreach (Component c in components)
                if (c is T t) res.Add(t);
            return res.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> res = new List<T>();
            Collect(this, res, true);
            return res.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> res, bool self)
        {
            if (!self && !go.activeSelf) return;
            foreach (Component c in go.components)
                if (c is T t) res.Add(t);
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, res, false);
        }

        /// <summary>
        /// Inactive objects on the way up are searched as well; Unity's form without arguments
        /// skips them.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t is not null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && EngineLoop.Send(mb, methodName, value)) received = true;
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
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
                OnEnabledChanged();
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && gameObject is not null && gameObject.activeInHierarchy; } }

        internal virtual void OnEnabledChanged()
        {
            // Disabling sends no OnDisable in this stub; Unity calls it on an awake script of an
            // active object.
            if (isEnabled && this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy)
                EngineLoop.Send(mb, "OnEnable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        internal override Object CloneObject()
        {
            MonoBehaviour copy = (MonoBehaviour)base.CloneObject();
            copy.awoken = false;
            copy.started = false;
            return copy;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root { get { return parentTransform is null ? this : parentTransform.root; } }
        public IEnumerator GetEnumerator() { return children.GetEnumerator(); }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            // Only position and rotation are kept; localScale stays as it was, whereas Unity also
            // adjusts it to keep the world scale.
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            EngineLoop.SetInScene(gameObject, newParent is null ? gameObject.inScene : newParent.gameObject.inScene);
        }

        internal void TakeOver(Transform old)
        {
            parentTransform = old.parentTransform;
            if (parentTransform is not null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (Transform c in children) c.parentTransform = this;
        }

        internal void Adopt(Transform child)
        {
            child.parentTransform = this;
            children.Add(child);
        }

        public Vector3 position
        {
            // Scale is left out: no localScale enters the world position here, while Unity
            // multiplies the parent's scale in.
            get { return parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
            set { localPosition = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation
        {
            get { return parentTransform is null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
        /// <summary>
        /// This transform's scale is not applied to the point, unlike Unity's TransformPoint.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point) { return position + rotation * point; }

        /// <summary>A child by name, or a path of names separated by '/'.</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in current.children)
                    if (c.gameObject.name == part) { next = c; break; }
                if (next is null) return null;
                current = next;
            }
            return current;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    /// <summary>
    /// The tooltip text is dropped; Unity's attribute keeps it in its tooltip field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    /// <summary>
    /// The bounds are dropped; Unity's attribute keeps them in its min and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
}
