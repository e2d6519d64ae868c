/*
 * Builds a player: a new GameObject under the given root carrying an AudioSource and, for SE or
 * BGM, the matching SoundPlayer subclass, whose owner points back at that GameObject.
 */
using UnityEngine;

public class SoundPlayerFactory
{
    public static SoundPlayer Create(GameObject root, eSoundType type)
    {
        SoundPlayer player = null;
        GameObject owner = new GameObject();
        // Parenting under Sound's root, which is marked DontDestroyOnLoad, keeps the player alive
        // across scene loads.
        owner.transform.parent = root.transform;
        owner.transform.position = Vector3.zero;
        owner.transform.localScale = Vector3.one;
        owner.AddComponent<AudioSource>();

        switch (type)
        {
            case eSoundType.SE:
                owner.name = "SoundPlayerSe";
                player = owner.AddComponent<SoundPlayerSe>();
                break;

            case eSoundType.BGM:
                owner.name = "SoundPlayerBgm";
                player = owner.AddComponent<SoundPlayerBgm>();
                owner.GetComponent<AudioSource>().loop = true;
                break;
            default:
                break;
        }

        player.owner = owner;
        return player;
    }
}
