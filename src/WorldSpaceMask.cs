using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class WorldSpaceMask : MonoBehaviour
{
    // Constant Variables
    private const float MASK_TEXTURE_X_SCALE_FACTOR = 0.9875f;
    private const float MASK_TEXTURE_Y_SCALE_FACTOR = 1.408f;
    private const float MASK_ANCHOR_LOSSY_SCALE = 0.7f;

    // Inspector variables
    [SerializeField]
    private bool m_UseBinaryAlpha;

    // Private variables
    private bool m_EnabledOnLowEndDevices;
    private Transform m_MaskAnchor;
    private Texture2D m_MaskTexture;
    private bool m_IsActive = true;

    /// <summary>
    /// Gets or sets a value indicating whether this instance is active.
    /// </summary>
    public bool IsActive
    {
        get
        {
            return m_IsActive;
        }

        set
        {
            m_IsActive = value;
            if (IsEnabledOnDevice() && GetComponent<Renderer>().material != null)
            {
                GetComponent<Renderer>().material.SetTexture("_MaskTex", m_IsActive ? m_MaskTexture : null);
            }
        }
    }

    /// <summary>
    /// Unity method called when the script is being loaded.
    /// </summary>
    private void Awake()
    {
        ApplyShader();
    }

    /// <summary>
    /// Unity method called every frame, if the MonoBehaviour is enabled, after all Update functions have been called.
    /// </summary>
    private void LateUpdate()
    {
        if (IsEnabledOnDevice() && GetComponent<Renderer>().material != null && m_MaskAnchor != null && m_MaskTexture != null)
        {
            Vector3 newScale = GetWorldScale(transform);
            GetComponent<Renderer>().material.SetVector("_MaskCenter", m_MaskAnchor.position);

            Quaternion newMaskRotation = new Quaternion(m_MaskAnchor.rotation.x, m_MaskAnchor.rotation.y, m_MaskAnchor.rotation.z * (newScale.x >= 0 ? 1 : -1) * (newScale.y >= 0 ? 1 : -1), m_MaskAnchor.rotation.w);

            Matrix4x4 maskRotationMatrix = Matrix4x4.TRS(Vector3.zero, newMaskRotation, Vector3.one);
            GetComponent<Renderer>().material.SetMatrix("_MaskRotationMatrix", maskRotationMatrix);

            Vector4 maskSize = Vector4.zero;
            maskSize.x = m_MaskTexture.width * newScale.x * MASK_TEXTURE_X_SCALE_FACTOR * (1 / transform.lossyScale.x) * (m_MaskAnchor.transform.lossyScale.x / MASK_ANCHOR_LOSSY_SCALE);
            maskSize.y = m_MaskTexture.height * newScale.y * MASK_TEXTURE_Y_SCALE_FACTOR * (1 / transform.lossyScale.y) * (m_MaskAnchor.transform.lossyScale.y / MASK_ANCHOR_LOSSY_SCALE);
            GetComponent<Renderer>().material.SetVector("_MaskSize", maskSize);
        }
    }

    /// <summary>
    /// Unity method called when the behaviour is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        Renderer maskRenderer = GetComponent<Renderer>();
        if (maskRenderer != null && maskRenderer.material != null)
        {
            Destroy(maskRenderer.material);
        }
        m_MaskAnchor = null;
        m_MaskTexture = null;
    }

    /// <summary>
    /// Sets the mask.
    /// </summary>
    /// <param name="maskAnchor">Mask anchor.</param>
    /// <param name="maskTexture">Mask texture.</param>
    public void SetMask(Transform maskAnchor, Texture2D maskTexture)
    {
        m_MaskAnchor = maskAnchor;
        m_MaskTexture = maskTexture;
        if (IsEnabledOnDevice() && GetComponent<Renderer>().material != null)
        {
            GetComponent<Renderer>().material.SetTexture("_MaskTex", m_MaskTexture);
        }
    }

    /// <summary>
    /// Gets the world scale.
    /// </summary>
    /// <returns>The world scale.</returns>
    /// <param name="objectTransform">Object transform.</param>
    public static Vector3 GetWorldScale(Transform objectTransform)
    {
        if (objectTransform == null)
        {
            return Vector3.one;
        }
        return GetWorldScale(objectTransform.parent, objectTransform.localScale);
    }

    /// <summary>
    /// Sets the alpha.
    /// </summary>
    /// <param name="alpha">Alpha.</param>
    public void SetAlpha(float alpha)
    {
        if( IsEnabledOnDevice())
        {
            if (m_UseBinaryAlpha && alpha > 0f)
            {
                GetComponent<Renderer>().material.SetFloat("_MaskAlpha", 1);
            }
            else
            {
                GetComponent<Renderer>().material.SetFloat("_MaskAlpha", alpha);
            }
        }
    }

    /// <summary>
    /// Enables for low end device.
    /// </summary>
    public void EnableForLowEndDevice()
    {
        m_EnabledOnLowEndDevices = true;
        ApplyShader();
    }

    /// <summary>
    /// Applies the shader.
    /// </summary>
    private void ApplyShader()
    {
        if (IsEnabledOnDevice() && GetComponent<Renderer>().material != null)
        {
            GetComponent<Renderer>().material.shader = Shader.Find("TelraTia/World Space Mask");
        }
    }

    /// <summary>
    /// Gets the world scale.
    /// </summary>
    /// <returns>The world scale.</returns>
    /// <param name="nextTransform">Next transform.</param>
    /// <param name="cumulativeScale">Cumulative scale.</param>
    private static Vector3 GetWorldScale(Transform nextTransform, Vector3 cumulativeScale)
    {
        if (nextTransform == null)
        {
            return cumulativeScale;
        }
        return GetWorldScale(nextTransform.parent, new Vector3( cumulativeScale.x * nextTransform.localScale.x, cumulativeScale.y * nextTransform.localScale.y, cumulativeScale.z * nextTransform.localScale.z ));
    }

    /// <summary>
    /// Determines whether this instance is enabled on device.
    /// </summary>
    /// <returns><c>true</c> if this instance is enabled on device; otherwise, <c>false</c>.</returns>
    private bool IsEnabledOnDevice()
    {
        return true;
    }
}
