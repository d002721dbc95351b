using UnityEngine;

/// <summary>
///	Base class of anything that takes input through KJInput.
/// </summary>
public class KJInteractable : MonoBehaviour
{
	/// <summary>
	///	Does this belong to the popup layer, so that it works while the popup holds the input?
	/// </summary>
	public bool isPopUp;
}
