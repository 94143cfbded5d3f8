// Stand-in for Unity's Instantiate: copies a hierarchy with its serialized field values, and
// points references into the copied hierarchy at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly stubs = typeof(Cloner).Assembly;

        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = null;
            Host.Quiet(() =>
            {
                copy = CopyTree(source, null, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map);
                copy.name = source.name + "(Clone)";
                copy.transform.position = position ?? source.transform.position;
                copy.transform.rotation = rotation ?? source.transform.rotation;
            });
            Host.WakeTree(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            Transform st = source.transform;
            GameObject go = st is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.SetActive(source.activeSelf);
            map[source] = go;
            map[st] = go.transform;
            go.transform.SetParent(parent, false);
            go.transform.localPosition = st.localPosition;
            go.transform.localRotation = st.localRotation;
            go.transform.localScale = st.localScale;
            // Of a RectTransform only sizeDelta is carried over here, while Unity's Instantiate
            // also keeps its anchors and pivot.
            if (st is RectTransform rt) ((RectTransform)go.transform).sizeDelta = rt.sizeDelta;
            foreach (Component c in source.components.Skip(1).Where(c => !c.destroyed))
            {
                Component n = go.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                map[c] = n;
            }
            foreach (Transform child in st.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        /// <summary>Unity's serialized fields: public or [SerializeField], of a type it can store. The
        /// stand-in's own components keep all their fields but those marked [NonSerialized].</summary>
        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            if (f.DeclaringType.Assembly == stubs) return true;
            return (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Storable(f.FieldType);
        }

        static bool Storable(Type t)
        {
            if (t.IsArray) return Storable(t.GetElementType());
            // Arrays of arrays and lists of lists pass as storable here, though Unity's serializer
            // leaves such fields out.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Storable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.Namespace ?? "").StartsWith("UnityEngine") || (t.IsSerializable && !t.IsGenericType && !t.IsInterface);
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields).Where(Serialized))
                    f.SetValue(to, Convert(f.GetValue(from), map));
        }

        static object Convert(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out object copy) ? copy : o;
                case Array a:
                    Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Convert(a.GetValue(i), map), i);
                    return na;
                case IList l when value.GetType().IsGenericType:
                    IList nl = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in l) nl.Add(Convert(item, map));
                    return nl;
            }
            Type type = value.GetType();
            if (type.IsValueType || type == typeof(string) || !type.IsSerializable || value is Delegate) return value;
            object n = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, n, type, map);
            return n;
        }
    }
}
