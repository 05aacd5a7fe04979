/*
 * Copies the stored SFX and music volumes from GlobalController into MasterAudio when the scene
 * starts.
 */
using UnityEngine;

public class MasterAudioPreset : MonoBehaviour {

	// Use this for initialization
	void Start () {
	

		MasterAudio.MasterVolumeLevel = (float)Singleton<GlobalController>.Instance.SfxVolume;
		MasterAudio.PlaylistMasterVolume = (float)Singleton<GlobalController>.Instance.MusicVolume;
	}
}
