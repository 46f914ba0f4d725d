/*
 * Keeps one scene-spanning MonoBehaviour that survives scene loads and owns shared game objects: a
 * background renderer, hand and transition controllers, a sticker asset manager, a
 * transformable-controller container and a challenge preview window. Callers reach it through
 * Instance, which creates the host GameObject on first use. Each Load method creates its object
 * only when the backing field is null and parents it under this transform, so the object persists
 * with the manager and repeated calls do nothing. Each matching Unload method destroys the object
 * and clears the field. LoadGameUI passes HandController to the preview window, so LoadControllers
 * must run first or the window receives null.
 */
using UnityEngine;

public class PersistantObjectManager : MonoBehaviour
{
	#region Constants

	private const string INSTANCE_OBJECT_NAME = "PersistantObjectManager";

	private const string BACKGROUND_PREFAB_PATH = "Prefabs/CommonUI/Background";

	private const string PREVIEW_WINDOW_PATH = "Prefabs/Challenges/PreviewWindows/";

	private const string PREVIEW_WINDOW_SUFFIX = "PreviewWindow";

	#endregion

	#region Variables

	/// <summary>
	/// Holds the registered instance. Only the first component whose Awake finds it null claims it.
	/// </summary>
	private static PersistantObjectManager m_Instance = null;

	private MeshRenderer m_Background;

	private GameEnums.eHandType m_HandMode = GameEnums.eHandType.MODEL;

	private HandController m_HandController;

	private TransitionController m_TransitionController;

	private GameObject m_TransformableControllerContainer;

	private ScrollItemAssetManager m_ScrollItemAssetManager;

	private PreviewWindow m_PreviewWindow;

	/// <summary>
	/// Preview window layouts applied by LoadGameUI: the IPHONE_5 set for a 16:9 screen and the
	/// IPHONE_4 set for a 3:2 screen. Any other ratio keeps the layout of the prefab.
	/// </summary>
	private Vector3 PREVIEW_WINDOW_IPHONE_5_SCALE = new Vector3(2f, 2f, 1f);

	private Vector3 PREVIEW_WINDOW_IPHONE_5_POSITION = new Vector3(-258f, -311f, 1f);

	private Vector3 PREVIEW_WINDOW_IPHONE_5_CONTAINER_SCALE = new Vector3(1.65f, 1.65f, 1f);

	private Vector3 PREVIEW_WINDOW_IPHONE_5_CONTAINER_POSITION = new Vector3(-153f, -189f, 1f);

	private Vector3 PREVIEW_WINDOW_IPHONE_4_SCALE = new Vector3(1.5f, 1.5f, 1f);

	private Vector3 PREVIEW_WINDOW_IPHONE_4_POSITION = new Vector3(-192f, -244f, 1f);

	private Vector3 PREVIEW_WINDOW_IPHONE_4_CONTAINER_SCALE = new Vector3(2.2f, 2.2f, 1f);

	private Vector3 PREVIEW_WINDOW_IPHONE_4_CONTAINER_POSITION = new Vector3(-215f, -246f, 1f);
    #endregion

    #region Methods

    void Awake()
    {
        // A later duplicate component is not registered and is not marked DontDestroyOnLoad, so it
        // is lost on the next scene load.
        if (m_Instance == null)
        {
            m_Instance = this;
            DontDestroyOnLoad(m_Instance.gameObject);
        }
    }
        
    void OnDestroy()
    {
        // The static is cleared only for the registered instance, so destroying a duplicate does
        // not orphan the real one.
        if (m_Instance == this)
        {
            m_Instance = null;
        }
        m_Background = null;
    }

    /// <summary>
    /// LoadBackground must have run first, because m_Background is dereferenced without a check. A
    /// null material is ignored.
    /// </summary>
    public void SetBackground(Material newMaterial)
    {
        if (newMaterial != null)
        {
            m_Background.material = newMaterial;
        }
    }

    public void SetBackground(Texture newTexture)
    {
        if (newTexture != null)
        {
            // Reading Renderer.material gives this renderer its own material copy, so the texture
            // swap does not touch the shared material asset.
            m_Background.material.SetTexture("_MainTex", newTexture);
        }
    }

	public MeshRenderer Background {
		get {
			return m_Background;
		}
	}
    
