/*
 * When a draggable item container is cloned, copies the screen-ratio transform settings from the
 * old container's child to the new one and applies them, provided both exist.
 */
using UnityEngine;

public class CustomDraggableItemContainerManager : DraggableItemContainerManager
{
	protected override void OnClone (ItemContainer oldItemContainer, ItemContainer newItemContainer)
	{
		TransformToScreenRatio newTransordText = newItemContainer.GetComponentInChildren<TransformToScreenRatio>();
		TransformToScreenRatio oldTransordText = oldItemContainer.GetComponentInChildren<TransformToScreenRatio>();

		if (newTransordText != null && oldTransordText != null)
		{
			newTransordText.Clone(oldTransordText);
			newTransordText.ApplyTransform(true, true, true);
		} 
	}
}
