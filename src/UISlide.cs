/*
 * Lerps a RectTransform's anchored position from start to end over duration seconds, one step per
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UISlide : MonoBehaviour
{

    public static IEnumerator SlideUI(float duration, Vector2 start, Vector2 end, RectTransform objectToMove)
    {
        float timer = 0;
        while (timer <= duration)
        {
           
            objectToMove.anchoredPosition = Vector2.Lerp(start, end, timer / duration);
            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // The loop can stop short of fraction 1, so this lands exactly on end.
        objectToMove.anchoredPosition = end;

    }
}
