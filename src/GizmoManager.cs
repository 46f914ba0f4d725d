using UnityEngine;

/* This is a base class for GizmoManager
* 
* To use this class, you must create a new class then inherit from this class.
* Don't forget to override the functions (optional)
* This class will allow you to draw all gizmos in observer/editor.
* 
* ***/

public class GizmoManager : MonoBehaviour
{
    private static GizmoManager m_Instance = null;
    public static GizmoManager Instance
    {
        get
        {
            if(m_Instance == null)
            {
                GameObject go = new GameObject("GizmoManager");
                go.AddComponent<GizmoManager>();
                DontDestroyOnLoad(go);
            }

            return m_Instance;
        }
    }

    protected virtual void Awake()
    {
        m_Instance = this;
    }

    protected virtual void OnDestroy()
    {
        m_Instance = null;
    }

    public virtual Gizmo DrawGizmoDot(Vector3 position, Color color, float radius, bool isAutoDestroy = true, float autoDestroyDelay = 1.0f)
    {
        return null;
    }

    public virtual Gizmo DrawGizmoLine(Vector3 beginPosition, Vector3 endPosition, Color color, bool isAutoDestroy = true, float autoDestroyDelay = 1.0f)
    {
        return null;
    }

    public virtual Gizmo DrawPolygon(UnityEngine.PolygonCollider2D polygon, Color color, bool isAutoDestroy = true, float autoDestroyDelay = 1.0f)
    {
        return null;
    }
}
