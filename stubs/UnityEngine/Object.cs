// Stand-in for the engine: UnityEngine.Object, with the engine's null test for destroyed objects, and Instantiate's deep clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
                return an && bn;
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
            if (other == null)
                return IsNull(this);
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent);
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, null);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Engine.KeepOnLoad(target);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components on objects that are active in the hierarchy are searched here, so
            // asking for a ScriptableObject type finds nothing, unlike Unity, which also returns
            // loaded objects that are not components.
            return Engine.LiveComponents().OfType<T>()
                .Where(c => ((Component)(object)c).gameObject.activeInHierarchy).ToArray();
        }
    }

    /// <summary>Instantiate: clones a GameObject tree with its components; references into the tree point at the clones.</summary>
    static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                // With all set, private fields that lack SerializeField are copied as well, unlike
                // Unity, whose clone of a ScriptableObject carries only serialized fields.
                CopyFields(so, copy, typeof(ScriptableObject), new Dictionary<object, object>(), true);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var sourceRoot = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            using (Engine.Suspend())
            {
                clone = CloneTree(sourceRoot, map);
                clone.name = sourceRoot.name + "(Clone)";
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component src && !(src is Transform))
                        CopyFields(src, pair.Value, typeof(Component), map, src.GetType().Assembly == typeof(Object).Assembly);
                }
                if (parent != null)
                    clone.transform.SetParent(parent, false);
            }
            Engine.Activate(clone);
            return original is Component ? (Object)map[original] : clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.tag = src.tag;
            go.SetActiveRaw(src.activeSelf);
            map[src] = go;
            map[src.transform] = go.transform;
            src.transform.CopyLocalTo(go.transform);
            foreach (var comp in src.components)
            {
                if (comp is Transform)
                    continue;
                var copy = go.AddComponentRaw(comp.GetType());
                map[comp] = copy;
            }
            foreach (var child in src.transform.children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.AttachRaw(go.transform);
                child.CopyLocalTo(cc.transform);
            }
            return go;
        }

        static bool Serialized(FieldInfo f, bool all)
        {
            if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsLiteral || f.IsInitOnly && !all)
                return false;
            if (all || f.IsPublic)
                return true;
            return f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(Sirenix.Serialization.OdinSerializeAttribute));
        }

        internal static void CopyFields(object src, object dst, Type stopAt, Dictionary<object, object> map, bool all)
        {
            for (var t = src.GetType(); t != null && t != stopAt && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Serialized(f, all || t.Assembly == typeof(Object).Assembly))
                        f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v is Delegate || v is Type || v.GetType().IsValueType)
                return v;
            if (v is Object uo)
                return map.TryGetValue(uo, out var mapped) ? mapped : uo;
            if (map.TryGetValue(v, out var done))
                return done;
            var t = v.GetType();
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                map[v] = na;
                for (int i = 0; i < arr.Length; i++)
                    na.SetValue(CopyValue(arr.GetValue(i), map), i);
                return na;
            }
            if (v is IDictionary dict)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in dict)
                    nd[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                return nd;
            }
            if (v is IList list)
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in list)
                    nl.Add(CopyValue(e, map));
                return nl;
            }
            if (t.Namespace != null && t.Namespace.StartsWith("System"))
                return v;
            var copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            map[v] = copy;
            // Any other class instance is deep-copied field by field even when its type is not
            // marked Serializable, which Unity's serializer would leave out of a clone.
            CopyFields(v, copy, typeof(object), map, true);
            return copy;
        }
    }
}
