// Plain stand-in for Master Audio (Dark Tonic): MasterAudio plays nothing; it records what is played, stopped and faded into
// History (and prints it when PrintEvents is set), keeps volumes and mutes, and keeps each played sound "playing" for one
// second of unscaled time on a hidden "~MasterAudio" object kept across scenes.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class MasterAudio : MonoBehaviour
{
    private const float SoundLength = 1f;

    private static readonly List<string> history = new List<string>();
    private static readonly List<SoundGroupVariation> variations = new List<SoundGroupVariation>();
    private static readonly Dictionary<string, float> groupVolumes = new Dictionary<string, float>();
    private static readonly List<PendingCallback> pendingCallbacks = new List<PendingCallback>();
    private static GameObject host;
    private static float masterVolumeLevel = 1f;
    private static float playlistMasterVolume = 1f;
    private static bool mixerMuted;
    private static bool playlistsMuted;

    static MasterAudio()
    {
        Engine.OnReset += ResetState;
    }

    // Host-facing: "play <group>", "stop <group>", ... in the order they happened.
    public static List<string> History
    {
        get { return history; }
    }

    // Host-facing: when true each History entry is also printed as "audio: <entry>".
    public static bool PrintEvents { get; set; }

    public static float MasterVolumeLevel
    {
        get { return masterVolumeLevel; }
        set { masterVolumeLevel = value; }
    }

    public static float PlaylistMasterVolume
    {
        get { return playlistMasterVolume; }
        set { playlistMasterVolume = value; }
    }

    public static bool MixerMuted
    {
        get { return mixerMuted; }
        set { mixerMuted = value; }
    }

    public static void PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
    {
        Play(sType, null, pitch);
    }

    public static void PlaySound3DAndForget(string sType, Transform sourceTrans = null, bool attachToSource = false, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
    {
        Play(sType, sourceTrans, pitch);
    }

    public static void PlaySound3DFollowTransformAndForget(string sType, Transform sourceTrans = null, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
    {
        Play(sType, sourceTrans, pitch);
    }

    public static PlaySoundResult PlaySound3DFollowTransform(string sType, Transform sourceTrans = null, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
    {
        SoundGroupVariation variation = Play(sType, sourceTrans, pitch);
        return new PlaySoundResult { SoundPlayed = true, ActingVariation = variation };
    }

    public static List<SoundGroupVariation> GetAllPlayingVariations()
    {
        List<SoundGroupVariation> playing = new List<SoundGroupVariation>();
        foreach (SoundGroupVariation v in variations)
        {
            if (v != null && v.isPlaying)
            {
                playing.Add(v);
            }
        }
        return playing;
    }

    public static void StopAllOfSound(string sType)
    {
        StopWhere(v => v.groupName == sType);
        Record("stop " + sType);
    }

    public static void StopAllSoundsOfTransform(Transform sourceTrans)
    {
        foreach (string group in StopWhere(v => ReferenceEquals(v.sourceTransform, sourceTrans)))
        {
            Record("stop " + group);
        }
    }

    public static void StopSoundGroupOfTransform(Transform sourceTrans, string sType)
    {
        StopWhere(v => v.groupName == sType && ReferenceEquals(v.sourceTransform, sourceTrans));
        Record("stop " + sType);
    }

    // The matching sounds end (and finish) when the fade ends, if they have not ended before.
    public static void FadeOutSoundGroupOfTransform(Transform sourceTrans, string sType, float fadeTime)
    {
        foreach (SoundGroupVariation v in variations)
        {
            if (v != null && v.isPlaying && v.groupName == sType && ReferenceEquals(v.sourceTransform, sourceTrans))
            {
                v.remaining = Math.Min(v.remaining, Math.Max(0f, fadeTime));
            }
        }
        Record("fade out " + sType);
    }

    // Keeps the group's volume; completionCallback runs when the fade ends (unscaled time).
    public static void FadeSoundGroupToVolume(string sType, float newVolume, float fadeTime, Action completionCallback = null)
    {
        groupVolumes[sType] = newVolume;
        Record("fade " + sType + " " + Format(newVolume));
        if (completionCallback != null)
        {
            EnsureHost();
            pendingCallbacks.Add(new PendingCallback { Left = Math.Max(0f, fadeTime), Callback = completionCallback, StartFrame = Engine.FrameCount });
        }
    }

    public static void FadeAllPlaylistsToVolume(float targetVolume, float fadeTime)
    {
        foreach (PlaylistController controller in PlaylistController.All())
        {
            controller.SetVolume(targetVolume);
        }
        Record("playlists fade " + Format(targetVolume));
    }

    public static void StopAllPlaylists()
    {
        foreach (PlaylistController controller in PlaylistController.All())
        {
            controller.SetStopped();
        }
        Record("playlists stop");
    }

    public static void ToggleMutePlaylist()
    {
        playlistsMuted = !playlistsMuted;
        Record(playlistsMuted ? "playlists mute" : "playlists unmute");
    }

    internal static void Record(string entry)
    {
        history.Add(entry);
        if (PrintEvents)
        {
            Engine.Print("audio: " + entry);
        }
    }

    internal static string Format(float value)
    {
        return value.ToString("0.###", CultureInfo.InvariantCulture);
    }

    // The hidden object that holds the variations and the runner; created lazily, kept across scenes.
    internal static GameObject EnsureHost()
    {
        if (host == null)
        {
            host = new GameObject("~MasterAudio");
            UnityEngine.Object.DontDestroyOnLoad(host);
            host.AddComponent<MasterAudioRunner>();
            variations.Clear();
        }
        return host;
    }

    private static SoundGroupVariation Play(string sType, Transform sourceTrans, float? pitch)
    {
        EnsureHost();
        variations.RemoveAll(v => v == null);
        SoundGroupVariation variation = null;
        foreach (SoundGroupVariation v in variations)
        {
            if (!v.isPlaying)
            {
                variation = v;
                break;
            }
        }
        if (variation == null)
        {
            GameObject go = new GameObject("Variation");
            go.transform.SetParent(host.transform, false);
            go.AddComponent<AudioSource>();
            variation = go.AddComponent<SoundGroupVariation>();
            variations.Add(variation);
        }
        variation.gameObject.name = sType;
        variation.groupName = sType;
        variation.sourceTransform = sourceTrans;
        variation.remaining = SoundLength;
        variation.isPlaying = true;
        variation.startFrame = Engine.FrameCount;
        variation.SoundFinished = null;
        AudioSource source = variation.GetComponent<AudioSource>();
        if (source != null)
        {
            source.pitch = pitch ?? 1f;
        }
        Record("play " + sType);
        return variation;
    }

    // Stops the matching playing sounds (SoundFinished is not invoked); returns their groups, each once, in order.
    private static List<string> StopWhere(Predicate<SoundGroupVariation> match)
    {
        List<string> groups = new List<string>();
        foreach (SoundGroupVariation v in variations)
        {
            if (v != null && v.isPlaying && match(v))
            {
                v.isPlaying = false;
                v.SoundFinished = null;
                if (!groups.Contains(v.groupName))
                {
                    groups.Add(v.groupName);
                }
            }
        }
        return groups;
    }

    // One frame of unscaled time: sounds started before this frame run down; finished ones invoke SoundFinished.
    internal static void Tick()
    {
        float dt = Time.unscaledDeltaTime;
        int frame = Engine.FrameCount;
        foreach (SoundGroupVariation v in variations.ToArray())
        {
            if (v == null || !v.isPlaying || v.startFrame == frame)
            {
                continue;
            }
            v.remaining -= dt;
            if (v.remaining > 1e-5f)
            {
                continue;
            }
            v.isPlaying = false;
            Action finished = v.SoundFinished;
            v.SoundFinished = null;
            if (finished != null)
            {
                RunCallback(finished, "SoundFinished");
            }
        }

        foreach (PendingCallback pending in pendingCallbacks.ToArray())
        {
            if (pending.StartFrame == frame)
            {
                continue;
            }
            pending.Left -= dt;
            if (pending.Left <= 1e-5f)
            {
                pendingCallbacks.Remove(pending);
                RunCallback(pending.Callback, "FadeSoundGroupToVolume");
            }
        }
    }

    private static void RunCallback(Action action, string what)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            string line = "Exception in MasterAudio." + what + ": " + e.Message;
            Engine.Print(line);
            Engine.Errors.Add(line);
        }
    }

    private static void ResetState()
    {
        history.Clear();
        variations.Clear();
        groupVolumes.Clear();
        pendingCallbacks.Clear();
        host = null;
        masterVolumeLevel = 1f;
        playlistMasterVolume = 1f;
        mixerMuted = false;
        playlistsMuted = false;
        PrintEvents = false;
    }
}

// A fade's completion callback, waiting for its fade time (unscaled).
internal class PendingCallback
{
    public float Left;
    public Action Callback;
    public int StartFrame;
}

// The hidden component that runs the sounds' and fades' timers from the engine's frame loop.
internal class MasterAudioRunner : MonoBehaviour
{
    private void Update()
    {
        MasterAudio.Tick();
    }
}
