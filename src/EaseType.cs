namespace KJ
{
	/// <summary>
	///	How a tween moves from start to end; Linear is the default.
	/// </summary>
	public enum EaseType
	{
		Linear,
		In,
		Out,
		BackIn,
		BackOut
	}
}
