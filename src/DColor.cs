namespace KJ
{
	/// <summary>
	///	Colours of the framework's log.
	/// </summary>
	public enum DColor
	{
		RED,
		red,
		green,
		white,
		NOTE
	}
}
