using UnityEngine;

/// <summary>
/// Scales a node to the given resolution so that it appears correctly on any screen size
/// </summary>
public class ScaleToResolution : MonoBehaviour
{
    public enum AnchorPos
    {
        NONE,
        LEFT,
        RIGHT,
        BOTTOM,
        TOP,
    }
    public enum ScaleType
    {
        ALL,
        WIDTH_ONLY,
        HEIGHT_ONLY,
    }

    [SerializeField]
    private AnchorPos m_Anchor;                     ///how should the resolution be anchored
    [SerializeField]
    private ScaleType m_ScaleType;                  ///what elements of the node should be scaled
    [SerializeField]
    private Camera m_CameraToUse;                   ///use this camera instead of the main camera
    [SerializeField]
    private Vector2 m_DefaultSize = new Vector2(1024, 768);     ///default resolution for scaling
    private float m_ScaleRatio = 1f;                ///the scale ratio needed to acheieve default resolution

    private void Awake()
    {
        //scale based on screen resolution and how the custom your program is
        float xRatio = m_DefaultSize.x / Screen.width;
        float yRatio = m_DefaultSize.y / Screen.height;
        if (yRatio > xRatio)
        {
            m_ScaleRatio = (yRatio / xRatio);
        }
        else
        {
            m_ScaleRatio = (xRatio / yRatio);
        }

        if(m_CameraToUse == null)
        {
            m_CameraToUse = CameraManager.Instance.GUICamera;
        }

        float screenWidth = (float)Screen.width;
        float screenHeight = (float)Screen.height;

        //finally re-position the node based on the anchor point
        if (m_Anchor != AnchorPos.NONE)
        {
            //get the cameras orthographic size so that we can accurately position the resolution differences
            float camSize = 1f;
            if(m_CameraToUse != null && m_CameraToUse.orthographic)
            {
                camSize = m_CameraToUse.orthographicSize;
            }

            Vector3 moveVec = Vector3.zero;
            switch(m_Anchor)
            {
                case AnchorPos.LEFT:
                    {
                        moveVec.x = (float)(((screenWidth * m_ScaleRatio) - screenWidth) / screenWidth) * camSize;
                        break;
                    }
                case AnchorPos.RIGHT:
                    {
                        moveVec.x = (float)(-((screenWidth * m_ScaleRatio) - screenWidth) / screenWidth) * camSize;
                        break;
                    }
                case AnchorPos.BOTTOM:
                    {
                        moveVec.y = (float)(((screenHeight * m_ScaleRatio) - screenHeight) / screenHeight) * camSize;
                        break;
                    }
                case AnchorPos.TOP:
                    {
                        moveVec.y = (float)(-((screenHeight * m_ScaleRatio) - screenHeight) / screenHeight) * camSize;
                        break;
                    }
            }
            this.transform.localPosition += moveVec;
        }

        //actually scale the node according to what we are asked to scale
        switch(m_ScaleType)
        {
            case ScaleType.ALL:
                {
                    transform.localScale = new Vector3(
                        transform.localScale.x * m_ScaleRatio, 
                        transform.localScale.y * m_ScaleRatio, 
                        transform.localScale.z);
                    break;
                }
            case ScaleType.WIDTH_ONLY:
                {
                    transform.localScale = new Vector3(
                        transform.localScale.x * m_ScaleRatio, 
                        transform.localScale.y, 
                        transform.localScale.z);
                    break;
                }
            case ScaleType.HEIGHT_ONLY:
                {
                    transform.localScale = new Vector3(
                        transform.localScale.x, 
                        transform.localScale.y * m_ScaleRatio, 
                        transform.localScale.z);
                    break;
                }
        }
    }
}
