/*
 * Logs a message every frame the mouse pointer is over this object's collider.
 */
using UnityEngine;

public class DestroyTest : MonoBehaviour
{
    private void OnMouseOver()
    {
        Debug.Log("myguy?");
        if (Input.GetMouseButtonDown(0))
        {
        }
        
        
    }
}
