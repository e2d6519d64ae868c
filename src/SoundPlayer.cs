/*
 * Base for the audio players that Sound creates through SoundPlayerFactory; each drives the
 * AudioSource on its owner GameObject, and every base method does nothing when owner is unset.
 * Sound stores key, vol and pitch on the player to find it again and restore volume; subclasses
 * decide playback, freeness and fading.
 */
using UnityEngine;

public abstract class SoundPlayer : MonoBehaviour
{
    public const float BGM_FADE_SPEED_RATE_HIGH = 2.00f;
    /// <summary>
    /// Besides being a fade rate, SoundPlayerBgm uses this as its volume refresh interval in
    /// seconds.
    /// </summary>
    public const float BGM_FADE_SPEED_RATE_LOW = 0.30f;
    public float pitch { get; set; }
    public float vol { get; set; }
    public int key { get; set; }
    public GameObject owner { get; set; }
    public abstract bool Play(SoundData data, float volume = 1.0f, float pitch = 1.0f);
    public abstract bool PlayAudioClip(AudioClip data, float volume = 1.0f);

    public virtual bool Stop()
    {
        if (owner != null)
        {
            AudioSource aSource = owner.GetComponent<AudioSource>();
            aSource.Stop();
            aSource.clip = null;
        }
        return true;
    }

    public virtual void ChangePitch(float pitch)
    {
        if (owner != null)
        {
            owner.GetComponent<AudioSource>().pitch = pitch;
        }
    }

    public virtual void ResetPitch()
    {
        if (owner != null)
        {
            owner.GetComponent<AudioSource>().pitch = 1.0f;
        }
    }

    public virtual bool IsPlaying()
    {
        if (owner != null)
        {
            AudioSource aSource = owner.GetComponent<AudioSource>();
            if (aSource != null)
            {
                return aSource.isPlaying;
            }
        }
        return false;
    }

    /// <summary>
    /// Base players are never free, so FindFreePlayer skips any subclass that doesn't override
    /// this.
    /// </summary>
    public virtual bool IsFree()
    {
        return false;
    }
    public abstract void fadeout(float fadeSpeedRate = SoundPlayer.BGM_FADE_SPEED_RATE_HIGH);
    public abstract void fadeIn(float fadeSpeedRate = SoundPlayer.BGM_FADE_SPEED_RATE_HIGH);
}
