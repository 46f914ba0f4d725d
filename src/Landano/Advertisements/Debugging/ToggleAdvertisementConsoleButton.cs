#if DEVELOPMENT_BUILD || UNITY_EDITOR
namespace Landano.Advertisements.Debugging {
	using UnityEngine;

	public class ToggleAdvertisementConsoleButton : MonoBehaviour {
	}
}
#endif
