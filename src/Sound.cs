/*
 * Keeps one persistent set of audio players, created in Awake under a root that survives scene
 * loads, and a table of loaded clips keyed by integer. Callers load clips with LoadResouce, then
 * play them by key through PlaySe, PlayBgm or PlayFadeInBgm; Play picks the first free player of
 * the requested track and hands it the clip. Stop, pitch and fade calls find a player again by the
 * key it last played. The static SE and BGM switches mute playback: SE by playing at volume zero,
 * BGM by zeroing AudioSource volume while each player remembers its wanted volume.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Sound : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; GetInstance and instance return null until a Sound component has woken.
    /// </summary>
    static Sound sound = null;
    /// <summary>
    /// Clip data by key; SoundUtil.InitSound fills it with the SE and BGM enum values as keys.
    /// </summary>
    Dictionary<int, SoundData> loadResouces = null;
    static public readonly int SOUND_TRACK_NUM_BGM = 2;
    static public readonly int SOUND_TRACK_NUM_SE = 16;
    static public readonly bool SOUND_VOL_ON = true;
    static public readonly bool SOUND_VOL_OFF = !Sound.SOUND_VOL_ON;

    static public bool soundSeSwitch = true;
    static public bool soundBgmSwitch = true;

    GameObject soundPlayerRoot = null;
    /// <summary>
    /// One list of players per eSoundType, indexed by the enum value; the MAX slot is left null.
    /// </summary>
    List<SoundPlayer>[] soundTrack;

    void Awake()
    {
        sound = this;
        DontDestroyOnLoad(this);
        loadResouces = new Dictionary<int, SoundData>();
        soundPlayerRoot = new GameObject();
        soundPlayerRoot.transform.position = Vector3.zero;
        soundPlayerRoot.transform.localScale = Vector3.one;
        soundPlayerRoot.name = "SoundPlayerRoot";
        DontDestroyOnLoad(soundPlayerRoot);
		// The root gets its own AudioListener only when no Main Camera with an AudioListener is
		// found, so sound is heard without adding a second listener beside the camera's.
		bool flg = true;
		GameObject target = GameObject.Find("Main Camera");
		if (target != null) {
			Camera cam = target.GetComponent<Camera>();
			if (cam != null)
			{
				AudioListener baseAudio = cam.GetComponent<AudioListener>();
				if (baseAudio != null)
				{
					flg = false;
				}
			}
		}
		if (flg)
		{
			soundPlayerRoot.AddComponent<AudioListener>();
		}
        List<SoundPlayer> list = null;
        soundTrack = new List<SoundPlayer>[(int)eSoundType.MAX];
        soundTrack[(int)eSoundType.SE] = new List<SoundPlayer>();
        soundTrack[(int)eSoundType.BGM] = new List<SoundPlayer>();
        {
            list = soundTrack[(int)eSoundType.SE];
            for (int i = 0; i < Sound.SOUND_TRACK_NUM_SE; ++i)
            {
                SoundPlayer player = SoundPlayerFactory.Create(soundPlayerRoot, eSoundType.SE);
                list.Add(player);
            }
        }
        {
            list = soundTrack[(int)eSoundType.BGM];
            for (int i = 0; i < Sound.SOUND_TRACK_NUM_BGM; ++i)
            {
                SoundPlayer player = SoundPlayerFactory.Create(soundPlayerRoot, eSoundType.BGM);
                list.Add(player);
            }
        }
    }

    static public Sound GetInstance()
    {
        return sound;
    }
    static public Sound instance
    {
        get { return GetInstance(); }
    }

    /// <summary>
    /// Returns the first free player of the track, or null. SE players always report free, so every
    /// SE lands on the first SE player; BGM players are free only while not playing, so with both
    /// BGM players busy a third BGM is not played.
    /// </summary>
    SoundPlayer FindFreePlayer(eSoundType type)
    {
        List<SoundPlayer> list = soundTrack[(int)type];
        for (int i = 0; i < list.Count; ++i)
        {
            SoundPlayer player = list[i];
            if (player.IsFree())
            {
                return player;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first player whose last played key matches; Stop does not clear a player's key.
    /// </summary>
    SoundPlayer FindByKey(eSoundType type, int key)
    {
        List<SoundPlayer> list = soundTrack[(int)type];
        for (int i = 0; i < list.Count; ++i)
        {
            SoundPlayer player = list[i];
            if (player.key == key)
            {
                return player;
            }
        }
        return null;
    }

    /// <summary>
    /// Linear search over loaded clips by clip name; returns the first match in dictionary
    /// enumeration order, or -1 when none matches or the clip failed to load.
    /// </summary>
    public int FindSoundKeyByName(string fileName)
    {
        foreach (KeyValuePair<int, SoundData> pair in loadResouces)
        {
            SoundData data = pair.Value;
            if (data != null && data.data != null && data.data.name == fileName)
            {
                return pair.Key;
            }
        }
        return -1; // not found
    }

    public void Stop(eSoundType type, int key)
    {
        SoundPlayer player = FindByKey(type, key);
        if (player != null)
        {
            player.Stop();
        }
    }

    public void StopSe(SE key)
    {
        Stop(eSoundType.SE, (int)key);
    }

    public void StopBgm(BGM key)
    {
        Stop(eSoundType.BGM, (int)key);
    }


	public void FadeOutBgm(BGM key)
	{
		SoundPlayer player = FindByKey(eSoundType.BGM,(int)key);
		if (player != null)
		{
			// Rate 0.2 lowers volume by 0.2 per second, so a track at volume 1.0 stops after about
			// 5 seconds.
			player.fadeout(0.2f);
		}
	}

    /// <summary>
    /// Tries the key as both an SE and a BGM; since the SE values (0 to 5) and BGM values (100,
    /// 101) don't overlap, normally only the track that played it matches.
    /// </summary>
    public void Stop(int key)
    {
        StopSe((SE)key);
        StopBgm((BGM)key);
    }

    void StopGroup(eSoundType type)
    {
        List<SoundPlayer> list = soundTrack[(int)type];
        for (int i = 0; i < list.Count; ++i)
        {
            SoundPlayer player = list[i];
            player.Stop();
        }
    }

    public void StopAllSe()
    {
        StopGroup(eSoundType.SE);
    }

    public void StopAllBgm()
    {
        StopGroup(eSoundType.BGM);
    }

    public void StopAllSound()
    {
        StopAllSe();
        StopAllBgm();
    }

    public bool LoadResouce(int key, string path, eSoundType type)
    {
        SoundData data = new SoundData(key, path, type);
        // Dictionary.Add throws if the key is already loaded, so InitSound clears the table first.
        loadResouces.Add(key, data);
        return false;
    }

    public bool UnloadResouce(int key)
    {
        Stop(key);
        loadResouces.Remove(key);
        return true;
    }

    public bool UnloadResouceAll()
    {
        StopAllSound();
        loadResouces.Clear();
        System.GC.Collect();
        return true;
    }

    /// <summary>
    /// volume is what plays now, while defVolume is stored in vol as the level VolBGMCore and
    /// fade-in restore later; they differ only when a caller mutes, as PlaySe does.
    /// </summary>
    public SoundPlayer Play(eSoundType type, int key, float volume = 1.0f, float defVolume = 1.0f, float pitch = 1.0f)
    {
        SoundPlayer player = FindFreePlayer(type);
        if (player == null)
        {
            return null;
        }
        SoundData data;
        // A missing key or a null entry returns null without touching the player, so it stays
        // free.
        if (!loadResouces.TryGetValue(key, out data) || data == null)
        {
            return null;
        }
        player.key = key;
        player.vol = defVolume;
        player.pitch = pitch;
        player.Play(data, volume, pitch);
        return player;
    }

    public bool PlayAudioClip(eSoundType type, AudioClip audioClip, float volume = 1.0f, float defVolume = 1.0f, float pitch = 1.0f)
    {
        SoundPlayer player = FindFreePlayer(type);
        if (player == null)
        {
            return false;
        }

        if (audioClip == null)
        {
            return false;
        }

        // Key -1 means FindByKey with an enum key won't find this player again.
        player.key = -1;
        player.vol = defVolume;
        player.ChangePitch(pitch);
        player.PlayAudioClip(audioClip, volume);
        return true;
    }

    public bool PlaySe(SE key, float volume = 1.0f, float pitch = 1.0f)
    {
        float vol = volume;
        // Muted SE still play, at volume 0; e.g. PlaySe(se_01, 0.8f) with SE off plays at 0 but
        // passes 0.8 as defVolume.
        if (soundSeSwitch == Sound.SOUND_VOL_OFF)
        {
            vol = 0;
        }
        return Play(eSoundType.SE, (int)key, vol, volume, pitch) != null;
    }

    public SoundPlayer PlayBgm(BGM key, float volume = 1.0f)
    {
        // Doesn't check soundBgmSwitch itself; SoundPlayerBgm.Play zeroes the volume when BGM is
        // off.
        return Play(eSoundType.BGM, (int)key, volume, volume, 1.0f);
    }

    public bool PlayFadeInBgm(int key, float volume = 1.0f)
    {
        float vol = volume;
        bool result = false;
        // With BGM off nothing is played and false is returned.
        if (soundBgmSwitch == Sound.SOUND_VOL_OFF)
        {
            vol = volume = 0.0f;
            return result;
        }
        result = Play(eSoundType.BGM, key, vol, volume, 1.0f) != null;
        if (result)
        {
            // Starts the fade on the first player holding this key, which is the one just played
            // unless the other BGM player has the same key.
            FadeInBgm(key);
        }
        return result;
    }

    public void FadeInBgm(int key)
    {
        SoundPlayer player = FindByKey(eSoundType.BGM, key);
        if (player != null)
        {
            // Rate 2.0 raises volume by 2 per second, so a fade up to vol 1.0 takes about half a
            // second.
            player.fadeIn(SoundPlayer.BGM_FADE_SPEED_RATE_HIGH);
        }
    }

    public bool ChangePitch(eSoundType type, int key, float pitch = 1.0f)
    {
        SoundPlayer player = FindByKey(type, key);
        if (player == null)
        {
            return false;
        }
        player.ChangePitch(pitch);
        return true;
    }

    public bool ChangeBgmPitch(int key, float pitch)
    {
        return ChangePitch(eSoundType.BGM, key, pitch);
    }

    public bool ChangeSePitch(int key, float pitch)
    {
        return ChangePitch(eSoundType.SE, key, pitch);
    }

    public bool ResetBgmPitch(int key)
    {
        return ChangePitch(eSoundType.BGM, key, 1.0f);
    }

    public bool ResetSePitch(int key)
    {
        return ChangePitch(eSoundType.SE, key, 1.0f);
    }

    public void VolSeOn()
    {
        soundSeSwitch = Sound.SOUND_VOL_ON;
    }

    public void VolSeOff()
    {
        soundSeSwitch = Sound.SOUND_VOL_OFF;
    }

    public void VolBgmOn()
    {
        VolBGM(Sound.SOUND_VOL_ON);
    }

    public void VolBgmOff()
    {
        VolBGM(Sound.SOUND_VOL_OFF);
    }

    void VolBGM(bool volSwitch)
    {
        soundBgmSwitch = volSwitch;
        VolBGMCore(volSwitch);
    }

    public void RepairVolBGM()
    {
        VolBGMCore(soundBgmSwitch);
    }

    /// <summary>
    /// Changes audible BGM volume without touching soundBgmSwitch; RepairVolBGM reapplies the
    /// stored switch. SoundPlayerBgm.Update resets each non-fading player's volume from
    /// soundBgmSwitch about every 0.3 seconds, so such a change doesn't last past that.
    /// </summary>
    public void VolBGMTmp(bool volSwitch)
    {
        VolBGMCore(volSwitch);
    }

    void VolBGMCore(bool volSwitch)
    {
        // When on, each player gets its stored vol; when off, bgmVol stays 0 for all players.
        float bgmVol = 0;
        List<SoundPlayer> list = soundTrack[(int)eSoundType.BGM];
        for (int i = 0; i < list.Count; ++i)
        {
            SoundPlayer player = list[i];
            if (volSwitch)
            {
                bgmVol = player.vol;
            }
            AudioSource source = player.owner.GetComponent<AudioSource>();
            source.volume = bgmVol;
        }
    }
}
