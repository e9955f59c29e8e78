// Stand-in for Unity's serializer (engine core): default-filled serialized fields and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            // Fields marked [NonSerialized] are not excluded here, unlike Unity's serializer,
            // which skips them.
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && t != typeof(string);

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>Gives null serialized fields the value the engine's serializer would: an empty instance.</summary>
        internal static void FillDefaults(object target)
        {
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t)) f.SetValue(target, Activator.CreateInstance(t));
                else if (IsSerializableClass(t))
                {
                    var value = Activator.CreateInstance(t, true);
                    FillDefaults(value);
                    f.SetValue(target, value);
                }
            }
        }

        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            var sourceObject = original is Component c ? c.gameObject : original as GameObject;
            if (sourceObject is null) throw new ArgumentException("Only GameObjects and components can be instantiated");
            var map = new Dictionary<object, object>();
            var copy = CloneHierarchy(sourceObject, map);
            copy.name = sourceObject.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                CopyFields(pair.Key, pair.Value, map);

            var tr = copy.transform;
            if (parent != null) tr.SetParent(parent, false);
            if (position.HasValue) { tr.position = position.Value; tr.rotation = rotation.Value; }
            else if (parent is null) { tr.localPosition = sourceObject.transform.position; tr.localRotation = sourceObject.transform.rotation; }
            if (copy.activeInHierarchy) Lifecycle.Activate(copy);
            return original is GameObject ? (T)(object)copy : (T)map[original];
        }

        static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer };
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var component in source.Components.Where(x => !(x is Transform) && !x.IsDestroyed))
            {
                var cc = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(cc);
                map[component] = cc;
            }
            foreach (var child in source.transform.Children)
            {
                var childCopy = CloneHierarchy(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        /// <summary>The game's scripts copy their serialized fields; the engine's own components (stand-ins) all their state.</summary>
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).SetEnabledSilently(b.enabled);
            var fields = from.GetType().Assembly == typeof(Object).Assembly ? AllStateFields(from.GetType()) : SerializedFields(from.GetType());
            foreach (var f in fields)
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
        }

        static IEnumerable<FieldInfo> AllStateFields(Type type)
        {
            for (var t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) yield return f;
        }

        static bool IsUnityEvent(Type t) => t != null && (t.Namespace == "UnityEngine.Events" || IsUnityEvent(t.BaseType));

        static object CopyValue(object value, Type type, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is string || type.IsPrimitive || type.IsEnum) return value;
            if (value is Array array)
            {
                var result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(CopyValue(array.GetValue(i), array.GetType().GetElementType(), map), i);
                return result;
            }
            if (IsList(value.GetType()))
            {
                var list = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in (IList)value) list.Add(CopyValue(item, value.GetType().GetGenericArguments()[0], map));
                return list;
            }
            if (IsUnityEvent(value.GetType())) return Activator.CreateInstance(value.GetType(), true);
            if (IsSerializableClass(value.GetType()) || value.GetType().IsValueType && !value.GetType().IsPrimitive)
            {
                var copy = value.GetType().IsValueType ? value : Activator.CreateInstance(value.GetType(), true);
                foreach (var f in SerializedFields(value.GetType())) f.SetValue(copy, CopyValue(f.GetValue(value), f.FieldType, map));
                return copy;
            }
            // Any other reference, such as a Dictionary or an instance of a class without
            // [Serializable], ends up shared by the original and the clone. In Unity's
            // Instantiate, the clone keeps the value its own field initializer gave.
            return value;
        }
    }
}
