/*
 * Wraps one clip that the constructor loads from Resources at "Sound/" plus the given path; data
 * stays null when nothing loads, and an exception during loading falls back to the "buffer"
 * resource.
 */
using UnityEngine;

public class SoundData
{
    int key;
    string path;
    eSoundType type;
    AudioClip data_;

    public SoundData(int key, string path, eSoundType type)
    {
        this.key = key;
        this.path = path;
        this.type = type;

        try
        {
            Object audioClip = Resources.Load("Sound/" + path);
            if (audioClip)
            {
                data_ = audioClip as AudioClip;
            }
        }
        catch
        {
            data_ = Resources.Load("buffer") as AudioClip;
        }
    }

    public AudioClip data
    {
        get { return data_; }
    }
}
