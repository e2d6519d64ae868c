/*
 * Three interchangeable ad backends sit behind one abstract API, and each holds the owning
 * AdsController so it can call back into its close path. The empty backend shows nothing, reports
 * ads unavailable and ends every movie at once. The dummy backend toggles scene GameObjects, and
 * the product backend drives the ad library's banners, interstitials and custom-size ad. The dummy
 * and product backends show a slot only when it is requested and the network is up. When the
 * middle ad is requested offline, they call the owner's CloseMiddleLarge so the flow continues as
 * if the ad had been closed.
 */
using UnityEngine;
using System;

/// <summary>
/// 広告の表示をするユーティリティ
/// </summary>
public abstract class AdsUtility
{
	public AdsUtility( AdsController owner )
	{
		m_owner = owner;
	}
	
	/// <summary>
	/// Set once by the constructor. The dummy and product backends use it to re-enter
	/// AdsController.CloseMiddleLarge when the middle ad can't be shown.
	/// </summary>
	protected AdsController m_owner;

	/// <summary>
	/// 広告が使用可能かどうか
	/// </summary>
	public abstract bool IsAvalable();

    /// <summary>
    /// ムービー広告が使用可能かどうか
    /// </summary>
    /// <returns></returns>
    public abstract bool IsMovieAvalable();
    
	/// <summary>
	/// 上のバナーを表示する
	/// </summary>
	public abstract void SetActiveUpper( bool flg );

	/// <summary>
	/// 下のバナーを表示する
	/// </summary>
	public abstract void SetActiveLower( bool flg );

	/// <summary>
	/// 下の大バナーを表示する
	/// </summary>
	public abstract void SetActiveLowerLarge( bool flg );
	
	/// <summary>
	/// 中央大バナーを表示する
	/// </summary>
	public abstract void SetActiveMiddleLarge( bool flg );

	/// <summary>
	/// ムービー広告を再生する
	/// </summary>
	public abstract void PlayMovie(Action<AdfurikunMovieInterstitialUtility.ADF_MovieStatus> statusChangedCallback);

	/// <summary>
	/// 中央大広告のバナーを閉じる
	/// </summary>
	public virtual void CloseMiddleLarge()
	{
		// The base behaviour only logs. The product backend inherits it unchanged, the empty
		// backend overrides it to do nothing, and the dummy backend overrides it to hide its
		// middle object.
		InGameUtil.Log ("AdsUtility CloseMiddleLarge S");
	}
}

/// <summary>
/// 広告無し
/// 何もしないよ
/// </summary>
public class AdsUtilityEmpty : AdsUtility
{
	public AdsUtilityEmpty( AdsController owner ) : base (owner) {}

	/// <summary>
	/// 広告が使用可能かどうか
	/// </summary>
	public override bool IsAvalable()
	{
		// NGを返す
		return false;
	}

	/// <summary>
    /// ムービー広告が使用可能かどうか
    /// </summary>
    /// <returns></returns>
    public override bool IsMovieAvalable()
    {
        return false;
    }
    
	/// <summary>
	/// 上のバナーを表示する
	/// </summary>
	public override void SetActiveUpper( bool flg )
	{
	}

	/// <summary>
	/// 下のバナーを表示する
	/// </summary>
	public override void SetActiveLower( bool flg )
	{
	}

	/// <summary>
	/// 下の大バナーを表示する
	/// </summary>
	public override void SetActiveLowerLarge( bool flg )
	{
	}

	/// <summary>
	/// 中央大バナーを表示する
	/// </summary>
	public override void SetActiveMiddleLarge( bool flg )
	{
	}

	/// <summary>
	/// ムービー広告を再生する
	/// </summary>
	public override void PlayMovie(Action<AdfurikunMovieInterstitialUtility.ADF_MovieStatus> cb)
	{
		// Closeを返す
		if (cb != null) 
		{
			// Reports END synchronously, so callers see an immediate normal finish with no START
			// or REWARD status.
			cb (AdfurikunMovieInterstitialUtility.ADF_MovieStatus.END);
		}
	}
	
	/// <summary>
	/// 中央大広告のバナーを閉じる
	/// </summary>
	public override void CloseMiddleLarge()
	{
	}
}

/// <summary>
/// ダミー用のUI表示広告
/// </summary>
public class AdsUtilityDummy : AdsUtility
{
	GameObject Upper;
	GameObject Lower;
	GameObject LowerLarge;
	GameObject MiddleLarge;

	public AdsUtilityDummy( AdsController owner, GameObject Upper, GameObject Lower, GameObject LowerLarge, GameObject MiddleLarge, GameObject MiddleLargeClose ) : base (owner)
	{
		this.Upper = Upper;
		this.Lower = Lower;
		this.LowerLarge = LowerLarge;
		this.MiddleLarge = MiddleLarge;
	}

