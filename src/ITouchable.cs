/// <summary>
/// An object moved by touches through a TouchableComponent, SliderComponent or DraggableComponent.
/// OnTouchBegan answers whether the touch is taken.
/// </summary>
public interface ITouchable
{
	bool OnTouchBegan(TouchEvent evt);
	void OnTouchMoved(TouchEvent evt);
	void OnTouchEnded(TouchEvent evt);
}
