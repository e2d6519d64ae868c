/*
 * Question view for the normal mode. Init loads a question's image and hit areas from the master
 * database, and each tap moves a touch mark. The find button compares that mark with the hit
 * areas, sets IsCorrect and IsCheckResult, and calls CheckResultCallback. End removes the hit
 * areas so the next Init starts from an empty list. Touch stays disabled after Init until a caller
 * sets IsEnableTouch.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using SpotDiff;

public class QuestionViewControllerNormal : QuestionViewController, IPointerClickHandler {
	// クエスチョンイメージです.
	[SerializeField]
	private RawImage m_questionImage = null;
	
	// クエスチョンビュー.
	[SerializeField]
	private RectTransform m_questionViewArea = null;
	
	// ヒットオブジェクトエリアです.
	[SerializeField]
	private RectTransform m_hitObjArea = null;
	
	// タッチマーク.
	[SerializeField]
	private TouchMarkController m_touchMark = null;
	
	// 次へボタンです.
	[SerializeField]
	private BounceAnime m_findButton = null;
	
	// タッチマークコントローラです.
	private TouchMarkController m_TouchMarkController;
	
	private RectTransform m_rectTransform;
	private List<Rect> m_hitAreaRects = new List<Rect>();

	void IPointerClickHandler.OnPointerClick (PointerEventData eventData){
		if ( !IsEnableTouch ){ return; }
		
		if ( m_rectTransform != null ){
			Vector2 localPoint = Vector2.zero;
			// Before the mark moves, the tap is converted through the main camera into coordinates
			// local to this view's own RectTransform.
			if (RectTransformUtility.ScreenPointToLocalPointInRectangle( m_rectTransform, eventData.position, Camera.main, out localPoint ) )
			{
				SoundUtil.PlaySe( SE.se_02, 0f );
				m_touchMark.OnTouch( localPoint );
				
				// The find button is revealed with its animation on the first accepted tap; later
				// taps only move the mark.
				if ( m_findButton != null && !m_findButton.gameObject.activeSelf ){
					m_findButton.gameObject.SetActive( true );
					m_findButton.Anim();
				}
			}			
		}
	}
	
	// Use this for initialization
	void Start () {
		m_rectTransform = gameObject.GetComponent< RectTransform >();
		
		// Expects InGameSceneGame to have registered itself before this Start; the find button is
		// hidden again at each game start.
		InGameSceneGame gameScene = InstanceHoler< InGameSceneGame >.Instance;
		gameScene.OnGameStartEvent += () => {
			if ( m_findButton != null ){
				m_findButton.gameObject.SetActive( false );
			}
		};
	}
	
	public override IEnumerator Begin(){
		//ゲーム開始時初期化処理
		m_TouchMarkController = m_touchMark.GetComponent< TouchMarkController >();
		if ( m_TouchMarkController != null ){
			m_TouchMarkController.Init();
		}
		
		yield return null;
	}
	
	// 指定クエスチョンのデーターを読み込んでセットアップする.
	public override IEnumerator Init( int packNo, int questionNo ){
		IsEnableTouch = false;
		IsCheckResult = false;
		IsCorrect = false;
		
		// テクスチャロード.
		MQuestion q	= DbHelperSpotDiff.GetInstance().GetQuestionMaster(packNo, questionNo);
		Texture tex = null;
		
		// Waits until the loader hands back the texture through the callback, since it is used
		// just below.
		yield return InGameResouceManager.LoadQuestionImage( q.url, ( Texture res ) => {
			tex = res;
		} );
		
		// 読み込んだテクスチャを貼り付けることで更新を行い、アスペクト比を整えます.
		m_questionImage.texture = tex;
		RectTransform imageRect = m_questionImage.gameObject.GetComponent<RectTransform>();
		RectTransform viewRect  = m_questionViewArea.GetComponent<RectTransform>();
		// Fits the texture's aspect into the view area, e.g. a 600x800 image in a 400x400 area
		// becomes 300x400.
		imageRect.sizeDelta = InGameUtil.CalcMaxSizeKeepAspect( tex.width, tex.height, viewRect.sizeDelta.x, viewRect.sizeDelta.y ); 
		
		// ヒットエリアを作成する.
		List<MQuestionHitArea> hitAreaList = DbHelperSpotDiff.GetInstance().GetQuestionHitAreaList( packNo, questionNo );
		foreach( MQuestionHitArea v in hitAreaList ){
			GameObject hitArea = null;
			yield return InGameResouceManager.CreateQuestionHitArea( ( GameObject obj ) => {
				hitArea = obj;
			} );
			// Each new area is parented under the hit-area container, its scale is reset to 1 and
			// it is placed from the database rect, which is also stored for the answer check.
			hitArea.transform.SetParent( m_hitObjArea.transform );
			hitArea.transform.localScale = Vector3.one;
			RectTransform rect = hitArea.GetComponent< RectTransform >();
			InGameUtil.ToRectTransform( v.HitArea, ref rect );
			m_hitAreaRects.Add( InGameUtil.ToRect( rect ) );
		}
		
		yield return null;
	}
	
	// クエスチョン終了処理
	public override IEnumerator End() {
		m_questionImage.texture = null;
		foreach( Transform v in m_hitObjArea.transform ){
			Destroy ( v.gameObject );
		}
		m_hitAreaRects.Clear();
		yield return null;
	}
	
	public override void UpdateHitAreaVisible( bool DispHitArea ){
		foreach( Transform v in m_hitObjArea.transform ){
			Image image = v.gameObject.GetComponent< Image >();
			if ( image != null ){
				// Only alpha changes: 0.5 shows the areas and 0 hides them.
				image.color = new Color( image.color.r, image.color.g, image.color.b, ( DispHitArea ? 0.5f : 0.0f ) );
			}
		}
		m_TouchMarkController.SetVisibleHitArea( DispHitArea );
	}

	// クリアボタン.
	public void OnFindButton(){
		InGameUtil.Log( "OnFindButton() S" );
		if ( m_touchMark == null || m_TouchMarkController == null || !IsEnableTouch ){ return; }
		
		// かっこうのタッチポイントエリアを作っておく.
		Rect touchArea = m_TouchMarkController.GetHitRect();
		foreach ( Rect v in m_hitAreaRects ){
			// Stored positions are treated as centres, so the rect is shifted by half its size,
			// e.g. x 100 with width 40 spans 80 to 120.
			float x = v.x - v.width * 0.5f;
			float y = v.y - v.height * 0.5f;
			Rect rect = new Rect( x, y, v.width, v.height );
			// One overlapping area is enough; if none overlaps, IsCorrect keeps the false set in
			// Init.
			if ( touchArea.Overlaps( rect, true ) ){
				IsCorrect = true;
				break;
			}
		}
		
		IsEnableTouch = false;
		IsCheckResult = true;
		
		if ( CheckResultCallback != null ){
			CheckResultCallback();		
		}
		
		InGameUtil.Log( "OnFindButton() E" );
	}	
}