	/// <summary>
	/// 広告が使用可能かどうか
	/// </summary>
	public override bool IsAvalable()
	{
		return true;
	}

	/// <summary>
    /// ムービー広告が使用可能かどうか
    /// </summary>
    /// <returns></returns>
    public override bool IsMovieAvalable()
    {
        return true;
    }

	/// <summary>
	/// 上のバナーを表示する
	/// </summary>
	public override void SetActiveUpper( bool flg )
	{
		// Each slot is shown only when requested and online. A false flag or no network hides it.
		Upper.SetActive( flg && InGameUtil.IsNetworkConnect() );
	}

	/// <summary>
	/// 下のバナーを表示する
	/// </summary>
	public override void SetActiveLower( bool flg )
	{
		Lower.SetActive( flg && InGameUtil.IsNetworkConnect() );
	}

	/// <summary>
	/// 下の大バナーを表示する
	/// </summary>
	public override void SetActiveLowerLarge( bool flg )
	{
		LowerLarge.SetActive( flg && InGameUtil.IsNetworkConnect() );
	}

	/// <summary>
	/// 中央大バナーを表示する
	/// </summary>
	public override void SetActiveMiddleLarge( bool flg )
	{
		// Offline, a requested middle ad is hidden and the owner's close path runs at once. That
		// path calls back into CloseMiddleLarge here, which hides the object again.
		if ( flg )
		{
			// ネットワークが通じるなら表示
			if ( InGameUtil.IsNetworkConnect () )
			{
				MiddleLarge.SetActive ( true );
			}
			else
			{
				// ネットワークが通じないなら表示しない
				MiddleLarge.SetActive ( false );
				
				// 閉じたときのコールバック呼び出し
				m_owner.CloseMiddleLarge ();
			}
		}
		else
		{
			MiddleLarge.SetActive ( false );
		}
	}

	/// <summary>
	/// ムービー広告を再生する
	/// </summary>
	public override void PlayMovie(Action<AdfurikunMovieInterstitialUtility.ADF_MovieStatus> cb)
	{
		// 再生直後にCloseしているかのように偽装
		if (cb != null) 
		{
			InGameUtil.Log ("AdsUtilityDummy PlayMovie()");

			cb (AdfurikunMovieInterstitialUtility.ADF_MovieStatus.END);
		}
	}
	
	/// <summary>
	/// 中央大広告のバナーを閉じる
	/// </summary>
	public override void CloseMiddleLarge()
	{
		// 中央大広告表示を閉じる
		SetActiveMiddleLarge (false);
	}
}

/// <summary>
/// 製品広告を表示する
/// </summary>
public class AdsUtilityProduct : AdsUtility
{
	/// <summary>
	/// Filled lazily by the lookup method below, and null until the named scene object is found.
	/// </summary>
	private AdfurikunUtility m_adfurikunUtility;

	enum eBannerType 
	{
		UPPER,
		LOWER,
	}

	/// <summary>
	/// Cast to int and used as interstitial indices. MIDDLE (0) is shown and closed as the middle
	/// ad, and LOWER (1) only supplies the app ID for the custom-size ad.
	/// </summary>
	enum eIntersType
	{
		MIDDLE,
		LOWER,
	}

	/// <summary>
	/// Registers the custom-size ad once at construction, and only if the utility object exists.
	/// Later calls to SetActiveLowerLarge just show or hide it.
	/// </summary>
	public AdsUtilityProduct( AdsController owner ) : base (owner) 
	{
		// 広告管理用ユーティリティ取得
		AdfurikunUtility utility = GetAdfurikunUtility ();
		
		// DFP広告設定
		if (utility != null) 
		{
			// The ad is 300x250, so height over width is 250/300 ≈ 0.833.
			float DFPAdSizeW = 300.0f;
            float DFPAdSizeH = 250.0f;

			// DFPの縦横比
			float DFPAdAspect = DFPAdSizeH / DFPAdSizeW;

			// 画面サイズで縦横比を保ったまま出力可能な最大の幅を算出
			float screen_W = UnityEngine.Screen.currentResolution.width;
			float screen_H = UnityEngine.Screen.currentResolution.height;
			{
				// 出力ウインドウサイズを求める
				// 300x250の縦横比から高さを決定
				float window_Aspect = DFPAdAspect;

				// Worked example on a 1080x1920 display: the bounding window is 1080×0.85 = 918
				// wide and 1920×0.833×0.85 ≈ 1360 tall, and it goes to CalcMaxSizeKeepAspect. The
				// position is x = 1080×0.075 = 81, which leaves 7.5% on each side, and y =
				// 1920×0.55 = 1056.
				float window_Scale = 0.85f;

				float window_W = screen_W * window_Scale;
				float window_H = screen_H * (window_Aspect * window_Scale);

				// 縦横比を保つ最大のウインドウサイズ
				Vector2 maxSize = InGameUtil.CalcMaxSizeKeepAspect ( DFPAdSizeW, DFPAdSizeH, window_W, window_H );

				int x = (int)(screen_W * ((1.0f-window_Scale)*0.5f));
				int y = (int)(screen_H * 0.55f);
				
				int addAdWidth = (int) maxSize.x;
				int addAdHeight = (int) maxSize.y;

                AdfurikunIntersAd intersAd = utility.intersAd[(int) eIntersType.LOWER];
                utility.addCustomSizeAd(intersAd.androidAppID, x, y, addAdWidth, addAdHeight , AdfurikunBannerAd.AndroidTransition.FLIP_DOWN, false);
			}
		}
	}

