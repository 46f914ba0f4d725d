/*
 * Gives a renderer its own copy of its material and feeds it the ramp texture from a
 * ColorRampResource under a named shader property, in edit mode as well as play mode. Awake and
 * OnEnable find the renderer and push the texture, and OnValidate pushes it again after inspector
 * edits. OnDisable puts the original material back and destroys the copy.
 */
using UnityEngine;

namespace TelraTia.Rendering.ColorRamps
{
    [ExecuteInEditMode]
    public class DynamicColorRamp : MonoBehaviour
    {
        [Header("Dynamic Color Ramp")]
        [SerializeField]
        ColorRampResource m_Resource;

        [SerializeField]
        string m_TexturePropertyName = "_RampTex";

        [SerializeField]
        Renderer m_Renderer;

        /// <summary>
        /// Both are set together the first time a texture is applied and cleared together when
        /// OnDisable restores the original, so the copy is made once per enable cycle.
        /// </summary>
        Material m_NewMaterial;
        Material m_SourceMaterial;

        public ColorRampResource Resource
        {
            get {
                return m_Resource;
            }
        }

        public Texture Texture
        {
            get
            {
                return GetTexture(m_Resource);
            }
        }

        void Awake()
        {
            Initialize();
            UpdateMaterial();
        }

        void OnEnable()
        {
            Initialize();
            UpdateMaterial();
        }
        
        void OnValidate()
        {
            UpdateMaterial();
        }

        void OnDisable()
        {
            // Restores only when the renderer no longer holds the original; play mode goes through
            // material and Destroy, edit mode through sharedMaterial and DestroyImmediate.
            if (m_Renderer != null && m_SourceMaterial != null)
            {
                if (Application.isPlaying)
                {
                    if (m_Renderer.material != m_SourceMaterial)
                    {
                        m_Renderer.material = m_SourceMaterial;
                        m_SourceMaterial = null;
                        Destroy(m_NewMaterial);
                        m_NewMaterial = null;
                    }
                }
                else
                {
                    if (m_Renderer.sharedMaterial != m_SourceMaterial)
                    {
                        m_Renderer.sharedMaterial = m_SourceMaterial;
                        m_SourceMaterial = null;
                        DestroyImmediate(m_NewMaterial);
                        m_NewMaterial = null;
                    }
                }
            }
        }

        void Update()
        {

        }

        void Initialize()
        {
            if(m_Renderer == null)
            {
                m_Renderer = GetComponent<Renderer>();
            }
        }

        Texture2D GetTexture(ColorRampResource resource)
        {
            if(resource == null)
            {
                return null;
            }
            return resource.Texture;
        }

        void SetMaterialTexture(Renderer renderer, string propertyName, Texture texture)
        {
            if(renderer == null)
            {
                return;
            }

            // The original is captured once, from material in play mode and from sharedMaterial in
            // edit mode, then the copy is assigned to the renderer.
            if (m_NewMaterial == null)
            {
                m_SourceMaterial = Application.isPlaying ? renderer.material : renderer.sharedMaterial;
                m_NewMaterial = new Material(m_SourceMaterial);
                renderer.material = m_NewMaterial;
            }

            // A material without the property keeps its copy but gets no texture, and nothing is
            // logged.
            if (m_NewMaterial != null && m_NewMaterial.HasProperty(propertyName))
            {
                m_NewMaterial.SetTexture(propertyName, texture);
            }
        }

        void UpdateMaterial()
        {
            // OnValidate skips Initialize, so with no renderer assigned in the inspector this does
            // nothing until Awake or OnEnable has found one.
            if ( enabled && 
                 m_Renderer != null && 
                 !string.IsNullOrEmpty(m_TexturePropertyName))
            {
                // Reading Texture regenerates the ramp's pixels; a null resource sets a null
                // texture on the property.
                Texture adaptedTexture = m_Resource != null ? m_Resource.Texture : null;
                SetMaterialTexture(m_Renderer, m_TexturePropertyName, adaptedTexture);
            }
        }
    }
}
