/*
 * Applies a shader replacement and main color to this object at Start. It applies them again in
 * any LateUpdate where the renderer's material shows a different shader name or color.
 */
using TelraTia.Extensions;
using UnityEngine;

public class ShaderSwitcher : MonoBehaviour
{
    public string m_OriginalShaderName;
    public string m_NewShaderName;

    private Renderer m_Renderer;

    public Color m_MainColor = Color.white;

    void Start()
    {
        m_Renderer = GetComponent<Renderer>();
        SwitchShader();
    }

    void LateUpdate()
    {
        if(m_Renderer.material.shader.name != m_NewShaderName || m_Renderer.material.color != m_MainColor)
        {
            SwitchShader();
        }
    }

    void SwitchShader()
    {
        gameObject.ReplaceShader(Shader.Find(m_OriginalShaderName), Shader.Find(m_NewShaderName));
        gameObject.ChangeShaderMainColor(m_MainColor);
    }
}
