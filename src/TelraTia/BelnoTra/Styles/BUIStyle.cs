/*
 * Singleton style asset tagged with the resource path UI/BUIStyle; its Style property returns one
 * serialized BUIStyleResource, which is null until assigned.
 */
using TelraTia.BelnoTra.Extensions;
using TelraTia.BelnoTra.Styles;
using TelraTia.BelnoTra.Utilities;
using UnityEngine;

namespace TelraTia.BelnoTra.Styles
{
    [CreateAssetMenu(fileName = "BUIStyle", menuName = "ScriptableObjects/BelnoTra/BUIStyle")]
    [ResourcePath("UI/BUIStyle")]
    public class BUIStyle : ScriptableSingleton<BUIStyle>
    {
        [SerializeField] private BUIStyleResource m_StyleResource = null;

        public BUIStyleResource Style { get { return m_StyleResource; } }
    }
}
