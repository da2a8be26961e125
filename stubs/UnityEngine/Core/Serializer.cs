// Stand-in for Unity's serializer: empty collections on AddComponent, and Instantiate's deep clone with remapping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serializer
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_engine = typeof(Object).Assembly;
        static readonly object Skip = new object();

        static bool IsCoreType(Type t) =>
            t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) ||
            t == typeof(Transform) || t == typeof(RectTransform);

        internal static bool IsSerializedField(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType, 0);

        static bool IsSerializableType(Type t, int depth)
        {
            if (depth > 2) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            // Arrays of lists, lists of arrays and lists of lists pass this check when within
            // depth 2, though Unity serializes no nested container types.
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType(), depth + 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializableType(t.GetGenericArguments()[0], depth + 1);
            if (t.IsValueType && t.Assembly == s_engine) return true;
            return !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) &&
                   t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
        }

        // After AddComponent: null serialized UnityEvent, array and List fields become empty instances.
        internal static void FillEmpty(Component c)
        {
            for (Type t = c.GetType(); t != null && !IsCoreType(t); t = t.BaseType)
            {
                if (t.Assembly == s_engine) continue;
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (!IsSerializedField(f) || f.GetValue(c) != null) continue;
                    Type ft = f.FieldType;
                    if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                    else if (typeof(UnityEventBase).IsAssignableFrom(ft) && !ft.IsAbstract) f.SetValue(c, Activator.CreateInstance(ft, true));
                }
            }
        }

        // Copies a component's state into its clone: serialized fields of game types, every field of engine types.
        internal static void CopyComponent(Component src, Component dst, Func<Object, Object> remap)
        {
            if (src is Behaviour sb) ((Behaviour)dst).m_enabled = sb.m_enabled;
            for (Type t = src.GetType(); t != null && !IsCoreType(t); t = t.BaseType)
            {
                bool all = t.Assembly == s_engine;
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsStatic || f.IsLiteral) continue;
                    if (!all && !IsSerializedField(f)) continue;
                    object v = CopyValue(f.GetValue(src), remap, all, 0);
                    if (!ReferenceEquals(v, Skip)) f.SetValue(dst, v);
                }
            }
        }

        static object CopyValue(object v, Func<Object, Object> remap, bool all, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return remap(o);
            if (v is UnityEventBase e) return e.CloneRemapped(remap);
            Type t = v.GetType();
            // Structs of game types come back whole here, keeping fields that are not serialized,
            // while Unity's Instantiate rebuilds them from serialized fields only, so those fields
            // reset to defaults.
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (depth > 8) return Skip;
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    object x = CopyValue(arr.GetValue(i), remap, all, depth + 1);
                    if (!ReferenceEquals(x, Skip)) copy.SetValue(x, i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    object x = CopyValue(item, remap, all, depth + 1);
                    list.Add(ReferenceEquals(x, Skip) ? null : x);
                }
                return list;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t))
            {
                object copy = t.GetConstructor(Flags & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                    foreach (FieldInfo f in b.GetFields(Flags))
                    {
                        if (f.IsStatic || f.IsLiteral || (!all && !IsSerializedField(f))) continue;
                        object x = CopyValue(f.GetValue(v), remap, all, depth + 1);
                        if (!ReferenceEquals(x, Skip)) f.SetValue(copy, x);
                    }
                return copy;
            }
            return all ? v : Skip;
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (ReferenceEquals(original, null) || original.m_destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.m_go;
            if (ReferenceEquals(srcGo, null))
            {
                Object copy = original.ShallowClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            if (srcGo.m_isAsset && ReferenceEquals(srcGo.transform.m_parent, null)) Engine.Trace("instantiate: " + srcGo.name);
            var map = new Dictionary<Object, Object>();
            Engine.BeginDefer();
            try
            {
                GameObject root = CloneTree(srcGo, map);
                root.name = srcGo.name + "(Clone)";
                Func<Object, Object> remap = o => map.TryGetValue(o, out Object c) ? c : o;
                foreach (var kv in map)
                    if (kv.Key is Component sc && !(sc is Transform)) Serializer.CopyComponent(sc, (Component)kv.Value, remap);

                Transform src = srcGo.transform, t = root.transform;
                if (!ReferenceEquals(parent, null))
                {
                    t.m_parent = parent;
                    parent.m_children.Add(t);
                }
                if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
                else if (ReferenceEquals(parent, null) || worldSpace)
                {
                    t.position = src.position;
                    t.rotation = src.rotation;
                    if (!ReferenceEquals(parent, null))
                    {
                        Vector3 ls = src.lossyScale, ps = parent.lossyScale;
                        t.m_localScale = new Vector3(ps.x == 0 ? 0 : ls.x / ps.x, ps.y == 0 ? 0 : ls.y / ps.y, ps.z == 0 ? 0 : ls.z / ps.z);
                    }
                }
                return original is GameObject ? root : map[original];
            }
            finally
            {
                Engine.EndDefer();
            }
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.m_activeSelf = src.m_activeSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            Transform st = src.transform;
            if (st is RectTransform srt)
            {
                Lifecycle.MakeRect(go);
                var rt = (RectTransform)go.transform;
                rt.m_anchorMin = srt.m_anchorMin; rt.m_anchorMax = srt.m_anchorMax;
                rt.m_pivot = srt.m_pivot; rt.m_sizeDelta = srt.m_sizeDelta;
            }
            Transform t = go.transform;
            t.m_localPosition = st.m_localPosition;
            t.m_localRotation = st.m_localRotation;
            t.m_localScale = st.m_localScale;
            map[st] = t;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_go = go;
                go.m_components.Add(copy);
                Serializer.FillEmpty(copy);
                Engine.ComponentAdded(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.m_children)
            {
                GameObject cc = CloneTree(child.m_go, map);
                cc.transform.m_parent = t;
                t.m_children.Add(cc.transform);
            }
            return go;
        }
    }
}
