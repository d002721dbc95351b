using UnityEngine;

/// <summary>
///	Base class of the persistent managers. The one instance lives on its own object, made on first
///	use and kept across scene loads.
/// </summary>
public class KJSingleton<T> : MonoBehaviour where T : KJSingleton<T>
{
	#region Singleton
	private static T _Singleton;

	/// <summary>
	///	The one instance, made on first use.
	/// </summary>
	public static T Singleton
	{
		get
		{
			Initialize();
			return _Singleton;
		}
	}

	/// <summary>
	///	Make the instance, unless there is one already.
	/// </summary>
	public static void Initialize()
	{
		if (_Singleton != null)
			return;

		GameObject newGO = new GameObject(typeof(T).Name);
		DontDestroyOnLoad(newGO);
		_Singleton = newGO.AddComponent<T>();
		// The instance is set first, so OnInitialize may reach it through Singleton.
		_Singleton.OnInitialize();
	}
	#endregion

	#region Initialization
	/// <summary>
	///	Additional initialization, run once.
	/// </summary>
	protected virtual void OnInitialize() {}
	#endregion
}
