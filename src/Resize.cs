/*
 * Once at start, multiplies local y scale by the 16:9 design ratio over the screen's
 * width-to-height ratio.
 */
using UnityEngine;

public class Resize : MonoBehaviour {

    private float fRate = 0;
    private float fScale = 0;
    private float fDesignRate = (16f/9f);

    // Use this for initialization
    void Awake ()
    {
	
    }


    void Start()
    {
        fRate = (float)Screen.width / (float)Screen.height;
        // On a 4:3 screen, 1.778 / 1.333 gives 1.333, so the object grows a third taller.
        fScale = fDesignRate / fRate;
        Vector3 vScale = this.transform.localScale;
		
        this.transform.localScale = new Vector3(vScale.x, vScale.y* fScale, vScale.z);
    }


    // Update is called once per frame
    void Update () {
	
	}
}
