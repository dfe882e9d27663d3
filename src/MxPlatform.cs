using UnityEngine;

public class MxPlatform : MonoBehaviour {
	exSprite m_platformSprite;
	exSpriteAnimation m_platformSpriteAnimation;
	int[] m_platformsIndex;
	Transform m_transform;
	bool m_moveLeft;	// for type3 platform, when it is true, move to left until -330, and when it is false, move to right until 330
	bool m_isDropDown;	// for type1 platform, when player jump on this type, is changed true and drop down
	public int type;	// 1 is destroy platform, 2 is booster platform, 3 is moveable platform
	#region UnityBasic
	public void Awake () {
		m_transform = transform;
		m_platformSprite = GetComponent<exSprite>();
		m_platformSpriteAnimation = GetComponent<exSpriteAnimation>();

		int	count = 3;
		m_platformsIndex = new int[count];

		for(int i = 0; i < count; i++) {
			m_platformsIndex[i] = m_platformSprite.atlas.GetIndexByName("platform" + (i + 1));
		}
	}

	public void FixedUpdate () {

		if(MxGlobalVar.isPause != true) {
			if(type == 3) {
				if(m_moveLeft == true) {
					if(m_transform.position.x <= -330) {
						m_moveLeft = false;
					}
					else {
						Vector3 temp = m_transform.position;
						temp.x = m_transform.position.x - 5;
						m_transform.position = temp;
					}
				}
				else {
					if(m_transform.position.x >= 330) {
						m_moveLeft = true;
					}
					else {
						Vector3 temp = m_transform.position;
						temp.x = m_transform.position.x + 5;
						m_transform.position = temp;
					}
				}
			}

			if(m_isDropDown == true) {
				Vector3 temp = m_transform.position;
				temp.y = m_transform.position.y - (20 * MxGlobalVar.aspectRatio);
				m_transform.position = temp;
			}
		}
	}
	#endregion

	public void SetType(int p_typeNum) {
		m_moveLeft = true;
		m_isDropDown = false;
		m_platformSprite.SetSprite(m_platformSprite.atlas, m_platformsIndex[p_typeNum % 3]);
		type = p_typeNum;
	}

	public void Contacted() {
		if(m_isDropDown == false && type == 1) {
			m_isDropDown = true;
		}
		else if(type == 2) {
			m_platformSpriteAnimation.Play("PlatformBounce");
		}
	}
}
