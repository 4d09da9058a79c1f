/*
 * An empty component that declares no fields or methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuarkSpin : MonoBehaviour
{
}
