/*
 * Picks one ad backend in Start from the game settings (none, real ads, or on-screen dummy
 * objects), and every banner and interstitial goes through that single AdsUtility. Screens call
 * Show with a layout type, and Show toggles each ad slot for that layout. ShowMovie passes movie
 * status changes on to the caller's callbacks. The three interstitial notification handlers all
 * end in CloseMiddleLarge, which a backend also calls itself when it cannot open the middle ad
 * offline.
 */
using UnityEngine;
using System;

/// <summary>
/// 広告操作クラス
/// </summary> 
public class AdsController : MonoBehaviour
{
	/// <summary>
	/// Invoked at the end of every Show call except HIDE, after the slots have been toggled.
	/// </summary>
	public Action ShowAdsCallback {
		get;
		set;
	}

	/// <summary>
	/// ムービー広告の表示種類
	/// </summary>
	public enum eMovieType
	{
		INTERS,
		REWARD,
	}

	/// <summary>
	/// 表示状態タイプ
	/// </summary>
	public enum eType
	{
		TITLE,			// タイトル
		TITLE_CENTER,	// タイトル（中央）
		SET_SELECT,		// セット選択
		STAGE_SELECT,	// ステージ選択
		GAME,			// ゲーム中
		CORRECT,		// 正解時
		INCORRECT,		// 不正解時
		DESCRIPTION,	// ゲーム中の説明
		ADS,			// インタースティシャル
		HIDE,			// 隠す
	}
	
	[SerializeField]
	private GameObject Upper;		// 上広告
	[SerializeField]
	private GameObject Lower;		// 下広告
	[SerializeField]
	private GameObject LowerLarge;	// 大きめの下広告
	[SerializeField]
	private GameObject MiddleLarge;	// 大きめの中広告
	[SerializeField]
	private GameObject MiddleLargeClose; // 大きめの中広告（閉じる用）

	/// <summary>
	/// Set by Show and cleared by ShowMovie. CloseMiddleLarge invokes it without clearing it, so
	/// each further close runs it again until the next Show or ShowMovie.
	/// </summary>
	private Action m_closeAdsCallback;	// 広告を閉じたときの呼び出しコールバック

	/// <summary>
	/// Last layout passed to Show. CloseMiddleLarge checks it for ADS to bring back the large lower
	/// banner.
	/// </summary>
	private eType m_type; // 表示状態タイプ

	// どの広告を使うかのユーティリティ
	private AdsUtility m_adsUtility;
	private bool m_firstBoot = true;
	
	/// <summary>
	/// 初期化
	/// </summary>
	void Start ()
	{
		// The backend is fixed for the lifetime of this component, and every other member reads
		// m_adsUtility, so none of them may run before Start.
		switch( InstanceHoler<InGameSettings>.Instance.AdsType )
		{
		case eAdsType.OFF:
			m_adsUtility = new AdsUtilityEmpty( this );
			break;
		case eAdsType.通常ON:
			m_adsUtility = new AdsUtilityProduct( this );
			break;
		case eAdsType.ダミーON:
			m_adsUtility = new AdsUtilityDummy( this, Upper, Lower, LowerLarge, MiddleLarge, MiddleLargeClose );
			break;
		}
    }

	/// <summary>
	/// 広告が使用可能かどうか
	/// </summary>
	public bool IsAvalable {
		get {
			return m_adsUtility.IsAvalable ();
		}
	}

    /// <summary>
    /// ムービ広告が再生可能かどうか
    /// </summary>
    /// <returns></returns>
    public bool IsMoviePrepeared()
    {
        return m_adsUtility.IsMovieAvalable();
    }

