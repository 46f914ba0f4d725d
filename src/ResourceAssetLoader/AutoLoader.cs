/*
 * Instantiates a prefab from the sibling Loader under this object's transform, NbToLoad times,
 * either in Start or on demand through TriggerAutoLoad, and reports each result. The mode in Start
 * picks async, per-axis or plain loading. Results from Start are announced after an end of frame,
 * once the application is not paused, both to observers with AUTO_LOAD_COMPLETE_KEY and through
 * ItemLoaded.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ResourceAssetLoader
{
	[RequireComponent(typeof(Loader))]
	public class AutoLoader : Subject
	{
		public const string AUTO_LOAD_COMPLETE_KEY = "AUTO_LOAD_COMPLETE";
		public bool ForcePrefabToParentScaleAndPosition;
		public bool LoadAsync;

		protected Loader m_Loader;
		protected GameObject m_GeneratedGameObject;
		protected bool m_DeactivateGeneratedObjectOnLoad;
		protected bool m_IsLoadingInitiated;

		private bool m_ApplicationIsPaused;
		public static bool CanAutoLoadAsync = true;

		public string ResourceToLoad = string.Empty;
		public int NbToLoad = 1;
		public bool ForceLayerToParentLayer = true;
		public bool ForcePosition = true;
		public bool ForceRotation = true;
		public bool ForceScale = true;

		public event Action<GameObject> ItemLoaded
		{
			add { m_ItemLoaded += value; }
			remove { m_ItemLoaded -= value; }
		}

		public GameObject GeneratedGameObject
		{
			get
			{
				return m_GeneratedGameObject;
			}
		}

		public bool DeactivateGeneratedObjectOnLoad
		{
			get { return m_DeactivateGeneratedObjectOnLoad; }
			set { m_DeactivateGeneratedObjectOnLoad = value; }
		}

		private event Action<GameObject> m_ItemLoaded;

		protected virtual void Start()
		{
			// TriggerAutoLoad sets this flag, so calling it before Start keeps Start from loading
			// a second time.
			if (m_IsLoadingInitiated)
			{
				return;
			}

			m_Loader = GetComponent<Loader>();

			if (m_Loader != null)
			{
				m_Loader.DeactivateGeneratedObjectOnLoad = m_DeactivateGeneratedObjectOnLoad;

				for (int i = 0; i < NbToLoad; ++i)
				{
					// Async needs both the static switch and this object's flag. With LoadAsync
					// set but CanAutoLoadAsync cleared, the third branch runs.
					if (CanAutoLoadAsync && LoadAsync)
					{
						StartCoroutine(m_Loader.LoadAndAssignAssetAsChildrenAsync(ResourceToLoad, transform, DummyMethod, ForcePrefabToParentScaleAndPosition, false, ForceLayerToParentLayer));
					}
					else if (ForcePrefabToParentScaleAndPosition && !LoadAsync)
					{
						m_GeneratedGameObject = m_Loader.LoadAndAssignAssetAsChildren2(ResourceToLoad, transform,
							ForcePosition, ForceRotation, ForceScale, false, ForceLayerToParentLayer);
						// The helper captures the current m_GeneratedGameObject when it is called.
						// With NbToLoad above 1, each notification therefore carries its own
						// instance, even though the field ends with the last one.
						StartCoroutine(WaitAFrameAndNotify());
					}
					else
					{
						m_GeneratedGameObject = m_Loader.LoadAndAssignAssetAsChildren(ResourceToLoad, transform, ForcePrefabToParentScaleAndPosition, false, ForceLayerToParentLayer);
						StartCoroutine(WaitAFrameAndNotify());
					}
				}

				m_IsLoadingInitiated = true;
			}
		}

		private void OnApplicationFocus(bool hasFocus)
		{
			m_ApplicationIsPaused = !hasFocus;
		}

		private void OnApplicationPause(bool isPaused)
		{
			m_ApplicationIsPaused = isPaused;
		}

		public virtual void TriggerAutoLoad()
		{
			m_Loader = GetComponent<Loader>();

			if (m_Loader != null)
			{
				m_IsLoadingInitiated = true;
				m_Loader.DeactivateGeneratedObjectOnLoad = m_DeactivateGeneratedObjectOnLoad;

				for (int i = 0; i < NbToLoad; ++i)
				{
					m_GeneratedGameObject = m_Loader.LoadAndAssignAssetAsChildren2(ResourceToLoad, transform, ForcePosition, ForceRotation, ForceScale, false, ForceLayerToParentLayer);
				}

				// Fires once after the loop with only the last instance, synchronously and without
				// notifying observers.
				if (m_ItemLoaded != null)
				{
					m_ItemLoaded(m_GeneratedGameObject);
				}
			}
		}

		private IEnumerator WaitAFrameAndNotify()
		{
			return WaitAFrameAndNotify(m_GeneratedGameObject);
		}

		private IEnumerator WaitAFrameAndNotify(GameObject generatedGameObject)
		{
			WaitForEndOfFrame waitFrame = new WaitForEndOfFrame();

			// Waits at least one end of frame, then keeps waiting while focus is lost or the
			// application is paused.
			do
			{
				yield return waitFrame;
			} while (m_ApplicationIsPaused);

			NotifyObservers(new sNotification(AUTO_LOAD_COMPLETE_KEY, generatedGameObject));

			if (m_ItemLoaded != null)
			{
				m_ItemLoaded(generatedGameObject);
			}
		}

		public void DummyMethod(string DummyString, GameObject GeneratedGameObject)
		{
			// Completion callback for the async load; the key argument is ignored.
			m_GeneratedGameObject = GeneratedGameObject;

			StartCoroutine(WaitAFrameAndNotify());
		}
	}
}
