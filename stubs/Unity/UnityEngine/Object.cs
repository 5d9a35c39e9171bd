// Stand-in for the engine's Object: names, null-on-destroy comparison, Instantiate, Destroy and FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        private static int lastId;
        internal readonly int id = Interlocked.Increment(ref lastId);
        internal bool destroyed;
        private string objectName = "";

        public string name { get => GetName(); set => SetName(value); }

        internal virtual string GetName() => objectName;
        internal virtual void SetName(string value) => objectName = value;

        /// <summary>A destroyed object compares equal to null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object obj) => !(obj is null) && !obj.destroyed;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => id;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static Object Instantiate(Object original) => CloneObject(original, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => CloneObject(original, position, rotation);

        public static T Instantiate<T>(T original) where T : Object => (T)CloneObject(original, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)CloneObject(original, position, rotation);

        /// <summary>Removes the object from the scene at once; a GameObject takes its children and components with it.</summary>
        public static void Destroy(Object obj)
        {
            // Unity only marks the object and removes it after the current Update loop, but this
            // stub destroys it at once. In the stub, the object drops out of the scene, finds and
            // equality checks within the same frame, while Unity keeps it in place until the
            // frame's Update calls have finished.
            if (obj is null || obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component component)
            {
                if (!(component.gameObject is null))
                    component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        /// <summary>Components (or GameObjects) of type T on objects that are active in the hierarchy.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.scene)
            {
                if (!go.activeInHierarchy)
                    continue;
                if (go is T self)
                    found.Add(self);
                foreach (Component component in go.components)
                {
                    if (component is T match)
                        found.Add(match);
                }
            }
            return found.ToArray();
        }

        private static void DestroyGameObject(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
                DestroyGameObject(child.gameObject);
            foreach (Component component in go.components)
                component.destroyed = true;
            go.destroyed = true;
            Engine.scene.Remove(go);
            if (!(go.transform.parentTransform is null))
                go.transform.parentTransform.children.Remove(go.transform);
        }

        private static Object CloneObject(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Unity can instantiate any Object, such as a ScriptableObject or other asset. This
            // stub throws unless the original is a GameObject or a component on one.
            if (source is null)
                throw new NotSupportedException("The stand-in copies only GameObjects and components, not " + original.GetType().Name + ".");

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            Vector3 worldPosition = source.transform.position;
            Quaternion worldRotation = source.transform.rotation;
            GameObject copy = CloneHierarchy(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                    CopySerializedFields(pair.Key, pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? worldPosition;
            copy.transform.localRotation = rotation ?? worldRotation;
            return map[original];
        }

        private static GameObject CloneHierarchy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.components)
            {
                if (component is Transform)
                    continue;
                Component clone = CreateComponent(component.GetType());
                copy.Attach(clone);
                map[component] = clone;
            }
            foreach (Transform child in original.transform.children)
                CloneHierarchy(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        /// <summary>Runs the parameterless constructor (so field initializers run); a script without one is created uninitialized.</summary>
        private static Component CreateComponent(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return (Component)Activator.CreateInstance(type, true);
            return (Component)RuntimeHelpers.GetUninitializedObject(type);
        }

        /// <summary>Copies the fields the engine serializes; references into the copied hierarchy point to the copies.</summary>
        private static void CopySerializedFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute)) || !(field.IsPublic || field.IsDefined(typeof(SerializeField))))
                        continue;
                    if (IsSerializedType(field.FieldType))
                        field.SetValue(target, CopyValue(field.GetValue(source), map));
                }
            }
        }

        private static bool IsSerializedElement(Type type)
        {
            // Unity also copies fields whose types are custom [Serializable] classes or structs.
            // This stub skips those fields, so a clone keeps whatever its constructor or field
            // initializers set. Of the value types, it copies only primitives, enums and
            // UnityEngine structs.
            return type.IsPrimitive || type == typeof(string) || type.IsEnum
                || typeof(Object).IsAssignableFrom(type)
                || (type.IsValueType && type.Namespace == "UnityEngine");
        }

        private static bool IsSerializedType(Type type)
        {
            if (type.IsArray)
                return type.GetArrayRank() == 1 && IsSerializedElement(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializedElement(type.GetGenericArguments()[0]);
            return IsSerializedElement(type);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object reference:
                    return map.TryGetValue(reference, out Object copy) ? copy : reference;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                        newList.Add(CopyValue(item, map));
                    return newList;
                default:
                    return value;
            }
        }
    }
}
