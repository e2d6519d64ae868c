/*
 * Plays one looping BGM track and runs its fades from Update. Play and PlayAudioClip mark the
 * player busy until Stop; fadeIn and fadeout only set flags and a rate, and Update moves the
 * volume by rate times frame time each frame. Outside fades, Update periodically forces volume
 * back to the requested level, or to zero when BGM is muted.
 */
using UnityEngine;

public class SoundPlayerBgm : SoundPlayer
{
    /// <summary>
    /// Busy flag behind IsFree; set by both play methods, cleared only by Stop.
    /// </summary>
    bool isPlaying;
    float _bgmFadeSpeedRate = SoundPlayer.BGM_FADE_SPEED_RATE_HIGH;
    bool _isFadeOut = false;
    bool _isFadeIn = false;
    float refreshTime;
    /// <summary>
    /// Volume requested at the last Play, before muting; the periodic refresh restores this value
    /// when BGM is on.
    /// </summary>
    float bufferVol;

    public SoundPlayerBgm()
    {
        isPlaying = false;
        _isFadeOut = false;
        _isFadeIn = false;
    }

    public override bool Play(SoundData data, float volume = 1.0f, float pitch = 1.0f)
    {
        if (owner == null)
        {
            return false;
        }

        // Stored before the mute check so unmuting later brings back the asked-for volume, not 0.
        bufferVol = volume;

        if (Sound.soundBgmSwitch == Sound.SOUND_VOL_OFF)
        {
            volume = 0;
        }

        AudioSource aSource = owner.GetComponent<AudioSource>();
        aSource.volume = volume;
        aSource.pitch = pitch;
        aSource.clip = data.data;
        aSource.loop = true;
        aSource.Play();
        isPlaying = true;
        return true;
    }

    public override bool PlayAudioClip(AudioClip data, float volume = 1.0f)
    {
        if (owner == null)
        {
            return false;
        }

        AudioSource aSource = owner.GetComponent<AudioSource>();
        aSource.volume = volume;
        aSource.clip = data;
        aSource.loop = true;
        aSource.Play();
        isPlaying = true;
        return true;
    }

    public override bool Stop()
    {
        if (base.Stop())
        {
            isPlaying = false;
            return true;
        }
        return false;
    }

    public override bool IsFree()
    {
        return !isPlaying;
    }

    public override void fadeout(float fadeSpeedRate = BGM_FADE_SPEED_RATE_HIGH)
    {
        _bgmFadeSpeedRate = fadeSpeedRate;
        _isFadeOut = true;
    }

    public override void fadeIn(float fadeSpeedRate = BGM_FADE_SPEED_RATE_HIGH)
    {
        if (owner == null)
        {
            return;
        }

        _bgmFadeSpeedRate = fadeSpeedRate;
        AudioSource aSource = owner.GetComponent<AudioSource>();
        // Starts from silence; Update raises it toward vol, the defVolume Sound stored at Play.
        aSource.volume = 0f;
        _isFadeIn = true;
    }

    void Update()
    {
        if (owner == null)
        {
            return;
        }

        // Roughly every 0.3 s real time, volume is forced to bufferVol, or to 0 when muted, except
        // while a fade is in progress.
        if (!_isFadeOut && !_isFadeIn && Time.realtimeSinceStartup - refreshTime > SoundPlayer.BGM_FADE_SPEED_RATE_LOW)
        {
            refreshTime = Time.realtimeSinceStartup;
            float bgmVol = 0;

            if (Sound.soundBgmSwitch == Sound.SOUND_VOL_ON)
            {
                bgmVol = bufferVol;
            }
            owner.GetComponent<AudioSource>().volume = bgmVol;
        }

        if (this.isPlaying)
        {
            if (_isFadeOut)
            {
                // With BGM off, fade-out stops at once instead of ramping.
                if (Sound.soundBgmSwitch == Sound.SOUND_VOL_OFF)
                {
                    this.Stop();
                    _isFadeOut = false;
                }

                AudioSource aSource = owner.GetComponent<AudioSource>();
                // Volume falls by rate times frame seconds, e.g. rate 0.2 at 60 fps removes about
                // 0.0033 a frame; reaching 0 stops the player and frees it.
                aSource.volume -= Time.deltaTime * _bgmFadeSpeedRate;

                if (aSource.volume <= 0f)
                {
                    this.Stop();
                    _isFadeOut = false;
                }
            }
            else if (_isFadeIn)
            {
                AudioSource aSource = owner.GetComponent<AudioSource>();

                // Fading in ends once volume passes vol or BGM is muted; the next periodic refresh
                // then sets volume to bufferVol or 0.
                if (Sound.soundBgmSwitch == Sound.SOUND_VOL_ON && aSource.volume <= vol)
                {
                    aSource.volume += Time.deltaTime * _bgmFadeSpeedRate;
                }
                else
                {
                    _isFadeIn = false;
                }
            }
        }
    }
}
