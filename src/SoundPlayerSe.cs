/*
 * Fires sound effects with PlayOneShot on its owner's AudioSource, so clips overlap on one source;
 * it always reports free and ignores fades.
 */
using UnityEngine;

public class SoundPlayerSe : SoundPlayer
{
    public override bool Play(SoundData data, float volume = 1.0f, float pitch = 1.0f)
    {
        AudioSource aSource = owner.GetComponent<AudioSource>();
        aSource.pitch = pitch;
        aSource.PlayOneShot(data.data, volume);

        // Overwrites the defVolume Sound just stored, so a muted PlaySe leaves vol at 0.
        vol = volume;

        return true;
    }

    public override bool PlayAudioClip(AudioClip data, float volume = 1.0f)
    {
        AudioSource aSource = owner.GetComponent<AudioSource>();
        aSource.PlayOneShot(data, volume);

        return true;
    }

    public override bool IsFree()
    {
        return true;
    }

    public override void fadeout(float fadeSpeedRate = BGM_FADE_SPEED_RATE_HIGH)
    {

    }

    public override void fadeIn(float fadeSpeedRate = BGM_FADE_SPEED_RATE_HIGH)
    {
    }

}
