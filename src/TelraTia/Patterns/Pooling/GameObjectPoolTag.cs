/*
 * Added by GameObjectPool to each instance it creates, so the instance can release itself. Release
 * does nothing without a pool.
 */
using UnityEngine;

namespace TelraTia.Patterns.Pooling
{
	public class GameObjectPoolTag : MonoBehaviour
	{
		private GameObjectPool m_Pool;

		public GameObjectPool Pool
		{
			get { return m_Pool; }
			set { m_Pool = value; }
		}
		
		[ContextMenu("Release")]
		public void Release()
		{
			if(m_Pool != null)
			{
				m_Pool.Release(this.gameObject);
			}
		}
	}
}
