using UnityEngine;

/// <summary>
///	The framework's own object: it steps KJTime and KJTween every frame, whatever the scene, and
///	holds the scene transitioner.
/// </summary>
public class KJCore : KJSingleton<KJCore>
{
	public KJTransitioner Transitioner { get; private set; }

	protected override void OnInitialize()
	{
		Transitioner = new KJTransitioner(transform);
		base.OnInitialize();
	}

	private void Update()
	{
		KJTime.Run(Time.deltaTime);
		KJTween.Run(Time.deltaTime);
	}
}
