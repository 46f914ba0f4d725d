// Stand-in for UnityEngine.UI.CanvasUpdateRegistry (Unity engine, not available here): keeps the layout rebuild queue; the host runs it with StandInEngine.PerformCanvasUpdate.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// Elements are rebuilt only when the host calls PerformUpdate, in registration order, for the
    /// three layout passes; Unity also sorts by hierarchy depth and runs render passes.
    /// </summary>
    public class CanvasUpdateRegistry
    {
        private static readonly List<ICanvasElement> s_LayoutRebuildQueue = new List<ICanvasElement>();

        protected CanvasUpdateRegistry()
        {
        }

        public static void RegisterCanvasElementForLayoutRebuild(ICanvasElement element)
        {
            if (element != null && !s_LayoutRebuildQueue.Contains(element))
            {
                s_LayoutRebuildQueue.Add(element);
            }
        }

        public static void UnRegisterCanvasElementForRebuild(ICanvasElement element)
        {
            s_LayoutRebuildQueue.Remove(element);
        }

        internal static void PerformUpdate()
        {
            List<ICanvasElement> layout = new List<ICanvasElement>();
            foreach (ICanvasElement element in s_LayoutRebuildQueue)
            {
                if (element != null && !element.IsDestroyed())
                {
                    layout.Add(element);
                }
            }
            s_LayoutRebuildQueue.Clear();

            for (int update = (int)CanvasUpdate.Prelayout; update <= (int)CanvasUpdate.PostLayout; update++)
            {
                foreach (ICanvasElement element in layout)
                {
                    element.Rebuild((CanvasUpdate)update);
                }
            }
            foreach (ICanvasElement element in layout)
            {
                element.LayoutComplete();
            }
        }
    }
}
