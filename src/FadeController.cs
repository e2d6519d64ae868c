/*
 * Fades a full-screen Image by setting a starting alpha on this object's CanvasRenderer and
 * cross-fading the filter to the target. It then waits the same time before reporting completion.
 * FADE_IN goes from maxAlpha to minAlpha and then disables the filter. FADE_OUT goes from minAlpha
 * to maxAlpha and leaves the filter enabled, covering the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class FadeController : MonoBehaviour
{
	// フィルタ
	[SerializeField]
	private Image m_fadeFilter;

	[SerializeField]
	private float minAlpha;

	[SerializeField]
	private float maxAlpha = 1.0f;

	// デフォルトの時間
	private const float FADE_TIME_DEFAULT = 0.5f;
	[SerializeField]
	private float defaultfadeTime = FADE_TIME_DEFAULT;

	// CanvasRenderer
	private CanvasRenderer m_renderer;

	public enum eFadeType
	{
		FADE_IN,	// つける
		FADE_OUT,	// 見えなくする
	}

	public FadeController ()
	{
	}

    /// <summary>
    /// The renderer comes from this GameObject, not from m_fadeFilter. The starting alpha is set on
    /// this object's renderer even though the cross-fade runs on m_fadeFilter.
    /// </summary>
    void Awake()
    {
        m_renderer = this.gameObject.GetComponent<CanvasRenderer>();
    }

    /// <summary>
    /// フェード中かどうか
    /// </summary>
    public bool IsFade
	{
		get;
		private set;
	}

	/// <summary>
	/// フェードイン開始
	/// </summary>
	public void FadeIn( Action fadeFinishCallback = null )
	{
		StartCoroutine( DoFade( defaultfadeTime, eFadeType.FADE_IN, fadeFinishCallback) );
	}

	/// <summary>
	/// フェードイン開始
	/// </summary>
	public void FadeIn( float fadeTime, Action fadeFinishCallback = null )
	{
		StartCoroutine( DoFade( fadeTime, eFadeType.FADE_IN, fadeFinishCallback) );
	}
	
	/// <summary>
	/// フェードアウト開始（コールバック付き）
	/// </summary>
	public void FadeOut( Action fadeFinishCallback = null )
	{
		StartCoroutine( DoFade( defaultfadeTime, eFadeType.FADE_OUT, fadeFinishCallback) );
	}

	/// <summary>
	/// フェードアウト開始（コールバック付き）
	/// </summary>
	public void FadeOut( float fadeTime, Action fadeFinishCallback = null )
	{
		StartCoroutine( DoFade( fadeTime, eFadeType.FADE_OUT, fadeFinishCallback) );
	}
	
	/// <summary>
	/// Fades are neither cancelled nor queued. Two overlapping calls both run, and IsFade goes
	/// false when the first one finishes.
	/// </summary>
	public IEnumerator DoFade( float fadeSec, eFadeType type, Action fadeFinishCallback = null )
	{
		// フェード処理開始
		IsFade = true;

		// 表示する
		m_fadeFilter.enabled = true;

        // 目標transparency値を宣言
		float targetAlpha = 0f;

        // FADE_INなのかOUTなのかによってターゲットAlpha値を変えます
		switch (type) 
        {
	        // フェードインのとき
            case eFadeType.FADE_IN:
				targetAlpha = minAlpha;
				m_renderer.SetAlpha (maxAlpha);
                break;
				
            // フェードアウトのとき
            case eFadeType.FADE_OUT:
				targetAlpha = maxAlpha;
				m_renderer.SetAlpha (minAlpha);
                break;
        }

        // イメージのAlpha値を変えます。
		m_fadeFilter.CrossFadeAlpha(targetAlpha, fadeSec, false);
		
		// fadeSec秒待つ
		yield return new WaitForSeconds(fadeSec);
		
		// FadeInのとき
		if ( type == eFadeType.FADE_IN )
		{
			// filterを隠す
			m_fadeFilter.enabled = false;
		}

		// フェード処理終了
		IsFade = false;
		
		// コールバックがあるなら呼び出し
		if ( fadeFinishCallback != null )
		{
			// The callback runs after IsFade is cleared, so it can start another fade and see
			// IsFade true again.
			fadeFinishCallback();
		}
    }
}
