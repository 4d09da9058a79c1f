using UnityEngine;

/// <summary>
/// Sits on an anti-quark's root. x, y is its tray slot. It follows the pointer while dragged and,
/// on release, asks the child AntiQuark to act on the tile below; if that fails it goes back to
/// its slot.
/// </summary>
public class DragAndDrop : MonoBehaviour {

    [HideInInspector]
    public bool dragging;

    [HideInInspector]
    public float x;
    [HideInInspector]
    public float y;

    public void SetPosition() {
        transform.position = new Vector2(x, y);
    }

    private void OnMouseDown() {
        if (PauseMenu.GameIsPaused || QuarkManager.qm.processing) {
            return;
        }
        dragging = true;
        GameManager.gm.dragging = true;
    }

    private void OnMouseDrag() {
        if (dragging) {
            Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            transform.position = new Vector3(point.x, point.y, 0f);
        }
    }

    private void OnMouseUp() {
        if (dragging) {
            dragging = false;
            GameManager.gm.dragging = false;
            if (!GetComponentInChildren<AntiQuark>().Activate()) {
                SetPosition();
            }
        }
    }
}
