// Part of the stand-in for Unity IAP (not available here): a hidden object whose Update delivers the stand-in
// store's answers one frame later, as the store's service answers asynchronously.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    internal class StandInBillingDispatcher : MonoBehaviour
    {
        internal readonly Queue<Action> m_Pending = new Queue<Action>();

        private void Update()
        {
            int count = m_Pending.Count;
            for (int i = 0; i < count; i++)
            {
                m_Pending.Dequeue()();
            }
        }
    }
}