	/// <summary>
	/// ムービ広告を表示
	/// </summary>
	public void ShowMovie( eMovieType type, Action startMovieCallback, Action closeMovieCallback, Action finishMovieCallback, Action cancelCallback )
	{
		// コールバックはリセットしておく
		m_closeAdsCallback = null;
		
        // 通信できない状況ではムービーを再生できないようにする
        if ( !InGameUtil.IsNetworkConnect() )
        {
            // Offline, the movie is never requested. Only the cancel callback fires,
            // synchronously, before returning.
            if ( cancelCallback != null )
            {
                cancelCallback();
            }

            return;
        }

        // With the empty or dummy backend this lambda runs at once with END, so closeMovieCallback
        // fires before ShowMovie returns.
        m_adsUtility.PlayMovie((status) =>
		{
			InGameUtil.Log ("PlayMovie() status = " + status.ToString ());
			
			switch (status) 
			{
				// ムービー視聴キャンセル（ムービーが表示直後に閉じてしまった場合に呼ばれる）
				case AdfurikunMovieInterstitialUtility.ADF_MovieStatus.PLAY_CANCELED:
				if (cancelCallback != null) {
					cancelCallback ();
				}
				break;
            
				// none
				case  AdfurikunMovieInterstitialUtility.ADF_MovieStatus.NONE:
				break;
            
				// ムービー再生開始
				case AdfurikunMovieInterstitialUtility.ADF_MovieStatus.START:
				// Front ads are hidden only when a start callback was supplied. Without one, START
				// changes nothing.
				if ( startMovieCallback != null )
				{
							// Backボタンで戻れなくするため、フロント側の広告を隠す
					Show(eType.HIDE);
							// ムービー開始呼び出し
					startMovieCallback();
				}
				break;
            
				// Rewardムービー終了
				case AdfurikunMovieInterstitialUtility.ADF_MovieStatus.REWARD:
				if (finishMovieCallback != null) {
					finishMovieCallback ();
				}
				break;

				// ムービー離脱(何らかの原因でムービーを離脱して終わった場合)
				case AdfurikunMovieInterstitialUtility.ADF_MovieStatus.DISMISS:			
				if ( cancelCallback != null )
				{
					cancelCallback ();
				}
				break;
            
			// ムービー視聴終了（クリックして離脱した場合を含む）
				case AdfurikunMovieInterstitialUtility.ADF_MovieStatus.END:
				if ( closeMovieCallback != null )
				{
					closeMovieCallback ();
				}
				break;
            
				default:
				break;
			}
		});
	}

	/// <summary>
	/// 表示状態に応じて広告を表示する
	/// </summary>
	public void Show( eType type, Action closeAdsCallback = null )
	{
		// Type and callback are stored before any slot changes. A backend that cannot show the
		// middle ad calls CloseMiddleLarge from inside SetActiveMiddleLarge, and that method reads
		// both values.
		m_type = type;
		
        // 広告を消す際に呼ばれるコールバック
        m_closeAdsCallback = closeAdsCallback;

		switch ( type )
		{
            // タイトル
            case eType.TITLE:
                // 上広告
                m_adsUtility.SetActiveUpper(true);

                // 下広告
                m_adsUtility.SetActiveLower(true);

                // 下大広告
                m_adsUtility.SetActiveLowerLarge(false);
                break;

		case eType.TITLE_CENTER:

			// The first call always shows the middle ad and clears the flag. After that,
			// Random.Range(0, 100) yields 0..99 and only 31..99 pass the check, so the ad appears
			// 69 times in 100.
			if ( m_firstBoot )
			{
				m_adsUtility.SetActiveMiddleLarge (true );
				m_firstBoot = false;
			}
			else
			{
					// 初回以外はランダムで中央表示を出す
				m_adsUtility.SetActiveMiddleLarge ( (UnityEngine.Random.Range (0, 100) > 30) );
			}
            break;

        // セット選択
        case eType.SET_SELECT:
            // ステージ選択
        case eType.STAGE_SELECT:
            // ゲーム中
        case eType.GAME:
			// 説明画面
		case eType.DESCRIPTION:
			// 上広告
			m_adsUtility.SetActiveUpper( false );

			// 下
			m_adsUtility.SetActiveLower( true );

			// 下標準
			m_adsUtility.SetActiveLowerLarge( false );

            // 中央大広告
            m_adsUtility.SetActiveMiddleLarge( false );
            break;

        // 正解時
        // 不正解
		case eType.CORRECT:
		// Result screens swap the small lower banner for the large lower one.
		case eType.INCORRECT:
            // 上広告
			m_adsUtility.SetActiveUpper( false );

            // 中央
			m_adsUtility.SetActiveMiddleLarge( false );

			// 小広告無し
			m_adsUtility.SetActiveLower( false );

			// 正解不正解バナー
			m_adsUtility.SetActiveLowerLarge( true );

            break;

		// ムービー広告
		case eType.ADS:
			// 上広告
			m_adsUtility.SetActiveUpper( false );
	
			// 小広告無し
			m_adsUtility.SetActiveLower( false );

			// 正解不正解バナー
			m_adsUtility.SetActiveLowerLarge( false );

			// 中央大広告
			m_adsUtility.SetActiveMiddleLarge( true );
			break;

		// 隠す（広告無し）
		case eType.HIDE:
			// 上広告
			m_adsUtility.SetActiveUpper (false);
			
			// 小広告無し
			m_adsUtility.SetActiveLower (false);
			
			// 正解不正解バナー
			m_adsUtility.SetActiveLowerLarge (false);
			
			// 中央大広告
			m_adsUtility.SetActiveMiddleLarge (false);
			break;

        // 全ON
        default:
            // 上広告
			m_adsUtility.SetActiveUpper (true);

            // 下
			m_adsUtility.SetActiveLower (true);

			// 下標準
			m_adsUtility.SetActiveLowerLarge (true);

            // 中央大広告
			m_adsUtility.SetActiveMiddleLarge (true);
            // Every named eType has its own case above, so the all-on default branch is reached
            // only by a value outside the declared enum.
            break;
        }

		// 表示のコールバックがあるなら呼び出す（HIDEのときは呼び出さない）
		if ( ShowAdsCallback != null && type != eType.HIDE )
		{
			ShowAdsCallback ();
		}
    }


