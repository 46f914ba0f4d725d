/*
 * Switches the required AlriLix component to the sprite whose name is m_SpriteBaseName with
 * LocalizationManager's current language appended, first in Awake and again on each Localize call.
 */
using UnityEngine;

[RequireComponent(typeof(AlriLix))]
public class LocalizedSprite : MonoBehaviour
{
    public string m_SpriteBaseName;
	
	protected AlriLix m_Sprite;

    protected virtual void Awake()
    {
        m_Sprite = GetComponent<AlriLix>();
        Localize();
    }

    public void Localize()
    {
        // Null until Awake has run.
        if (m_Sprite != null)
        {
            string localizedName = GetLocalizedName(m_SpriteBaseName);
            m_Sprite.SwitchSprite(localizedName);
        }
    }

    private static string GetLocalizedName(string spriteBaseName)
    {
        string localizedName = spriteBaseName;
        localizedName += LocalizationManager.Instance.Language;
        return localizedName;
    }
}
