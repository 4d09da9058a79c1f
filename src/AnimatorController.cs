/*
 * Animates a group of two or three matched quark objects into an objective marker and then
 * destroys them. The singleton `ac` is set in Start so other code can start the PlayMatchAnimation
 * coroutine. The coroutine runs in three timed steps: the quarks converge on their centroid,
 * spread into a fixed formation, pause, and then fly to an objective while shrinking. Every step
 * lerps from positions captured beforehand and then snaps to the exact end point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AnimatorController : MonoBehaviour
{

    /// <summary>
    /// Targets for the final flight, chosen by objectiveIndex. Two-quark groups always use element
    /// 0.
    /// </summary>
    public GameObject[] objectiveLocations;

    /// <summary>
    /// Set by the first instance whose Start runs. Later instances leave it unchanged.
    /// </summary>
    [HideInInspector]
    public static AnimatorController ac;

    void Start()
    {
        if (ac == null) ac = GetComponent<AnimatorController>();

        Debug.Log("Started");
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Expects two or three quarks, because vecs gets positions only for those counts and is read
    /// by index. With no quarks, quarkArray[0] throws in step three.
    /// </summary>
    public IEnumerator PlayMatchAnimation(List<GameObject> quarkArray, int objectiveIndex)
    {
        foreach (GameObject quark in quarkArray)
        {
            // The quark and its flavor children go to separate sorting layers so the children draw
            // on top of it during the animation.
            quark.GetComponent<SpriteRenderer>().sortingLayerName = "Baryon Animations";

            // Stops the Animator so only this coroutine changes the quark while it moves.
            if (quark.GetComponent<Animator>() != null) quark.GetComponent<Animator>().enabled = false;

            List<GameObject> flavorSprites = new List<GameObject>();
            foreach (Transform child in quark.transform)
            {
                if (child.tag == "FlavorSprite") flavorSprites.Add(child.gameObject);
            }

            foreach (GameObject FSprite in flavorSprites)
            {
                FSprite.GetComponent<SpriteRenderer>().sortingLayerName = "Baryon Animations 2";
            }
            
            // Keeps the quark out of physics contacts and mouse hits until it is destroyed.
            quark.GetComponent<Collider2D>().enabled = false;
        }

        //step one//

        float xTotal = 0;
        float yTotal = 0;
        foreach (GameObject quark in quarkArray)
        {
            xTotal += quark.transform.position.x;
            yTotal += quark.transform.position.y;
        }

        // Centroid of the group. For example, quarks at (0,0), (1,0) and (2,3) give a center of
        // (1,1).
        Vector2 center = new Vector2(xTotal / quarkArray.Count(), yTotal / quarkArray.Count());

        float elapsedTime = 0;

        List<Vector2> oldVecs = new List<Vector2>();

        foreach (GameObject g in quarkArray)
        {
            oldVecs.Add(g.transform.position);
        }
        // The lerp factor stays below 1 in the last frame, so the loop after this one snaps each
        // quark exactly to the end point.
        while (elapsedTime < 0.15f)
        {

            for (int i = 0; i < quarkArray.Count; i++)
            {
                quarkArray[i].transform.position = Vector2.Lerp(oldVecs[i], center, (elapsedTime / 0.15f));
            }
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        foreach (GameObject quark in quarkArray)
        {
            quark.transform.position = center;
        }

        //step two//
        List<Vector2> vecs = new List<Vector2>();
        // The third quark goes right when the lowest q value occurs more than once, including when
        // all three are equal. It goes left when the lowest occurs once. For example, q values
        // {1,1,2} send it right and {1,2,2} send it left. Slots follow list order: element 0 goes
        // up, 1 goes down and 2 goes to the side.
        if (quarkArray.Count == 3)
        {
            bool vertical = true;
            List<int> rems = new List<int>();
            foreach (GameObject g in quarkArray)
            {
                rems.Add(g.GetComponent<Quark>().q);
            }
            int min = rems.Min();
            if (rems.FindAll(x => x.Equals(min)).Count == 1)
            {
                vertical = false;
            }

            vecs.Add(new Vector2(center.x, center.y + 0.433f));
            vecs.Add(new Vector2(center.x, center.y - 0.433f));
            if (vertical)
            {
                vecs.Add(new Vector2(center.x + 0.75f, center.y));
            }
            else
            {
                vecs.Add(new Vector2(center.x - 0.75f, center.y));
            }
        }
        else if (quarkArray.Count == 2)
        {
            vecs.Add(new Vector2(center.x + 0.375f, center.y + 0.216f));
            vecs.Add(new Vector2(center.x - 0.375f, center.y - 0.216f));
        }
        elapsedTime = 0;
        while (elapsedTime < 0.2f)
        {

            for (int i = 0; i < quarkArray.Count; i++)
            {
                quarkArray[i].transform.position = Vector2.Lerp(center, vecs[i], (elapsedTime / 0.2f));
            }
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        for (int i = 0; i < quarkArray.Count; i++)
        {
            quarkArray[i].transform.position = vecs[i];
        }

        yield return new WaitForSeconds(0.2f);

        //step three//
        Vector2 objectiveLocation = objectiveLocations[objectiveIndex].transform.position;
        if (quarkArray.Count == 2) { objectiveLocation = objectiveLocations[0].transform.position; }
        elapsedTime = 0;
        // Every quark shrinks from the first quark's scale, which assumes the group shares one
        // scale.
        Vector2 scaleVec1 = new Vector2(quarkArray[0].transform.localScale.x, quarkArray[0].transform.localScale.y);
        Vector2 scaleVec2 = new Vector2(0.1f, 0.1f);
        while (elapsedTime < 0.25f)
        {

            for (int i = 0; i < quarkArray.Count; i++)
            {
                quarkArray[i].transform.position = Vector2.Lerp(vecs[i], objectiveLocation, (elapsedTime / 0.25f));
                // Assigning a Vector2 to localScale sets z to 0.
                quarkArray[i].transform.localScale = Vector2.Lerp(scaleVec1, scaleVec2, (elapsedTime / 0.25f));

            }
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        foreach (GameObject go in quarkArray)
        {
            // SetActive hides the object at once. Destroy removes it only at the end of the frame.
            go.transform.localPosition = objectiveLocation;
            go.transform.localScale = scaleVec2; 
            go.SetActive(false);
            Destroy(go);
        }
        
    }
}
