/*
 * Tracks whether input is in "Select" or "Swap" mode, showing the active button white and dimming
 * the other to grey; the first instance to start is exposed through the static ms.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModeSelector : MonoBehaviour {
	public string mode;
	public static ModeSelector ms;

	public Image selectButton;
	public Image swapButton;
	// Use this for initialization
	void Start () {
		if (ms == null) {
			ms = GetComponent<ModeSelector> ();
		}
	}

	public void SwitchToSelect () {
		mode = "Select";
		selectButton.color = new Color (255 / 255.0f, 255 / 255.0f, 255 / 255.0f);
		swapButton.color = new Color (113 / 255.0f, 113 / 255.0f, 113 / 255.0f);
	}

	public void SwitchToSwap () {
		mode = "Swap";
		swapButton.color = new Color (255 / 255.0f, 255 / 255.0f, 255 / 255.0f);
		selectButton.color = new Color (113 / 255.0f, 113 / 255.0f, 113 / 255.0f);
	}

}
