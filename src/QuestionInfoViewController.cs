/*
 * Shows and hides an info window over a dimming filter using two FadeControllers, guarded by a
 * small state machine. Opening goes IDLE, OPEN, SHOW, and closing goes SHOW, CLOSE, IDLE.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class QuestionInfoViewController : MonoBehaviour {
	[SerializeField]
	private FadeController m_fadeFilter = null;

	[SerializeField]
	private FadeController m_fadeWindow = null;
	
	private enum eState{
		IDLE,
		OPEN,
		SHOW,
		CLOSE,
	}
	private eState m_state = eState.IDLE;
	
	void Start(){
		Reset();
	}

	// 状態を戻します.
	public void Reset(){
		m_state = eState.IDLE;
		m_fadeFilter.gameObject.SetActive( false );
		m_fadeWindow.gameObject.SetActive( false );
	}

	public void Open(){
		StartCoroutine( DoOpen() );	
	}
	
	private IEnumerator DoOpen(){
		// Open is ignored unless the view is idle, and SHOW is set only when the window fade
		// completes, so a Close during that fade does nothing.
		if ( m_state == eState.IDLE ){
			m_state = eState.OPEN;
			
			m_fadeFilter.gameObject.SetActive( true );
			m_fadeFilter.FadeOut( () => {
			});
			m_fadeWindow.gameObject.SetActive( true );
			m_fadeWindow.FadeOut( () => {
				m_state = eState.SHOW;
			});		
			yield return null;
		}
	}
	
	public void Close(){
		StartCoroutine( DoClose() );		
	}
	
	private IEnumerator DoClose(){
		if ( m_state == eState.SHOW ){
			m_state = eState.CLOSE;		
			
			m_fadeWindow.FadeIn( () => {
				m_fadeWindow.gameObject.SetActive( false );
			});

			m_fadeFilter.FadeIn( () => {
				m_fadeFilter.gameObject.SetActive( false );
				// IDLE is restored by the filter's callback, not the window's.
				m_state = eState.IDLE;
			});
			yield return null;
		}
	}	

}
