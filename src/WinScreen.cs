using UnityEngine;
using TMPro;

/// <summary>
/// Holds the results-screen text fields. This component sets none of them itself.
/// </summary>
public class WinScreen : MonoBehaviour {

	
	public TextMeshPro ScoreTitle;
	public TextMeshPro ScoreNr;
	public TextMeshPro CreditsNr;
	public TextMeshPro ExpNr;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
