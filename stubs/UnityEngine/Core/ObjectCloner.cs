// Part of the UnityEngine stand-in: Object.Instantiate. A GameObject tree is cloned with its components; a
// game component gets its serialized fields (public, or [SerializeField]) copied, an engine component all its
// fields; references into the cloned tree point at the clones. Awake/OnEnable run once the tree is complete.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        private const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceObject = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (sourceObject == null)
            {
                Object copy = CloneAsset(original);
                if (copy is ScriptableObject)
                {
                    ((ScriptableObject)copy).Wake();
                }
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(sourceObject, map);
            clone.name = sourceObject.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
                }
            }
            if (parent != null)
            {
                clone.transform.SetParent(parent, worldSpace && !position.HasValue);
            }
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation.Value;
            }
            if (clone.activeInHierarchy)
            {
                Lifecycle.HierarchyActivationChanged(clone, true);
            }
            return original is Component ? map[original] : clone;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            bool isRect = source.transform is RectTransform;
            GameObject clone = new GameObject(source.name, isRect ? new[] { typeof(RectTransform) } : new Type[0]);
            clone.SetActiveSilently(source.activeSelf);
            clone.layer = source.layer;
            clone.tag = source.tag;
            clone.hideFlags = source.hideFlags;
            map[source] = clone;
            map[source.transform] = clone.transform;
            CopyTransform(source.transform, clone.transform);
            foreach (Component component in source.m_Components)
            {
                if (component is Transform || Object.IsNull(component))
                {
                    continue;
                }
                Component copy = clone.AddComponentInternal(component.GetType(), false);
                if (component is Behaviour)
                {
                    ((Behaviour)copy).SetEnabledSilently(((Behaviour)component).enabled);
                }
                map[component] = copy;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.m_Parent = clone.transform;
                clone.transform.m_Children.Add(childClone.transform);
            }
            return clone;
        }

        private static void CopyTransform(Transform source, Transform target)
        {
            target.m_LocalPosition = source.m_LocalPosition;
            target.m_LocalRotation = source.m_LocalRotation;
            target.m_LocalScale = source.m_LocalScale;
            RectTransform sourceRect = source as RectTransform;
            RectTransform targetRect = target as RectTransform;
            if (sourceRect != null && targetRect != null)
            {
                targetRect.anchorMin = sourceRect.anchorMin;
                targetRect.anchorMax = sourceRect.anchorMax;
                targetRect.pivot = sourceRect.pivot;
                targetRect.sizeDelta = sourceRect.sizeDelta;
            }
        }

        /// <summary>
        /// The copy is a memberwise clone with only arrays duplicated, so every field is carried
        /// over, non-serialized ones included, and a List or nested object stays shared with the
        /// original, whereas Unity's Instantiate copies just the serialized data.
        /// </summary>
        private static Object CloneAsset(Object original)
        {
            Object copy = original.CloneShallow();
            for (Type type = original.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(FIELDS))
                {
                    object value = field.GetValue(original);
                    if (value is Array)
                    {
                        field.SetValue(copy, ((Array)value).Clone());
                    }
                }
            }
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static bool IsEngineType(Type type)
        {
            return type.Assembly == typeof(Object).Assembly;
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsInitOnly || field.IsLiteral || (field.Attributes & FieldAttributes.NotSerialized) != 0)
            {
                return false;
            }
            return field.IsPublic || field.IsDefined(typeof(SerializeField), false);
        }

        private static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map)
        {
            for (Type current = type; current != null && current != typeof(object); current = current.BaseType)
            {
                if (current == typeof(MonoBehaviour) || current == typeof(Behaviour) || current == typeof(Component) || current == typeof(Object))
                {
                    break;
                }
                bool engine = IsEngineType(current);
                foreach (FieldInfo field in current.GetFields(FIELDS))
                {
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType) || (!engine && !IsSerialized(field)) || (engine && field.IsInitOnly))
                    {
                        continue;
                    }
                    object value = CopyValue(field.GetValue(source), field.FieldType, map, engine, 0);
                    if (value != Skip)
                    {
                        field.SetValue(target, value);
                    }
                }
            }
        }

        private static readonly object Skip = new object();

        private static object CopyValue(object value, Type declaredType, Dictionary<Object, Object> map, bool engine, int depth)
        {
            if (value == null || value is string || declaredType.IsValueType || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Delegate)
            {
                return Skip;
            }
            if (value is Object)
            {
                Object mapped;
                return map.TryGetValue((Object)value, out mapped) ? mapped : value;
            }
            if (depth > 8)
            {
                return Skip;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    object element = CopyValue(array.GetValue(i), array.GetType().GetElementType(), map, engine, depth + 1);
                    copy.SetValue(element == Skip ? null : element, i);
                }
                return copy;
            }
            Type valueType = value.GetType();
            if (valueType.IsGenericType && valueType.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(valueType);
                foreach (object element in (IList)value)
                {
                    object copy = CopyValue(element, valueType.GetGenericArguments()[0], map, engine, depth + 1);
                    if (copy != Skip)
                    {
                        list.Add(copy);
                    }
                }
                return list;
            }
            if ((valueType.Attributes & TypeAttributes.Serializable) != 0 && valueType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object copy = Activator.CreateInstance(valueType, true);
                CopyFields(value, copy, valueType, map);
                return copy;
            }
            // For a game component, a field holding an instance of a class without [Serializable]
            // keeps the same object as the original here, whereas Unity does not serialize such a
            // field, so its clone keeps whatever its own initializer gave.
            return engine ? Skip : value;
        }
    }
}
