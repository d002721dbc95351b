/*
 * Shows or hides the top and bottom interface panels together; Tutorial.Deploy chooses which from
 * each step's hideUI flag.
 */
using UnityEngine;

public class UIPanel : MonoBehaviour {

	[SerializeField] private GameObject topPanel;
	[SerializeField] private GameObject resetButton;

	[SerializeField] private GameObject bottomPanel;

	public void Show () {
		topPanel.gameObject.SetActive(true);
		bottomPanel.gameObject.SetActive(true);
	}

	public void Hide () {
		topPanel.gameObject.SetActive(false);
		bottomPanel.gameObject.SetActive(false);
	}
}
