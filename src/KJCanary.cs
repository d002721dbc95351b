using UnityEngine;
using KJ;

/// <summary>
///	The sound player.
/// </summary>
public static class KJCanary
{
	private static AudioSource source;

	/// <summary>
	///	Play the named sound effect. With stopPrevious, what is still playing stops first, so the
	///	sixteen tile sounds of a board fade do not pile up.
	/// </summary>
	public static void PlaySoundEffect(string name, bool stopPrevious = false)
	{
		if (source == null)
			source = KJSingleton<KJCore>.Singleton.gameObject.AddComponent<AudioSource>();

		AudioClip clip = Resources.Load<AudioClip>(name);

		if (clip == null)
		{
			KJ.Debug.Log("Sound effect not found: " + name, DColor.RED);
			return;
		}

		if (stopPrevious)
			source.Stop();

		source.PlayOneShot(clip);
	}
}
