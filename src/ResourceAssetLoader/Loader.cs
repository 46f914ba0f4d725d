/*
 * Maps string keys to Resources paths and instantiates the matching prefabs as children of a given
 * transform. Awake builds m_AssetPaths from the inspector list, or first from an XML file kept by
 * PathHandler when m_SaveToXML is set, so every load call must come after Awake. Sync loads go
 * through LoadAsset and AssignAssetAsChildren. The async variant uses Resources.LoadAsync inside a
 * coroutine and hands the result to a callback. LoadPaths, SavePaths and CleanOldXML move the key
 * list to and from that XML file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using TelraTia.Extensions;
using UnityEngine;

namespace ResourceAssetLoader
{
	public class Loader : MonoBehaviour
	{
		public bool m_SaveToXML;

		public List<sAssetKeyValuePair> m_AssetPathList = new List<sAssetKeyValuePair>();

		[ReadOnly]
		public PathHandler m_PathHandler = new PathHandler();

		protected Dictionary<string, string> m_AssetPaths;
		protected bool m_DeactivateGeneratedObjectOnLoad;

		public string XMLPath
		{
			get
			{
				return m_PathHandler.GeneratePath(gameObject);
			}
		}

		public bool DeactivateGeneratedObjectOnLoad
		{
			get { return m_DeactivateGeneratedObjectOnLoad; }
			set { m_DeactivateGeneratedObjectOnLoad = value; }
		}

		protected virtual void Awake()
		{
			// When XML loading is on, the file's list replaces the inspector list before the
			// dictionary is built.
			if (m_SaveToXML)
			{
				m_PathHandler.LoadPaths(gameObject);
				m_AssetPathList = m_PathHandler.AssetPathList;
			}

			m_AssetPaths = m_AssetPathList.ConvertLoaderAssetKeyValuePairToDictionary();
		}

		public virtual T GetAsset<T>(string key) where T : UnityEngine.Object
		{
			T returnObject = default(T);

			if (m_AssetPaths.ContainsKey(key))
			{
				// Everything from the first dot on is dropped, so "Props/Chair.prefab" becomes
				// "Props/Chair", and a path may hold no other dot. The asset is returned as
				// loaded, not instantiated.
				returnObject = Resources.Load<T>(m_AssetPaths[key].Split('.')[0]);
			}

			return returnObject;
		}

		public virtual GameObject LoadAndAssignAssetAsChildren(string key, Transform parentTransform, bool ForcePrefabToParentScaleAndPosition = false, bool isLocalPosition = false, bool setLayerRecursive = false)
		{
			if (string.IsNullOrEmpty(key))
			{
				return null;
			}

			GameObject returnObject = null;

			// An unknown key leaves returnObject null, which AssignAssetAsChildren ignores, so
			// null is returned.
			if (m_AssetPaths.ContainsKey(key))
			{
				returnObject = LoadAsset<GameObject>(m_AssetPaths[key].Split('.')[0]);

			}
			
			AssignAssetAsChildren(returnObject, parentTransform, ForcePrefabToParentScaleAndPosition, isLocalPosition, setLayerRecursive);

			if (m_DeactivateGeneratedObjectOnLoad && returnObject != null)
			{
				returnObject.SetActive(false);
			}

			return returnObject;
		}

		public virtual IEnumerator LoadAndAssignAssetAsChildrenAsync(string key, Transform parentTransform, Action<string, GameObject> onAssetLoaded, bool ForcePrefabToParentScaleAndPosition = false, bool isLocalPosition = false, bool setLayerRecursive = false)
		{
			// Without a key or a callback, the coroutine ends at once and reports nothing.
			if (!string.IsNullOrEmpty(key) && onAssetLoaded != null)
			{
				GameObject returnObject = null;

				if (m_AssetPaths.ContainsKey(key))
				{
					string assetPath = m_AssetPaths[key].Split('.')[0];
					ResourceRequest request = Resources.LoadAsync(assetPath);

					while (!request.isDone)
					{
						yield return null;
					}

					yield return null;//WaitAFrame Load Asset Async

					if (request.asset != null)
					{
						returnObject = Instantiate(request.asset) as GameObject;
					}

					if (returnObject != null)
					{
						returnObject.name = returnObject.name.Replace("(Clone)", string.Empty);
					}
					else
					{
						Debug.LogError("Resource doesn't exist in this path " + assetPath);
					}

					AssignAssetAsChildren(returnObject, parentTransform, ForcePrefabToParentScaleAndPosition, isLocalPosition, setLayerRecursive);
				}

				if (m_DeactivateGeneratedObjectOnLoad && returnObject != null)
				{
					returnObject.SetActive(false);
				}

				// Also reached for an unknown key, in which case the callback gets null.
				if (onAssetLoaded != null)
				{
					onAssetLoaded(key, returnObject);
				}
			}
		}

		private void AssignAssetAsChildren(GameObject returnObject, Transform parentTransform, bool forcePrefabToParentScaleAndPosition = false,
			bool isLocalPosition = false, bool setLayerRecursive = false)
		{
			if (returnObject != null)
			{
				// keepPosition is the new instance's world position as it came from the prefab.
				// Assigning transform.parent keeps that world position, so isLocalPosition
				// reapplies it as a local offset. For example, a prefab at (1,0,0) under an
				// unrotated, unscaled parent at (10,0,0) ends at world (11,0,0) instead of
				// (1,0,0).
				var keepPosition = returnObject.transform.position;
				returnObject.transform.parent = parentTransform;

                // With no parent, the instance is destroyed and not positioned.
                if (parentTransform == null)
                {
                    Destroy(returnObject);

                    return;
                }

				if (setLayerRecursive)
				{
					SetLayerRecursive(returnObject, parentTransform.gameObject.layer);
				}

				if (isLocalPosition)
				{
					returnObject.transform.localPosition = keepPosition;
				}

				// Runs last, so it overrides isLocalPosition.
				if (forcePrefabToParentScaleAndPosition)
				{
					returnObject.transform.localPosition = Vector3.zero;
					returnObject.transform.localScale = Vector3.one;
					returnObject.transform.localEulerAngles = Vector3.zero;
				}
			}
		}

		public virtual GameObject LoadAndAssignAssetAsChildren2(string key, Transform parentTransform, bool ForceToParentPosition = false,
			bool ForceToParentRotation = false, bool ForceToParentScale = false, bool isLocalPosition = false, bool setLayerRecursive = false)
		{
			if (string.IsNullOrEmpty(key))
			{
				return null;
			}

			// When all three flags agree, the single-flag loader does the same work, with
			// ForceToParentPosition standing for all three.
			if (ForceToParentPosition == ForceToParentRotation && ForceToParentRotation == ForceToParentScale)
			{
				return LoadAndAssignAssetAsChildren(key, parentTransform, ForceToParentPosition,
					isLocalPosition, setLayerRecursive);
			}

			GameObject returnObject = null;

			if (m_AssetPaths.ContainsKey(key))
			{
				returnObject = LoadAsset<GameObject>(m_AssetPaths[key].Split('.')[0]);
			}

			if (returnObject != null)
			{
				var keepPosition = returnObject.transform.position;
				returnObject.transform.parent = parentTransform;

				if (setLayerRecursive)
				{
					SetLayerRecursive(returnObject, parentTransform.gameObject.layer);
				}

				if (isLocalPosition)
				{
					returnObject.transform.localPosition = keepPosition;
				}

				// Each axis is forced on its own, after the isLocalPosition step, so a forced
				// position wins.
				if (ForceToParentPosition)
				{
					returnObject.transform.localPosition = Vector3.zero;
				}

				if (ForceToParentRotation)
				{
					returnObject.transform.localEulerAngles = Vector3.zero;
				}

				if (ForceToParentScale)
				{
					returnObject.transform.localScale = Vector3.one;
				}
			}

			if (m_DeactivateGeneratedObjectOnLoad && returnObject != null)
			{
				returnObject.SetActive(false);
			}

			return returnObject;
		}

		public string LoadPaths()
		{
			string retVal = m_PathHandler.LoadPaths(gameObject);

			// PathHandler returns null on success and a message on failure, so the list is only
			// taken over when no message came back.
			if(string.IsNullOrEmpty(retVal))
			{
				m_AssetPathList = m_PathHandler.AssetPathList;
			}

			return retVal;
		}

		public string SavePaths()
		{
			m_PathHandler.AssetPathList = m_AssetPathList;
			string retVal = m_PathHandler.SavePaths(gameObject);

			return retVal;
		}

		public string CleanOldXML()
		{
			string pathToDelete = m_PathHandler.GeneratePath(gameObject);

			string ret = string.Empty;

			// Only IOException is caught and turned into the returned text; an empty string means
			// the delete went through.
			try
			{
				File.Delete(pathToDelete);
			}
			catch(IOException e)
			{
				ret = e.ToString();
			}

			return ret;
		}

		public void SetLayerRecursive(GameObject gameObject, int layer)
		{
			// The true argument includes inactive children, and the root's own Transform is part
			// of the result.
			gameObject.GetComponentsInChildren<Transform>(true).ToList().ForEach(aTransform =>
			{
				aTransform.gameObject.layer = layer;
			});
		}

		//Result could be this type could be null if the GameObject is Instantiated and T is of any type other than Transform or GameObject.
		private object LoadAsset(Type type, string assetPath)
		{
			GameObject returnObject = null;
			
			UnityEngine.Object asset = Resources.Load(assetPath);
			if (asset != null)
			{
				// The as cast gives null for any asset that is not a GameObject, which then takes
				// the error path.
				returnObject = Instantiate(asset) as GameObject;
			}
			
			if (returnObject == null)
			{
				Debug.LogError("Resource doesn't exist in this path " + assetPath);

				return null;
			}

			if (type != null && type == typeof(GameObject))
			{
				returnObject.name = returnObject.name.Replace("(Clone)", string.Empty);

				return returnObject;
			}

			// For a component type, the instance stays in the scene and the result is its
			// component, or null if it has none. With no type, the GameObject itself is returned.
			object returnValue = type != null ? returnObject.GetComponent(type) : (UnityEngine.Object) returnObject;

			return returnValue;
		}

		private T LoadAsset<T>(string assetPath)
			where T : class
		{
			return (T) LoadAsset(typeof(T), assetPath);
		}
	}
}
