/*
 * Represents one finger's nail: it gathers the nail layers below it, hands them the mask for the
 * chosen shape, and plays a completion effect. It also saves and restores the nail's placement
 * through SaveManager as JSON, with one entry per finger type. Awake fills m_Layers, and SetShape
 * and ResetNailLayers then walk that array. Save, Load and ResetTransform work on the parent
 * transform (x/y position, z rotation, scale) and on this transform's x scale. Every one of these
 * needs a parent transform.
 */
using UnityEngine;
using System.Collections;
using TelraTia.JsonUtilities;
using NorleRia.Extensions;

public class Nail : MonoBehaviour
{
    public const string CAMERA_NAIL_LAYER = "Nail";
    private const float LOCAL_HEIGHT_OFFSET = 512f;

    /// <summary>
    /// Prefix for the save entry. The finger type's enum name is appended, so each finger type
    /// reads and writes its own entry.
    /// </summary>
    public const string SAVE_NAME = "NAIL_TRANSFORM_";

    /// <summary>
    /// Hashtable keys that Save writes and Load reads back, so the two methods must agree on them.
    /// </summary>
    private const string SERIALIZE_POSITION_X = "POSITION_X";
    private const string SERIALIZE_POSITION_Y = "POSITION_Y";
    private const string SERIALIZE_ROTATION = "ROTATION";
    private const string SERIALIZE_SCALE = "SCALE";
    private const string SERIALIZE_SCALE_WIDTH = "SCALE_WIDTH";

    public NailShapesLayer m_NailShapesLayer;
    public NailsGlitterLayer m_NailGlitterLayer;
    public NailPatternsLayer m_NailPatternLayer;
    public NailHightlightLayer m_NailHightlightLayer;
    public NailStickersLayer m_NailCharacterLayer;
    public NailStickersLayer m_NailStickersLayer;

    public ParticleSystem m_NailCompletionParticleSystem;
    public AudioClip m_ParticleSystemAudio;

    public Transform m_StickerOnTapPosition;

    public GameEnums.eFingerType m_NailType;
    /// <summary>
    /// Reads the bounds of whichever shape collider is current, so a shape collider must already be
    /// assigned.
    /// </summary>
    public Vector3 CenterPosition { get { return m_CurrentShapeCollider.bounds.center; } }

    public Camera m_RenderTextureCam;

    /// <summary>
    /// SetShapeCollider replaces this only when a matching collider child exists. Otherwise the
    /// previous collider stays.
    /// </summary>
    public PolygonCollider2D m_CurrentShapeCollider;

    protected BaseNailLayer[] m_Layers;

    private void Awake()
    {
        // Passing true also collects inactive child layers, so hidden layers still receive resets
        // and shape masks. The array stays null until Awake runs.
        m_Layers = GetComponentsInChildren<BaseNailLayer>(true);
    }

    private void OnDestroy()
    {
        if (m_NailStickersLayer != null)
        {
            // Destroy is deferred until the end of the frame, so each field is also nulled at once
            // so that later checks see the layer as gone.
            Destroy(m_NailStickersLayer.gameObject);
            m_NailStickersLayer = null;
        }

        if (m_NailGlitterLayer != null)
        {
            Destroy(m_NailGlitterLayer.gameObject);
            m_NailGlitterLayer = null;
        }

        if (m_NailPatternLayer != null)
        {
            Destroy(m_NailPatternLayer.gameObject);
            m_NailPatternLayer = null;
        }

        if (m_NailShapesLayer != null)
        {
            Destroy(m_NailShapesLayer.gameObject);
            m_NailShapesLayer = null;
        }

        if (m_NailHightlightLayer != null)
        {
            Destroy(m_NailHightlightLayer.gameObject);
            m_NailHightlightLayer = null;
        }
    }

    public void ResetNailLayers()
    {
        foreach (BaseNailLayer nailLayer in m_Layers)
        {
            // Uses each layer's default ResetLayer arguments.
            nailLayer.ResetLayer();
        }
    }

    public void ActivateNailPayoff()
    {
        m_NailCompletionParticleSystem.Play();
        AudioManager.Instance.PlaySFX(m_ParticleSystemAudio);
    }

    public void SetShape(string shapeId)
    {
        // The collider is switched before the mask loads, so it changes even when no mask texture
        // exists for this id.
        SetShapeCollider(shapeId);
        // Loads from "Textures/NailMasks/" plus the id inside a Resources folder. If the asset is
        // absent or is not a texture, the cast gives null and every layer keeps its previous mask.
        Texture2D maskTexture = Resources.Load("Textures/NailMasks/" + shapeId) as Texture2D;

        if (m_Layers != null && maskTexture != null)
        {
            foreach (BaseNailLayer nailLayer in m_Layers)
            {
                nailLayer.OnShapeSet(maskTexture);
            }
        }
    }

    public void ShowDefaultNail(bool isDefault = true)
    {
        // The default argument hides the glitter layer; passing false shows it.
        m_NailGlitterLayer.gameObject.SetActive(!isDefault);
    }

