/*
 * Scrolls three background layers vertically at different speeds. adjustBg moves each layer by
 * adjustNum times its own speed, then wraps any layer past its limit back with a modulo.
 */
using UnityEngine;

public class MxMoveBackground : MonoBehaviour {
	public static float adjustNum;

	Transform m_transform;
	Transform[] m_bgLayer;
	string[] m_bgLayerName = {"BgClouds", "BgTree1s", "BgTree2s"};
	float[] m_layerSpeed = { 0.05f, 0.7f, 0.9f };
	int[] m_layerLimitY = { 1341, 1024, 1024 };
	#region UnityBasic
	public void Awake () {
		m_transform = transform;
		m_bgLayer = new Transform[3];
		for(int i = 0; i < m_bgLayer.Length; i++) {
			m_bgLayer[i] = m_transform.Find(m_bgLayerName[i]);
		}
	}
	#endregion

	public void adjustBg(float adjustNum) {
		int	i = 0;
		for(i = 0; i < m_bgLayer.Length; i++) {
			Vector3 temp = m_bgLayer[i].localPosition;
			temp.y = m_bgLayer[i].localPosition.y - adjustNum * m_layerSpeed[i];
			m_bgLayer[i].localPosition = temp;
		}
		for(i = 0; i < m_bgLayer.Length; i++) {
			if(m_bgLayer[i].localPosition.y < -m_layerLimitY[i] 
			   || m_bgLayer[i].localPosition.y > m_layerLimitY[i]) {
				Vector3 temp = m_bgLayer[i].localPosition;
				// The C# modulo keeps the sign. With limit 1024, a y of -1030 becomes -6 and a y
				// of 1030 becomes 6.
				temp.y = m_bgLayer[i].localPosition.y % m_layerLimitY[i];
				m_bgLayer[i].localPosition = temp;
			}
		}

	}
}
