using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;

/// <summary>
/// Slides a level preview panel between its editor-set position and screen centre, showing the
/// level number, goal text and earned stars.
/// </summary>
public class LevelPreviewGeVCanvas : MonoBehaviour {
	#region Variables

	//Sprite to display
	private Sprite sprite;

	//where the panel is at when not active
	private Vector2 outPosition;

	//Where the panel goes when active
	private readonly Vector2 inPosition = Vector2.zero;

	//RectTransform of the panel for Sliding
	private RectTransform rectTransform;

	//collection of each score image
	private List<GameObject> images = new List<GameObject>();

	//Collection of objectives for level
	private List<Objectives> objectives = new List<Objectives>();

	//Collection of each objective's goal
	private List<int> goals = new List<int>();

	//GameObjects for displaying star requirements
	int stars;
	public GameObject star1;
	public GameObject star2;
	public GameObject star3;
	public Text headerText;
	public GameObject objectiveText;

	public string levelToLoad;

	#endregion

	#region Start/Update

	// Use this for initialization
	void Start () {

		//Get RectTransform of this canvas
		rectTransform = GetComponent<RectTransform>();

		//Set outPosition as the current position -- as set in the editor
		outPosition = rectTransform.anchoredPosition;
	}

	void Update () {
	}

	#endregion

	#region Slide In/Out Methods
	

	//Method to move this panel in to view
	private void MoveCanvasIn () {

		//Move to inPosition = (0,0), the middle of the screen
		StartCoroutine(UISlide.SlideUI(0.25f, outPosition, inPosition, rectTransform));
	}

	//Method to Move this panel off-screen to outPosition
	public void MoveCanvasOut () {
		//Move from current position to outPosition
		StartCoroutine(UISlide.SlideUI(0.25f, inPosition, outPosition, rectTransform));


	}
	

	#endregion

	#region Load Level

	//Method to load the level 
	public void LoadLevel () {
		//Load the level into the scene
		SceneManager.LoadScene(levelToLoad);

	}
	#endregion

	#region The Bit Where We Show The Preview
	//Method to show the level preview
	public void ShowLevelPreview (string level) {

		//Set all the images to inactive
		foreach (GameObject image in images) {
			image.SetActive(false);
		}

		// Takes the third and fourth characters, so level needs at least four characters; for
		// example "0012" shows "12".
		headerText.text = level[2] + "" + level[3];

		levelToLoad = level;

		// Only level "0001" has the 3-baryon goal and every other level shows 5. Child 7 of this
		// panel must carry a Text.
		if (level == "0001") {
			transform.GetChild (7).GetComponent<Text> ().text = "Make 3 Baryons!";
		} else {
			transform.GetChild (7).GetComponent<Text> ().text = "Make 5 Baryons!";
		}

		// A star count outside 1 to 3, such as 0, leaves all three stars hidden.
		stars = Saver.GetStarsForLevel(level);
		star1.SetActive (false);
		star2.SetActive (false);
		star3.SetActive (false);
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

		//Slide the panel in
		MoveCanvasIn();
	}

	#endregion


}
