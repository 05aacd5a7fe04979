// Plain stand-in for Master Audio (Dark Tonic): PlaySoundResult, what a played sound returns.
public class PlaySoundResult
{
    public bool SoundPlayed { get; set; }

    public SoundGroupVariation ActingVariation { get; set; }
}
