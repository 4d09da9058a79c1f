/*
 * On start, shows as many of the three star objects as Saver reports for this level, and makes the
 * attached Button clickable only when Saver reports the level unlocked.
 */
using UnityEngine;

public class LevelSelectStar : MonoBehaviour {

	int stars;
	public string level;

	public GameObject star1;
	public GameObject star2;
	public GameObject star3;

	// Use this for initialization
	void Start () {
		
		stars = Saver.GetStarsForLevel(level);
		star1.SetActive (false);
		star2.SetActive (false);
		star3.SetActive (false);
		// A count outside 1 to 3, including 0, leaves every star hidden.
		if (stars == 1) {
			star1.SetActive (true);
		}else if (stars == 2) {
			star1.SetActive (true);
			star2.SetActive (true);
		}else if (stars == 3) {
			star1.SetActive (true);
			star2.SetActive (true);
			star3.SetActive (true);
		}

		gameObject.GetComponent<UnityEngine.UI.Button>().interactable = Saver.IsLevelUnlocked(level);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