	public GameEnums.eHandType HandMode {
		set {
			m_HandMode = value;
		}
		
		get {
			return m_HandMode;
		}
	}

    public HandController HandController
    {
        get
        {
            return m_HandController;
        }
    }

    /// <summary>
    /// Lazily creates the controller if it is read before LoadControllers. LoadControllers then
    /// sees the field set and skips it.
    /// </summary>
    public TransitionController TransitionController
    {
        get
        {
            if (m_TransitionController == null)
            {
                m_TransitionController = (new GameObject("TransitionController")).AddComponent<TransitionController>();
                m_TransitionController.transform.parent = this.transform;
            }
            
            return m_TransitionController;
        }
    }

    public void LoadBackground()
    {
        if (m_Background == null)
        {
            // Resources.Load returns null when the prefab is missing. m_Background then stays
            // null, and the next call tries again.
            GameObject backgroundPrefab = Resources.Load(BACKGROUND_PREFAB_PATH) as GameObject;
            
            if (backgroundPrefab != null)
            {
                backgroundPrefab = (GameObject)Instantiate(backgroundPrefab);
                backgroundPrefab.transform.parent = this.transform;
                m_Background = backgroundPrefab.GetComponent<MeshRenderer>();
            }
        }
    }

    public void UnloadBackground()
    {
        if (m_Background != null)
        {
            Destroy(m_Background.gameObject);
            m_Background = null;
        }
    }   
    
    /// <summary>
    /// The ToString() of this value selects which preview window prefab LoadGameUI loads.
    /// </summary>
    public GameEnums.eActivityId GameMode { get; set; }

    public void LoadScrollItemAssetManager()
    {
        if (m_ScrollItemAssetManager == null)
        {
            GameObject scrollItemAssetManager = new GameObject("ScrollItemAssetManager");
            scrollItemAssetManager.transform.parent = this.transform;

            m_ScrollItemAssetManager = scrollItemAssetManager.AddComponent<ScrollItemAssetManager>();
            // Configures the manager to load sticker prefabs from the given path instead of the
            // default drop-item loading.
            m_ScrollItemAssetManager.m_UseDefaultLoadDropItem = false;
            m_ScrollItemAssetManager.m_PrefabPath = "Prefabs/GameScene/NailView/Stickers";
        }
    }
    
    public void UnloadScrollItemAssetManager()
    {
        if (m_ScrollItemAssetManager != null)
        {
            Destroy(m_ScrollItemAssetManager.gameObject);
            m_ScrollItemAssetManager = null;
        }
    }

    public PreviewWindow PreviewWindow {
        get {
            return m_PreviewWindow;
        }
    }

    public void LoadGameUI()
    {
        LoadBackground();
        LoadScrollItemAssetManager();
        
        // The container is the only handle kept. Destroying it in UnloadGameUI also removes the
        // child TransformableController.
        if (m_TransformableControllerContainer == null)
        {
            m_TransformableControllerContainer = new GameObject("TransformableControllerContainer");
            m_TransformableControllerContainer.transform.parent = this.transform;
            
            GameObject transformableController = new GameObject("TransformableController");
            transformableController.transform.parent = m_TransformableControllerContainer.transform;
            transformableController.AddComponent<TransformableController>();
        }

        // A preview window is built only while a challenge is active. The path is the folder, then
        // GameMode's name, then "PreviewWindow". A mode named X loads
        // "Prefabs/Challenges/PreviewWindows/XPreviewWindow".
        if (m_PreviewWindow == null && ChallengeManager.Instance.CurrentChallenge != null)
        {
            GameObject previewWindowPrefab = Resources.Load(PREVIEW_WINDOW_PATH + GameMode.ToString() + PREVIEW_WINDOW_SUFFIX) as GameObject;
            
            if (previewWindowPrefab != null)
            {
                previewWindowPrefab = (GameObject)Instantiate(previewWindowPrefab);
                previewWindowPrefab.transform.parent = this.transform;
                m_PreviewWindow = previewWindowPrefab.GetComponent<PreviewWindow>();
				
				// Passes the field as it stands. If LoadControllers has not run, this is null.
				m_PreviewWindow.SetHandController(HandController);

                // These four writes overwrite the position and scale set by the prefab.
                if (GenericFunctions.ScreenRatio() == GameEnums.eScreenRatio.iPhone_16_9)
                {
                    PreviewWindow.m_ObjectToTransform.localPosition = PREVIEW_WINDOW_IPHONE_5_POSITION;
                    PreviewWindow.m_ScalingContainer.localScale = PREVIEW_WINDOW_IPHONE_5_SCALE;
                    PreviewWindow.m_MaximizedAnchor.localPosition = PREVIEW_WINDOW_IPHONE_5_CONTAINER_POSITION;
                    PreviewWindow.m_MaximizedAnchor.localScale = PREVIEW_WINDOW_IPHONE_5_CONTAINER_SCALE;
                }
                else if (GenericFunctions.ScreenRatio() == GameEnums.eScreenRatio.iPhone_3_2)
                {
                    PreviewWindow.m_ObjectToTransform.localPosition = PREVIEW_WINDOW_IPHONE_4_POSITION;
                    PreviewWindow.m_ScalingContainer.localScale = PREVIEW_WINDOW_IPHONE_4_SCALE;
                    PreviewWindow.m_MaximizedAnchor.localPosition = PREVIEW_WINDOW_IPHONE_4_CONTAINER_POSITION;
                    PreviewWindow.m_MaximizedAnchor.localScale = PREVIEW_WINDOW_IPHONE_4_CONTAINER_SCALE;
                }
            }
        }
    }

