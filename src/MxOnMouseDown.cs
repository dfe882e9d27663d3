/*
 * On Android and iOS, the start of the first touch becomes an OnMouseDown message on whatever
 * collider the attached camera's ray hits, while ButtonInfo.ClickAble is true. Only touches[0] is
 * checked each frame.
 */
using UnityEngine;

public class MxOnMouseDown : MonoBehaviour {
	#region UnityBasic
	void Update () {
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {

			if (ButtonInfo.ClickAble == true) {
				RaycastHit hit = new RaycastHit();
				if (Input.touches.Length > 0) {
					Touch touch = Input.touches[0];
					if (touch.phase == TouchPhase.Began) {
						Ray ray = this.gameObject.GetComponent<Camera>().ScreenPointToRay(touch.position);
						if (Physics.Raycast(ray, out hit)) {
							hit.transform.gameObject.SendMessage ("OnMouseDown");
						}
					}
				}
			}
		}
	}
	#endregion
}
