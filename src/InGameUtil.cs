/*
 * Static helpers shared by the game scenes. A debug flag, read from the registered InGameSettings,
 * gates logging and picks the store id. The rest cover screen-size checks, conversions between
 * RectTransform and Rect, aspect-fit sizing, share dispatch and a network check. A coroutine plays
 * an interstitial movie ad while the background music is stopped. Nothing here keeps state; each
 * value is read fresh from the settings, Screen or Application on every call.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;



// ゲーム共通処理です.
public class InGameUtil {

	// デバッグフラグの参照校舎.
	public static bool IsDebug{ 
		get
		{
			// Falls back to false while no InGameSettings has registered itself, e.g. before its
			// Awake has run.
			if ( InstanceHoler<InGameSettings>.Instance != null ){
				return (InstanceHoler<InGameSettings>.Instance.DebugMode == eDebugMode.ON );
			}
			return false;
		}

	}


	// タブレットの画面サイズから、インチ数を計算する.
	public static float GetDisplayInch()
	{
		int resolutionWidthPx = Screen.currentResolution.width;
		int resulutionHeightPx = Screen.currentResolution.height;
		
		float xDpi = Screen.dpi;
		float yDpi = Screen.dpi;
		
		float inchWidth = resolutionWidthPx / xDpi;
		float inchHeight = resulutionHeightPx / yDpi;
		// Diagonal comes from pixel size over dots per inch, e.g. 1080x1920 at 480 dpi gives 2.25
		// and 4 inches, so sqrt(21.06) ≈ 4.59.
		float inch = Mathf.Sqrt( inchWidth * inchWidth + inchHeight * inchHeight );
		Debug.Log( "GetDisplayInch intch = " + inch );
		Debug.Log( "GetDisplayInch xdpi = " + xDpi );
		Debug.Log( "GetDisplayInch widthPx = " + resolutionWidthPx );
		Debug.Log( "GetDisplayInch heightPx = " + resulutionHeightPx );
		return inch;
	}
	
	// 指定されたインチ以上の場合はタブレット.
	public static bool IsTablet(){
		// Only a diagonal strictly above 6 inches counts as a tablet, so the 4.59-inch example
		// above is not one.
		return ( GetDisplayInch() > 6.0f );
	}

	// ログ.
	public static void Log( string str )
	{
		if ( IsDebug ){
			Debug.Log( str );
		}
	}



	// RectTransformからRectへ変換する.
	public static Rect ToRect( RectTransform transform ){
		// Only anchoredPosition and sizeDelta are copied, so the Rect holds the anchor-relative
		// position rather than screen coordinates.
		Rect rect = new Rect( transform.anchoredPosition.x, transform.anchoredPosition.y, transform.sizeDelta.x, transform.sizeDelta.y );
		return rect;
	}	
	
	// RectからRectTransformに変換する.
	public static void ToRectTransform( Rect rect, ref RectTransform transform ){
		transform.anchoredPosition = new Vector2( rect.x, rect.y );
		transform.sizeDelta = new Vector2( rect.width, rect.height );
	}

	// シェア処理です.
	public static void Share( eShareType type ){
		ShareManager manager = new ShareManager();
		switch( type ){
			case eShareType.LINE:
			manager.ShareToLine();
			break;
			
			case eShareType.TWITTER:
			manager.ShareToTwitter();
			break;
			
			case eShareType.FACEBOOK:
			manager.ShareFaceBook();
			break;
		}
	}

	
	// キープアスペクトでサイズを計算する
	public static Vector2 CalcMaxSizeKeepAspect( float srcW, float srcH, float dstW, float dstH)
	{
		// srcをdstに合わせて最大に置き換えたときの縦横のサイズを計算する.
		float w = srcW;
		float h = srcH;
		
		// 横の場合.
		float scaleW = dstW / w;
		float scaleH = dstH / h;
		
		// The smaller ratio is applied to both sides so the result fits inside dst, e.g. 800x600
		// into 400x400: 0.5 against 0.667 gives 400x300.
		if ( scaleW < scaleH ){
			// 横を最大化する.
			w *= scaleW;
			h *= scaleW;
		}else{
			// 縦を最大化する.
			w *= scaleH;
			h *= scaleH;			
		}
		
		return new Vector2(w, h);
	}
	
	// お題ページのURLを取得する.
	public static string GetHintURL(){
		return "http://hints.example/machigai/sea/index.html";
	}
	
	// アプリへのURLを取得する.
	public static string GetStoreURL(){
		// The debug flag switches which application id goes into the store link.
		string id = IsDebug ? "jp.ne.evtavik.casual.spotdiff.roadsign" : "jp.ne.evtavik.casual.spotdiff.sea";
		return string.Format( "https://play.google.com/store/apps/details?id={0}", id );
	}
	
	// ネットワークに接続できていますか.
	public static bool IsNetworkConnect(){
		NetworkReachability reachability = Application.internetReachability;
		return !( reachability == NetworkReachability.NotReachable );
	}	


	// 動画広告を表示する.
	public static IEnumerator DoPlayMovie( Action finishCallback = null ){
		// close is set by either the close or the cancel callback and ends the wait below; the
		// finish callback only logs.
		bool close = false;
		bool bgmPaused = false;
		AdsController ads = InGameSceneController.Instance.Ads;
		Action finishMovieCallback = () => {
			InGameUtil.Log( "finishMovieCallback" );
		};									
		ads.ShowMovie( AdsController.eMovieType.INTERS,
		              () => {
						InGameUtil.Log( "startMovieCallback" );
						bgmPaused = true;
						SoundUtil.StopBgm( BGM.bgm_01 );		
						SoundUtil.StopBgm( BGM.se_bgm );						
					}, 
		              () => {
						InGameUtil.Log( "closeMovieCallback" );
						close = true;
						// Music is restarted only if the start callback ran and stopped it.
						if ( bgmPaused ){
							SoundUtil.PlayBgm( BGM.bgm_01 );		
							SoundUtil.PlayBgm( BGM.se_bgm );
						}
						
					},
		              finishMovieCallback,
		              () => {
						InGameUtil.Log( "cancelCallback" );
						close = true;
						if ( bgmPaused ){
							SoundUtil.PlayBgm( BGM.bgm_01 );		
							SoundUtil.PlayBgm( BGM.se_bgm );
						}
					}
		);

		yield return new WaitUntil( () => {
			return close;
		});

		// Runs once the ad has been closed or cancelled, not when it finishes.
		if (finishCallback != null) {
			finishCallback();		
		}

	}

}