    public void FadeFromDefaultNail(float fadeRatio)
    {
        // A ratio of zero or less deactivates the glitter layer, although the alpha is still
        // written below. For example, 0.5 keeps the layer active and sets both glitter materials
        // to alpha 0.5.
        m_NailGlitterLayer.gameObject.SetActive(fadeRatio > 0);
        // Reading Renderer.material gives this renderer its own material instance, so the alpha
        // change does not reach other renderers that share the asset.
        SetMaterialAlpha(m_NailGlitterLayer.m_Canvas.m_Renderer.material, fadeRatio);
        SetMaterialAlpha(m_NailGlitterLayer.m_GlitterMaskCanvas.m_Renderer.material, fadeRatio);
    }

    public void Save()
    {
        Hashtable nailTransform = new Hashtable();
        nailTransform.Add(SERIALIZE_POSITION_X, transform.parent.localPosition.x);
        nailTransform.Add(SERIALIZE_POSITION_Y, transform.parent.localPosition.y);
        nailTransform.Add(SERIALIZE_ROTATION, transform.parent.localEulerAngles.z);
        // Only the parent's x scale is stored. Load later applies it to all three axes.
        nailTransform.Add(SERIALIZE_SCALE, transform.parent.localScale.x);
        // This transform's own x scale is stored as the nail width.
        nailTransform.Add(SERIALIZE_SCALE_WIDTH, transform.localScale.x);

        string json = LandanoJson.jsonEncode(nailTransform, false, false);
        SaveManager.Instance.Save(SAVE_NAME + m_NailType.ToString(), json);
        SaveManager.Instance.Save();
    }

    public void Load()
    {
        // The empty-string default means "nothing saved", and that case takes the reset branch
        // below.
        string json = SaveManager.Instance.Load(SAVE_NAME + m_NailType.ToString(), string.Empty);

        if (!string.IsNullOrEmpty(json))
        {
            Hashtable nailTransform = LandanoJsonExtensions.hashtableFromJson(json);
            // Only x and y are restored; the parent's z position is left as it is.
            Vector3 position = transform.parent.localPosition;
            position.x = nailTransform.GetValue<float>(SERIALIZE_POSITION_X, 0f);
            position.y = nailTransform.GetValue<float>(SERIALIZE_POSITION_Y, 0f);
            transform.parent.localPosition = position;

            Vector3 rotation = transform.parent.localEulerAngles;
            rotation.z = nailTransform.GetValue<float>(SERIALIZE_ROTATION, 0f);
            transform.parent.localEulerAngles = rotation;

            // The fallback defaults (0 position, 0 rotation, scale 1) match what ResetTransform
            // sets when a key is absent.
            Vector3 scale = Vector3.one * nailTransform.GetValue<float>(SERIALIZE_SCALE, 1f);
            transform.parent.localScale = scale;

            scale = transform.localScale;
            scale.x = nailTransform.GetValue<float>(SERIALIZE_SCALE_WIDTH, 1f);
            transform.localScale = scale;
        }
        else
        {
            Debug.Log("No saved nail for " + m_NailType.ToString() + " found!");
            ResetTransform();
        }
    }

    public void ResetTransform()
    {
        // Zeroes x and y but keeps the parent's z position, the same way Load does.
        Vector3 position = transform.parent.localPosition;
        position.x = position.y = 0f;
        transform.parent.localPosition = position;

        Vector3 rotation = transform.parent.localEulerAngles;
        rotation.z = 0f;
        transform.parent.localEulerAngles = rotation;

        transform.parent.localScale = Vector3.one;

        Vector3 scale = transform.localScale;
        scale.x = 1f;
        transform.localScale = scale;
    }

    public void SetScale(float scale)
    {
        //Do Not Scale These Layers
        m_NailCharacterLayer.transform.parent = transform.parent;
        m_NailStickersLayer.transform.parent = transform.parent;

        //Scale This Layer
        Vector3 currentScale = transform.parent.localScale;
        // Only x and y change; z keeps its current value.
        currentScale.x = currentScale.y = scale;

        transform.parent.localScale = currentScale;

        //Reparent These Layers
        m_NailCharacterLayer.transform.parent = transform;
        m_NailStickersLayer.transform.parent = transform;
    }

    private void SetShapeCollider(string shapeId)
    {
        if (m_NailShapesLayer.m_CollidersContainer != null)
        {
            // Transform.Find without a slash searches only direct children. For example, shape "A"
            // looks for a child named "A_Collider" under the container.
            Transform shapeCollider = m_NailShapesLayer.m_CollidersContainer.transform.Find(shapeId + "_Collider");

            if (shapeCollider != null)
            {
                m_CurrentShapeCollider = shapeCollider.GetComponent<PolygonCollider2D>();
            }
        }
    }

    private void SetMaterialAlpha(Material material, float alpha)
    {
        // Material.color maps to the material's main colour property. Color is a struct, so the
        // copy is edited and then assigned back.
        Color color = material.color;
        color.a = alpha;
        material.color = color;
    }
}
