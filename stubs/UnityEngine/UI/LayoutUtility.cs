// Stand-in for UnityEngine.UI.LayoutUtility (Unity engine, not available here): reads the layout sizes of the ILayoutElements on a RectTransform, highest priority first.
using System;

namespace UnityEngine.UI
{
    public static class LayoutUtility
    {
        public static float GetPreferredSize(RectTransform rect, int axis)
        {
            return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect);
        }

        public static float GetMinWidth(RectTransform rect)
        {
            return GetLayoutProperty(rect, e => e.minWidth, 0);
        }

        public static float GetPreferredWidth(RectTransform rect)
        {
            return Mathf.Max(GetLayoutProperty(rect, e => e.minWidth, 0), GetLayoutProperty(rect, e => e.preferredWidth, 0));
        }

        public static float GetPreferredHeight(RectTransform rect)
        {
            return Mathf.Max(GetLayoutProperty(rect, e => e.minHeight, 0), GetLayoutProperty(rect, e => e.preferredHeight, 0));
        }

        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue)
        {
            if (rect == null)
            {
                return 0;
            }

            float value = defaultValue;
            int maxPriority = int.MinValue;
            foreach (Component component in rect.GetComponents<Component>())
            {
                ILayoutElement element = component as ILayoutElement;
                if (element == null)
                {
                    continue;
                }
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null && !behaviour.isActiveAndEnabled)
                {
                    continue;
                }

                int priority = element.layoutPriority;
                if (priority < maxPriority)
                {
                    continue;
                }
                float propertyValue = property(element);
                if (propertyValue < 0)
                {
                    continue;
                }

                if (priority > maxPriority)
                {
                    value = propertyValue;
                    maxPriority = priority;
                }
                else if (propertyValue > value)
                {
                    value = propertyValue;
                }
            }
            return value;
        }
    }
}
