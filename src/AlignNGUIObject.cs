/*
 * Once at start, scales this object's local y position by the 16:9 design ratio divided by the
 * screen's width-to-height ratio.
 */
using UnityEngine;

public class AlignNGUIObject : MonoBehaviour {
    private float fRate = 0;
    private float fScaleRate = 0;
    private float fDesignRate = (16f / 9f);

    // Use this for initialization
    void Awake ()
    {
	
    }


    void Start()
    {
        fRate = (float)Screen.width / (float)Screen.height;
        // On a 2:1 screen, 1.778 / 2 = 0.889, so y moves about 11% toward the parent origin.
        fScaleRate = fDesignRate / fRate;
        Vector3 vPos = this.transform.localPosition;
		
        this.transform.localPosition = new Vector3(vPos.x, vPos.y* fScaleRate, vPos.z);
    }

    // Update is called once per frame
    void Update () {
	
	}
}
