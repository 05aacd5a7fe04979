// Plain stand-in for Master Audio (Dark Tonic): PlaylistController, a music playlist that plays nothing; it keeps its state
// (playing, paused, stopped) and volume and records each call into MasterAudio.History ("playlist pause", ...).
using System.Collections.Generic;
using UnityEngine;

public class PlaylistController : MonoBehaviour
{
    private static readonly Dictionary<string, PlaylistController> created = new Dictionary<string, PlaylistController>();

    // Kept for inspection only (the host's `show` reads fields by name); nothing plays.
#pragma warning disable 0414
    private string state = "playing";
    private float volume = 1f;
#pragma warning restore 0414

    static PlaylistController()
    {
        Engine.OnReset += () => created.Clear();
    }

    // The controller on an active scene GameObject of that name or, if there is none, a hidden one of that name made on first
    // use (under "~MasterAudio", so it is kept across scenes).
    public static PlaylistController InstanceByName(string playlistControllerName, bool errorIfNotFound = true)
    {
        foreach (GameObject go in Engine.AllObjects)
        {
            if (go != null && go.name == playlistControllerName && go.activeInHierarchy)
            {
                PlaylistController found = go.GetComponent<PlaylistController>();
                if (found != null && !created.ContainsValue(found))
                {
                    return found;
                }
            }
        }

        PlaylistController controller;
        if (playlistControllerName != null && created.TryGetValue(playlistControllerName, out controller) && controller != null)
        {
            return controller;
        }
        GameObject holder = new GameObject(playlistControllerName);
        holder.transform.SetParent(MasterAudio.EnsureHost().transform, false);
        controller = holder.AddComponent<PlaylistController>();
        if (playlistControllerName != null)
        {
            created[playlistControllerName] = controller;
        }
        return controller;
    }

    public void PausePlaylist()
    {
        state = "paused";
        MasterAudio.Record("playlist pause");
    }

    public void ResumePlaylist()
    {
        state = "playing";
        MasterAudio.Record("playlist resume");
    }

    public void PlayRandomSong()
    {
        state = "playing";
        MasterAudio.Record("playlist play");
    }

    public void StopPlaylist(bool onlyFadingClip = false)
    {
        state = "stopped";
        MasterAudio.Record("playlist stop");
    }

    public void FadeToVolume(float targetVolume, float fadeTime)
    {
        volume = targetVolume;
        MasterAudio.Record("playlist fade " + MasterAudio.Format(targetVolume));
    }

    internal void SetVolume(float targetVolume)
    {
        volume = targetVolume;
    }

    internal void SetStopped()
    {
        state = "stopped";
    }

    // Every live controller, in creation order.
    internal static List<PlaylistController> All()
    {
        List<PlaylistController> all = new List<PlaylistController>();
        foreach (GameObject go in Engine.AllObjects)
        {
            if (go == null)
            {
                continue;
            }
            foreach (PlaylistController controller in go.GetComponents<PlaylistController>())
            {
                if (controller != null)
                {
                    all.Add(controller);
                }
            }
        }
        return all;
    }
}
