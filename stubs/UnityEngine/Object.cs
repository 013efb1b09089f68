// Stand-in for UnityEngine.Object (Unity engine, not available here): null semantics, Destroy, Instantiate, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        string objName = "";
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }
        public int GetInstanceID() { return instanceId; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
        public override int GetHashCode() { return instanceId; }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        // ---- Destroy ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            Host.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { if (obj) Host.DestroyNow(obj); }

        // ---- Find ----
        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in Host.FindInScene(type)) return o;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Host.FindInScene(type).ToList();
            var array = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
            return (Object[])array;
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, true, position, rotation);
        }

        static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            // Only a GameObject or a Component is cloned here, since any other Object leaves no
            // source object to copy, whereas Unity also instantiates other kinds of Object, such
            // as a ScriptableObject.
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = CloneHierarchy(sourceGo, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component src && !(src is Transform))
                    CopyFields(src, (Component)pair.Value, map, src.GetType().Assembly == typeof(Object).Assembly);
            clone.name = sourceGo.name + "(Clone)";
            var t = clone.transform;
            if (parent != null) t.SetParent(parent, placed);
            if (placed) { t.position = position; t.rotation = rotation; }
            Host.AddToScene(clone);
            Host.ActivateNew(clone);
            return (Object)map[original];
        }

        static GameObject CloneHierarchy(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0], false);
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelfFlag = src.activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                if (c is Behaviour b) ((Behaviour)nc).enabledFlag = b.enabledFlag;
                map[c] = nc;
            }
            foreach (var child in src.transform.children.ToList())
            {
                if (child.destroyed) continue;
                var cgo = CloneHierarchy(child.gameObject, map);
                cgo.transform.SetParentRaw(go.transform);
            }
            return go;
        }

        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        internal static IEnumerable<FieldInfo> SerializedFields(Type type, bool allFields)
        {
            for (var t = type; t != null && !engineBases.Contains(t) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (allFields || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
                }
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, bool allFields)
        {
            foreach (var f in SerializedFields(src.GetType(), allFields))
                f.SetValue(dst, MapValue(f.GetValue(src), map, allFields, 0));
        }

        static object MapValue(object value, Dictionary<object, object> map, bool engineOwned, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || depth > 10) return value;
            if (value is Array arr)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(MapValue(arr.GetValue(i), map, engineOwned, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(MapValue(item, map, engineOwned, depth + 1));
                return list;
            }
            if (IsSerializableClass(type))
            {
                var copy = Activator.CreateInstance(type, true);
                foreach (var f in SerializedFields(type, false))
                    f.SetValue(copy, MapValue(f.GetValue(value), map, engineOwned, depth + 1));
                return copy;
            }
            // Any other value, such as a Dictionary or a struct, is handed back as it is. A class
            // instance is then shared between the original and the clone, and Object references
            // inside a struct still point at the original's objects. Unity instead leaves fields
            // of types it cannot serialize at the clone's own initial value, and it remaps
            // references inside serializable structs to the cloned objects.
            return value;
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
                && t != typeof(string) && t.Assembly != typeof(object).Assembly;
        }

        // Unity's serializer never leaves a serialized string, array, List or [Serializable] class null.
        internal static void ApplySerializationDefaults(object target, int depth = 0)
        {
            if (target == null || depth > 7 || target.GetType().Assembly == typeof(Object).Assembly) return;
            foreach (var f in SerializedFields(target.GetType(), false))
            {
                var ft = f.FieldType;
                var v = f.GetValue(target);
                if (v != null)
                {
                    if (IsSerializableClass(ft)) ApplySerializationDefaults(v, depth + 1);
                    continue;
                }
                if (ft == typeof(string)) f.SetValue(target, "");
                else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                else if (IsSerializableClass(ft) && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    var inst = Activator.CreateInstance(ft);
                    f.SetValue(target, inst);
                    ApplySerializationDefaults(inst, depth + 1);
                }
            }
        }
    }
}