	/// <summary>
	/// 広告管理用ユーティリティ取得
	/// </summary>
	AdfurikunUtility GetAdfurikunUtility()
	{
		// Searches by name only while nothing is cached, so a missing object is looked up again on
		// each call.
		if ( m_adfurikunUtility == null )
		{
			GameObject filterobj = GameObject.Find("AdfurikunUtility");
			
			// AdfurikunUtility取得
			if (filterobj != null) 
			{
				m_adfurikunUtility = filterobj.GetComponent<AdfurikunUtility> ();
			}
		}

		return m_adfurikunUtility;
	}

	/// <summary>
	/// 広告が使用可能かどうか
	/// </summary>
	public override bool IsAvalable()
	{
		// OKを返す
		return true;
	}

	/// <summary>
    /// ムービー広告が使用可能かどうか
    /// </summary>
    /// <returns></returns>
    public override bool IsMovieAvalable()
    {
		// Asks the shared movie wrapper whether a movie can play now. Unlike the other backends,
		// this result can be false.
		return AdfurikunMovieWrapper<AdfurikunMovieInterstitialUtility, AdfurikunMovieInterstitialUtility.ADF_MovieStatus>.Instance.IsEnablePlay();
    }

	/// <summary>
	/// 上のバナーを表示する
	/// </summary>
	public override void SetActiveUpper( bool flg )
	{
		// ネットワーク接続がある場合
		if ( flg && InGameUtil.IsNetworkConnect () ) 
		{
			// Shows only when requested and online, and otherwise hides, so losing the network
			// turns the banner off on the next call.
			GetAdfurikunUtility ().showBannerAd ((int) eBannerType.UPPER);
		}
		else 
		{
			GetAdfurikunUtility ().hideBannerAd ((int) eBannerType.UPPER);
		}
	}

	/// <summary>
	/// 下のバナーを表示する
	/// </summary>
	public override void SetActiveLower( bool flg )
	{
		// ネットワーク接続がある場合
		if ( flg && InGameUtil.IsNetworkConnect () ) 
		{
			GetAdfurikunUtility ().showBannerAd ((int) eBannerType.LOWER);
		}
		else 
		{
			GetAdfurikunUtility ().hideBannerAd ((int) eBannerType.LOWER);
		}
	}
	
	/// <summary>
	/// 中央大バナーを表示する
	/// </summary>
	public override void SetActiveMiddleLarge ( bool flg )
	{
		// Offline, the middle interstitial is closed by its index string "0", and the owner's
		// close path runs as if the user had closed it.
		if ( flg )
		{
			// ネットワークが通じるなら表示
			if ( InGameUtil.IsNetworkConnect () )
			{
				GetAdfurikunUtility().showIntersAd( m_owner.gameObject, (int)eIntersType.MIDDLE );
			}
			else
			{
				// ネットワークが通じないなら表示しない
				GetAdfurikunUtility().IntersAdClose( ((int)eIntersType.MIDDLE).ToString() );
				
				// 閉じたときのコールバック呼び出し
				m_owner.CloseMiddleLarge();
			}
		}
		else
		{
			GetAdfurikunUtility().IntersAdClose( ((int)eIntersType.MIDDLE).ToString() );
		}
	}
	 
	/// <summary>
	/// 下の大きなバナーを表示する
	/// </summary>
	public override void SetActiveLowerLarge( bool flg )
	{
		// ネットワークが通じるなら表示
		if ( flg && InGameUtil.IsNetworkConnect () )
		{
			// 下の大広告
			GetAdfurikunUtility ().showCustomSizeAd (0);
		}
		else 
		{
			// 下の大広告のバナーを隠す
			GetAdfurikunUtility ().hideCustomSizeAd (0);
		}
	}

	/// <summary>
	/// ムービー広告を再生する
	/// </summary>
	public override void PlayMovie(Action<AdfurikunMovieInterstitialUtility.ADF_MovieStatus> cb)
	{
		// Passes every status from the shared wrapper on unchanged. A null callback just drops
		// them.
		AdfurikunMovieWrapper<AdfurikunMovieInterstitialUtility, AdfurikunMovieInterstitialUtility.ADF_MovieStatus>.Instance.PlayMovie( (status) =>
		{
			if (cb != null) 
			{
				cb (status);
			}
		});
	}
}
