// Stand-in for the Unity engine's runtime: the scene's root objects, Awake on activation,
// Instantiate's copy of a hierarchy, and InvokeRepeating run as the host moves time on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();

        private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var method = t.GetMethods(InstanceMembers | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (method != null)
                {
                    return method;
                }
            }

            return null;
        }

        /// <summary>
        /// Runs the most derived Awake. An exception is logged and the next component goes on, as
        /// the engine does.
        /// </summary>
        internal static void CallAwake(Object target)
        {
            var awake = FindMethod(target.GetType(), "Awake");
            if (awake == null || awake.GetParameters().Length != 0)
            {
                return;
            }

            try
            {
                awake.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        /// <summary>
        /// Wakes every component not yet awake on the object and its children, once they are active
        /// in the hierarchy.
        /// </summary>
        internal static void Wake(GameObject gameObject)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            foreach (var component in gameObject.components.ToArray())
            {
                if (component.awoken || component.destroyed)
                {
                    continue;
                }

                component.awoken = true;
                CallAwake(component);
            }

            foreach (var child in gameObject.transform.children.ToArray())
            {
                Wake(child.gameObject);
            }
        }

        private class Invocation
        {
            public MonoBehaviour target;
            public MethodInfo method;
            public float due;
            public float rate;
        }

        private static readonly List<Invocation> invocations = new List<Invocation>();

        internal static void Schedule(MonoBehaviour target, string methodName, float delay, float rate)
        {
            var method = FindMethod(target.GetType(), methodName);
            if (method == null)
            {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }

            invocations.Add(new Invocation { target = target, method = method, due = Time.time + delay, rate = rate });
        }

        /// <summary>
        /// Runs each due invocation in time order; one whose component was destroyed is dropped.
        /// </summary>
        internal static void RunUntil(float end)
        {
            while (true)
            {
                invocations.RemoveAll(i => i.target == null);
                var next = invocations.Where(i => i.due <= end).OrderBy(i => i.due).FirstOrDefault();
                if (next == null)
                {
                    break;
                }

                Time.time = next.due;
                if (next.rate > 0f)
                {
                    next.due += next.rate;
                }
                else
                {
                    invocations.Remove(next);
                }

                try
                {
                    next.method.Invoke(next.target, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }

            Time.time = end;
        }

        private static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// The fields a copy carries: public and [SerializeField] ones, but no delegates or
        /// dictionaries, which the engine does not serialize.
        /// </summary>
        private static FieldInfo[] SerializedFields(Type type)
        {
            if (serializedFields.TryGetValue(type, out var fields))
            {
                return fields;
            }

            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(InstanceMembers | BindingFlags.DeclaredOnly))
                {
                    var serialized = (field.IsPublic && !field.IsDefined(typeof(NonSerializedAttribute), false)) || field.IsDefined(typeof(SerializeField), true);
                    if (!serialized || field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType) ||
                        typeof(IDictionary).IsAssignableFrom(field.FieldType))
                    {
                        continue;
                    }

                    list.Add(field);
                }
            }

            fields = list.ToArray();
            serializedFields[type] = fields;
            return fields;
        }

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is GameObject || original is Component)
            {
                var source = original as GameObject ?? ((Component)original).gameObject;
                var copy = CloneHierarchy(source, map);
                copy.name = source.name + "(Clone)";
                copy.transform.SetParent(parent, false);
                if (placed)
                {
                    copy.transform.position = position;
                    copy.transform.rotation = rotation;
                }

                Wake(copy);
                return (Object)map[original];
            }

            var clone = (Object)Activator.CreateInstance(original.GetType(), true);
            map[original] = clone;
            CopyFields(original, clone, map);
            clone.name = original.name + "(Clone)";
            return clone;
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var pairs = new List<KeyValuePair<Component, Component>>();
            var copy = CreateCopies(source, map, pairs);
            foreach (var pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
            }

            return copy;
        }

        private static GameObject CreateCopies(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject(source.name, false) { layer = source.layer };
            copy.SetActiveSilently(source.activeSelf);
            map[source] = copy;
            foreach (var component in source.components)
            {
                Component copied;
                if (component is Transform)
                {
                    copied = copy.transform;
                }
                else
                {
                    copied = (Component)Activator.CreateInstance(component.GetType(), true);
                    copied.owner = copy;
                    copy.components.Add(copied);
                }

                map[component] = copied;
                pairs.Add(new KeyValuePair<Component, Component>(component, copied));
            }

            foreach (var child in source.transform.children)
            {
                var childCopy = CreateCopies(child.gameObject, map, pairs);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }

            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (var field in SerializedFields(source.GetType()))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), map));
            }
        }

        /// <summary>
        /// Objects inside the copied hierarchy map to their copies, other engine objects stay;
        /// lists, arrays and [Serializable] classes and structs are copied deeply.
        /// </summary>
        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string)
            {
                return value;
            }

            if (value is Object unityObject)
            {
                return map.TryGetValue(unityObject, out var mapped) ? mapped : value;
            }

            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum)
            {
                return value;
            }

            // This map keeps shared references: a [Serializable] object reached from two fields
            // becomes one shared copy here. Unity's default serialization instead gives each field
            // its own copy.
            if (!type.IsValueType && map.TryGetValue(value, out var known))
            {
                return known;
            }

            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (var i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }

                return copy;
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (var item in (IList)value)
                {
                    copy.Add(CopyValue(item, map));
                }

                return copy;
            }

            if (type.IsValueType)
            {
                // The boxed value is already a copy; only its fields' references need mapping.
                CopyFields(value, value, map);
                return value;
            }

            // Here a field holding an object whose class lacks [Serializable] still points at the
            // original object in the copy. Unity does not serialize such a field, so the
            // original's value is not carried into the copy.
            if (!type.IsDefined(typeof(SerializableAttribute), false))
            {
                return value;
            }

            var instance = type.GetConstructor(InstanceMembers, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            map[value] = instance;
            CopyFields(value, instance, map);
            return instance;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Here time moves only through StandInAdvance or a due invocation. In Unity it advances on
        /// its own every frame and gives callers no setter.
        /// </summary>
        public static float time { get; internal set; }

        /// <summary>
        /// Stand-in only, not part of the engine: the host moves time on by the given seconds, and
        /// every InvokeRepeating that falls due runs in time order.
        /// </summary>
        public static void StandInAdvance(float seconds)
        {
            Engine.RunUntil(time + seconds);
        }
    }
}
