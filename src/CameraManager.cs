/*
 * Keeps one persistent component that owns the game's cameras by name and gives them all one
 * shared aspect setup. On Awake the first instance loads the main and GUI camera prefabs from
 * Resources and instantiates them. It registers them under "MainCamera" and "GUICamera", then has
 * CameraSizeCalculator work out the viewport, aspect and orthographic size, which
 * RecalculateAspect copies to every registered camera. The static Instance accessor calls Init,
 * which creates a holder GameObject when none exists, so reading Instance is enough to bring the
 * cameras up. Other components add and remove cameras through RegisterCamera and UnregisterCamera.
 */
using System.Collections.Generic;
using UnityEngine;

using Landano.Hardware;

public class CameraManager : MonoBehaviour
{
    #region Fields

    private const string MAIN_CAMERA_PATH = "Prefabs/Cameras/MainCamera";
    private const string GUI_CAMERA_PATH = "Prefabs/Cameras/GUICamera";

    /// <summary>
    /// Opaque black; being public and static, other code can change the colour that Update clears
    /// to on later frames.
    /// </summary>
    public static Color CLEAR_COLOR = new Color(0, 0, 0, 1.0f);

    /// <summary>
    /// Set by the first Awake and cleared only by that same object's OnDestroy; IsInstanceNull
    /// reads it without creating anything, unlike Instance.
    /// </summary>
    private static CameraManager m_Instance;

    private Camera m_MainCamera;
    /// <summary>
    /// Name-to-camera table; RegisterCamera refuses duplicate names, and RecalculateAspect walks
    /// every value in it.
    /// </summary>
    private Dictionary<string, Camera> m_Cameras = new Dictionary<string, Camera>();
    /// <summary>
    /// Holds the last computed viewport, aspect and orthographic size; ApplyAspect copies these
    /// stored values, so CalculateAspect must run before they mean anything.
    /// </summary>
    private CameraSizeCalculator m_CameraResizer = new CameraSizeCalculator();

    #endregion

    #region Accessors / Mutators

    /// <summary>
    /// Lets teardown code check for the manager without Instance creating a new one, as
    /// ManagedCamera and the initializer do.
    /// </summary>
    public static bool IsInstanceNull
    {
        get
        {
            return m_Instance == null;
        }
    }

    public static CameraManager Instance
    {
        get
        {
            // Calling Init first means a missing manager is created on demand before it is
            // returned.
            Init();
            return m_Instance;
        }
    }

    public Camera this[string key]
    {
        get
        {
            Camera cam;
            // An unknown name or a camera Unity has destroyed only logs an error; the caller still
            // gets null or the destroyed reference back and must check it.
            if (!m_Cameras.TryGetValue(key, out cam) || cam == null)
            {
                Debug.LogError("Camera is not registered");
            }
            return cam;
        }
    }

    public Camera MainCamera { get { return m_MainCamera; } }
    /// <summary>
    /// Goes through the indexer, so a missing GUI camera logs an error and yields null.
    /// </summary>
    public Camera GUICamera { get { return this["GUICamera"]; } }

    public List<string> RegisteredKeys
    {
        get
        {
            if (m_Cameras.Keys == null)
            {

                return new List<string>();
            }

            // Returns a new list, so callers can change it without touching the registry.
            return new List<string>(m_Cameras.Keys);
        }
    }

    #endregion

    #region Functions

    protected void Awake()
    {
        // A second manager leaves the existing one in charge and skips prefab loading, so only one
        // pair of main and GUI cameras is created.
        if (m_Instance != null)
        {
            Debug.LogWarning("CameraManager has already been initialized.");
            return;
        }
        m_Instance = this;
        m_CameraResizer.CalculateAspect();

        Vector3 startPosition;

        // MainCamera
        // -------------------------------------
        GameObject prefab = Resources.Load(MAIN_CAMERA_PATH, typeof(GameObject)) as GameObject;
        Transform prefabTransform = prefab.transform;
        // Takes world x and y but local z from the prefab and writes them as the instance's local
        // position.
        startPosition = new Vector3(prefabTransform.position.x, prefabTransform.position.y, prefabTransform.localPosition.z);
        m_MainCamera = Instantiate(prefab).gameObject.GetComponent<Camera>();
        m_MainCamera.transform.localPosition = startPosition;
        // Registered before RecalculateAspect runs at the end of Awake, so both built-in cameras
        // receive the aspect setup.
        m_Cameras.Add("MainCamera", m_MainCamera);
        GameObject.DontDestroyOnLoad(m_MainCamera);
        // -------------------------------------


        // GUICamera
        // -------------------------------------
        prefab = Resources.Load(GUI_CAMERA_PATH, typeof(GameObject)) as GameObject;
        prefabTransform = prefab.transform;
        startPosition = new Vector3(prefabTransform.position.x, prefabTransform.position.y, prefabTransform.localPosition.z);
        Camera guiCam = Instantiate(prefab).gameObject.GetComponent<Camera>();
        guiCam.transform.localPosition = startPosition;
        m_Cameras.Add("GUICamera", guiCam);
        GameObject.DontDestroyOnLoad(guiCam);
        // -------------------------------------

        RecalculateAspect();
    }

    protected void OnDestroy()
    {
        if (m_Instance == this)
        {
            m_Instance = null;
        }
    }

    void Update()
    {
        // Clears both the depth and colour buffers to CLEAR_COLOR on every frame.
        GL.Clear(true, true, CLEAR_COLOR);
    }

    public static void Init()
    {
        if (m_Instance == null)
        {
            // Unity runs the new component's Awake during AddComponent, which sets m_Instance, so
            // Instance can return it right away; the holder survives scene loads.
            GameObject overrideObject = new GameObject("CameraManager");
            overrideObject.AddComponent<CameraManager>();
            DontDestroyOnLoad(overrideObject);
        }
    }

    public void RegisterCamera(string cameraName, Camera cam, bool applyAspect = true)
    {
        // First registration wins: a repeated name logs an error, and the new camera is neither
        // added nor adjusted.
        if (m_Cameras.ContainsKey(cameraName))
        {
            Debug.LogError("Camera with this name already exists!");
            return;
        }
        // With applyAspect false the camera keeps its own viewport, aspect and size for now, but a
        // later RecalculateAspect still overwrites them because the camera is in the table.
        if (applyAspect)
        {
            ApplyAspect(cam);
        }
        m_Cameras.Add(cameraName, cam);
    }


    public void ApplyAspect(Camera cam)
    {
        m_CameraResizer.ApplyAspect(cam);
    }

    /// <summary>
    /// Recomputes from the current Screen dimensions and reapplies the result to every registered
    /// camera, so call it after the screen size changes.
    /// </summary>
    public void RecalculateAspect()
    {
        m_CameraResizer.CalculateAspect();
        foreach (Camera cam in m_Cameras.Values)
        {
            m_CameraResizer.ApplyAspect(cam);
        }
    }

    public void UnregisterCamera(string cameraName)
    {
        // Removing an absent name only logs a warning and returns.
        if (!m_Cameras.ContainsKey(cameraName))
        {
            Debug.LogWarning("Camera already removed!");
            return;
        }
        m_Cameras.Remove(cameraName);
    }

    #endregion
}
