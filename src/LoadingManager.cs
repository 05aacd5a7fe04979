/*
 * Shows a random loading background, fills the progress bar over a fixed time, and starts loading
 * the requested level asynchronously once TimeToStartLevel has run out.
 */
using UnityEngine;
using System.Collections;

public class LoadingManager : MonoBehaviour 
{
	private AsyncOperation async = null;
	/// <summary>
    /// The progress bar.
    /// </summary>
	public UISprite ProgressBar;
    private bool StartLoad;
    private string LevelName;
    public GameObject BG1;
    public GameObject BG2;
    public GameObject BG3;
    public GameObject BG4;
	public float TimeToLoad = 5f;
	public float TimeToStartLevel = 3f;
	void Awake()
	{
		BG1.SetActive(false);
        BG2.SetActive(false);
        BG3.SetActive(false);
        BG4.SetActive(false);

        // The int overload leaves out the upper bound, so bg is 1 to 4, one value per background.
        int bg = UnityEngine.Random.Range(1,5);

        switch(bg)
        {
            case 1: BG1.SetActive(true); break;
            case 2: BG2.SetActive(true); break;
            case 3: BG3.SetActive(true); break;
            case 4: BG4.SetActive(true); break;
        }
	}

	void Start () 
	{ 
        StartLoad = false;
	}

	public void StartLoading(string LevelName)
	{
        this.LevelName = LevelName;
		// The bar follows time, not load progress: it rises linearly from 0 to 0.95 over
		// TimeToLoad seconds (5 by default).
		LeanTween.value(gameObject, (float alpha)=>{
			ProgressBar.fillAmount = alpha;         
        },0f, 0.95f, TimeToLoad).setEase(LeanTweenType.linear);
	}

	IEnumerator DisplayLoadingScreen(string level){
        AsyncOperation async = Application.LoadLevelAsync (level);
        while (!async.isDone) {
            yield return null;
        }       
	}

	void Update () 
	{
		TimeToStartLevel -= Time.deltaTime;
		// StartLoad lets the level load begin only once, even though the timer keeps falling every
		// frame.
		if(!StartLoad && TimeToStartLevel <= 0f) 
		{
			StartLoad = true;
            Application.LoadLevelAsync(LevelName);
		}
	}
}
