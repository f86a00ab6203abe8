// Stand-in for the Unity engine (UnityEngine): serialized-field rules, Instantiate's deep copy and the serializer's defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialized
    {
        const int MaxDepth = 7;
        static readonly Assembly s_engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_types = new Dictionary<Type, bool>();

        internal static bool IsEngine(MemberInfo m) => m.Module.Assembly == s_engine;

        // Unity's rule: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type.
        // The engine stand-ins' own fields count whatever their visibility: they are the native side's state.
        internal static FieldInfo[] Fields(Type type)
        {
            if (s_fields.TryGetValue(type, out FieldInfo[] found))
                return found;
            var list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(flags))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || IsEngine(t))
                        && IsSerializable(f.FieldType))
                        list.Add(f);
            return s_fields[type] = list.ToArray();
        }

        static bool IsSerializable(Type t)
        {
            if (s_types.TryGetValue(t, out bool ok))
                return ok;
            s_types[t] = false;
            if (t.IsArray)
                ok = t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                ok = IsSerializable(t.GetGenericArguments()[0]);
            else
                ok = t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                     || (t.IsValueType && IsEngine(t)) || IsSerializableClassOrStruct(t);
            return s_types[t] = ok;
        }

        static bool IsSerializableClassOrStruct(Type t) =>
            !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
            && !(t.Namespace ?? "").StartsWith("System");

        static bool IsSerializableClass(Type t) => t.IsClass && t != typeof(string) && !t.IsArray && !IsList(t) && IsSerializableClassOrStruct(t);

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static object New(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);

        // What Unity's serializer makes of a null: "" for strings, empty arrays and lists, new [Serializable] class instances.
        internal static object Empty(Type t, int depth = 0)
        {
            if (t == typeof(string))
                return "";
            if (t.IsArray)
                return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t))
                return Activator.CreateInstance(t);
            if (!IsSerializableClass(t) || depth > MaxDepth)
                return null;
            object value = New(t);
            FillDefaults(value, depth + 1);
            return value;
        }

        // Replaces nulls in the script's own serialized fields as Unity's serializer leaves them (references stay null).
        internal static void FillDefaults(object target, int depth = 0)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (IsEngine(f.DeclaringType))
                    continue;
                object value = f.GetValue(target);
                if (value == null)
                    f.SetValue(target, Empty(f.FieldType, depth));
                else if (IsSerializableClass(f.FieldType) && depth < MaxDepth)
                    FillDefaults(value, depth + 1);
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, depth));
        }

        // A deep copy of a serialized value; references to objects of the cloned hierarchy point at their clones.
        static object Copy(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object clone) ? clone : o;
            if (value == null)
                return typeof(Object).IsAssignableFrom(type) ? null : Empty(type, depth);
            if (value is Array array)
            {
                Type element = type.GetElementType();
                Array copy = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(Copy(array.GetValue(i), element, map, depth), i);
                return copy;
            }
            if (value is IList list && IsList(type))
            {
                Type element = type.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                    copy.Add(Copy(item, element, map, depth));
                return copy;
            }
            if (!IsSerializableClass(value.GetType()) || depth > MaxDepth)
                return value;
            object made = New(value.GetType());
            CopyFields(value, made, map, depth + 1);
            return made;
        }
    }

    internal static class Cloner
    {
        internal static T Instantiate<T>(T original, Transform parent, bool worldPositionStays, Action<GameObject> place = null) where T : Object
        {
            // Only a GameObject or a Component can be cloned here; any other Object, such as a
            // ScriptableObject, fails the cast and throws InvalidCastException, whereas Unity's
            // Instantiate clones any Object.
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    Serialized.CopyFields(from, pair.Value, map);
            if (parent != null)
                root.transform.SetParent(parent, worldPositionStays);
            place?.Invoke(root);
            root.RefreshTree();
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, m_active = source.m_active };
            Transform st = source.transform;
            if (st is RectTransform srt)
            {
                var rt = (RectTransform)go.Attach(typeof(RectTransform));
                rt.anchorMin = srt.anchorMin;
                rt.anchorMax = srt.anchorMax;
                rt.pivot = srt.pivot;
                rt.sizeDelta = srt.sizeDelta;
                rt.anchoredPosition3D = srt.anchoredPosition3D;
            }
            else
                go.transform.localPosition = st.localPosition;
            Transform t = go.transform;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            t.m_parent = parent;
            parent?.m_children.Add(t);
            map[source] = go;
            map[st] = t;
            foreach (Component c in source.m_components)
                if (!(c is Transform))
                {
                    Component copy = go.Attach(c.GetType());
                    if (c is Behaviour b)
                        ((Behaviour)copy).m_enabled = b.m_enabled;
                    map[c] = copy;
                }
            foreach (Transform child in st.m_children)
                CloneTree(child.gameObject, t, map);
            return go;
        }
    }
}
