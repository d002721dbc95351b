using UnityEngine;

/// <summary>
///	Stands in a view for another object, set in the view.
/// </summary>
public class KJUIProxy : MonoBehaviour
{
	public GameObject linkedObject;
}
