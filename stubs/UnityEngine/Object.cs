// Stand-in for the Unity engine (UnityEngine.dll): the object model - Object, GameObject,
// Component, Transform, MonoBehaviour and ScriptableObject - with only the members the mod and
// its host call. There is no frame loop: Destroy acts at once and time moves on only through
// Time.StandInAdvance.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;

        private readonly int instanceId = ++nextInstanceId;
        private string objectName = "";
        internal bool destroyed;

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName()
        {
            return objectName;
        }

        internal virtual void SetName(string value)
        {
            objectName = value;
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            var aNull = IsNull(a);
            var bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }

            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            // Gives the bare name; Unity's ToString adds the type in parentheses after it.
            return name;
        }

        internal virtual void OnDestroyed()
        {
            destroyed = true;
        }

        public static void Destroy(Object obj)
        {
            DestroyImmediate(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }

            obj.OnDestroyed();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // A child object marks its root as kept across loads here; Unity accepts only root
                // objects and logs a warning for others.
                go.transform.root.gameObject.dontDestroyOnLoad = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Engine.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Clone(original, null, true, position, rotation);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.CallAwake(instance);
            return instance;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken;

        public GameObject gameObject => owner;

        public Transform transform => owner?.transform;

        internal override string GetName()
        {
            return owner != null ? owner.name : base.GetName();
        }

        internal override void SetName(string value)
        {
            if (owner != null)
            {
                owner.name = value;
            }
        }

        internal override void OnDestroyed()
        {
            // Destroying a Transform destroys its whole GameObject here; Unity refuses to destroy
            // a Transform and logs an error.
            if (this is Transform)
            {
                Destroy(owner);
                return;
            }

            owner?.components.Remove(this);
            base.OnDestroyed();
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public bool TryGetComponent<T>(out T component)
        {
            return owner.TryGetComponent(out component);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class MonoBehaviour : Component
    {
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.Schedule(this, methodName, time, repeatRate);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;
        internal bool isAsset;
        internal bool dontDestroyOnLoad;

        public int layer;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            components.Add(new Transform { owner = this, awoken = true });
            if (inScene)
            {
                Engine.roots.Add(this);
            }
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf => active;

        public bool activeInHierarchy =>
            !destroyed && !isAsset && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal void SetActiveSilently(bool value)
        {
            active = value;
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }

            active = value;
            // Deactivating calls nothing on the components here, where Unity sends OnDisable to
            // enabled behaviours.
            if (value)
            {
                Engine.Wake(this);
            }
        }

        internal override void OnDestroyed()
        {
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.OnDestroyed();
            }

            transform.parent?.children.Remove(transform);
            Engine.roots.Remove(this);
            foreach (var component in components)
            {
                component.destroyed = true;
            }

            base.OnDestroyed();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            if (activeInHierarchy)
            {
                component.awoken = true;
                Engine.CallAwake(component);
            }

            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        /// <summary>
        /// The object searched from is always included; below it, an object counts as active when
        /// it and its parents up to the search root are set active.
        /// </summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject gameObject, bool includeInactive, List<T> found)
        {
            found.AddRange(gameObject.components.OfType<T>());
            foreach (var child in gameObject.transform.children)
            {
                // Only activeSelf is checked, so objects under an inactive ancestor above the
                // search root are still searched; Unity uses activeInHierarchy and finds nothing
                // there unless includeInactive is set.
                if (includeInactive || child.gameObject.activeSelf)
                {
                    Collect(child.gameObject, includeInactive, found);
                }
            }
        }

        /// <summary>
        /// Calls the named method on every MonoBehaviour of this object, with the value when the
        /// method takes one argument.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                var method = Engine.FindMethod(behaviour.GetType(), methodName);
                // A component without the method is skipped silently; by default, Unity's
                // SendMessage logs an error when no component receives the message.
                if (method == null || behaviour.destroyed)
                {
                    continue;
                }

                method.Invoke(behaviour, method.GetParameters().Length == 1 ? new[] { value } : null);
            }
        }

        /// <summary>
        /// A path "a/b/c" starts at an active scene root; a single name is searched in the whole
        /// scene. Only an object active in the hierarchy is found.
        /// </summary>
        public static GameObject Find(string name)
        {
            var parts = name.Trim('/').Split('/');
            foreach (var root in Engine.roots.ToArray())
            {
                if (parts.Length == 1)
                {
                    var found = root.GetComponentsInChildren<Transform>(true)
                        .FirstOrDefault(t => t.name == name && t.gameObject.activeInHierarchy);
                    if (found != null)
                    {
                        return found.gameObject;
                    }
                }
                else if (root.name == parts[0])
                {
                    var found = root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (found != null && found.gameObject.activeInHierarchy)
                    {
                        return found.gameObject;
                    }
                }
            }

            return null;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var worldPosition = position;
            var worldRotation = rotation;
            var wasActive = gameObject.activeInHierarchy;

            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                Engine.roots.Remove(gameObject);
            }

            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            else if (!gameObject.isAsset)
            {
                Engine.roots.Add(gameObject);
            }

            // Only position and rotation are kept; localScale stays as it was, where Unity also
            // adjusts it to keep the world scale.
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }

            if (!wasActive && gameObject.activeInHierarchy)
            {
                Engine.Wake(gameObject);
            }
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>
        /// A direct child by name, or a slash path of names; inactive children are found too.
        /// </summary>
        public Transform Find(string path)
        {
            var current = this;
            foreach (var part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.name == part);
                if (current == null)
                {
                    return null;
                }
            }

            return current;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped; Unity's attribute keeps it in a header field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }
}
