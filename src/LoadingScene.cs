/*
 * Hands the level name stored in GlobalController to the LoadingManager object, clearing the
 * stored name first so it is used only once.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class LoadingScene : MonoBehaviour 
{
	GameObject LoadingManager;
	void Start () 
	{
		LoadingManager = GameObject.Find("LoadingManager");
		string level2Load = Singleton<GlobalController>.Instance.LevelToLoad;
		Singleton<GlobalController>.Instance.LevelToLoad = string.Empty;
		LoadingManager.GetComponent<LoadingManager>().StartLoading(level2Load);
	}
	
	void Update () 
	{
	
	}
}
