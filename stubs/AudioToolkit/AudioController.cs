// Stands in for ClockStone Audio Toolkit's AudioController: plays nothing, keeps which audio ids are playing, the pause state and the global volume.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : SingletonMonoBehaviour<AudioController>
{
    public const string MusicCategory = "Music";

    public bool Persistent = false;

    internal readonly List<AudioObject> playing = new List<AudioObject>();
    private AudioObject currentMusic;
    private float globalVolume = 1f;
    private bool paused;

    public static float GlobalVolume
    {
        get { return Instance != null ? Instance.globalVolume : 1f; }
    }

    public static bool Paused
    {
        get { return Instance != null && Instance.paused; }
    }

    protected override void Awake()
    {
        base.Awake();
        if (Instance == this && Persistent)
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    public static AudioObject Play(string audioID)
    {
        AudioController controller = Instance;
        if (controller == null)
        {
            return null;
        }
        return controller.Add(audioID, audioID.StartsWith(MusicCategory) ? MusicCategory : string.Empty);
    }

    public static AudioObject PlayMusic(string audioID)
    {
        AudioController controller = Instance;
        if (controller == null)
        {
            return null;
        }
        if (controller.currentMusic != null)
        {
            controller.currentMusic.Stop();
        }
        controller.currentMusic = controller.Add(audioID, MusicCategory);
        return controller.currentMusic;
    }

    public static bool IsPlaying(string audioID)
    {
        AudioController controller = Instance;
        return controller != null && controller.playing.Exists(a => a.audioID == audioID);
    }

    public static void Stop(string audioID)
    {
        AudioController controller = Instance;
        if (controller != null)
        {
            controller.playing.RemoveAll(a => a.audioID == audioID);
        }
    }

    public static void StopAll()
    {
        StopAll(0f);
    }

    public static void StopAll(float fadeOut)
    {
        AudioController controller = Instance;
        if (controller != null)
        {
            controller.playing.Clear();
        }
    }

    public static void StopCategory(string categoryName, float fadeOut)
    {
        AudioController controller = Instance;
        if (controller != null)
        {
            controller.playing.RemoveAll(a => a.category == categoryName);
        }
    }

    public static void StopMusic(float fadeOut)
    {
        AudioController controller = Instance;
        if (controller != null && controller.currentMusic != null)
        {
            controller.currentMusic.Stop();
            controller.currentMusic = null;
        }
    }

    public static void PauseAll(float fadeOut)
    {
        AudioController controller = Instance;
        if (controller != null)
        {
            controller.paused = true;
        }
    }

    public static void UnpauseAll(float fadeIn)
    {
        AudioController controller = Instance;
        if (controller != null)
        {
            controller.paused = false;
        }
    }

    public static void SetGlobalVolume(float volume)
    {
        AudioController controller = Instance;
        if (controller != null)
        {
            controller.globalVolume = Mathf.Clamp01(volume);
        }
    }

    private AudioObject Add(string audioID, string category)
    {
        AudioObject audioObject = new AudioObject(this, audioID, category);
        playing.Add(audioObject);
        return audioObject;
    }
}
