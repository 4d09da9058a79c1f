using UnityEngine;
using UnityEngine.UI;

public class TutorialLevelCharm : MonoBehaviour
{
    public Text tutorialText;
    private Coroutine currentTextScroll;

    public GameObject overlay;

    private int i = -1;

    public string[] charmDialog;
    private bool finished;

    // Start is called before the first frame update
    void Start()
    {
        ShowNextDialog();
    }

    // Update is called once per frame
    void Update()
    {
        // Pauses play again each frame until finished is set.
        if (!PauseMenu.GameIsPaused && !finished) {
            PauseMenu.GameIsPaused = true;
        }

        if (Input.GetMouseButtonDown (0)) {
            ShowNextDialog();
        }
    }

    //Scrolls text in the tutorialText box based on what the next index in charmDialog is.
    void ShowNextDialog() {
        i++;
        if (i < charmDialog.Length){
            string dialog = charmDialog[i];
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
