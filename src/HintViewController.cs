/*
 * Opens a web view on the hint URL with an animated close button. On close, it plays a sound,
 * waits half a second and closes the view. It then unlocks the button's ButtonCustomizer so it can
 * be pressed again.
 */
using UnityEngine;
using System.Collections;

public class HintViewController : MonoBehaviour
{
	[SerializeField]
	private KSSWebview webView;

	[SerializeField]
	private GameObject m_button;

	void Awake()
	{
		InstanceHoler<HintViewController>.Instance = this;
	}

	public void OnOpen()
	{
		// 表示予定のURLをセットする
		if (webView != null) 
		{
			webView.setUrl( InGameUtil.GetHintURL() );
			webView.onOpen( null );
		}

        m_button.SetActive(true);
		m_button.gameObject.GetComponent<BounceAnime>().Anim();
	}

	public void OnClose()
	{
		StartCoroutine( DoClose() );
	}

	IEnumerator DoClose()
	{
		SoundUtil.PlaySe ( SE.se_01, 0f );
		
		yield return new WaitForSeconds ( 0.5f );

		if ( webView != null )
		{
			webView.onClose ();
		}

        m_button.gameObject.GetComponent<ButtonCustomizer>().Unlock();
    }
}
