/*
 * Button for one question: assigning Info sets the title and, depending on the question's status,
 * turns on the lock mark or plays a delayed clear-mark animation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

// クエスチョンセレクトボタンです.
public class QuestionSelectButton : MonoBehaviour {
	// ボタンのタイトルテキスト.
	[SerializeField]
	private Text m_buttonTitle = null;
	
	[SerializeField]
	private Image m_clear = null;

	[SerializeField]
	private Image m_lock = null;


	private QuestionInfo info_;	
	
	/// <summary>
	/// Static, so every button shares it: the first to reach the check after its clear animation
	/// plays the sound and turns the flag off for the rest.
	/// </summary>
	public static bool ClearMarkSound { get; set; }

	void Awake(){
		m_clear.gameObject.SetActive( false );
		m_lock.gameObject.SetActive( false );
	}
	
	public QuestionInfo Info {
		get{
			return info_;
		}
		set{
			info_ = value;
			m_buttonTitle.text = info_.title;
			// Only LOCK shows the lock. Other non-clear states show neither mark.
			if( info_.status == eQuestionStatus.LOCK ){
				m_lock.gameObject.SetActive( true );
			}
			if ( ( info_.status == eQuestionStatus.CLEAR )){
				StartCoroutine( DoClearAnim() );				
			}
		}
	}	

	IEnumerator DoClearAnim(){
		Tween t = new Tween();
		
		// The mark appears after 0.7 s, then over 0.3 s it scales from 1.5 to 1 while rotating on
		// z from 30 to 0 degrees.
		yield return new WaitForSeconds( 0.7f );
		m_clear.gameObject.SetActive( true );
		
		StartCoroutine( t.TweenVector( new Vector3( 1.5f, 1.5f, 0 ), Vector3.one, 0.3f, ( Vector3 v ) => {
			m_clear.gameObject.transform.localScale = v;				
		} ) );
		
		StartCoroutine( t.TweenVector( new Vector3( 0, 0, 30 ), Vector3.zero, 0.3f, ( Vector3 v ) => {
			m_clear.gameObject.transform.eulerAngles = v;				
		} ) );
		
		yield return null;

		if ( ClearMarkSound ){
			SoundUtil.PlaySe( SE.se_02, 0f );
			ClearMarkSound = false;
		}
	}
}
