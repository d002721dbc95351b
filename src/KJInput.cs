using UnityEngine;

/// <summary>
///	Which interactables take input: all, none, only those of the popup, or a single object.
/// </summary>
public static class KJInput
{
	private enum LockType
	{
		None,
		All,
		PopUp,
		Single
	}

	private static LockType lockType = LockType.None;
	private static GameObject singleObject;

	#region Locking
	/// <summary>
	///	Hold all input back.
	/// </summary>
	public static void Lock()
	{
		lockType = LockType.All;
	}

	/// <summary>
	///	Let through only the interactables marked isPopUp.
	/// </summary>
	public static void LockForPopUp()
	{
		lockType = LockType.PopUp;
	}

	/// <summary>
	///	Let through only the given object.
	/// </summary>
	public static void LockForSingle(GameObject target)
	{
		lockType = LockType.Single;
		singleObject = target;
	}

	/// <summary>
	///	Let all input through.
	/// </summary>
	public static void Unlock()
	{
		lockType = LockType.None;
	}
	#endregion

	/// <summary>
	///	Does the current lock let this interactable through?
	/// </summary>
	public static bool IsAllowed(KJInteractable interactable)
	{
		switch (lockType)
		{
			case LockType.None :	return true;
			case LockType.PopUp :	return interactable.isPopUp;
			case LockType.Single :	return interactable.gameObject == singleObject;
			default :				return false;
		}
	}
}
