/// <summary>
/// An object tapped through a TappableComponent. OnTapped answers whether the tap is taken.
/// </summary>
public interface ITappable
{
	bool OnTapped(TouchEvent evt);
}
