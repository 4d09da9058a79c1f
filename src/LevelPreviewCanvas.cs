/*
 * Shows a preview panel for one level. It loads that level's data asset, fills three objective
 * rows and a star display, then slides the panel into view; it can also slide the panel out again
 * or load the level's scene. Start caches the panel's anchored position as its hidden position, so
 * Start must run before any slide.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelPreviewCanvas : MonoBehaviour
{
    public Text headerText;

    public GameObject objective1Text;

    public GameObject objective2Text;

    public GameObject objective3Text;


    public string levelToLoad;
    private Sprite sprite;
    private Vector2 outPosition;

    private readonly Vector2 inPosition = Vector2.zero;

    private RectTransform rectTransform;

    private List<Objectives> objectives = new List<Objectives>();

    private List<int> goals = new List<int>();

    private int stars;

    public GameObject star1;
    public GameObject star2;
    public GameObject star3;
	

	List<GameObject> images = new List<GameObject>();


    // Start is called before the first frame update
    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        outPosition = rectTransform.anchoredPosition;

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Expects a level string of at least four characters, such as "0012", which heads the panel as
    /// "12". It also needs a LevelScriptableObject of that name loadable from "Level Scriptable
    /// Objects/" in Resources; if the asset is missing, lso is null and the next line throws.
    /// </summary>
    public void ShowLevelPreview(string level) {

		foreach(GameObject o in images) {
			o.SetActive(false);
		}

        headerText.text = level[2].ToString() + level[3].ToString();

        levelToLoad = level;

        LevelScriptableObject lso = Resources.Load<LevelScriptableObject>("Level Scriptable Objects/" + level);

        // The lists must hold at least three objectives and three goals, because the lines below
        // read them by index.
        objectives = lso.objectives;

        goals = lso.objectiveGoals;

        stars = Saver.GetStarsForLevel(level);

        // Children 5, 6 and 7 are the three objective rows. Within each row, child 1 shows the
        // goal, child 2 the superscript and child 3 the subscript.
        transform.GetChild(5).GetComponent<Text>().text = ObjectiveManager.om.SetObjectiveSymbol(objectives[0]);
        transform.GetChild(6).GetComponent<Text>().text = ObjectiveManager.om.SetObjectiveSymbol(objectives[1]);
        transform.GetChild(7).GetComponent<Text>().text = ObjectiveManager.om.SetObjectiveSymbol(objectives[2]);

        transform.GetChild(5).GetChild(2).GetComponent<Text>().text = ObjectiveManager.om.SetObjectiveSuperscript(objectives[0]);
        transform.GetChild(6).GetChild(2).GetComponent<Text>().text = ObjectiveManager.om.SetObjectiveSuperscript(objectives[1]);
        transform.GetChild(7).GetChild(2).GetComponent<Text>().text = ObjectiveManager.om.SetObjectiveSuperscript(objectives[2]);

        transform.GetChild(5).GetChild(3).GetComponent<Text>().text = ObjectiveManager.om.SetObjectiveSubscript(objectives[0]);
        transform.GetChild(6).GetChild(3).GetComponent<Text>().text = ObjectiveManager.om.SetObjectiveSubscript(objectives[1]);
        transform.GetChild(7).GetChild(3).GetComponent<Text>().text = ObjectiveManager.om.SetObjectiveSubscript(objectives[2]);

        // Goals are shown as plain numbers, so a -1 goal appears as "-1".
        transform.GetChild(5).GetChild(1).GetComponent<Text>().text = goals[0].ToString();
        transform.GetChild(6).GetChild(1).GetComponent<Text>().text = goals[1].ToString();
        transform.GetChild(7).GetChild(1).GetComponent<Text>().text = goals[2].ToString();

        // All stars are hidden first, so a count of 0, or any count outside 1 to 3, leaves them
        // all hidden.
        star1.SetActive(false);
        star2.SetActive(false);
        star3.SetActive(false);

        if (stars == 1) {
            star1.SetActive(true);
        } else if (stars == 2) {
            star1.SetActive(true);
            star2.SetActive(true);
        } else if (stars == 3) {
            star1.SetActive(true);
            star2.SetActive(true);
            star3.SetActive(true);
        }

        MoveCanvasIn();
    }

    /// <summary>
    /// Slides from the cached position to the anchored origin, passing 0.25 as UISlide's duration
    /// argument.
    /// </summary>
    void MoveCanvasIn() {
        // move into view
        StartCoroutine(UISlide.SlideUI(0.25f, outPosition, inPosition, rectTransform));
    }

    public void MoveCanvasOut() {
        // move out of view
        StartCoroutine(UISlide.SlideUI(0.25f, inPosition, outPosition, rectTransform));
    }

    /// <summary>
    /// The level string doubles as the scene name, so each level needs a scene with that exact
    /// name.
    /// </summary>
    public void LoadLevel() {
        // load given scene
        SceneManager.LoadScene(levelToLoad);
    }
}
