using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Score, moves and the end of a level. The level number comes from the scene name ("0004" gives
/// 4; 0 for the prototype scenes) and the moves from the level asset named like the scene, which
/// the prototype scenes do not have. The first instance becomes the static gm.
/// </summary>
public class GameManager : MonoBehaviour {

    public static GameManager gm;

    public Text scoreText;
    // The object named "Moves" that TutorialLevel2 finds.
    public Text movesText;

    public GameObject winPanel;
    public GameObject losePanel;

    [HideInInspector]
    public int score;
    [HideInInspector]
    public int level;
    [HideInInspector]
    public int moves;
    [HideInInspector]
    public bool dragging;

    private LevelScriptableObject levelData;
    private bool won;

    private void Awake() {
        if (gm == null) {
            gm = GetComponent<GameManager>();
        }

        int.TryParse(SceneManager.GetActiveScene().name, out level);
        levelData = Resources.Load<LevelScriptableObject>("Level Scriptable Objects/" + SceneManager.GetActiveScene().name);

        scoreText.text = score.ToString();
        if (levelData != null) {
            moves = levelData.moveLimit;
            movesText.text = moves.ToString();
        }
    }

    /// <summary>
    /// objectiveIndex is the objective slot the points are for, 99 for none; the shown score is the
    /// total either way.
    /// </summary>
    public void UpdateScore(int points, int objectiveIndex) {
        score += points;
        scoreText.text = score.ToString();
    }

    public void SubtractTurn() {
        moves--;
        movesText.text = moves.ToString();
    }

    /// <summary>
    /// Won when every goal is met (a -1 goal from the start); else lost when the moves run out. A
    /// win saves the stars and unlocks the next level; either end shows its panel.
    /// </summary>
    public void CheckWinLose() {
        if (levelData == null) {
            return;
        }

        if (ObjectiveManager.om.CountedGoalsMet()) {
            won = true;
            Saver.SetStarsForLevel(SceneManager.GetActiveScene().name, StarManager.sm.GetStars(score));
            Saver.SetNextLevel(level + 1);
            winPanel.SetActive(true);
        } else if (moves <= 0) {
            losePanel.SetActive(true);
        }
    }

    /// <summary>
    /// The panels' button: back to the main menu at this level's preview, or at the credits after
    /// winning the last level.
    /// </summary>
    public void LoadMenu() {
        string name = SceneManager.GetActiveScene().name;
        if (won && Resources.Load<LevelScriptableObject>("Level Scriptable Objects/" + (level + 1).ToString("D4")) == null) {
            MainMenuManager.fromLevel = "credits";
        } else {
            MainMenuManager.fromLevel = name;
        }
        SceneManager.LoadScene("Main Menu");
    }
}
