/// <summary>
///	Swipes that the framework's scrolling checks for.
/// </summary>
public class KJSwipe
{
	public enum SwipeType
	{
		Horizontal,
		Vertical
	}
}