    /// <summary>
    /// Pass false to keep the background while the rest of the game UI is torn down.
    /// </summary>
    public void UnloadGameUI(bool unloadBackground = true)
    {
        if (unloadBackground == true) 
        {
            UnloadBackground();
        }

        // Each unload step checks its own field, so calling this when nothing is loaded is
        // harmless.
        UnloadScrollItemAssetManager();
        
        if (m_TransformableControllerContainer != null)
        {
            Destroy(m_TransformableControllerContainer);
            m_TransformableControllerContainer = null;
        }

        if (m_PreviewWindow != null)
        {
            Destroy(m_PreviewWindow.gameObject);
            m_PreviewWindow = null;
        }
    }
    
    public void LoadControllers()
    {
        if (m_HandController == null)
        {
            // Parented under the persistent manager, so the controller also survives scene loads.
            m_HandController = (new GameObject("HandController")).AddComponent<HandController>();
            m_HandController.transform.parent = this.transform;
        }
        
        if (m_TransitionController == null)
        {
            m_TransitionController = (new GameObject("TransitionController")).AddComponent<TransitionController>();
            m_TransitionController.transform.parent = this.transform;
        }
    }
    
    public void UnloadControllers()
    {
        if (m_HandController != null)
        {
            Destroy(m_HandController.gameObject);
            m_HandController = null;
        }
        
        if (m_TransitionController != null)
        {
            Destroy(m_TransitionController.gameObject);
            m_TransitionController = null;
        }
    }
    
    /// <summary>
    /// Only toggles the window's active state. It does nothing when no window has been loaded.
    /// </summary>
    public void ShowPreviewWindow(bool isShowing = true)
    {
        if (m_PreviewWindow != null)
        {
            m_PreviewWindow.gameObject.SetActive(isShowing);
        }
    }

    /// <summary>
    /// Ownership passes to the manager: UnloadHandPicture destroys the texture itself, so it must
    /// not be a shared asset.
    /// </summary>
    public Texture2D HandPicture { get; set; }

    public void UnloadHandPicture()
    {
        if (HandPicture != null)
        {
            // DestroyImmediate frees the texture at once rather than at the end of the frame.
            DestroyImmediate(HandPicture);
            HandPicture = null;
        }
    }

    /// <summary>
    /// Lets callers check whether the manager exists without creating it, which reading Instance
    /// would do.
    /// </summary>
    public static bool IsInstanceNull
    {
        get
        {
            return m_Instance == null;
        }
    }

    public static PersistantObjectManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                GameObject instanceGameObject = new GameObject(INSTANCE_OBJECT_NAME);
                // AddComponent runs Awake at once. Awake registers this component and marks it
                // DontDestroyOnLoad, and this assignment stores the same reference.
                m_Instance = instanceGameObject.AddComponent<PersistantObjectManager>();
            }
            
            return m_Instance;
        }
    }
	#endregion
}
