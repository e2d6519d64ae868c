/*
 * Plays the game end to end through player commands on the built scene, covering the splash and
 * title and the stage list with its locks, counts and scroll position. It then covers questions
 * with and without a hint, right and wrong answers and the pages after them, sharing, the hint
 * page, Back, pause, the touch effect and the debug menu. Taps are given in screen pixels, with
 * the picture centred at (540, 1060). Waits give each transition time to finish before the scene
 * is read back by object path, printed lines and label texts.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The jobs of playing, through the scene that the host builds, driven by the player's commands.
/// </summary>
public class PlayTests
{
	static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<Text>().text;
	}

	/// <summary>
	/// Questions are numbered from 1 while the list's children count from 0, so question no is
	/// child no - 1.
	/// </summary>
	static Transform Question(int no)
	{
		return GameObject.Find("Viewport/Contents").transform.Cast<Transform>().ElementAt(no - 1);
	}

	static float Alpha(string path)
	{
		return GameObject.Find(path).GetComponent<Image>().canvasRenderer.GetAlpha();
	}

	[Fact]
	public void TheStartCopiesTheMasterLoadsTheSoundsAndBeginsTheSplash()
	{
		Game.Start();
		// Starting leaves both databases in the data folder and registers each sound under the key
		// equal to its enum value.
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "InGameMaster.db3")));
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "InGameUser.db3")));
		Assert.Equal((int)SE.se_no_02, Sound.instance.FindSoundKeyByName("se_no_02"));
		Assert.Equal((int)BGM.se_bgm, Sound.instance.FindSoundKeyByName("se_bgm"));
		// Only the splash is built at first; the title and game views come later.
		Assert.NotNull(GameObject.Find("Canvas/SplashView"));
		Assert.Null(GameObject.Find("Canvas/TitleView"));
		Assert.Null(GameObject.Find("Canvas/GameView"));
	}

	[Fact]
	public void TheSplashFadesEachLogoAndATouchDuringTheHoldSkipsIt()
	{
		Game.Start();
		Game.Run("wait 1.6");
		Assert.InRange(Alpha("SplashView/Logo1"), 0.3f, 0.8f);
		// The first touch leaves the first logo at full alpha a second later; the second touch,
		// during the hold, removes it within 0.1 s and brings up the second logo.
		Game.Run("click SplashView/Touch", "wait 1");
		Assert.Equal(1f, Alpha("SplashView/Logo1"));
		Game.Run("click SplashView/Touch", "wait 0.1");
		Assert.Null(GameObject.Find("SplashView/Logo1"));
		Assert.NotNull(GameObject.Find("SplashView/Logo2"));
		Game.Run("wait 4.5");
		Assert.Null(GameObject.Find("SplashView/Logo2"));
		Game.Run("wait 2");
		Assert.NotNull(GameObject.Find("TitleView/Background"));
	}

	[Fact]
	public void TheTitleStartsTheMusicOnlyTheFirstTimeAndStartOpensTheStageList()
	{
		string output = Game.ToStageList();
		// The fresh start counts as the first boot, so bgm_01 and se_bgm play before se_01.
		Assert.Equal("sound: play bgm_01\nsound: play se_bgm\nsound: play se_01\n", output);
		Assert.NotNull(GameObject.Find("StageSelectView/ClearCount"));
		output = Game.Run("click Back", "wait 3");
		Assert.NotNull(GameObject.Find("TitleView/Start"));
		// Returning to the title is not a first boot, so no music line is printed.
		Assert.DoesNotContain("bgm", output);
	}

	[Fact]
	public void TheStageListShowsTitlesLocksClearMarksAndTheCount()
	{
		Game.Start();
		// Clearing question 1 before the list is built marks it cleared and opens question 2,
		// leaving question 3 locked and not interactable.
		InGameSave.StageClear(1, 1);
		string output = Game.Run("wait 12", "click TitleView/Start", "wait 3");
		Assert.Equal("1/3", Text("StageSelectView/ClearCount"));
		Assert.Equal(new[] { "浜辺のゴミ", "岩場のゴミ", "海の中のゴミ" }, Enumerable.Range(1, 3).Select(i => Question(i).Find("Title").GetComponent<Text>().text));
		Assert.True(Question(1).Find("Clear").gameObject.activeSelf);
		Assert.False(Question(2).Find("Lock").gameObject.activeSelf);
		Assert.True(Question(3).Find("Lock").gameObject.activeSelf);
		Assert.False(Question(3).GetComponent<Button>().interactable);
		// Each split piece after the first marks one occurrence, so the list plays se_02 exactly
		// once each time it opens.
		Assert.Single(output.Split("se_02")[1..]);
		InGameSave.ClearAll(1);
		output = Game.Run("click Back", "wait 3", "click TitleView/Start", "wait 3");
		Assert.Equal("3/3", Text("StageSelectView/ClearCount"));
		Assert.Single(output.Split("se_02")[1..]);
	}

	[Fact]
	public void TheStageListKeepsItsScrollPositionForTheSamePack()
	{
		Game.ToStageList();
		ScrollRect scroll = GameObject.Find("StageSelectView/Scroll").GetComponent<ScrollRect>();
		Game.Run("send StageSelect SetCenterItem 1");
		// Centring item 1 sets the scroll to 1/6 (to three places); reopening the list of the same
		// pack keeps it, while another pack starts back at 1.
		Assert.Equal(1f / 6f, scroll.verticalNormalizedPosition, 3);
		Game.Run("click Back", "wait 3", "click TitleView/Start", "wait 3");
		Assert.Equal(1f / 6f, scroll.verticalNormalizedPosition, 3);
		InGameSceneController.Instance.PackNo = 2;
		Game.Run("click Back", "wait 3", "click TitleView/Start", "wait 3");
		Assert.Equal(1f, scroll.verticalNormalizedPosition);
	}

	[Fact]
	public void AQuestionWithAHintOpensItsInfoViewAndLocksPlayUntilItCloses()
	{
		Game.ToStageList();
		Game.Run("click QuestionButton(Clone)#1", "wait 4");
		Assert.Equal(new Vector2(960, 720), GameObject.Find("QuestionView/Picture").GetComponent<RectTransform>().sizeDelta);
		Assert.Equal(2, GameObject.Find("QuestionView/HitAreas").transform.childCount);
		Assert.Equal("p1_h_0001", GameObject.Find("GameView/GamePanel").GetComponent<Image>().material.mainTexture.name);
		Assert.Equal("浜辺のゴミ", Text("StatusNormal/Title"));
		// Question 1 has a hint, so its info view opens on arrival, and the Info button cannot be
		// pressed until the view is closed.
		Assert.NotNull(GameObject.Find("InfoView/Window"));
		Assert.Contains("cannot press", Game.Run("click GamePanel/Info"));
		Game.Run("click InfoView/Window/Close", "wait 1");
		Assert.Null(GameObject.Find("InfoView/Window"));
		// After Info is clicked, the window appears only between 0.3 s and 1.1 s later.
		Game.Run("click GamePanel/Info", "wait 0.3");
		Assert.Null(GameObject.Find("InfoView/Window"));
		Game.Run("wait 0.8");
		Assert.NotNull(GameObject.Find("InfoView/Window"));
	}

	[Fact]
	public void AQuestionWithoutAHintIsPlayableAtOnce()
	{
		Game.ToQuestion(2);
		// Question 2 has no hint, so there is no Info button, and the answer text is already set
		// on the next view before any answer.
		Assert.Null(GameObject.Find("GamePanel/Info"));
		Assert.Equal("岩場のゴミ", Text("StatusNormal/Title"));
		InGameNextViewController next = Game.Get<InGameNextViewController>(InstanceHoler<InGameSceneGame>.Instance, "m_nextView");
		Assert.Equal("岩のすき間にビニール袋が挟まっていました。", Game.Get<Text>(next, "m_correctText").text);
		// A tap anywhere plays se_02 and shows Find; the mark lands at 100 - 540 = -440 and 100 -
		// 1060 = -960.
		string output = Game.Run("tap QuestionView 100 100");
		Assert.Equal("sound: play se_02\n", output);
		Assert.NotNull(GameObject.Find("GamePanel/Find"));
		Assert.Equal(new Vector2(-440, -960), GameObject.Find("QuestionView/TouchMark").GetComponent<RectTransform>().anchoredPosition);
	}

	[Fact]
	public void ARightAnswerSavesTheClearAndLeadsToTheAnswerPage()
	{
		Game.ToQuestion(2);
		// The tap at (340, 1210) is offset (-200, 150) from the centre, the same right spot that
		// Answer(-200, 150) uses elsewhere.
		string output = Game.Run("tap QuestionView 340 1210", "click Find", "wait 4");
		Assert.Contains("sound: play se_yes_01\nsound: play se_yes_02\n", output);
		Assert.NotNull(GameObject.Find("ResultView/Correct"));
		Assert.Null(GameObject.Find("ResultView/Incorrect"));
		// The right answer clears question 2 and opens question 3.
		Assert.Equal(new[] { eQuestionStatus.CLEAR, eQuestionStatus.CLEAR, eQuestionStatus.NEW }, InGameSave.GetQuestionPackInfo(1).m_questionList.Select(x => x.status));
		Game.Run("click ResultView/Next", "wait 3");
		Assert.Equal("p1_a_0002", GameObject.Find("CorrectInfo/Answer").GetComponent<RawImage>().texture.name);
		Assert.Equal("岩のすき間にビニール袋が挟まっていました。", Text("CorrectInfo/Text"));
		Assert.NotNull(GameObject.Find("NextView/ShareInfo"));
		Assert.NotNull(GameObject.Find("NextView/Next"));
		Assert.NotNull(GameObject.Find("NextView/List"));
		Assert.Null(GameObject.Find("NextView/Retry"));
	}

	[Fact]
	public void AWrongAnswerSavesNothingAndOffersHintAndRetry()
	{
		Game.ToQuestion(2);
		// The centre of the picture is a wrong spot for question 2, so nothing is saved.
		string output = Game.Run("tap QuestionView 540 1060", "click Find", "wait 4");
		Assert.Contains("sound: play se_no_01\nsound: play se_no_02\n", output);
		Assert.NotNull(GameObject.Find("ResultView/Incorrect"));
		Assert.Null(GameObject.Find("ResultView/Correct"));
		Assert.Equal(eQuestionStatus.NEW, InGameSave.GetQuestionPackInfo(1).m_questionList[1].status);
		Game.Run("click ResultView/Next", "wait 3");
		Assert.NotNull(GameObject.Find("NextView/Hint"));
		Assert.NotNull(GameObject.Find("NextView/Retry"));
		Assert.Null(GameObject.Find("NextView/Next"));
		Assert.Null(GameObject.Find("NextView/CorrectInfo"));
	}

	[Fact]
	public void NextRetryAndListOpenTheFollowingTheSameAndTheList()
	{
		Game.ToQuestion(2);
		// Answer(0, 0) is wrong, so Retry reopens question 2; after the right answer, Next opens
		// question 3.
		Game.Answer(0, 0);
		Game.Run("click NextView/Retry", "wait 3");
		Assert.Equal("岩場のゴミ", Text("StatusNormal/Title"));
		Game.Answer(-200, 150);
		Game.Run("click NextView/Next", "wait 3");
		Assert.Equal("海の中のゴミ", Text("StatusNormal/Title"));
		Game.Answer(-400, 300);
		Game.Run("click NextView/List", "wait 3");
		Assert.Equal("2/3", Text("StageSelectView/ClearCount"));
	}

	[Fact]
	public void ThePacksLastQuestionOffersTheFinalPageOnPackOneOnly()
	{
		// Pack 1's last question offers Last instead of Next and List; Last plays se_01 and
		// se_yes_02 and shows the final page, and the review button appears 3 s later.
		Game.ToQuestion(3);
		Game.Answer(300, -250);
		Assert.Null(GameObject.Find("NextView/Next"));
		Assert.Null(GameObject.Find("NextView/List"));
		string output = Game.Run("click NextView/Last", "wait 1");
		Assert.Equal("sound: play se_01\nsound: play se_yes_02\n", output);
		Assert.NotNull(GameObject.Find("NextView/FinalInfo"));
		Assert.Null(GameObject.Find("NextView/CorrectInfo"));
		Game.Run("wait 3");
		Assert.NotNull(GameObject.Find("NextView/Review"));
		Assert.Contains("open: https://play.google.com/store/apps/details?id=jp.ne.evtavik.casual.spotdiff.sea", Game.Run("click NextView/Review"));
		Game.Run("click NextView/List", "wait 3");
		Assert.Equal("2/3", Text("StageSelectView/ClearCount"));

		// Pack 2's last question offers List but neither Next nor Last, so the final page belongs
		// to pack 1 only.
		InGameSceneController.Instance.PackNo = 2;
		InGameSave.StageClear(2, 1);
		Game.Run("click Back", "wait 3", "click TitleView/Start", "wait 3", "click QuestionButton(Clone)#2", "wait 3");
		Game.Answer(-150, -150);
		Assert.Null(GameObject.Find("NextView/Next"));
		Assert.Null(GameObject.Find("NextView/Last"));
		Assert.NotNull(GameObject.Find("NextView/List"));
	}

	[Fact]
	public void TheShareButtonsOpenTheirAddresses()
	{
		Game.ToQuestion(2);
		Game.Answer(-200, 150);
		string output = Game.Run("click ShareInfo/Twitter", "click ShareInfo/Line", "click ShareInfo/Facebook", "wait 1");
		Assert.Contains("open: http://twitter.com/intent/tweet?text=", output);
		Assert.Contains("open: line://msg/text/", output);
		Assert.Contains("open: https://www.facebook.com/dialog/feed?app_id=YOUR_FACEBOOK_APP_ID&link=http%3A%2F%2Fwww.studio.example%2Fgame%2Findex_cat.html", output);
	}

	[Fact]
	public void TheHintHidesTheAdsAndOpensTheHintPageUntilItIsClosed()
	{
		Game.ToQuestion(2);
		Game.Answer(0, 0);
		string output = Game.Run("click NextView/Hint", "wait 1");
		Assert.Contains("page: open http://hints.example/machigai/sea/index.html", output);
		// The close is delayed: 0.2 s after the click, the page is still open and the button
		// locked; by 0.7 s it has closed, the lock is released and the button is gone.
		output = Game.Run("click WebView/Close", "wait 0.2");
		Assert.DoesNotContain("page: close", output);
		ButtonCustomizer close = GameObject.Find("WebView/Close").GetComponent<ButtonCustomizer>();
		Assert.True(close.IsLock());
		Assert.Contains("page: close", Game.Run("wait 0.5"));
		Assert.False(close.IsLock());
		Assert.Null(GameObject.Find("WebView/Close"));
	}

	[Fact]
	public void BackLeavesAQuestionForTheListAndTheListForTheTitle()
	{
		Game.ToQuestion(2);
		Game.Run("click Back", "wait 3");
		Assert.NotNull(GameObject.Find("StageSelectView/ClearCount"));
		Game.Run("click Back", "wait 3");
		Assert.NotNull(GameObject.Find("TitleView/Start"));
		Assert.Null(GameObject.Find("Canvas/Back"));
	}

	[Fact]
	public void PauseComesFromTheButtonAndTheApp()
	{
		Game.Start();
		InGameSceneController controller = InGameSceneController.Instance;
		Game.Run("click Pause");
		Assert.True(controller.IsPause);
		Game.Run("click Pause");
		Assert.False(controller.IsPause);
		// The app pausing logs a line and sets pause, and resuming clears it.
		Assert.Contains("log: applicationWillResignActive or onPause", Game.Run("send InGame OnApplicationPause true"));
		Assert.True(controller.IsPause);
		Game.Run("send InGame OnApplicationPause false");
		Assert.False(controller.IsPause);
		// The app and the button share one pause flag, so the button clears a pause that came from
		// the app.
		Game.Run("send InGame OnApplicationPause true", "click Pause");
		Assert.False(controller.IsPause);
	}

	[Fact]
	public void AClickSpawnsATouchEffectThatRemovesItself()
	{
		Game.Start();
		Game.Run("tap Canvas 100 200");
		GameObject effect = GameObject.Find("TouchEffect/Effect(Clone)");
		// The Canvas tap is measured from the screen centre (540, 960): 100 - 540 = -440 and 200 -
		// 960 = -760.
		Assert.Equal(new Vector3(-440, -760, 0), effect.transform.localPosition);
		Game.Run("wait 1.5");
		// A destroyed Unity object compares equal to null through its overloaded ==, though the
		// reference itself is not null, so Assert.Null would not pass here.
		Assert.True(effect == null);
		// Destroying the spawned clone leaves the controller's prefab in place for the next tap.
		Assert.NotNull(Game.Get<GameObject>(GameObject.Find("Canvas/TouchEffect").GetComponent<TouchEffectController>(), "m_effectPrefab"));
	}

	[Fact]
	public void TheDebugMenuChoosesAPackAndChangesTheSaves()
	{
		Game.Start();
		// Without the --debug argument, the Debug button is not built.
		Assert.Null(GameObject.Find("Canvas/Debug"));
		Game.ToStageList("--debug");
		Game.Run("click Debug", "click DebugMenu/PackList");
		Assert.Contains("PackButton(Clone)/Label text=\"パック：2\"", Game.Run("show"));
		Game.Run("click PackButton(Clone)#2", "wait 3");
		// Pack 2 has two questions; ClearAll, Reset and Clear49 then give 2/2, 0/2 and 1/2 once
		// the list is rebuilt.
		Assert.Equal("0/2", Text("StageSelectView/ClearCount"));
		Game.Run("click DebugMenu/ClearAll", "wait 3");
		Assert.Equal("2/2", Text("StageSelectView/ClearCount"));
		Game.Run("click DebugMenu/Reset", "wait 3");
		Assert.Equal("0/2", Text("StageSelectView/ClearCount"));
		Game.Run("click DebugMenu/Clear49", "wait 3");
		Assert.Equal("1/2", Text("StageSelectView/ClearCount"));
		Game.Run("click DebugMenu/HideAds");
		Assert.Null(GameObject.Find("Canvas/Debug"));
		// Showing hit areas draws them at alpha 0.5, enables the touch mark's hit image and
		// changes the button label.
		Game.Run("click QuestionButton(Clone)#2", "wait 3", "click DebugMenu/HitArea");
		Assert.Equal("当たり判定：非表示", Text("HitArea/Label"));
		Assert.Equal(0.5f, GameObject.Find("HitAreas/Hit(Clone)").GetComponent<Image>().color.a);
		Assert.True(GameObject.Find("TouchMark/Hit").GetComponent<Image>().enabled);
	}
}
