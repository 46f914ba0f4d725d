/*
 * Inspector-driven harness for a GameObjectPool. Awake adds the pool to this object, hooks
 * transform randomizing on get and resetting on release, configures it from the serialized fields
 * and starts a TemporalFill. The context-menu commands then take and return instances, with
 * m_Instances tracking what is currently handed out.
 */
using System.Collections.Generic;

using UnityEngine;

namespace TelraTia.Patterns.Pooling.Tests
{
	public class GameObjectPoolTest : MonoBehaviour
	{
		[SerializeField]
		private string m_PoolName = "TestPool";

		[SerializeField]
		private GameObject m_Prefab;

		[SerializeField]
		private List<GameObject> m_Instances = new List<GameObject>();

		[SerializeField]
		private int m_TemporalFillCount = 50;

		[SerializeField]
		private float m_TemporalFillInterval = 0.5f;

		private GameObjectPool m_GameObjectPool;

		private void Awake()
		{
			m_GameObjectPool = gameObject.AddComponent<GameObjectPool>();

			// Both get handlers run on each instance taken, and ResetTransform undoes them on
			// release.
			m_GameObjectPool.ActionOnGet += RandomizePosition;
			m_GameObjectPool.ActionOnGet += RandomizeScale;
			m_GameObjectPool.ActionOnRelease += ResetTransform;

			m_GameObjectPool.ContainerName = m_PoolName;
			m_GameObjectPool.Prefab = m_Prefab;

			m_GameObjectPool.TemporalFill(m_TemporalFillCount, m_TemporalFillInterval);
		}

		private void OnValidate()
		{
			// Runs only in play mode and after Awake, so inspector edits reach the live pool.
			if (Application.isPlaying && m_GameObjectPool != null)
			{
				m_GameObjectPool.ContainerName = m_PoolName;
				m_GameObjectPool.Prefab = m_Prefab;
			}
		}

		private static void RandomizePosition(GameObject instance)
		{
			if (instance != null)
			{
				Transform transform = instance.transform;
				Vector3 position = transform.localPosition;

				// Each axis is drawn from 0 to 1 and scaled by 1000, so a draw of 0.25 places that
				// axis at 250.
				position.x = Random.Range(0.0f, 1.0f);
				position.y = Random.Range(0.0f, 1.0f);
				position.z = Random.Range(0.0f, 1.0f);

				float factor = 1000.0f;

				position *= factor;

				transform.localPosition = position;
			}
		}

		private static void RandomizeScale(GameObject instance)
		{
			if (instance != null)
			{
				Transform transform = instance.transform;

				// One factor for all axes keeps the scale uniform, between 0.5 and 2 times.
				transform.localScale = Vector3.one * Random.Range(0.5f, 2.0f);
			}
		}

		private static void ResetTransform(GameObject instance)
		{
			if (instance != null)
			{
				Transform transform = instance.transform;

				transform.localPosition = Vector3.zero;
				transform.localRotation = Quaternion.identity;
				transform.localScale = Vector3.one;
			}
		}

		[ContextMenu("Clear")]
		private void Clear()
		{
			if (m_GameObjectPool != null)
			{
				m_GameObjectPool.Clear();
			}
		}

		[ContextMenu("FillFive")]
		private void FillFive()
		{
			if (m_GameObjectPool != null)
			{
				m_GameObjectPool.Fill(5);
			}
		}

		[ContextMenu("Get")]
		private void Get()
		{
			GameObject instance = m_GameObjectPool.Get();
			m_Instances.Add(instance);
		}

		[ContextMenu("GetFive")]
		private void GetFive()
		{
			if (m_GameObjectPool != null)
			{
				GameObject[] instances = m_GameObjectPool.Get(5);
				m_Instances.AddRange(instances);
			}
		}

		[ContextMenu("Release")]
		private void Release()
		{
			int count = m_Instances.Count;

			if (count > 0)
			{
				// Takes the most recently added instance, removing it from tracking before
				// returning it to the pool.
				GameObject instance = m_Instances[count - 1];
				m_Instances.Remove(instance);

				m_GameObjectPool.Release(instance);
			}
		}

		[ContextMenu("ReturnFive")]
		private void ReturnFive()
		{
			if (m_GameObjectPool != null)
			{
				List<GameObject> toBeReturned = new List<GameObject>();

				// Collects every tracked instance, not just five, newest first, and releases them
				// all in one call, leaving m_Instances empty.
				for (int i = m_Instances.Count - 1; i >= 0; --i)
				{
					GameObject instance = m_Instances[i];
					m_Instances.Remove(instance);

					toBeReturned.Add(instance);
				}

				m_GameObjectPool.Release(toBeReturned);
			}
		}

		[ContextMenu("TemporalFill")]
		private void TemporalFill()
		{
			if (m_GameObjectPool != null)
			{
				// Uses the same serialized count and interval as Awake.
				m_GameObjectPool.TemporalFill(m_TemporalFillCount, m_TemporalFillInterval);
			}
		}
	}
}
