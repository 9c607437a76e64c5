// Stand-in for Unity's serialization as Instantiate and scene loading use it (the engine can't be had here):
// which fields are serialized, copying them into a clone, and filling the references a scene file would hold.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }

    internal static class Serialized
    {
        static readonly Dictionary<(Type, bool), FieldInfo[]> s_Fields = new Dictionary<(Type, bool), FieldInfo[]>();
        static readonly Assembly s_Own = typeof(Object).Assembly;

        internal static bool IsStandIn(Type t) => t.Assembly == s_Own;

        /// <summary>The serialized fields: public or [SerializeField] instance fields, not readonly or
        /// [NonSerialized]. With all set, every data field of the stand-in's own objects too (they keep their
        /// state in auto-properties), as Instantiate copies them.</summary>
        internal static FieldInfo[] Fields(Type type, bool all = false)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue((type, all), out var fields))
                    return fields;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                    && t != typeof(Component) && t != typeof(Object) && t != typeof(Transform); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                            continue;
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || all && IsStandIn(t) && typeof(Object).IsAssignableFrom(type))
                            list.Add(f);
                    }
                }
                fields = list.ToArray();
                s_Fields[(type, all)] = fields;
                return fields;
            }
        }

        /// <summary>The field's name, or for an auto-property's backing field the property's.</summary>
        internal static string Name(FieldInfo f) =>
            f.Name.StartsWith("<") && f.Name.Contains(">") ? f.Name.Substring(1, f.Name.IndexOf('>') - 1) : f.Name;

        static bool IsListType(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : IsListType(t) ? t.GetGenericArguments()[0] : null;

        /// <summary>Whether Unity would serialize a field of this type.</summary>
        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
                return true;
            if (typeof(Object).IsAssignableFrom(t))
                return true;
            // UnityEvent fields count as not serialized here. Instantiate therefore leaves a
            // clone's event as its new instance was made, and Filler leaves a null one null.
            // Unity, by contrast, serializes UnityEvents and copies their persistent listeners
            // into a clone.
            if (typeof(Delegate).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t))
                return false;
            if (t.IsArray && t.GetArrayRank() == 1 || IsListType(t))
            {
                var e = ElementType(t);
                return !e.IsArray && !IsListType(e) && IsSerializable(e);
            }
            if (t.Namespace != null && t.Namespace.StartsWith("System"))
                return false;
            if (t.IsAbstract || t.IsInterface)
                return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static object NewInstance(Type t)
        {
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }
    }

    /// <summary>Instantiate: clones an object, its children and its components, copying the serialized fields
    /// and pointing references inside the cloned hierarchy at the clone.</summary>
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)Serialized.NewInstance(original.GetType());
                CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var scene = parent != null ? parent.gameObject.m_Scene : Engine.CurrentScene;
            return Engine.Cloning(scene, () =>
            {
                var map = new Dictionary<Object, Object>();
                var root = CloneTree(source, map);
                root.name = source.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform))
                        CopyFields(pair.Key, pair.Value, map, 0);
                var t = root.transform;
                if (parent != null)
                    t.SetParent(parent, false);
                if (position.HasValue)
                {
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
                return map[original];
            });
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            map[source] = go;
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.layer = source.layer;
            var st = (RectTransform)source.transform;
            var t = (RectTransform)go.transform;
            map[st] = t;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            t.anchorMin = st.anchorMin;
            t.anchorMax = st.anchorMax;
            t.pivot = st.pivot;
            t.sizeDelta = st.sizeDelta;
            foreach (var c in source.m_Components.ToList())
            {
                if (c is Transform || c.m_Destroyed)
                    continue;
                var copy = go.AddComponent(c.GetType());
                if (copy is Behaviour b)
                    b.m_Enabled = ((Behaviour)c).m_Enabled;
                map[c] = copy;
            }
            foreach (var child in st.m_Children.ToList())
            {
                var childCopy = CloneTree(child.m_GameObject, map);
                childCopy.transform.m_Parent = t;
                t.m_Children.Add(childCopy.transform);
            }
            return go;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            (source as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            foreach (var f in Serialized.Fields(source.GetType(), true))
                if (Serialized.IsSerializable(f.FieldType))
                    f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                        array.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return array;
                case IList l when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in l)
                        list.Add(CopyValue(item, map, depth));
                    return list;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type.IsValueType && Serialized.IsStandIn(type))
                return value;
            if (depth >= 10 || !Serialized.IsSerializable(type))
                return type.IsValueType ? value : null;
            var copy = Serialized.NewInstance(type);
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }
    }

    /// <summary>Fills what a scene or prefab file would hold for the serialized fields a builder left null.</summary>
    internal static class Filler
    {
        internal static void Fill(List<Component> created, SceneData scene)
        {
            var done = new HashSet<Component>();
            for (int i = 0; i < created.Count; i++)
            {
                var c = created[i];
                if (c.m_Destroyed || !done.Add(c))
                    continue;
                foreach (var f in Serialized.Fields(c.GetType()))
                {
                    if (f.GetValue(c) != null || !Serialized.IsSerializable(f.FieldType))
                        continue;
                    var value = typeof(Object).IsAssignableFrom(f.FieldType)
                        ? f.IsDefined(typeof(HideInInspector), false) ? null : Reference(c, Serialized.Name(f), f.FieldType, scene)
                        : Blank(f.FieldType, 0);
                    if (value != null)
                        f.SetValue(c, value);
                }
            }
        }

        static Object Reference(Component owner, string name, Type type, SceneData scene)
        {
            if (type == typeof(GameObject))
                return Child(owner, name);
            if (typeof(Transform).IsAssignableFrom(type))
                return Child(owner, name).transform;
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract)
                    return null;
                if (!Serialized.IsStandIn(type))
                {
                    var found = Engine.ObjectsIn(scene).SelectMany(g => g.m_Components).FirstOrDefault(x => !x.m_Destroyed && type.IsInstanceOfType(x));
                    if (found != null)
                        return found;
                }
                return Child(owner, name).AddComponent(type);
            }
            if (type.IsAbstract || type == typeof(Object))
                return null;
            var blank = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Serialized.NewInstance(type);
            blank.name = name;
            return blank;
        }

        static GameObject Child(Component owner, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            return go;
        }

        /// <summary>What a scene file gives a serialized non-reference field: "" for a string, an empty array or
        /// list, a fresh instance of a [Serializable] class.</summary>
        static object Blank(Type type, int depth)
        {
            if (type == typeof(string))
                return "";
            if (type.IsArray)
                return Array.CreateInstance(type.GetElementType(), 0);
            if (Serialized.ElementType(type) != null)
                return Activator.CreateInstance(type);
            if (type.IsValueType || depth >= 10)
                return null;
            var value = Serialized.NewInstance(type);
            foreach (var f in Serialized.Fields(type))
                if (f.GetValue(value) == null && Serialized.IsSerializable(f.FieldType) && !typeof(Object).IsAssignableFrom(f.FieldType))
                    f.SetValue(value, Blank(f.FieldType, depth + 1));
            return value;
        }
    }
}
