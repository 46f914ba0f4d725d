/*
 * Pool of GameObjects, each given a BUIImage whose name, aspect and raycast settings come from the
 * inspector when the pool creates it. Awake names the container, attaches the creation handler and
 * then passes m_FillCount and m_FillInterval to TemporalFill.
 */
using TelraTia.Patterns.Pooling;
using UnityEngine;

namespace TelraTia.BelnoTra.Utilities.Pooling
{
    public class BUIImagePool : GameObjectPool
    {
        #region Private

        private const string DEFAULT_INSTANCE_NAME = "Image";


        [Header("Pooling")]
        [SerializeField]
        private float m_FillInterval = 0.1f;

        [SerializeField]
        private string m_InstanceName = DEFAULT_INSTANCE_NAME;
        
       
        [SerializeField]
        private bool m_RaycastTarget;

        [SerializeField]
        private int m_FillCount = 0;

        [SerializeField]
        private bool m_PreserveAspect = true;
        #endregion Private

        #region MonoBehaviour

        protected override void Awake()
        {
            base.Awake();
            this.ContainerName = typeof(BUIImagePool).Name;
            // The handler is attached before filling, so instances created by the initial fill
            // also receive their image component.
            ActionOnCreate += OnGameObjectCreated;
            this.TemporalFill(m_FillCount, m_FillInterval);
        }

        private void OnDestroy()
        {
            ActionOnCreate -= OnGameObjectCreated;
        }

        #endregion MonoBehaviour

        #region Methods

        private void OnGameObjectCreated(GameObject instance)
        {
            // Settings are copied at creation, so changing these fields later affects only
            // instances created afterward.
            instance.name = m_InstanceName;
            var image = instance.AddComponent<BUIImage>();
            image.preserveAspect = this.m_PreserveAspect;
            image.raycastTarget = this.m_RaycastTarget;
        }

        #endregion Methods
    }
}
