using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILevelNumbers : MonoBehaviour
{
    public List<Text> levelNumberUIElements;

    // Start is called before the first frame update

    IEnumerator Start()
    {
        // GameManager.gm.level is read 0.1 s after start. Each label reads "Level N", for example
        // "Level 4".
        yield return new WaitForSeconds(0.1f);
        foreach (Text ui in levelNumberUIElements){
          ui.text = "Level " + GameManager.gm.level;
        }
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
}
