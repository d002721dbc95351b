/*
 * Loops a swipe hint between two tiles: the hand slides from start to end over 1.5 seconds while
 * an arrow grows behind it, then both fade over 0.35 seconds and the slide restarts.
 * StepAnimation1 and StepAnimation2 chain each other through handTM callbacks, while Run,
 * registered with KJTime, sizes the arrow during the slide. Hide breaks the loop by stopping
 * handTM and fading out from the current alphas.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialHandGuide : MonoBehaviour {

	[SerializeField] private GameObject handObject;
	[SerializeField] private GameObject arrowObject;
	[SerializeField] private Image handImage;
	[SerializeField] private Image arrowImage;

	private Canvas canvas;
	private KJTweenManager handTM;
	private Vector3 startPosition;
	private Vector3 endPosition;
	private Vector3 localEndPosition;
	private float maxDistance;
	/// <summary>
	/// Arrow length at the end of the slide; SetPosition replaces it with the tiles' local
	/// distance, floored at 200.
	/// </summary>
	private float maxArrowLength = 400;
	private float arrowAlpha;
	private float handAlpha;

	/// <summary>
	/// 1 while sliding, 2 while fading; Run only sizes the arrow in step 1.
	/// </summary>
	private int runningStep = 1;

	private void Start () {
		handTM = new KJTweenManager();
		canvas = GameObject.FindObjectOfType<Canvas>();
	}

	public void SetPosition (Tile startTile, Tile endTile) {
		startPosition = startTile.transform.position;
		endPosition = endTile.transform.position;
		arrowObject.transform.eulerAngles = new Vector3(0, 0, -Mathf.Rad2Deg * KJMath.DirectionFromPosition(startPosition, endPosition));

		maxArrowLength = (startTile.transform.localPosition - endTile.transform.localPosition).magnitude;
		if (maxArrowLength < 200) {
			maxArrowLength = 200;
		}

		Debug.Log("len: " + maxArrowLength);
	}

	public void Show () {
		StepAnimation1();
		handObject.gameObject.SetActive(true);
		arrowObject.gameObject.SetActive(true);
		KJTime.Add(Run, 0f, 0);
		Run();
	}

	private void StepAnimation1 () {
		runningStep = 1;
		handAlpha = 1f;
		handImage.color = new Color(1f, 1f, 1f, handAlpha);
		// Briefly places the hand at the end tile to read that point in local space for MoveTo,
		// then returns it to the start.
		handObject.transform.position = endPosition;
		localEndPosition = handObject.transform.localPosition;
		handObject.transform.position = startPosition;

		maxDistance = Vector3.Distance(startPosition, endPosition);

		handTM.Run(KJTween.MoveTo(handObject, localEndPosition, 1.5f, StepAnimation2));
	}

	private void StepAnimation2 () {
		runningStep = 2;
		handTM.Run(KJTween.ValueTo(RunStep2, 0.35f, StepAnimation1));
	}

	private void RunStep2 (float progress) {
		// Inverts progress so both images fade from opaque to clear.
		progress = 1 - progress;
		arrowAlpha = progress;
		handAlpha = progress;
		arrowImage.color = new Color(1f, 1f, 1f, arrowAlpha);
		handImage.color = new Color(1f, 1f, 1f, handAlpha);
	}

	private void Run () {
		if (runningStep == 1) {
			arrowObject.transform.localPosition = handObject.transform.localPosition;

			var distance = Vector3.Distance(handObject.transform.position, startPosition);
			// Fraction of the slide covered; halfway with maxArrowLength 300 gives length 150,
			// alpha 0.65 and arrow y -200.
			var ratio = distance / maxDistance;
			var length = maxArrowLength * ratio;
			arrowAlpha = Mathf.Min(1f, ratio * 1.3f);
			arrowImage.color = new Color(1f, 1f, 1f, arrowAlpha);
			arrowImage.rectTransform.sizeDelta = new Vector2(130, length);
			arrowImage.transform.localPosition = new Vector2(0, -length - 50);
		}
	}

	public void Hide () {
		handTM.Stop();
		KJTime.Remove(Run);
		handTM.Run(KJTween.ValueTo(RunHide, 0.35f, OnHideComplete));
	}

	private void RunHide (float progress) {
		// Scales the alphas held when Hide was called, so a half-faded arrow fades out from half.
		progress = 1 - progress;
		arrowImage.color = new Color(1f, 1f, 1f, arrowAlpha * progress);
		handImage.color = new Color(1f, 1f, 1f, handAlpha * progress);

	}

	private void OnHideComplete () {
		handObject.gameObject.SetActive(false);
		arrowObject.gameObject.SetActive(false);
	}
}
