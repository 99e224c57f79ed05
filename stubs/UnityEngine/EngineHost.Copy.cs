// Stand-in for two more parts of the Unity player's work. Instantiate's copy: a GameObject tree is
// copied with every component and each component's fields, references into the copied tree pointing
// at the copies. Blank placeholders: the scenes, prefabs and art are not written, so objects that
// stand for them (scene roots the host makes, Resources.Load results, what fills a script's empty
// serialized fields, and their children) make a missing child on Transform.Find and gain a missing
// component on GetComponent<T>, and a script put on one gets blank assets in its empty serialized
// fields, as the scene or prefab would have given it, before it wakes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        const BindingFlags InstanceFields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly Dictionary<Assembly, bool> s_ScriptAssemblies = new Dictionary<Assembly, bool>();

        // ---- Instantiate ----

        internal static Object Copy(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            Component component = original as Component;
            if (source == null && component != null)
            {
                source = component.m_GameObject;
            }
            if (source == null)
            {
                Object clone = (Object)s_MemberwiseClone.Invoke(original, null);
                clone.m_Name = original.name + "(Clone)";
                return clone;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(source, map);
            root.m_Name = source.m_Name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                Component from = pair.Key as Component;
                if (from != null && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            Transform t = root.m_Transform;
            if (placed)
            {
                t.m_LocalPosition = position;
                t.m_LocalRotation = rotation;
            }
            else if (source.m_Transform.m_Parent != null)
            {
                // The copy is a root, where the original sat in the world.
                t.m_LocalPosition = source.m_Transform.position;
                t.m_LocalRotation = source.m_Transform.rotation;
            }
            s_Roots.Add(root);
            Refresh(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            Transform t = source.m_Transform is RectTransform ? new RectTransform() : new Transform();
            GameObject go = new GameObject(source.m_Name, t);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            go.m_Placeholder = source.m_Placeholder;
            t.CopyLocalFrom(source.m_Transform);
            map[source] = go;
            map[source.m_Transform] = t;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.m_Transform.m_Children)
            {
                GameObject childCopy = CopyTree(child.m_GameObject, map);
                childCopy.m_Transform.m_Parent = t;
                t.m_Children.Add(childCopy.m_Transform);
            }
            return go;
        }

        // Every instance field of the component's own classes but [NonSerialized] ones; of the engine's bases only enabled.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Behaviour behaviour = from as Behaviour;
            if (behaviour != null)
            {
                ((Behaviour)to).m_Enabled = behaviour.m_Enabled;
            }
            for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(InstanceFields))
                {
                    if (!field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        field.SetValue(to, CopyValue(field.GetValue(from), map));
                    }
                }
            }
        }

        /// <summary>
        /// A field's value for the copy: objects of the copied tree become their copies, arrays and
        /// lists are new ones holding the copied values, serializable classes of the scripts and the
        /// engine are copied as Unity serializes them (without their [NonSerialized] fields); other
        /// values are kept as they are.
        /// </summary>
        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return null;
            }
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object copy;
                return map.TryGetValue(o, out copy) ? copy : o;
            }
            Type type = value.GetType();
            if (type.IsValueType || value is string || value is Delegate)
            {
                return value;
            }
            Array array = value as Array;
            if (array != null)
            {
                Type element = type.GetElementType();
                if (array.Rank != 1 || element.IsPrimitive || element.IsEnum || element == typeof(string))
                {
                    return array.Clone();
                }
                Array newArray = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return newArray;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, map));
                }
                return list;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && IsScriptAssembly(type.Assembly))
            {
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(InstanceFields))
                    {
                        if (!field.IsDefined(typeof(NonSerializedAttribute), false))
                        {
                            field.SetValue(copy, CopyValue(field.GetValue(value), map));
                        }
                    }
                }
                return copy;
            }
            return value;
        }

        // The engine's own assembly, or one written against it (the game's scripts).
        static bool IsScriptAssembly(Assembly assembly)
        {
            bool result;
            if (s_ScriptAssemblies.TryGetValue(assembly, out result))
            {
                return result;
            }
            Assembly engine = typeof(Object).Assembly;
            result = assembly == engine;
            if (!result)
            {
                string engineName = engine.GetName().Name;
                foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
                {
                    if (reference.Name == engineName)
                    {
                        result = true;
                        break;
                    }
                }
            }
            s_ScriptAssemblies[assembly] = result;
            return result;
        }

        // ---- placeholders ----

        internal static GameObject NewPlaceholder(string name, bool asset)
        {
            GameObject go = new GameObject(name, new RectTransform());
            go.m_Placeholder = true;
            go.m_Asset = asset;
            return go;
        }

        internal static GameObject MakePlaceholderChild(Transform parent, string name)
        {
            GameObject go = NewPlaceholder(name, parent.m_GameObject.m_Asset);
            go.m_Transform.m_Parent = parent;
            parent.m_Children.Add(go.m_Transform);
            Refresh(go);
            return go;
        }

        /// <summary>Adds the component a placeholder's prefab would have held; null for a type that cannot be added.</summary>
        internal static Component AddPlaceholderComponent(GameObject go, Type type)
        {
            if (type.IsAbstract || type.IsInterface || typeof(Transform).IsAssignableFrom(type)
                || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
            {
                return null;
            }
            return AddComponent(go, type);
        }

        /// <summary>
        /// A blank asset of the type: a GameObject (for GameObject or Object) that is not in the
        /// scene, such a GameObject holding the component for a component type, or a new instance of
        /// any other Object type. Null for a type that has no blank instance.
        /// </summary>
        internal static Object PlaceholderAsset(Type type, string name)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                return NewPlaceholder(name, true);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (typeof(Transform).IsAssignableFrom(type))
                {
                    return type == typeof(Transform) || type == typeof(RectTransform) ? NewPlaceholder(name, true).m_Transform : null;
                }
                if (type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
                {
                    return null;
                }
                return AddComponent(NewPlaceholder(name, true), type);
            }
            if (type.IsAbstract)
            {
                return null;
            }
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.m_Name = name;
            return asset;
        }

        /// <summary>
        /// Gives a script put on a placeholder what its scene or prefab would have: each serialized
        /// field (public or [SerializeField]; not [HideInInspector], [NonSerialized] or readonly) that
        /// is still null gets a blank asset if it holds an Object (a label: a blank child), an empty array
        /// or list, or "" for a string, as Unity loads them.
        /// </summary>
        static void FillSerializedFields(MonoBehaviour b)
        {
            Assembly engine = typeof(Object).Assembly;
            for (Type type = b.GetType(); type != null && type.Assembly != engine; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(InstanceFields))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)
                        || (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
                        || field.IsDefined(typeof(HideInInspector), true)
                        || field.GetValue(b) != null)
                    {
                        continue;
                    }
                    // A label (a component that shows a text) is a child of the script's object, named after the field.
                    bool label = typeof(Component).IsAssignableFrom(field.FieldType) && field.FieldType.GetMember("text").Length > 0;
                    object blank = label ? AddPlaceholderComponent(MakePlaceholderChild(b.m_GameObject.m_Transform, field.Name), field.FieldType) : BlankValue(field.FieldType, field.Name);
                    if (blank != null)
                    {
                        field.SetValue(b, blank);
                    }
                }
            }
        }

        static object BlankValue(Type type, string name)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                return PlaceholderAsset(type, name);
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), new int[type.GetArrayRank()]);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            if (type == typeof(string))
            {
                return "";
            }
            return null;
        }
    }
}