	/// <summary>
	/// 中央大広告のバナーを閉じる
	/// </summary>
	public void CloseMiddleLarge()
	{
		InGameUtil.Log ("CloseMiddleLarge S");

        // コールバックを呼び、閉じることを通知
        if ( m_closeAdsCallback != null )
        {
            m_closeAdsCallback();
        }

		// 中央大広告のバナーを閉じる
		m_adsUtility.CloseMiddleLarge ();

		// Only after a middle ad opened by Show(ADS): the middle ad is replaced with the large
		// lower banner, matching the CORRECT/INCORRECT layout.
		if (m_type == eType.ADS) 
		{
			// 小広告無し
			m_adsUtility.SetActiveLower (false);

			// 正解不正解バナー (不正解を表示する)
			m_adsUtility.SetActiveLowerLarge (true);
		}

		InGameUtil.Log ("CloseMiddleLarge E");
	}

	/// <summary>
    /// インタースティシャルが閉じられる時に呼び出される通知.
    /// </summary>
    /// <param name="index">Index.</param>
    public void AdfurikunIntersAdClose( int index )
    {
		// The index argument is only logged. All three notification handlers lead to
		// CloseMiddleLarge, so a closed, custom-closed or undisplayed interstitial takes the same
		// close path.
		InGameUtil.Log (string.Format ("AdfurikunIntersAdClose index:{0}", index));
		        
		// 閉じる処理
		CloseMiddleLarge();
    }

	/// <summary>
    /// カスタム インタースティシャルが閉じられる時に呼び出される通知.
    /// </summary>
    /// <param name="index">Index.</param>
    public void AdfurikunIntersAdCustomClose( int index )
    {
		InGameUtil.Log (string.Format ("AdfurikunIntersAdCustomClose index:{0}", index));
		
		// 閉じる処理
		CloseMiddleLarge();
	}
	
	/// <summary>
    /// インタースティシャルが表示失敗する時に呼び出される通知.
    /// </summary>
    /// <param name="index">Index.</param>
    public void AdfurikunIntersAdNotDisplayed( int index )
    {
		InGameUtil.Log (string.Format ("AdfurikunIntersAdNotDisplayed index:{0}", index));
		
		// 閉じる処理
		CloseMiddleLarge();
	}
}
