using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Knows every baryon objective: its flavours, spin, symbol and score (its mass in MeV). In a level
/// scene it also keeps the level's three objectives, their remaining goals and the HUD; in the main
/// menu only the symbols are used. The first instance becomes the static om.
/// </summary>
public class ObjectiveManager : MonoBehaviour {

    public static ObjectiveManager om;

    [HideInInspector]
    public int[] objectiveScores = new int[3];

    /// <summary>
    /// Remaining count per slot; -1 marks a goal the level does not ask for.
    /// </summary>
    [HideInInspector]
    public List<int> objectiveGoals;

    [Header("<HUD, one per objective slot>")]
    public Text[] symbolTexts;
    public Text[] superscriptTexts;
    public Text[] subscriptTexts;
    public Text[] goalTexts;

    private LevelScriptableObject levelData;
    private List<Objectives> objectives;

    /// <summary>
    /// Flavours sorted u, d, s, c ("/" between alternatives); spin 3 for aligned (3/2), 1 for mixed
    /// (1/2); the superscript's "*" marks 3/2.
    /// </summary>
    private static readonly Dictionary<Objectives, (string flavors, int spin, string symbol, string superscript, string subscript, int score)> table =
        new Dictionary<Objectives, (string, int, string, string, string, int)>() {
        { Objectives.Protons, ("uud", 1, "p", "+", "", 938) },
        { Objectives.Neutrons, ("udd", 1, "n", "0", "", 939) },
        { Objectives.Deltas, ("uuu/ddd", 3, "Δ", "", "", 1232) },
        { Objectives.DeltaPlusPlus, ("uuu", 3, "Δ", "++", "", 1232) },
        { Objectives.DeltaPlus, ("uud", 3, "Δ", "+", "", 1232) },
        { Objectives.DeltaNaught, ("udd", 3, "Δ", "0", "", 1232) },
        { Objectives.DeltaMinus, ("ddd", 3, "Δ", "-", "", 1232) },
        { Objectives.SigmaPlus, ("uus", 1, "Σ", "+", "", 1189) },
        { Objectives.SigmaMinus, ("dds", 1, "Σ", "-", "", 1197) },
        { Objectives.SigmaStarPlus, ("uus", 3, "Σ", "*+", "", 1383) },
        { Objectives.SigmaStarMinus, ("dds", 3, "Σ", "*-", "", 1387) },
        { Objectives.XiNaught, ("uss", 1, "Ξ", "0", "", 1315) },
        { Objectives.XiMinus, ("dss", 1, "Ξ", "-", "", 1322) },
        { Objectives.XiStarNaught, ("uss", 3, "Ξ", "*0", "", 1532) },
        { Objectives.XiStarMinus, ("dss", 3, "Ξ", "*-", "", 1535) },
        { Objectives.OmegaMinus, ("sss", 3, "Ω", "-", "", 1672) },
        { Objectives.CharmedSigmaPlusPlus, ("uuc", 1, "Σ", "++", "c", 2454) },
        { Objectives.CharmedSigmaNaught, ("ddc", 1, "Σ", "0", "c", 2454) },
        { Objectives.CharmedSigmaStarPlusPlus, ("uuc", 3, "Σ", "*++", "c", 2518) },
        { Objectives.CharmedSigmaStarNaught, ("ddc", 3, "Σ", "*0", "c", 2518) },
        { Objectives.CharmedOmegaNaught, ("ssc", 1, "Ω", "0", "c", 2695) },
        { Objectives.CharmedOmegaStarNaught, ("ssc", 3, "Ω", "*0", "c", 2766) },
        { Objectives.DoublyCharmedXiPlusPlus, ("ucc", 1, "Ξ", "++", "cc", 3621) },
        { Objectives.DoublyCharmedXiPlus, ("dcc", 1, "Ξ", "+", "cc", 3621) },
        { Objectives.DoublyCharmedXiStarPlusPlus, ("ucc", 3, "Ξ", "*++", "cc", 3692) },
        { Objectives.DoublyCharmedXiStarPlus, ("dcc", 3, "Ξ", "*+", "cc", 3692) },
        { Objectives.DoublyCharmedOmegaPlus, ("scc", 1, "Ω", "+", "cc", 3738) },
        { Objectives.DoublyCharmedOmegaStarPlus, ("scc", 3, "Ω", "*+", "cc", 3822) },
        { Objectives.TripleCharmedOmega, ("ccc", 3, "Ω", "++", "ccc", 4761) },
    };

