/*
 * Shows a touch marker: OnTouch moves it to a position and starts a blink animation on the outer
 * image while the inner image pulses in size. The IsTouchAnim flag, set by the animation
 * coroutine, drives the IDLE/TOUCH state that Update keeps; GetHitRect reports the hit area around
 * the current position.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class TouchMarkController : MonoBehaviour {
	private bool IsTouchAnim				{get;set;}
	private enum eState
	{
		IDLE,
		TOUCH,
	};

	[SerializeField]
	private Image imageIn;
	[SerializeField]
	private Image imageOut;
	[SerializeField]
	private RectTransform hit;

	private eState m_state = eState.IDLE;
	
	RectTransform m_rectTransform;
	RectTransform m_imageInRectTransform;
	
	public void SetVisibleHitArea(bool disp)
	{
		var image = hit.gameObject.GetComponent<Image>();
		if (image != null) {
			image.enabled = disp;
		}
	}

	public bool IsVisible
	{
		get
		{
			return imageIn.enabled;
		}
	}

	// 自分のRectを取得 Prefabの座標が0,0前提で動いてます
	public Rect GetHitRect()
	{
		// Centres the hit size on anchoredPosition; e.g. position (100, 50) and hit size (40, 40)
		// give Rect(80, 30, 40, 40).
		float xpos = m_rectTransform.anchoredPosition.x - hit.sizeDelta.x * 0.5f;
		float ypos = m_rectTransform.anchoredPosition.y - hit.sizeDelta.y * 0.5f;
		return new Rect (xpos, ypos, hit.sizeDelta.x, hit.sizeDelta.y);
	}
	
	void Awake()
	{
		m_rectTransform = this.GetComponent<RectTransform> ();
		m_imageInRectTransform = imageIn.gameObject.GetComponent<RectTransform> ();
	}
	
	// Use this for initialization
	void Start () {
		Init ();
	}

	public void Init()
	{
		imageOut.enabled = false;
		imageIn.enabled = false;
		m_state = eState.IDLE;
	}
	
	// Update is called once per frame
	void Update () {
		switch(m_state)
		{
		case eState.IDLE:
			break;
		case eState.TOUCH:
			if(IsTouchAnim == false)
			{
				m_state = eState.IDLE;
			}
			break;
		}
	}

	public void OnTouch(Vector2 pos)
	{
		// Stops the previous blink and the endless pulse before starting new ones, so only one of
		// each runs.
		StopAllCoroutines ();
		m_rectTransform.anchoredPosition = pos;
		m_state = eState.TOUCH;
		StartCoroutine(DoTouchAnim ());
	}
	IEnumerator DoTouchAnim()
	{
		IsTouchAnim = true;

		imageIn.enabled = true;

		StartCoroutine(DoWaitAnim ());

		// DoWaitAnim has only reached its first yield, so this sets the starting size before the
		// pulse takes over next frame.
		m_imageInRectTransform.sizeDelta = hit.sizeDelta;

		Tween tween = new Tween();
		imageOut.enabled = true;
		StartCoroutine (tween.TweenVector (new Vector3 (0, 0, 0), new Vector3 (0, 0, 720f), 5f, (v) => {
			imageOut.gameObject.transform.localEulerAngles = v;
		}));
		CanvasRenderer rend = imageOut.GetComponent<CanvasRenderer>();
		// Two blinks: each fades in, holds 0.3 seconds and fades out.
		for(int i = 0;i < 2;i++)
		{
			yield return tween.TweenAlpha(0f, 1f, 0.2f, (v)=>{rend.SetAlpha(v);});
			yield return new WaitForSeconds (0.3f);
			yield return tween.TweenAlpha(1f, 0f, 0.2f, (v)=>{rend.SetAlpha(v);});
		}
		imageOut.enabled = false;

		IsTouchAnim = false;
	}

	IEnumerator DoWaitAnim()
	{
		// Width pulses from minVal up to minVal plus maxVal; with hit width 40, size is 40 at 0
		// and 180 degrees and 110 at 90, one cycle per 181 frames.
		float maxVal = 110.0f - hit.sizeDelta.x;
		float minVal = hit.sizeDelta.x;

		int deg = 180;
		while (true) {
			yield return null;
			deg--;
			if (deg < 0) {
				deg = 180;
			}
			float rad = deg * Mathf.PI / 180.0f;
			float val = minVal + maxVal * Mathf.Sin (rad);

			m_imageInRectTransform.sizeDelta = new Vector2(val,val);
		}
	}
}
