using UnityEngine;

/// <summary>
/// QuarkOLD only declares a field of this type; it carries no behaviour.
/// </summary>
public class Score : MonoBehaviour {
}
