using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One tile of QuarkManager's board. Child 0 of the prefab is an overlay sprite that shows while
/// highlight is true (AntiQuark dims the tiles its drag cannot reach). In select mode a drag across
/// three tiles fills QuarkManager.qm.toCheck; in swap mode two clicks on neighbours swap them.
/// Input is ignored while the game is paused or a removal pass is processing.
/// </summary>
public class Quark : MonoBehaviour {

    public eColor colorName;
    public eFlavor flavor;
    public float spin;

    //q is hex x coordinate
    //r is hex y coordinate
    public int q;
    public int r;

    [HideInInspector]
    public GameObject flavorSprite;

    public GameObject destroyFX;
    public GameObject rowRightFX;
    public GameObject rowLeftFX;

    [HideInInspector]
    public bool highlight;
    [HideInInspector]
    public bool quarkChecked;

    private void Update() {
        transform.GetChild(0).gameObject.SetActive(highlight);
    }

    private void OnMouseDown() {
        if (PauseMenu.GameIsPaused || QuarkManager.qm.processing) {
            return;
        }

        if (SwapMode()) {
            QuarkManager.qm.toSwap.Add(gameObject);
            if (QuarkManager.qm.toSwap.Count == 2) {
                GameObject first = QuarkManager.qm.toSwap[0];
                GameObject second = QuarkManager.qm.toSwap[1];
                // Started on the manager, so the swap runs on even if this tile goes away.
                if (AreAdjacent(first, second)) {
                    QuarkManager.qm.StartCoroutine(QuarkManager.qm.SwapQuarks(first, second));
                }
                QuarkManager.qm.toSwap = new List<GameObject>();
            }
        } else {
            QuarkManager.qm.toCheck = new List<GameObject>() { gameObject };
        }
    }

    /// <summary>
    /// A held drag adds each new tile it passes, up to three; the second one is the centre that
    /// AreNeighbors checks the others against.
    /// </summary>
    private void OnMouseEnter() {
        if (PauseMenu.GameIsPaused || QuarkManager.qm.processing || SwapMode()) {
            return;
        }

        if (Input.GetMouseButton(0) && QuarkManager.qm.toCheck.Count < 3 && !QuarkManager.qm.toCheck.Contains(gameObject)) {
            QuarkManager.qm.toCheck.Add(gameObject);
        }
    }

    private void OnMouseUp() {
        if (PauseMenu.GameIsPaused || QuarkManager.qm.processing || SwapMode()) {
            return;
        }

        QuarkManager.qm.CheckQuarks();
    }

    /// <summary>
    /// Same layout as Candy.setPosition: columns 0.75 apart, rows 0.866 apart with larger r lower,
    /// odd columns half a row higher.
    /// </summary>
    public void SetPosition() {
        float y;
        if (q % 2 == 0) {
            y = -r * (0.866f);
        } else {
            y = (-r + 0.5f) * (0.866f);
        }

        float x = q * 0.75f;
        transform.position = new Vector2(x, y);
    }

    private bool SwapMode() {
        return ModeSelector.ms != null && ModeSelector.ms.mode == "Swap";
    }

    private bool AreAdjacent(GameObject a, GameObject b) {
        foreach (eNeighbor neighbor in Enum.GetValues(typeof(eNeighbor))) {
            int[] spot = QuarkManager.qm.Neighbor(a, neighbor);
            if (b.GetComponent<Quark>().q == spot[0] && b.GetComponent<Quark>().r == spot[1]) {
                return true;
            }
        }
        return false;
    }
}
