/*
 * Brings the game to a known point through Game, then works one shared component at a time and
 * reads back alpha, volume, scale, state or printed lines. The components are the screen fade, the
 * info view's states, button locks, the bounce and spin tweens, the touch mark's hit rect and the
 * sound player. Waits are sized to land either midway through an animation or after it has surely
 * ended, so the asserted ranges depend on those durations.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The components that the scripts build on, as the scene uses them.
/// </summary>
public class ComponentTests
{
	[Fact]
	public void FadeOutCoversTheScreenAndFadeInUncoversIt()
	{
		Game.ToStageList();
		FadeController fade = InGameSceneController.Instance.Fade;
		Image filter = fade.GetComponent<Image>();
		bool finished = false;
		fade.FadeOut(() => finished = true);
		Assert.True(fade.IsFade);
		Assert.True(filter.enabled);
		// At 0.25 s the filter should be about half covered; by 0.55 s the fade has ended and the
		// callback has run.
		Game.Run("wait 0.25");
		Assert.InRange(filter.canvasRenderer.GetAlpha(), 0.3f, 0.7f);
		Game.Run("wait 0.3");
		Assert.False(fade.IsFade);
		Assert.True(finished);
		// After fading out, the filter stays enabled at full alpha; only FadeIn turns it off.
		Assert.True(filter.enabled);
		Assert.Equal(1f, filter.canvasRenderer.GetAlpha());
		fade.FadeIn(null);
		Assert.True(fade.IsFade);
		Game.Run("wait 0.6");
		Assert.False(fade.IsFade);
		Assert.False(filter.enabled);
		Assert.Equal(0f, filter.canvasRenderer.GetAlpha());
	}

	[Fact]
	public void TheInfoViewOpensOnlyFromIdleAndClosesOnlyOnceShown()
	{
		Game.ToQuestion(2);
		QuestionInfoViewController info = GameObject.Find("GameView/InfoView").GetComponent<QuestionInfoViewController>();
		GameObject filter = Game.Get<FadeController>(info, "m_fadeFilter").gameObject;
		// A Close while the view is still opening is ignored, so 0.6 s later the view is shown,
		// not closing.
		info.Open();
		info.Close();
		Game.Run("wait 0.6");
		Assert.Equal("SHOW", Game.Get<object>(info, "m_state").ToString());
		info.Open();
		info.Close();
		// The second Close comes while the view is already closing and changes nothing.
		info.Close();
		Assert.Equal("CLOSE", Game.Get<object>(info, "m_state").ToString());
		Game.Run("wait 0.6");
		Assert.Equal("IDLE", Game.Get<object>(info, "m_state").ToString());
		Assert.False(filter.activeSelf);
	}

	[Fact]
	public void AButtonIgnoresClicksWhileLockedAndUnlocksAfterItsTime()
	{
		Game.ToQuestion(2);
		Game.Answer(-200, 150);
		// Splitting on the address and dropping the first piece leaves one piece per occurrence,
		// so Single means the locked button opened exactly once for two quick clicks.
		string output = Game.Run("click ShareInfo/Twitter", "click ShareInfo/Twitter", "wait 1");
		Assert.Single(output.Split("open: http://twitter.com/intent/tweet")[1..]);
		output = Game.Run("click ShareInfo/Twitter", "wait 0.6");
		Assert.Contains("open: http://twitter.com/intent/tweet", output);
		// With every button locked, the click is refused and reported instead of opening anything.
		InGameSceneController.Instance.LockButtonAll();
		Assert.Contains("error: cannot press ShareInfo/Facebook", Game.Run("click ShareInfo/Facebook"));
	}

	[Fact]
	public void BounceAndTweenEndOnTheirFinalValues()
	{
		Game.ToQuestion(2);
		Game.Run("tap QuestionView 540 1060", "wait 0.1");
		Transform find = GameObject.Find("GamePanel/Find").transform;
		Assert.True(find.localScale.x > 1f);
		Game.Run("wait 0.5");
		// The bounce ends exactly on scale one; the spin of the outer ring ends on 720 degrees,
		// two full turns, with its image hidden.
		Assert.Equal(Vector3.one, find.localScale);
		Game.Run("wait 5");
		Assert.Equal(new Vector3(0, 0, 720f), GameObject.Find("QuestionView/TouchMark/Out").transform.localEulerAngles);
		Assert.False(GameObject.Find("QuestionView/TouchMark/Out").GetComponent<Image>().enabled);
	}

	[Fact]
	public void TheTouchMarksHitRectSitsRoundTheTouchedPoint()
	{
		Game.ToQuestion(2);
		// The tap lies 120 right of and 90 below the picture centre (540, 1060), so a 60 by 60
		// rect round it starts at 120 - 30 = 90 and -90 - 30 = -120.
		Game.Run("tap QuestionView 660 970");
		TouchMarkController mark = GameObject.Find("QuestionView/TouchMark").GetComponent<TouchMarkController>();
		Assert.Equal(new Rect(90, -120, 60, 60), mark.GetHitRect());
	}

	[Fact]
	public void SoundPlaysAndStopsByKeyWithItsSwitches()
	{
		Game.Start();
		Game.Run("wait 1");
		Assert.Equal("sound: play se_01\n", Game.Printed(() => SoundUtil.PlaySe(SE.se_01)));
		// With the SE switch off, the effect still plays, at volume 0.
		Sound.instance.VolSeOff();
		Assert.Equal("sound: play se_02 volume 0\n", Game.Printed(() => SoundUtil.PlaySe(SE.se_02)));
		SoundUtil.PlayBgm(BGM.bgm_01);
		AudioSource bgm = GameObject.Find("SoundPlayerRoot/SoundPlayerBgm").GetComponent<AudioSource>();
		Assert.True(bgm.isPlaying);
		// Switching BGM off silences the source without stopping it; switching it on restores
		// volume 1.
		Sound.instance.VolBgmOff();
		Assert.Equal(0f, bgm.volume);
		Sound.instance.VolBgmOn();
		Assert.Equal(1f, bgm.volume);
		Assert.Equal("sound: stop bgm_01\n", Game.Printed(() => SoundUtil.StopBgm(BGM.bgm_01)));
		Assert.False(bgm.isPlaying);
	}

	[Fact]
	public void BgmFadesOutAndInOverTimeAndStopsAtOnceWhenSwitchedOff()
	{
		Game.Start();
		SoundUtil.PlayBgm(BGM.bgm_01);
		AudioSource bgm = GameObject.Find("SoundPlayerRoot/SoundPlayerBgm").GetComponent<AudioSource>();
		Sound.instance.FadeOutBgm(BGM.bgm_01);
		Game.Run("wait 1");
		// One second into the fade-out, the volume is about 0.8 and the music is still playing.
		Assert.InRange(bgm.volume, 0.75f, 0.85f);
		Assert.True(bgm.isPlaying);
		Assert.Contains("sound: stop bgm_01", Game.Run("wait 4.5"));
		Assert.False(bgm.isPlaying);

		Assert.True(Sound.instance.PlayFadeInBgm((int)BGM.bgm_01));
		Assert.Equal(0f, bgm.volume);
		Game.Run("wait 0.25");
		Assert.InRange(bgm.volume, 0.4f, 0.6f);
		Game.Run("wait 0.5");
		Assert.Equal(1f, bgm.volume);

		// With BGM off, the fade-out is expected to stop the music at once, within 0.1 s.
		Sound.instance.VolBgmOff();
		Sound.instance.FadeOutBgm(BGM.bgm_01);
		Assert.Contains("sound: stop bgm_01", Game.Run("wait 0.1"));

		new GameObject("SoundPlayerBgm", typeof(SoundPlayerBgm));
		Assert.DoesNotContain("exception", Game.Run("wait 0.5"));
	}

	[Fact]
	public void SoundChangesPitchPlaysAClipAndUnloadsByKey()
	{
		Game.Start();
		// Pitch changes only once the music is playing.
		Assert.False(Sound.instance.ChangeBgmPitch((int)BGM.bgm_01, 1.5f));
		SoundUtil.PlayBgm(BGM.bgm_01);
		Assert.True(Sound.instance.ChangeBgmPitch((int)BGM.bgm_01, 1.5f));
		AudioSource bgm = GameObject.Find("SoundPlayerRoot/SoundPlayerBgm").GetComponent<AudioSource>();
		Assert.Equal(1.5f, bgm.pitch);
		Assert.True(Sound.instance.ResetBgmPitch((int)BGM.bgm_01));
		Assert.Equal(1f, bgm.pitch);
		Assert.False(Sound.instance.PlayAudioClip(eSoundType.SE, null));
		Assert.Equal("sound: play se_yes_01\n", Game.Printed(() => Sound.instance.PlayAudioClip(eSoundType.SE, Resources.Load<AudioClip>("Sound/se_yes_01"))));
		// Unloading stops the music and forgets the key, so the name lookup gives -1 and PlayBgm
		// returns null.
		Assert.Equal("sound: stop bgm_01\n", Game.Printed(() => Sound.instance.UnloadResouce((int)BGM.bgm_01)));
		Assert.Equal(-1, Sound.instance.FindSoundKeyByName("bgm_01"));
		Assert.Null(Sound.instance.PlayBgm(BGM.bgm_01));
	}
}
