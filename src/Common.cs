using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Helpers shared by the scripts: prefab loading, the string table, sounds and screen captures.
/// </summary>
public static class Common
{
    /// <summary>
    /// Loads the prefab at the Resources path and instantiates it under parent, keeping its local
    /// position, rotation and size. Throws when there is no such prefab; callers that can go on
    /// without it catch and log.
    /// </summary>
    public static GameObject InstantiateDump(string resourcesPath, GameObject parent)
    {
        GameObject prefab = Resources.Load<GameObject>(resourcesPath);
        if (prefab == null)
        {
            throw new ArgumentException("No prefab at Resources/" + resourcesPath);
        }
        return GameObject.Instantiate(prefab, parent == null ? null : parent.transform);
    }

    /// <summary>
    /// The text of the key from the string table with the arguments put into its {0}, {1}...
    /// An unknown key gives the key itself.
    /// </summary>
    public static string GetString(string key, params object[] args)
    {
        StringTemplate temp = StringTemplate.Tem(key);
        if (temp == null)
        {
            return key;
        }
        return args.Length == 0 ? temp.Text : string.Format(temp.Text, args);
    }

    /// <summary>
    /// Puts the text of the key into the Text named childName under root.
    /// </summary>
    public static void SetString(GameObject root, string childName, string key, params object[] args)
    {
        WJUtils.FindComponent<Text>(root, childName).text = GetString(key, args);
    }

    private static GameObject mSoundRoot;
    private static AudioSource mBackground;
    private static Dictionary<string, AudioSource> mDic_Playing = new Dictionary<string, AudioSource>();
    private static Dictionary<string, float> mDic_LastPlay = new Dictionary<string, float>();

    /// <summary>
    /// Plays the SoundTemplate entry once (or looping if the entry says so). It is skipped while
    /// the entry's MutexSoundID is playing or within MutexGapTime of its last start, and it stops
    /// the entry named by MutexAndStopSoundID.
    /// </summary>
    public static void PlaySoundEffect(string soundKey)
    {
        SoundTemplate temp = SoundTemplate.Tem(soundKey);
        if (temp == null)
        {
            Debug.LogError("No sound " + soundKey);
            return;
        }
        if (temp.MutexSoundID != string.Empty && IsPlaying(temp.MutexSoundID))
        {
            return;
        }
        float last;
        if (temp.MutexGapTime > 0 && mDic_LastPlay.TryGetValue(soundKey, out last) && Time.time - last < temp.MutexGapTime)
        {
            return;
        }
        if (temp.MutexAndStopSoundID != string.Empty && IsPlaying(temp.MutexAndStopSoundID))
        {
            mDic_Playing[temp.MutexAndStopSoundID].Stop();
        }
        AudioSource source = null;
        foreach (AudioSource item in SoundRoot().GetComponents<AudioSource>())
        {
            if (item != mBackground && !item.isPlaying)
            {
                source = item;
                break;
            }
        }
        if (source == null)
        {
            source = SoundRoot().AddComponent<AudioSource>();
        }
        Play(source, temp);
        mDic_Playing[soundKey] = source;
        mDic_LastPlay[soundKey] = Time.time;
    }

    /// <summary>
    /// Plays the SoundTemplate entry as the background music, replacing the one before.
    /// </summary>
    public static void PlayBackground(string soundKey)
    {
        SoundTemplate temp = SoundTemplate.Tem(soundKey);
        if (temp == null)
        {
            Debug.LogError("No sound " + soundKey);
            return;
        }
        if (mBackground == null)
        {
            mBackground = SoundRoot().AddComponent<AudioSource>();
        }
        mBackground.Stop();
        Play(mBackground, temp);
    }

    private static bool IsPlaying(string soundKey)
    {
        AudioSource source;
        return mDic_Playing.TryGetValue(soundKey, out source) && source != null && source.isPlaying
            && source.clip != null && source.clip.name == SoundTemplate.Tem(soundKey).Name;
    }

    private static GameObject SoundRoot()
    {
        if (mSoundRoot == null)
        {
            mSoundRoot = new GameObject("Sound");
            mBackground = null;
            mDic_Playing.Clear();
            mDic_LastPlay.Clear();
        }
        return mSoundRoot;
    }

    private static void Play(AudioSource source, SoundTemplate temp)
    {
        source.clip = Resources.Load<AudioClip>("Sound/" + temp.Name);
        source.loop = temp.IsLoop;
        source.volume = temp.Volume;
        if (temp.Delay > 0)
        {
            source.PlayDelayed(temp.Delay);
        }
        else
        {
            source.Play();
        }
    }

    /// <summary>
    /// Reads a width x height block of the screen starting at pixel (x, y).
    /// </summary>
    public static Texture2D Snapshoot(int width, int height, int x, int y)
    {
        Texture2D texture = new Texture2D(width, height);
        texture.ReadPixels(new Rect(x, y, width, height), 0, 0);
        texture.Apply();
        return texture;
    }

    /// <summary>
    /// Renders what the camera sees into a texture of the given size.
    /// </summary>
    public static Texture2D Snapshoot(Camera cam, int width, int height)
    {
        RenderTexture render = new RenderTexture(width, height, 24);
        cam.targetTexture = render;
        cam.Render();
        RenderTexture.active = render;
        Texture2D texture = Snapshoot(width, height, 0, 0);
        cam.targetTexture = null;
        RenderTexture.active = null;
        GameObject.Destroy(render);
        return texture;
    }
}