    /// <summary>
    /// Runs in Awake so that objectiveScores is ready when QuarkManager.Start computes the stars.
    /// </summary>
    private void Awake() {
        if (om == null) {
            om = GetComponent<ObjectiveManager>();
        }

        // Loaded as QuarkManager.Awake does; the main menu has no such asset.
        levelData = Resources.Load<LevelScriptableObject>("Level Scriptable Objects/" + SceneManager.GetActiveScene().name);
        if (levelData != null) {
            objectives = levelData.objectives;
            // A copy, so the shared asset keeps its goals.
            objectiveGoals = new List<int>(levelData.objectiveGoals);
            for (int i = 0; i < 3; i++) {
                objectiveScores[i] = table[objectives[i]].score;
                symbolTexts[i].text = SetObjectiveSymbol(objectives[i]);
                superscriptTexts[i].text = SetObjectiveSuperscript(objectives[i]);
                subscriptTexts[i].text = SetObjectiveSubscript(objectives[i]);
                ShowGoal(i);
            }
        }
    }

    /// <summary>
    /// Sets QuarkManager.qm.objectiveIndex to the first slot whose baryon the three quarks make,
    /// plus one; 0 when none fits or the level has flavours off. On levels without spin a triple is
    /// mixed unless its three flavours are the same.
    /// </summary>
    public void CheckObjectives(Quark q1, Quark q2, Quark q3) {
        QuarkManager.qm.objectiveIndex = 0;
        if (levelData == null || !levelData.flavorEnabled) {
            return;
        }

        string key = new string(new Quark[] { q1, q2, q3 }.Select(x => Letter(x.flavor)).OrderBy(c => "udsctb".IndexOf(c)).ToArray());
        bool aligned;
        if (levelData.spinEnabled) {
            aligned = Mathf.Abs(Mathf.Abs(q1.spin + q2.spin + q3.spin) - 1.5f) < 0.00001f;
        } else {
            aligned = CheckDelta(q1, q2, q3);
        }

        for (int i = 0; i < 3; i++) {
            var row = table[objectives[i]];
            if (row.flavors.Split('/').Contains(key) && (row.spin == 3) == aligned) {
                QuarkManager.qm.objectiveIndex = i + 1;
                return;
            }
        }
    }

    /// <summary>
    /// True when all three flavours are the same; such a baryon exists only with aligned spins.
    /// </summary>
    public bool CheckDelta(Quark q1, Quark q2, Quark q3) {
        return q1.flavor == q2.flavor && q2.flavor == q3.flavor;
    }

    /// <summary>
    /// index 0 to 2: that goal drops by one (not below 0) and its baryon is scored; -1: a match
    /// that meets no objective scores 3000.
    /// </summary>
    public void UpdateObjectivesAndScore(int index) {
        if (index >= 0 && index <= 2) {
            if (objectiveGoals[index] > 0) {
                objectiveGoals[index]--;
            }
            ShowGoal(index);
            GameManager.gm.UpdateScore(objectiveScores[index], index);
        } else {
            GameManager.gm.UpdateScore(3000, 99);
        }
    }

    /// <summary>
    /// Whether every goal is met: at 0 or below, so a -1 goal is met from the start.
    /// </summary>
    public bool CountedGoalsMet() {
        return objectiveGoals.All(goal => goal <= 0);
    }

    public string SetObjectiveSymbol(Objectives objective) {
        return table[objective].symbol;
    }

    public string SetObjectiveSuperscript(Objectives objective) {
        return table[objective].superscript;
    }

    public string SetObjectiveSubscript(Objectives objective) {
        return table[objective].subscript;
    }

    // A goal that is not counted shows no number.
    private void ShowGoal(int index) {
        goalTexts[index].text = (objectiveGoals[index] == -1) ? "" : objectiveGoals[index].ToString();
    }

    private static char Letter(eFlavor flavor) {
        switch (flavor) {
            case eFlavor.up: return 'u';
            case eFlavor.down: return 'd';
            case eFlavor.strange: return 's';
            case eFlavor.charm: return 'c';
            case eFlavor.top: return 't';
            default: return 'b';
        }
    }
}
