using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
///	Fades the screen to black, loads a scene and fades back in, with input locked meanwhile.
/// </summary>
public class KJTransitioner
{
	private GameObject blacker;
	private string sceneName;
	private float fadeTime = 0.35f;

	public KJTransitioner(Transform parent)
	{
		blacker = new GameObject("Transition Blacker");
		blacker.transform.parent = parent;
		blacker.AddComponent<Image>().color = new Color(0, 0, 0, 0);
	}

	/// <summary>
	///	Fade out, load the named scene, fade in.
	/// </summary>
	public void FadeToScene(string name)
	{
		sceneName = name;
		KJInput.Lock();
		KJTween.ColorTo(blacker, Color.black, fadeTime, OnFadeOutComplete);
	}

	private void OnFadeOutComplete()
	{
		SceneManager.LoadScene(sceneName);
		KJTween.ColorTo(blacker, new Color(0, 0, 0, 0), fadeTime, OnFadeInComplete);
	}

	private void OnFadeInComplete()
	{
		KJInput.Unlock();
	}
}
