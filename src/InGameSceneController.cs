/*
 * Runs the game's scenes (splash, title, stage select, game) through one controller that owns the
 * scene array and moves between scenes by ending the current one and then beginning the next. Each
 * scene derives from InGameSceneBase, which splits a scene into Begin, a per-scene DoUpdate
 * coroutine, and End. The controller also holds state the scenes share: the selected pack and
 * question, the pack info, a pause bit mask, and the list of buttons that scenes lock and unlock
 * around transitions. Scenes reach the controller through a serialized reference or the static
 * Instance, which is set in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton-style MonoBehaviour; Instance is valid only after this object's Awake has run.
/// </summary>
public class InGameSceneController : MonoBehaviour {
	[SerializeField]
	private AdsController m_adsController;
	[SerializeField]
	private FadeController m_fadeController;
	[SerializeField]
	private GameObject m_backButton;
	[SerializeField]
	private bool m_testFlg;
	[SerializeField]
	private eScene m_testFirstScene;
	[SerializeField]
	private GameObject m_debugButton;
	[SerializeField]
	private GameObject m_debugMenu;
	[SerializeField]
	private GameObject m_debugPackList;
	[SerializeField]
	private GameObject m_debugPackListContents;
	/// <summary>
	/// Indexed by (int)eScene, so the inspector entries must follow the enum order, with SPLASH at
	/// 0.
	/// </summary>
	[SerializeField]
	private InGameSceneBase[] m_scenes = new InGameSceneBase[(int)eScene.MAX];

	private static InGameSceneController m_instance;
	/// <summary>
	/// Bit mask of pause reasons; the game counts as paused while any bit is set.
	/// </summary>
	private uint m_pauseBitFlg;
	private eScene m_currentScene;
	/// <summary>
	/// Filled once in Start; ButtonCustomizer objects created after that are not in the list.
	/// </summary>
	private List<ButtonCustomizer> m_costomButtons;

	public enum eScene {
		SPLASH,
		TITLE,
		STAGE_SELECT,
		GAME,
		MAX,
	}

	/// <summary>
	/// PAUSE_APP is 2 and PAUSE_USER is 4, so both set gives 6, and clearing PAUSE_APP leaves 4,
	/// which still counts as paused.
	/// </summary>
	public static uint PAUSE_APP 	= (1 << 1);
	public static uint PAUSE_USER	= (1 << 2);
	public static uint PAUSE_ALL	= 0xFFFFFFFF;

	public static InGameSceneController Instance {
		get { return m_instance; }
	}

	public AdsController Ads {
		get { return m_adsController; }
	}

	public FadeController Fade {
		get { return m_fadeController; }
	}

	public void LockButtonAll() {
		m_costomButtons.ForEach(x => x.Lock());
	}

	public void UnlockButtonAll() {
		m_costomButtons.ForEach(x => x.Unlock());
	}

	public bool BackButtonActive {
		get {
			if (m_backButton != null) {
				return m_backButton.activeSelf;
			}
			return false;
		}
		set {
			if (m_backButton != null) {
				m_backButton.SetActive(value);
			}
		}
	}

	public int PackNo { get; set; }
	public int QuestionNo { get; set; }
	public QuestionPackInfo PackInfo { get; set; }

	/// <summary>
	/// Sets Instance and default pack/question numbers before any Start, so scenes can read them
	/// early.
	/// </summary>
	private void Awake() {
		m_instance = this;
		InGameSave.Init();
		PackNo = 1;
		QuestionNo = 1;
	}

	/// <summary>
	/// Runs as a coroutine: it sets up the debug UI, then sound, then begins the first scene.
	/// m_currentScene is still its default (SPLASH, value 0) unless the test flag picks another.
	/// </summary>
	private IEnumerator Start() {
		m_pauseBitFlg = 0;
		// Resources.FindObjectsOfTypeAll also returns inactive objects, so buttons on hidden
		// panels are included.
		m_costomButtons = Resources.FindObjectsOfTypeAll<ButtonCustomizer>().ToList();
		BackButtonActive = false;

		if (InGameUtil.IsDebug) {
			yield return DbgCreatePackList();
			if (m_debugButton != null) {
				m_debugButton.SetActive(true);
			}
			// In debug builds the debug button is shown again each time the ads controller invokes
			// this callback.
			Ads.ShowAdsCallback = () =>
			{
				if( m_debugButton != null )
				{
					m_debugButton.SetActive(true);
				}
			};
		} else {
			if (m_debugButton != null) {
				m_debugButton.SetActive(false);
			}
			Ads.ShowAdsCallback = null;
		}

		SoundUtil.InitSound();

		eScene scene = m_currentScene;
		if (m_testFlg) {
			scene = m_testFirstScene;
		}
		yield return DoFirstScene(scene);
	}

	/// <summary>
	/// Builds one button per saved pack number under the debug pack list. The list is shown briefly
	/// so the new children are created under an active hierarchy, then it is hidden again.
	/// </summary>
	private IEnumerator DbgCreatePackList() {
		if (m_debugPackListContents != null) {
			m_debugPackList.SetActive(true);
			yield return null;

			GameObject obj = Resources.Load<GameObject>("Prefab/UI/PackButton");
			List<int> packs = InGameSave.GetPackListNumbers();
			foreach (int v in packs) {
				GameObject btn = Instantiate(obj);
				btn.transform.SetParent(m_debugPackListContents.transform);
				Text t = btn.GetComponentInChildren<Text>();
				t.text = string.Format("パック：{0}", v);
				// Copied into a local so each listener captures its own pack number.
				int packNo = v;
				Button button = btn.GetComponent<Button>();
				button.onClick.AddListener(() => OnPackListSelect(packNo));
			}
			yield return null;
			m_debugPackList.SetActive(false);
		}
		yield return null;
	}

	private void Update() {
	}

	/// <summary>
	/// Needs PackInfo to be set (stage select's Setup does this) and a non-empty question list. It
	/// compares against the no of the last entry, so with a last no of 10, QuestionNo 10 or more
	/// counts as last.
	/// </summary>
	public bool IsLastStage() {
		int lastIndex = PackInfo.m_questionList.Count - 1;
		QuestionInfo lastQuestion = PackInfo.m_questionList[lastIndex];
		bool isLast = QuestionNo >= lastQuestion.no;
		return isLast;
	}

	public void ChangeRetryQuestion() {
		ChangeScene(eScene.GAME);
	}

	/// <summary>
	/// Does nothing on the last question; otherwise it advances QuestionNo and replays the game
	/// scene with the new number.
	/// </summary>
	public void ChangeNextQuestion() {
		if (IsLastStage()) {
			return;
		}
		QuestionNo = QuestionNo + 1;
		ChangeScene(eScene.GAME);
	}

	public void ReloadScene() {
		ChangeScene(m_currentScene);
	}

	/// <summary>
	/// The scene switch runs as a coroutine after the given delay, so callers return at once and
	/// the switch happens later.
	/// </summary>
	public void ChangeScene(eScene next, float delay = 0.5f) {
		StartCoroutine(DoChangeScene(next, delay));
	}

	/// <summary>
	/// The old scene ends completely before m_currentScene changes. Buttons are unlocked in
	/// between, so the next scene's Begin can lock them again.
	/// </summary>
	private IEnumerator DoChangeScene(eScene next, float delay = 0f) {
		if (delay > 0f) {
			yield return new WaitForSeconds(delay);
		}
		yield return DoChangeSceneEnd();
		m_costomButtons.ForEach(x => x.Unlock());
		m_currentScene = next;
		yield return DoChangeSceneBegin();
	}

	/// <summary>
	/// Used only for the first scene: there is nothing to end, so it only begins.
	/// </summary>
	private IEnumerator DoFirstScene(eScene next) {
		m_currentScene = next;
		yield return DoChangeSceneBegin();
	}

	/// <summary>
	/// The update coroutine is stopped first so DoUpdate cannot run while End is tearing the scene
	/// down.
	/// </summary>
	private IEnumerator DoChangeSceneEnd() {
		m_scenes[(int)m_currentScene].StopUpdate();
		yield return StartCoroutine(m_scenes[(int)m_currentScene].End());
	}

	/// <summary>
	/// DoUpdate starts only after Begin has finished, so the update logic sees a fully set up
	/// scene.
	/// </summary>
	private IEnumerator DoChangeSceneBegin() {
		yield return StartCoroutine(m_scenes[(int)m_currentScene].Begin());
		m_scenes[(int)m_currentScene].StartUpdate();
	}

	public void Log(string str) {
		Debug.Log(str);
	}

	public bool IsPause {
		get { return m_pauseBitFlg != 0; }
	}

	/// <summary>
	/// True if any bit in pauseBy is set; with PAUSE_ALL this is the same as IsPause.
	/// </summary>
	private bool IsPauseBy(uint pauseBy) {
		return (m_pauseBitFlg & pauseBy) != 0;
	}

	private void Suspend(uint pauseBy) {
		m_pauseBitFlg |= pauseBy;
	}

	private void Resume(uint pauseBy) {
		m_pauseBitFlg &= ~pauseBy;
	}

	/// <summary>
	/// Debug actions change the save data, then replay the current scene so it shows the new state.
	/// </summary>
	public void OnResetButton() {
		InGameSave.SaveReset();
		ReloadScene();
	}

	public void OnClearAll() {
		InGameSave.ClearAll(PackNo);
		ReloadScene();
	}

	public void OnClear49() {
		InGameSave.Clear49(PackNo);
		ReloadScene();
	}

	public void OnHideAds() {
		if (m_debugButton != null) {
			m_debugButton.SetActive(false);
		}
		Ads.Show(AdsController.eType.HIDE, null);
	}

	/// <summary>
	/// Debug selection: stores the pack, closes the list, and reloads the current scene with that
	/// pack.
	/// </summary>
	private void OnPackListSelect(int packNo) {
		PackNo = packNo;
		OnPackListClose();
		ReloadScene();
	}

	public void OnPackListOpen() {
		m_debugMenu.SetActive(false);
		m_debugPackList.SetActive(true);
	}

	public void OnPackListClose() {
		m_debugMenu.SetActive(true);
		m_debugPackList.SetActive(false);
	}

	public void OnBackButton() {
		m_scenes[(int)m_currentScene].OnBackButton();
	}

	public void OnMenuButton() {
		if (m_debugMenu != null) {
			bool active = !m_debugMenu.activeSelf;
			m_debugMenu.SetActive(active);
		}
	}

	/// <summary>
	/// Pausing sets only the user bit, but resuming clears every bit, including PAUSE_APP.
	/// </summary>
	public void OnPauseButton() {
		if (IsPause) {
			Resume(PAUSE_ALL);
		} else {
			Suspend(PAUSE_USER);
		}
	}

	/// <summary>
	/// Unity calls this with true when the app loses focus to the system and with false when it
	/// returns.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			Suspend(PAUSE_APP);
			Log("applicationWillResignActive or onPause");
		} else {
			Resume(PAUSE_APP);
			Log("applicationDidBecomeActive or onResume");
		}
	}
}

/// <summary>
/// Holds one static value for each closed type T, so each T gets its own slot; it holds whatever
/// was assigned last.
/// </summary>
public class InstanceHoler<T> {
	private static T instance;

	public static T Instance {
		get { return instance; }
		set { instance = value; }
	}
}

/// <summary>
/// Base for every scene. Begin and End show and hide TargetView, and StartUpdate and StopUpdate run
/// the subclass's DoUpdate as a coroutine on this object.
/// </summary>
public abstract class InGameSceneBase : MonoBehaviour {
	[SerializeField]
	private InGameSceneController m_controller;
	[SerializeField]
	private GameObject m_targetView;

	/// <summary>
	/// Kept so that StopUpdate can stop the same coroutine instance that StartUpdate started.
	/// </summary>
	private IEnumerator m_updateFunc;

	public Action OnBeginSceneEvent { get; set; }

	protected GameObject TargetView {
		get { return m_targetView; }
	}

	protected InGameSceneController Controller {
		get { return m_controller; }
	}

	private bool IsPause {
		get { return Controller.IsPause; }
	}

	/// <summary>
	/// Hides the view at load, so a scene becomes visible only when the controller begins it.
	/// </summary>
	protected virtual void Awake() {
		TargetView.SetActive(false);
	}

	/// <summary>
	/// Subclasses yield this first, so the view is active and OnBeginSceneEvent has fired before
	/// they set up their own UI.
	/// </summary>
	public virtual IEnumerator Begin() {
		TargetView.SetActive(true);
		if (OnBeginSceneEvent != null) {
			OnBeginSceneEvent();
		}
		yield return null;
	}

	public virtual IEnumerator End() {
		TargetView.SetActive(false);
		yield return null;
	}

	public virtual IEnumerator DoUpdate() {
		yield return null;
	}

	/// <summary>
	/// Each call creates a fresh enumerator, so re-entering a scene runs DoUpdate from the start.
	/// </summary>
	public void StartUpdate() {
		m_updateFunc = DoUpdate();
		StartCoroutine(m_updateFunc);
	}

	public void StopUpdate() {
		if (m_updateFunc != null) {
			StopCoroutine(m_updateFunc);
		}
	}

	public virtual void OnBackButton() {
	}
}

/// <summary>
/// Plays one question. DoUpdate loads the question, fades in, and then loops until the question
/// view reports a result through its callback. Result and next views then run in order, and
/// m_playGame ends the loop.
/// </summary>
public class InGameSceneGame : InGameSceneBase {
	private bool m_playGame;
	private bool m_enableHint;
	private SpotDiff.MQuestion m_currentQuestionData;

	[SerializeField]
	private InGameResultViewControlller m_resultView;
	[SerializeField]
	private InGameNextViewController m_nextView;
	[SerializeField]
	private RectTransform m_touchMark;
	[SerializeField]
	private Button m_infoButton;
	[SerializeField]
	private QuestionInfoViewController m_infoView;
	[SerializeField]
	private GameObject m_GamePanelView;
	[SerializeField]
	private QuestionViewController m_questionViewController;
	[SerializeField]
	private GameObject m_StatusNormal;
	[SerializeField]
	private Text m_StatusNormalTitle;
	[SerializeField]
	private GameObject m_StatusNextCM;
	[SerializeField]
	private Text m_StatusNextCMTitle;
	[SerializeField]
	private CanvasRenderer m_StatusNextCMText;

	private Tween m_NextCMAnim;
	private Coroutine m_NextCMCor;

	private bool DispHitArea { get; set; }

	public Action OnGameStartEvent { get; set; }

	private QuestionViewController View { get; set; }

	/// <summary>
	/// Flips hit area display, sets the passed label object (if it has a Text) to one of two
	/// strings based on the new state, and pushes the state to the question view.
	/// </summary>
	public void SwitchDispHitArea(UnityEngine.Object obj) {
		DispHitArea = !DispHitArea;
		GameObject go = obj as GameObject;
		if (go != null) {
			Text text = go.GetComponent<Text>();
			if (text != null) {
				text.text = DispHitArea ? "当たり判定：非表示" : "当たり判定：表示";
			}
		}
		m_questionViewController.UpdateHitAreaVisible(DispHitArea);
	}

	protected override void Awake() {
		base.Awake();
		InstanceHoler<InGameSceneGame>.Instance = this;
	}

	/// <summary>
	/// Locks all buttons and disables touch. They are turned back on only in GameStart (no hint) or
	/// in OnInfoViewClose (hint shown first).
	/// </summary>
	public override IEnumerator Begin() {
		yield return base.Begin();
		Controller.Ads.Show(AdsController.eType.GAME, null);
		InGameSceneController.Instance.BackButtonActive = true;
		InGameSceneController.Instance.LockButtonAll();
		m_GamePanelView.SetActive(true);
		m_questionViewController.IsEnableTouch = false;
		m_infoView.Reset();
		// Wires the question view's result check to DoCheckResult; this is what ends the GamePlay
		// loop.
		m_questionViewController.CheckResultCallback = () => OnCheckResult();
		View = m_questionViewController;
		yield return View.Begin();
	}

	/// <summary>
	/// Waits for the fade-out before tearing down, so the player never sees the views being
	/// cleared.
	/// </summary>
	public override IEnumerator End() {
		Controller.Fade.FadeOut(null);
		yield return new WaitWhile(() => Controller.Fade.IsFade);
		if (m_NextCMCor != null) {
			StopCoroutine(m_NextCMCor);
		}
		yield return m_questionViewController.End();
		m_nextView.Term();
		m_nextView.gameObject.SetActive(false);
		Image hintImage = m_GamePanelView.GetComponent<Image>();
		if (hintImage != null) {
			// The hint texture reference is dropped here, before the UnloadUnusedAssets call
			// below.
			hintImage.material.mainTexture = null;
		}
		m_GamePanelView.SetActive(false);
		m_resultView.gameObject.SetActive(false);
		InGameSceneController.Instance.BackButtonActive = true;
		yield return base.End();
		// Runs after every view has been hidden and released, so the previous question's assets
		// can be freed.
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	/// <summary>
	/// Each step finishes before the next one starts; GamePlay only waits for the result flow to
	/// clear m_playGame.
	/// </summary>
	public override IEnumerator DoUpdate() {
		yield return GameInit();
		yield return GameStart();
		yield return GamePlay();
	}

	/// <summary>
	/// Reads the question master for the current pack and question, prepares the question and next
	/// views, loads the hint image when hints are enabled, and picks the status bar variant.
	/// </summary>
	private IEnumerator GameInit() {
		SpotDiff.MQuestion questionMaster = SpotDiff.DbHelperSpotDiff.GetInstance().GetQuestionMaster(Controller.PackNo, Controller.QuestionNo);
		m_enableHint = questionMaster.hint_flg > 0;
		m_playGame = true;
		yield return m_questionViewController.Init(Controller.PackNo, Controller.QuestionNo);
		m_questionViewController.UpdateHitAreaVisible(DispHitArea);
		yield return m_nextView.Setup(Controller.PackNo, Controller.QuestionNo);

		if (m_enableHint) {
			m_infoButton.gameObject.SetActive(true);
			Image hintImage = m_GamePanelView.GetComponent<Image>();
			if (hintImage != null && !string.IsNullOrEmpty(questionMaster.url_hint)) {
				Texture tex = null;
				yield return InGameResouceManager.LoadQuestionImage(questionMaster.url_hint, res => tex = res);
				hintImage.material.mainTexture = tex;
			}
		} else {
			m_infoButton.gameObject.SetActive(false);
		}

		bool prepeared = InGameSceneController.Instance.Ads.IsMoviePrepeared();
		InGameNextViewController.SetEnableCM(prepeared);
		// If, for example, NEEDS_MOVIE_CORRECT_COUNT were 3 and the correct count were 2, then 2 +
		// 1 >= 3 and the next-CM status would show, but only if a movie ad is prepared.
		bool nextCM = prepeared && InGameNextViewController.GetCorrectCount() + 1 >= InGameNextViewController.NEEDS_MOVIE_CORRECT_COUNT;
		m_StatusNextCM.SetActive(nextCM);
		m_StatusNormal.SetActive(!nextCM);
		if (nextCM) {
			m_NextCMAnim = new Tween();
			// The returned Coroutine is kept so End can stop this tween when the scene leaves.
			m_NextCMCor = StartCoroutine(m_NextCMAnim.TweenSin(0f, 1f, 1.8f, -1f, alpha => m_StatusNextCMText.SetAlpha(alpha)));
			m_StatusNextCMTitle.text = questionMaster.title;
		} else {
			m_StatusNormalTitle.text = questionMaster.title;
		}
	}

	/// <summary>
	/// With hints, input stays locked and the info view opens after a short pause; closing it
	/// unlocks. Without hints, input unlocks as soon as the fade-in ends.
	/// </summary>
	private IEnumerator GameStart() {
		if (OnGameStartEvent != null) {
			OnGameStartEvent();
		}
		Controller.Fade.FadeIn(null);
		yield return new WaitWhile(() => Controller.Fade.IsFade);
		if (m_enableHint) {
			yield return new WaitForSeconds(0.2f);
			OnInfoViewOpen();
		} else {
			InGameSceneController.Instance.UnlockButtonAll();
			m_questionViewController.IsEnableTouch = true;
		}
	}

	/// <summary>
	/// Polls once per frame; m_playGame is cleared only at the end of DoCheckResult.
	/// </summary>
	private IEnumerator GamePlay() {
		while (true) {
			yield return null;
			if (!m_playGame) {
				break;
			}
		}
	}

	private void OnCheckResult() {
		StartCoroutine(DoCheckResult());
	}

	/// <summary>
	/// Runs only when the question view reports a completed check. It hides the panel and back
	/// button, shows the result and next views one after the other, and then ends the play loop.
	/// </summary>
	private IEnumerator DoCheckResult() {
		if (m_questionViewController.IsCheckResult) {
			InGameUtil.Log("GamePlay() IsCheckResult S");
			yield return new WaitForSeconds(0.4f);
			m_GamePanelView.SetActive(false);
			InGameSceneController.Instance.BackButtonActive = false;
			yield return GameResult();
			yield return GameNext();
			m_playGame = false;
			InGameUtil.Log("GamePlay() IsCheckResult E");
		}
	}

	/// <summary>
	/// Hides the scene's own view while the result view runs, and waits until the result view
	/// reports it is finished.
	/// </summary>
	private IEnumerator GameResult() {
		TargetView.SetActive(false);
		m_resultView.gameObject.SetActive(true);
		m_resultView.Begin(m_questionViewController.IsCorrect);
		yield return new WaitUntil(() => m_resultView.IsFinish);
		m_resultView.End();
		m_resultView.gameObject.SetActive(false);
	}

	private IEnumerator GameNext() {
		m_nextView.gameObject.SetActive(true);
		m_nextView.Begin(m_questionViewController.IsCorrect);
		yield return new WaitUntil(() => m_nextView.IsFinish);
		m_nextView.End();
		m_nextView.gameObject.SetActive(false);
	}

	/// <summary>
	/// Blocks further input before the delayed scene change, so taps during the transition are
	/// ignored.
	/// </summary>
	public override void OnBackButton() {
		InGameSceneController.Instance.LockButtonAll();
		m_questionViewController.IsEnableTouch = false;
		SoundUtil.PlaySe(SE.se_01, 0f);
		Controller.ChangeScene(InGameSceneController.eScene.STAGE_SELECT);
	}

	public void OnInfoViewOpen() {
		InGameSceneController.Instance.LockButtonAll();
		m_questionViewController.IsEnableTouch = false;
		SoundUtil.PlaySe(SE.se_01, 0f);
		m_infoView.Open();
	}

	/// <summary>
	/// Same locking as OnInfoViewOpen, but the view opens 0.5 seconds after the sound.
	/// </summary>
	public void OnInfoViewOpenDelay() {
		StartCoroutine(DoOnInfoViewOpenDelay());
	}

	private IEnumerator DoOnInfoViewOpenDelay() {
		InGameSceneController.Instance.LockButtonAll();
		m_questionViewController.IsEnableTouch = false;
		SoundUtil.PlaySe(SE.se_01, 0f);
		yield return new WaitForSeconds(0.5f);
		m_infoView.Open();
	}

	/// <summary>
	/// The counterpart of both open methods: it restores button and touch input.
	/// </summary>
	public void OnInfoViewClose() {
		InGameSceneController.Instance.UnlockButtonAll();
		m_questionViewController.IsEnableTouch = true;
		SoundUtil.PlaySe(SE.se_01, 0f);
		m_infoView.Close();
	}
}

public class InGameSceneResult : InGameSceneBase {
}

/// <summary>
/// Shows each logo in turn (fade in 1s, hold 2s, fade out 1s), then goes to the title. A touch
/// skips the rest of the current logo.
/// </summary>
public class InGameSceneSplash : InGameSceneBase {
	[SerializeField]
	private Image[] m_logoImages;

	private bool m_Touch;

	public override IEnumerator Begin() {
		yield return base.Begin();
		Controller.BackButtonActive = false;
		foreach (Image v in m_logoImages) {
			v.gameObject.SetActive(false);
		}
		Controller.Fade.FadeIn(null);
		yield return new WaitWhile(() => Controller.Fade.IsFade);
		yield return new WaitForSeconds(0.5f);
	}

	/// <summary>
	/// After each logo, even a skipped one, the image is hidden. The extra 0.5s wait before the
	/// title is skipped if the last logo was cut short by a touch.
	/// </summary>
	public override IEnumerator DoUpdate() {
		foreach (Image v in m_logoImages) {
			yield return DoSplash(v);
			v.gameObject.SetActive(false);
		}
		if (!m_Touch) {
			yield return new WaitForSeconds(0.5f);
		}
		Controller.ChangeScene(InGameSceneController.eScene.TITLE);
	}

	private IEnumerator DoSplash(Image img) {
		float time = 0f;
		// A zero-duration fade sets alpha to 0 at once, so the image does not flash when it
		// becomes active on the next frame.
		img.CrossFadeAlpha(0f, 0f, false);
		yield return null;
		img.gameObject.SetActive(true);
		img.CrossFadeAlpha(1f, 1f, false);
		while (time < 1f) {
			yield return null;
			time += Time.deltaTime;
		}

		// The flag is cleared after the fade-in, so touches during the first second are discarded
		// and only later touches skip.
		m_Touch = false;
		time = 0f;
		while (time < 2f) {
			if (m_Touch) {
				yield break;
			}
			yield return null;
			time += Time.deltaTime;
		}

		time = 0f;
		img.CrossFadeAlpha(0f, 1f, false);
		while (time < 1f) {
			if (m_Touch) {
				yield break;
			}
			yield return null;
			time += Time.deltaTime;
		}
	}

	public override IEnumerator End() {
		Controller.Fade.FadeOut(null);
		yield return new WaitWhile(() => Controller.Fade.IsFade);
		foreach (Image v in m_logoImages) {
			v.gameObject.SetActive(false);
		}
		yield return base.End();
	}

	public void OnTouch() {
		m_Touch = true;
	}
}

/// <summary>
/// Lists the questions of the current pack as buttons and shows the clear count. The scroll
/// position is remembered per pack across visits, and m_buttonSelected blocks input during
/// transitions and after a choice.
/// </summary>
public class InGameSceneStageSelect : InGameSceneBase {
	[SerializeField]
	private GameObject contents;
	[SerializeField]
	private ScrollRect scrollRect;
	[SerializeField]
	private Text m_clearCount;

	private bool m_buttonSelected;
	private int m_lastSelectPackNo;
	/// <summary>
	/// 1 is the top in Unity's ScrollRect vertical normalized position.
	/// </summary>
	private float m_lastVerticalNormalizedPosition = 1f;

	/// <summary>
	/// A different pack resets the saved scroll position to the top. m_buttonSelected stays true
	/// until the fade-in completes.
	/// </summary>
	public override IEnumerator Begin() {
		if (m_lastSelectPackNo != Controller.PackNo) {
			m_lastSelectPackNo = Controller.PackNo;
			m_lastVerticalNormalizedPosition = 1f;
		}
		Controller.BackButtonActive = true;
		QuestionSelectButton.ClearMarkSound = true;
		m_buttonSelected = true;
		yield return base.Begin();
		Controller.Ads.Show(AdsController.eType.STAGE_SELECT, null);
		yield return Setup();
		yield return DoSetPosition();
		Controller.Fade.FadeIn(null);
		yield return new WaitWhile(() => Controller.Fade.IsFade);
		m_buttonSelected = false;
		InGameSceneController.Instance.UnlockButtonAll();
	}

	private void Update() {
	}

	/// <summary>
	/// Saves the scroll position before the buttons are destroyed, so the next Begin for the same
	/// pack can restore it.
	/// </summary>
	public override IEnumerator End() {
		m_lastVerticalNormalizedPosition = scrollRect.verticalNormalizedPosition;
		Controller.Fade.FadeOut(null);
		yield return new WaitWhile(() => Controller.Fade.IsFade);
		if (contents != null) {
			foreach (Transform n in contents.transform) {
				Destroy(n.gameObject);
			}
		}
		yield return base.End();
	}

	/// <summary>
	/// Sets the shared PackInfo that IsLastStage and the game scene rely on, writes "clear/total"
	/// (for example 3/10), then creates a button for each question.
	/// </summary>
	private IEnumerator Setup() {
		Controller.PackInfo = InGameSave.GetQuestionPackInfo(Controller.PackNo);
		int clearCount = Controller.PackInfo.m_questionList.Count(x => x.status == eQuestionStatus.CLEAR);
		int totalCount = Controller.PackInfo.m_questionList.Count;
		m_clearCount.text = string.Format("{0}/{1}", clearCount, totalCount);

		if (contents != null) {
			GameObject prefab = null;
			yield return InGameResouceManager.GetResouce<GameObject>("Prefab/UI/QuestionButton", res => prefab = res);
			Transform parent = contents.transform;
			if (Controller.PackInfo != null) {
				foreach (QuestionInfo v in Controller.PackInfo.m_questionList) {
					GameObject button = CreateQuestionButton(v, prefab);
					button.transform.SetParent(parent);
					button.gameObject.transform.localScale = Vector3.one;
				}
			}
		}
	}

	/// <summary>
	/// Waits until the end of the frame in which the buttons were added, then sets the saved
	/// position.
	/// </summary>
	private IEnumerator DoSetPosition() {
		yield return new WaitForEndOfFrame();
		scrollRect.verticalNormalizedPosition = m_lastVerticalNormalizedPosition;
	}

	/// <summary>
	/// Scrolls so item index sits near the top. For example, index 5 of 20 children with view 400
	/// and content 2000 gives 0.25 / (1 - 0.2) = 0.3125, so the position is 0.6875. If the content
	/// fits in the view, it stays at the top.
	/// </summary>
	public void SetCenterItem(int index) {
		RectTransform viewRect = contents.transform.parent.gameObject.GetComponent<RectTransform>();
		RectTransform contentRect = contents.gameObject.GetComponent<RectTransform>();
		float viewHeight = viewRect.sizeDelta.y;
		float contentHeight = contentRect.sizeDelta.y;
		if (contentHeight <= viewHeight) {
			scrollRect.verticalNormalizedPosition = 1f;
			return;
		}
		float offset = 0f;
		int childCount = contents.transform.childCount;
		float itemRate = (index + offset) / childCount;
		float topRate = itemRate - offset * viewHeight / contentHeight;
		float position = topRate / (1f - viewHeight / contentHeight);
		scrollRect.verticalNormalizedPosition = Mathf.Clamp(1f - position, 0f, 1f);
	}

	private GameObject CreateQuestionButton(QuestionInfo questionInfo, GameObject prefab) {
		GameObject obj = Instantiate(prefab);
		QuestionSelectButton button = obj.GetComponent<QuestionSelectButton>();
		if (button != null) {
			button.Info = questionInfo;
			button.GetComponent<Button>().onClick.AddListener(() => OnQuestionButtonSelect(button));
			// Locked questions get a button that is not interactable; other statuses can be
			// selected.
			button.GetComponent<Button>().interactable = questionInfo.status != eQuestionStatus.LOCK;
		}
		return obj;
	}

	/// <summary>
	/// Ignores taps while a transition is pending, and sets m_buttonSelected so a second tap cannot
	/// start another scene change.
	/// </summary>
	public void OnQuestionButtonSelect(QuestionSelectButton button) {
		if (button == null || Controller.QuestionNo <= 0 || m_buttonSelected) {
			return;
		}
		button.GetComponent<Button>().interactable = false;
		InGameSceneController.Instance.LockButtonAll();
		m_buttonSelected = true;
		SoundUtil.PlaySe(SE.se_01, 0f);
		Controller.QuestionNo = button.Info.no;
		Controller.ChangeScene(InGameSceneController.eScene.GAME);
	}

	public override void OnBackButton() {
		if (m_buttonSelected) {
			return;
		}
		InGameSceneController.Instance.LockButtonAll();
		m_buttonSelected = true;
		SoundUtil.PlaySe(SE.se_01, 0f);
		Controller.ChangeScene(InGameSceneController.eScene.TITLE);
	}
}

/// <summary>
/// Title screen; the start button is ignored until the fade-in and the optional center ad have
/// finished.
/// </summary>
public class InGameSceneTitle : InGameSceneBase {
	[SerializeField]
	private GameObject m_titleBg;

	private bool m_enableTouch;

	/// <summary>
	/// Static, so it lasts across scene instances: BGM is started only on the first title entry.
	/// </summary>
	private static bool m_firstBoot = true;

	public override IEnumerator Begin() {
		m_enableTouch = false;
		yield return base.Begin();
		m_titleBg.SetActive(true);
		Controller.BackButtonActive = false;
		Controller.Ads.Show(AdsController.eType.TITLE, null);
		if (m_firstBoot) {
			SoundUtil.PlayBgm(BGM.bgm_01);
			SoundUtil.PlayBgm(BGM.se_bgm);
			m_firstBoot = false;
		}
		Controller.Fade.FadeIn(null);
		yield return new WaitWhile(() => Controller.Fade.IsFade);
		// When ads are available, the center ad is shown between two half-second waits before
		// touch is enabled.
		if (Controller.Ads.IsAvalable) {
			yield return new WaitForSeconds(0.5f);
			Controller.Ads.Show(AdsController.eType.TITLE_CENTER, null);
			yield return new WaitForSeconds(0.5f);
			m_enableTouch = true;
		} else {
			m_enableTouch = true;
		}
	}

	public override IEnumerator End() {
		m_enableTouch = false;
		Controller.Fade.FadeOut(null);
		yield return new WaitWhile(() => Controller.Fade.IsFade);
		m_titleBg.SetActive(false);
		yield return base.End();
	}

	/// <summary>
	/// Clears m_enableTouch before changing scene, so repeated taps start only one transition.
	/// </summary>
	public void OnStartButton() {
		if (m_enableTouch) {
			m_enableTouch = false;
			SoundUtil.PlaySe(SE.se_01, 0f);
			Controller.ChangeScene(InGameSceneController.eScene.STAGE_SELECT);
		}
	}
}
