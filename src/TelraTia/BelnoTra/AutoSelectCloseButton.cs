/*
 * An empty component; adding it makes Unity require a BUIEventSystem beside it.
 */
using UnityEngine;

namespace TelraTia.BelnoTra
{
    [RequireComponent(typeof(BUIEventSystem))]
    public class AutoSelectCloseButton : MonoBehaviour
    {
    }
}
