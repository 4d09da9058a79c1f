using UnityEngine;
using UnityEngine.UI;

public class TutorialLevelStrange : MonoBehaviour
{
    public Text tutorialText;
    private Coroutine currentTextScroll;

    public GameObject overlay;

    private int i = -1;

    public string[] strangeDialog;
    private bool finished;

    // Start is called before the first frame update
    void Start()
    {
        ShowNextDialog();
    }

    // Update is called once per frame
    void Update()
    {
        if (!PauseMenu.GameIsPaused && !finished) {
            PauseMenu.GameIsPaused = true;
        }

        if (Input.GetMouseButtonDown (0)) {
            ShowNextDialog();
        }
    }

    //Scrolls text in the tutorialText box based on what the next index in strangeDialog is.
    void ShowNextDialog() {
        i++;
        if (i < strangeDialog.Length){
            string dialog = strangeDialog[i];
            if (currentTextScroll != null)
            {
                StopCoroutine(currentTextScroll);
            }
            currentTextScroll = StartCoroutine(TextScroll.ScrollText(tutorialText, dialog));
        }
        else
        {
            finished = true;
            PauseMenu.GameIsPaused = false;
            Destroy(this.gameObject);
        }
    }
}
