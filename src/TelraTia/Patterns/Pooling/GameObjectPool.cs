/*
 * Keeps reusable GameObjects, either clones of m_Prefab or empty objects, in a generic Pool that
 * uses this class's factory and its create, get and release hooks. Awake builds the pool and a
 * container child. Every member that touches m_Pool, including the event accessors, needs Awake to
 * have run first. A new instance gets a GameObjectPoolTag pointing back here and is deactivated
 * under the container. Get activates and detaches an instance, and Release deactivates it and
 * reparents it. TemporalFill spreads creation over time, adding one instance per timer interval,
 * driven by Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TelraTia.Patterns.Pooling.Generic;

namespace TelraTia.Patterns.Pooling
{
	public class GameObjectPool : MonoBehaviour
	{
		/// <summary>
		/// Suffix Unity adds to instantiated copies, so a Bullet prefab yields Bullet rather than
		/// Bullet(Clone).
		/// </summary>
		private const string CLONE_TAG = "(Clone)";

		[SerializeField]
		private GameObject m_Prefab;

		private Pool<GameObject> m_Pool;
		private GameObject m_Container;

		private int m_TemporalFillTargetCount;
		/// <summary>
		/// Advances only in Update, so temporal filling halts while this component is disabled.
		/// </summary>
		private Timer m_TemporalFillTimer = new Timer(0f, false);

		//----------------------------------------------------------------
		// Public properties
		//----------------------------------------------------------------

		public GameObject Prefab
		{
			get
			{
				return m_Prefab;
			}

			set
			{
				m_Prefab = value;
			}
		}

		public int CountAll
		{
			get
			{
				return m_Pool.CountAll;
			}
		}

		public int CountActive
		{
			get
			{
				return m_Pool.CountActive;
			}
		}

		public int CountInactive
		{
			get
			{
				return m_Pool.CountInactive;
			}
		}

		public string ContainerName
		{
			get
			{
				return GetContainerName();
			}

			set
			{
				SetContainerName(value);
			}
		}

		/// <summary>
		/// These accessors forward subscriptions to the pool's own delegates instead of storing
		/// them here.
		/// </summary>
		public event Action<GameObject> ActionOnCreate
		{
			add
			{
				m_Pool.ActionOnCreate += value;
			}

			remove
			{
				m_Pool.ActionOnCreate -= value;
			}
		}

		public event Action<GameObject> ActionOnGet
		{
			add
			{
				m_Pool.ActionOnGet += value;
			}

			remove
			{
				m_Pool.ActionOnGet -= value;
			}
		}

		public event Action<GameObject> ActionOnRelease
		{
			add
			{
				m_Pool.ActionOnRelease += value;
			}

			remove
			{
				m_Pool.ActionOnRelease -= value;
			}
		}

		//----------------------------------------------------------------
		// MonoBehaviour methods
		//----------------------------------------------------------------

		protected virtual void Awake()
		{
			m_Pool = CreatePool(CreateInstance);
		}

		void Update()
		{
			UpdateTemporalFillTimer();
		}

		//----------------------------------------------------------------
		// Public methods
		//----------------------------------------------------------------
		[ContextMenu("Clear")]
		public void Clear()
		{
			// Make sure all the game objects are gone too. 
			while(m_Pool.CountInactive != 0)
			{
				// Each inactive instance is taken out through Get and destroyed. Instances already
				// handed out are not destroyed.
				GameObject go = m_Pool.Get();
				if(go != null)
				{
					Destroy(go);
				}
			}

			m_Pool.Clear();
		}

		[ContextMenu("Create")]
		public void Create()
		{
			m_Pool.Create();
		}

		public void Fill(int count)
		{
			m_Pool.Fill(count);
		}

		public void TemporalFill(int count, float interval)
		{
			// The target only grows. TemporalFill(5) followed by TemporalFill(3) keeps 5, and
			// nothing lowers it later.
			m_TemporalFillTargetCount = Mathf.Max(m_TemporalFillTargetCount, count);

			m_TemporalFillTimer.m_OnDone = OnTemporalFillIntervalElapsed;
			m_TemporalFillTimer.Start(interval);
		}

		[ContextMenu("Get")]
		public GameObject Get()
		{
			return m_Pool.Get();
		}

		public GameObject[] Get(int count)
		{
			return m_Pool.Get(count);
		}

		public void Release(GameObject element)
		{
			m_Pool.Release(element);
		}

		public void Release(ICollection<GameObject> elements)
		{
			m_Pool.Release(elements);
		}

		//----------------------------------------------------------------
		// Pooling methods
		//----------------------------------------------------------------

		private GameObject CreateGameObject(string name)
		{
			// Adds a component of this pool's transform type, for example a RectTransform when the
			// pool sits on a UI object.
			return new GameObject(name, this.transform.GetType());
		}

		private GameObject CreateInstance()
		{
			GameObject go = null;

			if(m_Prefab != null)
			{
				// Clones spawn at the origin with no rotation.
				go = GameObject.Instantiate(m_Prefab, Vector3.zero, Quaternion.identity) as GameObject;
				go.name = go.name.Replace(CLONE_TAG, string.Empty);
			}
			else
			{
				// Without a prefab, each instance is an empty object named GameObject.
				go = CreateGameObject(typeof(GameObject).Name);
			}

			return go;
		}

		private Pool<GameObject> CreatePool(Func<GameObject> factoryFunction = null)
		{
			Pool<GameObject> pool = new Pool<GameObject>(factoryFunction, OnCreate, OnGet, OnRelease);

			// The container is named GameObjectPool until ContainerName changes it.
			m_Container = CreateGameObject(typeof(GameObjectPool).Name);
			m_Container.transform.SetParent(this.transform, false);

			return pool;
		}

		/// <summary>
		/// Returns null until Awake has created the container.
		/// </summary>
		private string GetContainerName()
		{
			string name = null;
			if(m_Container != null)
			{
				name = m_Container.name;
			}

			return name;
		}

		private void OnCreate(GameObject instance)
		{
			if(instance != null)
			{
				GameObjectPoolTag tag = instance.AddComponent<GameObjectPoolTag>();
				// Lets the instance return itself through GameObjectPoolTag.Release.
				tag.Pool = this;

				// Created objects should not be active. Let the pool deactivate them.
				OnRelease(instance);
			}
		}

		private void OnGet(GameObject instance)
		{
			if(instance != null)
			{
				instance.SetActive(true);

				// With worldPositionStays false, the instance's local position, rotation and scale
				// become its world values once it is detached.
				if(m_Container != null)
				{
					// Unparent the game object to keep the pool's container clean.
					instance.transform.SetParent(null, false);
				}
			}
		}

		private void OnRelease(GameObject instance)
		{
			if(instance != null)
			{
				// Deactivate the game object to prevent unnecessary updates to happen.
				instance.SetActive(false);

				if(m_Container != null)
				{
					// Reparent the released instance to keep the pool's container clean.
					instance.transform.SetParent(m_Container.transform, false);
				}
			}
		}

		private void OnTemporalFillIntervalElapsed()
		{
			// One instance is created before the check, so every interval adds one even after the
			// target is reached. The timer restarts only while CountAll is below the target.
			Create();

			if(CountAll < m_TemporalFillTargetCount)
			{
				m_TemporalFillTimer.Start();
			}
		}

		private void SetContainerName(string name)
		{
			// Null names, and calls made before the container exists, are ignored.
			if(m_Container != null && name != null)
			{
				m_Container.name = name;
			}
		}

		private void UpdateTemporalFillTimer()
		{
			if(m_TemporalFillTimer != null)
			{
				m_TemporalFillTimer.Update();
			}
		}
	}
}
