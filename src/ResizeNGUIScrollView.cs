/*
 * Once at start, divides local x scale by the screen's width-to-height ratio, then logs the size
 * of this object's UIPanel.
 */
using UnityEngine;

public class ResizeNGUIScrollView : MonoBehaviour {
    private float fRate = 0;

    // Use this for initialization
    void Awake ()
    {
	
    }


    void Start()
    {
        fRate = (float)Screen.width / (float)Screen.height;
        Vector3 vScale = this.transform.localScale;
		
        // At 1080x1920 the ratio is 0.5625, so x grows about 1.78 times.
        this.transform.localScale = new Vector3(vScale.x/fRate, vScale.y, vScale.z);

        // A UIPanel must sit on this object, or the log line throws.
        UIPanel panel = GetComponent<UIPanel>();
        Debug.Log("AAAAAAAAAAA width = " + panel.width + " height = " + panel.height);
    }

    // Update is called once per frame
    void Update () {
	
	}
}
