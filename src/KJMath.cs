using UnityEngine;

/// <summary>
///	Helpers for transforms and directions.
/// </summary>
public static class KJMath
{
	/// <summary>
	///	Set the local y.
	/// </summary>
	public static void SetY(this Transform transform, float y)
	{
		Vector3 position = transform.localPosition;
		position.y = y;
		transform.localPosition = position;
	}

	/// <summary>
	///	Add to the local y.
	/// </summary>
	public static void AddY(this Transform transform, float y)
	{
		transform.SetY(transform.localPosition.y + y);
	}

	/// <summary>
	///	The direction from one position to another in radians, clockwise from straight up.
	/// </summary>
	public static float DirectionFromPosition(Vector3 from, Vector3 to)
	{
		return Mathf.Atan2(to.x - from.x, to.y - from.y);
	}
}
