/*
 * Caches references on Start: the Candy on the same object, the GameManager on the object tagged
 * gm and the CandyManager on the object tagged cm. Update does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuarkOLD : MonoBehaviour
{
    public string colorName;
    public float spin;
    public string flavor;

    public Candy candy;
    public CandyManager cm;
    public GameManager gm;
    public GameObject gmObject;
    public Score score;

    // Start is called before the first frame update
    void Start()
    {
        candy = GetComponent<Candy>();
        gmObject = GameObject.FindGameObjectWithTag("gm");
        gm = gmObject.GetComponent<GameManager>();
        cm = GameObject.FindGameObjectWithTag("cm").GetComponent<CandyManager>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
