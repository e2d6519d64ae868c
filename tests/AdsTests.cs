/*
 * Drives the whole game through Game.Start, which takes command-line style options, and Game.Run,
 * which plays scripted commands and returns the printed text. Each test then checks that output
 * and the scene for one ads backend: normal, dummy or off, and normal again offline. Expected
 * lines are joined with newlines in one Assert.Contains, so they must appear together and in that
 * order. Where an ad depends on chance, a helper reseeds UnityEngine.Random first so that the
 * game's next draw takes the wanted branch. GameObject.Find returns only active objects, so Null
 * and NotNull checks tell whether an ad view or button is showing.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The ads of each backend, from the start with the host's ads option.
/// </summary>
public class AdsTests
{
	// The next wrong answer plays a movie (Range(0, 100) <= 30) or shows the interstitial.
	static void NextWrongAnswerPlaysAMovie(bool movie)
	{
		// Tries seeds from 0 upward until the first Range(0, 100) draw falls on the wanted side of
		// the 30 threshold.
		for (int seed = 0; ; seed++)
		{
			UnityEngine.Random.InitState(seed);
			if ((UnityEngine.Random.Range(0, 100) <= 30) == movie)
			{
				// The probe used up the matching draw, so the seed is set again; the game's next
				// Range(0, 100) then repeats that value, because this Random is a seeded
				// System.Random.
				UnityEngine.Random.InitState(seed);
				return;
			}
		}
	}

	static string Wrong()
	{
		// Returns what the three commands printed, for the callers to search for ad: and sound:
		// lines; the tests use this tap as a wrong answer.
		return Game.Run("tap QuestionView 540 1060", "click Find", "wait 3");
	}

	[Fact]
	public void TheSdkShowsTheBannersOfEachScreen()
	{
		Game.Start("--ads", "normal");
		string output = Game.Run("wait 13");
		// Both banners must be printed together, in this order, directly before the custom-size ad
		// line.
		Assert.Contains("ad: banner 0 shown\nad: banner 1 shown\nad: custom-size ad 0 hidden\n", output);
		Assert.Contains("ad: interstitial 0 shown", output);
		output = Game.Run("click TitleView/Start", "wait 3");
		Assert.Contains("ad: banner 0 hidden\nad: banner 1 shown\nad: custom-size ad 0 hidden\nad: interstitial 0 hidden\n", output);
		InGameSave.StageClear(1, 1);
		output = Game.Run("click Back", "wait 3", "click TitleView/Start", "wait 3", "click QuestionButton(Clone)#2", "wait 3", "tap QuestionView 340 1210", "click Find", "wait 3");
		// EndsWith makes these the very last lines printed, so the two se_yes sounds follow the ad
		// changes with nothing after them.
		Assert.EndsWith("ad: banner 0 hidden\nad: banner 1 hidden\nad: custom-size ad 0 shown\nsound: play se_yes_01\nsound: play se_yes_02\n", output);
		output = Game.Run("click ResultView/Next", "wait 3", "send NextView OnHintButton", "wait 1");
		Assert.Contains("ad: banner 0 hidden\nad: banner 1 hidden\nad: custom-size ad 0 hidden\npage: open", output);
	}

	[Fact]
	public void TheDummyBackendShowsTheScenesOwnBanners()
	{
		Game.Start("--ads", "dummy");
		Game.Run("wait 13");
		Assert.NotNull(GameObject.Find("Canvas/AdUpper"));
		Assert.NotNull(GameObject.Find("Canvas/AdLower"));
		Assert.NotNull(GameObject.Find("Canvas/AdMiddleLarge/Close"));
		Game.Run("click TitleView/Start", "wait 3");
		Assert.Null(GameObject.Find("Canvas/AdUpper"));
		Assert.NotNull(GameObject.Find("Canvas/AdLower"));
		Assert.Null(GameObject.Find("Canvas/AdMiddleLarge"));
		Game.Run("click QuestionButton(Clone)#1", "wait 4", "send Game OnInfoViewClose", "wait 1", "tap QuestionView 660 970", "click Find", "wait 3");
		Assert.NotNull(GameObject.Find("Canvas/AdLowerLarge"));
		Assert.Null(GameObject.Find("Canvas/AdLower"));
	}

	[Fact]
	public void WithAdsOffNothingIsShown()
	{
		Game.Start("--ads", "off");
		string output = Game.Run("wait 12", "click TitleView/Start", "wait 3");
		Assert.DoesNotContain("ad:", output);
		Assert.Null(GameObject.Find("Canvas/AdLower"));
		Assert.False(InGameSceneController.Instance.Ads.IsMoviePrepeared());
	}

	[Fact]
	public void TheInterstitialOnAWrongAnswerHoldsTheNextButtonUntilItIsClosed()
	{
		Game.ToQuestion(2, "--ads", "normal");
		NextWrongAnswerPlaysAMovie(false);
		Assert.Contains("ad: interstitial 0 shown", Wrong());
		Game.Run("wait 3");
		// While the interstitial is open, the Next button stays hidden even after three seconds.
		Assert.Null(GameObject.Find("ResultView/Next"));
		string output = Game.Run("click AdfurikunUtility/IntersClose", "wait 1.1");
		// Closing the interstitial and waiting 1.1 seconds switches the lower ads before Next
		// comes back.
		Assert.Contains("ad: interstitial 0 hidden\nad: banner 1 hidden\nad: custom-size ad 0 shown", output);
		Assert.NotNull(GameObject.Find("ResultView/Next"));

		// The same flow under the dummy backend, where the scene's own AdMiddleLarge object is
		// closed and no ad: lines are checked.
		Game.ToQuestion(2, "--ads", "dummy");
		NextWrongAnswerPlaysAMovie(false);
		Wrong();
		Assert.Null(GameObject.Find("ResultView/Next"));
		Game.Run("click AdMiddleLarge/Close", "wait 1.1");
		Assert.Null(GameObject.Find("Canvas/AdMiddleLarge"));
		Assert.NotNull(GameObject.Find("Canvas/AdLowerLarge"));
		Assert.NotNull(GameObject.Find("ResultView/Next"));
	}

	[Fact]
	public void AWrongAnswerMayPlayAMovieWithTheBgmStoppedMeanwhile()
	{
		Game.ToQuestion(2, "--ads", "normal");
		NextWrongAnswerPlaysAMovie(true);
		string output = Wrong();
		Assert.Contains("ad: movie playing", output);
		Assert.Contains("sound: stop bgm_01\nsound: stop se_bgm", output);
		Assert.DoesNotContain("interstitial 0 shown", output);
		output = Game.Run("click AdfurikunUtility/MovieClose", "wait 1.5");
		Assert.Contains("sound: play bgm_01\nsound: play se_bgm", output);
		Assert.NotNull(GameObject.Find("ResultView/Next"));
	}

	[Fact]
	public void TheTenthRightAnswerPlaysAMovieBeforeTheNextQuestion()
	{
		Game.Start("--ads", "normal");
		// Reflection sets the private static counter to 9, so the answer from Game.Answer makes it
		// the tenth; the last assertion checks that it is back to 0 after the movie.
		typeof(InGameNextViewController).GetField("m_correctCount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 9);
		InGameSave.StageClear(1, 1);
		Game.Run("wait 13", "click TitleView/Start", "wait 3", "click QuestionButton(Clone)#2", "wait 3");
		Assert.NotNull(GameObject.Find("StatusNextCM/Notice"));
		Game.Answer(-200, 150);
		string output = Game.Run("click NextView/Next", "wait 2");
		Assert.Contains("ad: movie playing", output);
		Assert.Null(GameObject.Find("StatusNextCM/Title"));
		Game.Run("click AdfurikunUtility/MovieClose", "wait 3");
		// The next question's title shows only after the movie is closed, while its Title under
		// StatusNextCM was already gone during the movie.
		Assert.Equal("海の中のゴミ", GameObject.Find("StatusNormal/Title").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(0, InGameNextViewController.GetCorrectCount());
	}

	[Fact]
	public void OfflineThereIsNoCentreAdTheInterstitialClosesAtOnceAndAMovieIsCancelled()
	{
		Game.Start("--ads", "normal", "--offline");
		// Offline, no ad of any kind is reported as shown during the first 13 seconds.
		Assert.DoesNotContain("shown", Game.Run("wait 13"));
		InGameSave.StageClear(1, 1);
		Game.Run("click TitleView/Start", "wait 3", "click QuestionButton(Clone)#2", "wait 3");
		NextWrongAnswerPlaysAMovie(false);
		Wrong();
		Assert.NotNull(GameObject.Find("ResultView/Next"));
		Game.Run("click ResultView/Next", "wait 3", "click NextView/Retry", "wait 3");
		// The second wrong answer is seeded to choose the movie, yet offline none plays and Next
		// appears at once.
		NextWrongAnswerPlaysAMovie(true);
		string output = Wrong();
		Assert.DoesNotContain("movie playing", output);
		Assert.NotNull(GameObject.Find("ResultView/Next"));
	}
}
