/*
 * Multiplies this object's x and y local scale by a ratio chosen from the device's screen size and
 * keeps z. It does this once, in Awake, or in Start when m_ApplyOnAwake is off.
 */
using UnityEngine;
using Utilities;

/// <summary>
/// Scale ratio based on screen size to can apply the same scale for phones with the same screen size.
/// </summary>
public class ScaleByDeviceScreenSize : MonoBehaviour
{
    [SerializeField]
    protected ScaleByDeviceScreenSizeData[] m_ScreenSizeData;
    [SerializeField]
    protected bool m_ApplyOnAwake = true;
    protected virtual void Awake()
    {
        if (m_ApplyOnAwake)
        {
            UpdateScale();
        }
    }

    protected virtual void Start()
    {
        if (!m_ApplyOnAwake)
        {
            UpdateScale();
        }
    }
    
    protected virtual void UpdateScale()
    {
        var screenSize = HardwareManager.Instance.GetDeviceScreenSize();

        // An empty array leaves the scale untouched.
        if (m_ScreenSizeData.Length > 0)
        {
            float ratio = 1.0f;
            // The first entry whose threshold exceeds the screen size wins, so order matters. With
            // entries 5→0.8 then 7→1.0, a 6-inch screen gets 1.0 and a 4-inch one gets 0.8. An
            // 8-inch screen matches neither and keeps ratio 1.
            for (int i = 0; i < m_ScreenSizeData.Length; ++i)
            {
                if (screenSize < m_ScreenSizeData[i].m_ScreenSizeLowerThan)
                {
                    ratio = m_ScreenSizeData[i].m_ScaleRatio;
                    break;
                }
            }

            var originalZScale = transform.localScale.z;
            var finalScale = (transform.localScale) * ratio;
            finalScale.z = originalZScale;            
            transform.localScale = finalScale;
        }
    }
}

[System.Serializable]
public class ScaleByDeviceScreenSizeData
{
    [Tooltip("The name for this screen size (optional).")]
    public string m_Name;

    [Tooltip("The size is in inches, based on the screen DPI.")]
    public float m_ScreenSizeLowerThan;

    [Tooltip("The local scale will be multiplied by this scale.")]
    public float m_ScaleRatio;
}
