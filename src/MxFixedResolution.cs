/*
 * Sizes the orthographic camera so its view spans 768 world units horizontally.
 */
using UnityEngine;

public class MxFixedResolution : MonoBehaviour{
    void Awake () {
        // For example, a 1024×768 screen gives 384 × 768 / 1024 = 288.
        float orthographicSize = 384.0f * Screen.height / Screen.width;
        GetComponent<Camera>().orthographicSize = Mathf.Round(orthographicSize);
    }
}
