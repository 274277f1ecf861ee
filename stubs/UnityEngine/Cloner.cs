// Stand-in for the Unity engine's Instantiate: copies the whole object tree with its component state
// (the stand-ins' own fields and the public fields of the game's scripts), points references into
// the copied tree at the copies, names the copy "<name>(Clone)" and wakes it once it exists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Assembly stubs = typeof(Object).Assembly;

        internal static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            if ((object)original == null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original is GameObject g ? g : original is Component c ? c.gameObject : null;
            if (src == null) return (T)original.CopyAsset();
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(src, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component sc) CopyFields(sc, (Component)pair.Value, map);
            clone.name = src.name + "(Clone)";
            Transform t = clone.transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            else Engine.AddRoot(clone);
            if (parent == null || worldPositionStays)
            {
                t.rotation = src.transform.rotation;
                t.position = src.transform.position;
            }
            foreach (GameObject go in Engine.Subtree(clone))
            {
                go.m_IsAsset = false;
                foreach (Component comp in go.m_Components) comp.OnCloned();
            }
            if (clone.activeInHierarchy) Engine.Activate(clone);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, true);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            if (src.transform is RectTransform) go.ReplaceTransform(new RectTransform());
            map[src] = go;
            map[src.transform] = go.transform;
            for (int i = 1; i < src.m_Components.Count; i++)
            {
                Component sc = src.m_Components[i];
                if (sc.m_Destroyed) continue;
                Component dc = Engine.Create(sc.GetType());
                // The clone is made by the type's parameterless constructor, so each copied
                // component starts from its field initialisers, and no script code such as Awake
                // or OnEnable runs before its fields are copied in.
                dc.m_GameObject = go;
                go.m_Components.Add(dc);
                dc.OnAdded();
                map[sc] = dc;
            }
            foreach (Transform child in src.transform.m_Children)
            {
                if (child.gameObject.m_Destroyed) continue;
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cc.transform);
            }
            return go;
        }

        private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                bool own = t.Assembly == stubs;
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral) continue;
                    if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // The game's scripts keep only their public fields of types the engine stores.
                    if (!own && (!f.IsPublic || !Storable(f.FieldType))) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        private static bool Storable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Storable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Storable(t.GetGenericArguments()[0]);
            // Unity also copies a script's private fields marked SerializeField and the public
            // fields of the game's own serializable classes and structs; this stub skips both, so
            // those fields in a copy keep the values its constructor gave them.
            return t.IsValueType && t.Assembly == stubs;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object c) ? c : o;
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }

    public partial class Object
    {
        /// <summary>A copy of an asset (material, texture) made by Instantiate.</summary>
        internal virtual Object CopyAsset() { Object o = (Object)MemberwiseClone(); o.m_DestroyQueued = false; return o; }
    }
}
