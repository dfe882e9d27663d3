/*
 * Once at start, rescales local x so a 9:16 design fits the actual screen.
 */
using UnityEngine;

public class ResizeNGUIScrollComponent : MonoBehaviour {
    private float fRate = 0;
    private float fScale = 0;
    private float fDesignRate = (9f/16);

    // Use this for initialization
    void Awake ()
    {
	
    }


    void Start()
    {
        fRate = (float)Screen.width / (float)Screen.height;
        // A 1080x2160 screen gives 0.5 / 0.5625 = 0.889, and dividing by it makes x about 1.125
        // times wider; at exactly 9:16 nothing changes.
        fScale =  fRate/fDesignRate;
        Vector3 vScale = this.transform.localScale;
		
        this.transform.localScale = new Vector3(vScale.x / fScale, vScale.y, vScale.z);
    }

    // Update is called once per frame
    void Update () {
	
	}
}
