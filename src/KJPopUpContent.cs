using UnityEngine;
using UnityEngine.UI;
using KJ;

/// <summary>
///	Base class for popup content. New popups should inherit from this class.
/// </summary>
public class KJPopUpContent : MonoBehaviour
{
	/// <summary>
	///	Is this content an anchor? If true, it will be kept in memory when replaced. If a different content will be deployed after, then it will be unloaded.
	/// </summary>
	public bool					isAnchor;
	/// <summary>
	///	Should the content be instantly switched?
	/// </summary>
	public bool					instantSwitch;
	/// <summary>
	///	Is this content tied to the Common panel?
	/// </summary>
	public bool					isCommon = true;
	/// <summary>
	///	Alpha of the background blacker.
	/// </summary>
	public float				blackerAlpha = 0.7f;
	/// <summary>
	///	Animation type to play for this popup content.
	/// </summary>
	public KJPopUp.AnimationType	animationType = KJPopUp.AnimationType.Default;
	/// <summary>
	///	Popup reference.
	/// </summary>
	[SerializeField] private KJPopUp	_PopUp;
	/// <summary>
	///	Popup reference.
	/// </summary>
	public KJPopUp PopUp
	{
		get { return _PopUp; }
		set { _PopUp = value; }
	}
	
	/// <summary>
	///	Custom initialization here.
	/// </summary>
	public virtual void Initialize() {}

	/// <summary>
	///	Close popup content.
	/// </summary>
	public virtual void Close()
	{ 
		KJCanary.PlaySoundEffect("UINegative");
		// Goes through _Close directly, so the sound plays once here rather than twice through
		// KJPopUp.Close.
		PopUp._Close();
	}

	/// <summary>
	///	Back to previous anchor.
	/// </summary>
	public virtual void Back() { PopUp._Back(); }

	/// <summary>
	///	Callback for when content is loaded and ready for input.
	/// </summary>
	public virtual void OnContentLoaded() {}

	/// <summary>
	///	Callback before content starts to hide.
	/// </summary>
	public virtual void OnHide() {}

	/// <summary>
	///	Callback when content has been deployed.
	/// </summary>
	public virtual void OnDeploy() {}

	/// <summary>
	///	Terminate any ui objects that might still be running.
	/// </summary>
	public virtual void Terminate()
	{
		// Activate the gameobject before terminating. It will save some headache.
		gameObject.SetActive(true);

		// Terminate any animator core that might be active ( in the event of only deactivation, not termination )
		KJButtonAnimatorCore[] animators = gameObject.GetComponentsInChildren<KJButtonAnimatorCore>();
		KJBarBase[] bars = gameObject.GetComponentsInChildren<KJBarBase>();

		foreach (KJButtonAnimatorCore anim in animators)
		{
			anim.Terminate();
		}

		foreach (KJBarBase bar in bars)
		{
			bar.Terminate();
		}
	}
}
