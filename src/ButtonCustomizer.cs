using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

[RequireComponent(typeof(Button))]
public class ButtonCustomizer : MonoBehaviour
{
	private enum eAnimState
	{
		IDLE,
		INIT,
		SCALE_UP,
	}

	[SerializeField]
	private float m_autoUnlockTime;		// 自動的にロック解除する時間

	[SerializeField]
	private UnityEvent OnClick = new UnityEvent(); // クリック時のイベント本体

	[SerializeField]
	private Vector2 m_shadowOffsset = Vector2.zero;	// シャドウ座標

	private Image m_image;
	private Button m_button;
	private float m_animTime;
	private bool m_lock;
	
	private Animator m_animator;

	public bool IsLock()
	{
		return m_lock;
	}
	
	public void Lock()
	{
		m_lock = true;

		// ボタンクリック禁止
		if ( m_button != null )
		{
			m_button.interactable = false;
		}
	}
	
	public void Unlock()
	{
		// ボタンクリック許可
		if (m_button != null) 
		{
			m_button.interactable = true;
		}

		m_lock = false;
	}

	void Awake()
	{
	}

	// Use this for initialization
	void Start ()
	{
		// イメージ取得
		m_image = this.gameObject.GetComponent<Image> ();
		
		// The material is copied so that the shadow settings on this button do not change other
		// Images sharing the original.
		if (m_image != null) 
		{
			// マテリアル生成
			Material material = new Material( m_image.material );

			// シャドウオンにする
			material.SetFloat( "_UseShadow", 1 );
			
			// シャドウオフセット
			material.SetVector( "_ShadowUVOffset", new Vector4( m_shadowOffsset.x, m_shadowOffsset.y, 0, 0) );
			
			// マテリアル設定
			m_image.material = material;
		}
		
		m_button = this.gameObject.GetComponent<Button> ();
		
		if (m_button != null) 
		{
			// クリック時に呼ばれる関数登録
			m_button.onClick.AddListener (OnButtonClick);
		}

		// アニメーター取得
		m_animator = this.gameObject.GetComponent<Animator>();
    }

	void OnButtonClick()
	{
		// ロック中は処理しない
		if ( m_lock ) 
		{
			return;
		}

		// The lock is set before the handler runs, so a second click during the handler or its
		// animation is ignored. Only m_lock is set here, and interactable stays unchanged.
		m_lock = true;

		// アニメーター再生
		if ( m_animator != null )
		{
			m_animator.SetTrigger( "Clicked" );
		}

		// クリック時の処理呼び出し
		if ( OnClick != null )
		{
			OnClick.Invoke();
		}

		// 指定時間でロック解除
		if ( m_autoUnlockTime > 0f )
		{
			// When m_autoUnlockTime is zero or less, the button stays locked until Unlock is
			// called from elsewhere.
			StartCoroutine( AutoUnlock() );
		}
	}

	/// <summary>
	/// 指定時間でロック解除
	/// </summary>
	IEnumerator AutoUnlock()
	{
		yield return new WaitForSeconds( m_autoUnlockTime );

		Unlock();
	}

	// Update is called once per frame
	void Update ()
	{
	}

	void UpdateAnim()
	{
	}
}
