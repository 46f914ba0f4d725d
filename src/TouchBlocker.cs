/*
 * Registers, on Start, a handler that claims every touch at an inspector-set priority, Interface6
 * by default, and unregisters it on destroy.
 */
using UnityEngine;

public class TouchBlocker : MonoBehaviour {
	public BlockingComponent blockingComponent;
	public TouchHandler.Priority m_Priority = TouchHandler.Priority.Interface6;

	private void Start () {
		blockingComponent = new BlockingComponent(this);
		blockingComponent.RegisterTouchComponent(m_Priority);
	}

	private void OnDestroy() {
		if (blockingComponent != null) {
			blockingComponent.UnregisterTouchComponent();
			blockingComponent = null;
		}
	}
}
