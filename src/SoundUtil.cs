/*
 * Static shortcuts onto the Sound singleton: InitSound reloads every SE and BGM member as a clip
 * named after it, and the other helpers forward to Sound, with an optional delay for SE.
 */
using UnityEngine;
using System.Collections;

public class SoundUtil
{
    public static void InitSound()
    {
        Sound.GetInstance().UnloadResouceAll();

        // Key is the enum value and path the member name, so se_01 loads "Sound/se_01" under key
        // 0.
        foreach (SE se in System.Enum.GetValues(typeof(SE)))
        {
            Sound.instance.LoadResouce((int)se, se.ToString(), eSoundType.SE);
        }

        foreach (BGM bgm in System.Enum.GetValues(typeof(BGM)))
        {
            Sound.instance.LoadResouce((int)bgm, bgm.ToString(), eSoundType.BGM);
        }
    }

    public static void PlaySe(SE se, float delayTime = 0)
    {
        if (delayTime > 0)
        {
            // The coroutine runs on the Sound component because this class isn't a MonoBehaviour.
            Sound.instance.StartCoroutine(PlaySeWithDelay(se, delayTime));
        }
        else
        {
            Sound.instance.PlaySe(se);
        }

    }

    private static IEnumerator PlaySeWithDelay(SE se, float time)
    {
        yield return new WaitForSeconds(time);
        PlaySe(se);
    }

    public static void StopSe(SE se)
    {
        Sound.instance.StopSe(se);
    }

    public static void PlayBgm(BGM bgm)
    {
        Sound.instance.PlayBgm(bgm);
    }

    public static void StopBgm(BGM bgm)
    {
        Sound.instance.StopBgm(bgm);
    }
}
