/*
 * On each left-click or tap inside the effect area, spawns an active copy of the hidden effect
 * prefab at that local point under the area.
 */
using UnityEngine;
using UnityEngine.UI;

public class TouchEffectController : MonoBehaviour {

	[SerializeField]
	private RectTransform 	m_effectArea;
	[SerializeField]
	private GameObject		m_effectPrefab;

	// Use this for initialization
	void Start () {
		// Hides the prefab itself; each copy is activated on its own.
		if(m_effectPrefab != null) m_effectPrefab.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0) && m_effectArea!= null)
		{
			Vector2 localPos = Vector2.zero;
			// The Contains check is needed because the conversion can succeed for points outside
			// the rect.
			if(RectTransformUtility.ScreenPointToLocalPointInRectangle(m_effectArea,Input.mousePosition,Camera.main,out localPos) && m_effectArea.rect.Contains(localPos))
			{
				if(m_effectPrefab != null)
				{
					var newEffect = GameObject.Instantiate(m_effectPrefab);
					newEffect.SetActive(true);
					newEffect.transform.SetParent(m_effectArea.transform);
					newEffect.transform.localPosition = localPos;
				}
			}
		}
	}
}
