// Plain stand-in for Master Audio (Dark Tonic): SoundGroupVariation, one playing voice of a sound group, on a hidden child of
// "~MasterAudio" beside its AudioSource. It plays for one second of unscaled time, then SoundFinished is invoked.
using System;
using UnityEngine;

public class SoundGroupVariation : MonoBehaviour
{
    public Action SoundFinished;

    internal string groupName;
    internal Transform sourceTransform;
    internal float remaining;
    internal bool isPlaying;
    internal int startFrame;
}
