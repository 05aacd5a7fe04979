/*
 * Runs the zone menu: a selector screen with three zones, a camera flight into the chosen zone
 * showing its level nodes, and the flight back. Each transition is a chain of LeanTween callbacks.
 * Going in runs GoToZoneN, then HideZoneSelector, then CameraMoveToZone after 0.4 s, then
 * ActivateZoneObjects halfway through the flight and CameraMoveEnd when it lands, which ends in
 * ShowZoneInfoUI. Going back runs GoToZoneSelector, then CameraMoveToZoneSelector, then
 * CameraMoveToZoneSelectorEnd, then DeactivateZoneObjects and ShowZoneSelector. CanAct gates input
 * for the whole chain and ActiveZone names the zone being shown. A chosen node is written to
 * GlobalController for PlayLevel.
 */
using UnityEngine;
using TMPro;

public class MenuZonesManager : MonoBehaviour {

	
	public Camera ZoneCamera;
	public GameObject StarSelector;
	public Material ConnectorsMaterialLocked;
	public Material ConnectorsMaterialFree;
	public float ConnectorsSize;
	public SgtSpacetime SpacetimeGrid;

	public MenuZone ZoneOne;
	public MenuZone ZoneTwo;
	public MenuZone ZoneThree;
	/// <summary>
	/// Set by GoToZone1/2/3 before the flight in and cleared by DeactivateZoneObjects. GoBack uses
	/// it to tell whether the view is inside a zone or on the selector.
	/// </summary>
	private MenuZone ActiveZone = null;

	public GameObject ZoneSelectorTitle;
	public GameObject ZoneSelector1;
	public GameObject ZoneSelector2;
	public GameObject ZoneSelector3;
	public TextMeshPro ZoneStatus2;
	public TextMeshPro ZoneStatus3;
	public GameObject ZoneSelectorNebula;

	public GameObject StarInfo;
	public GameObject ZoneInfo;
	public GameObject PlayBtn;
	public GameObject MainMenuBtn;
	public GameObject BackBtn;

	/// <summary>
	/// Cleared when a zone or back button starts a transition and set again only by the last
	/// slide-in tween (ShowZoneSelector or ShowZoneInfoUI), so taps and buttons are ignored
	/// mid-transition.
	/// </summary>
	private bool CanAct = true;

	/// <summary>
	/// Starts both connector materials fully transparent so the lines stay hidden until
	/// CameraMoveEnd fades their alpha up to 0.5.
	/// </summary>
	void Awake() 
	{
		Color matColorLocked = ConnectorsMaterialLocked.GetColor("_TintColor");
		Color matColorFree = ConnectorsMaterialFree.GetColor("_TintColor");
		matColorLocked.a = 0f;
		matColorFree.a = 0f;
		ConnectorsMaterialLocked.SetColor("_TintColor", matColorLocked);
		ConnectorsMaterialFree.SetColor("_TintColor", matColorFree);
	}

	/// <summary>
	/// Only replaces the status text when a zone is unlocked; for a locked zone the text set in the
	/// scene stays.
	/// </summary>
	void OnEnable() {
		if (GlobalController.Instance.IsZoneUnlocked(MenuZones.Zone2))
			ZoneStatus2.text = ("<#09FF00>Unlocked</color>");
		if (GlobalController.Instance.IsZoneUnlocked(MenuZones.Zone3))
			ZoneStatus3.text = ("<#09FF00>Unlocked</color>");
	}

	/// <summary>
	/// Slides the info panels 500 units off screen. Show and hide use relative offsets, so the
	/// panels must begin in their on-screen layout and the two calls must alternate.
	/// </summary>
	void Start()
	{
		HideZoneInfoUI();
	}

	/// <summary>
	/// Example: ActiveZone named "Zone name" with 3 unlocked levels gives "Zone name  -  Completed
	/// 3 of 10". The total of 10 is fixed here.
	/// </summary>
	public string ZoneName { 
		get {
			if (ActiveZone != null)
				return ActiveZone.Zone.ZoneName + "  -  Completed " + GlobalController.Instance.UnlockedLevels(ActiveZone.ZoneId) + " of 10";
			else
				return string.Empty;
		} 
	}

	public string SelectedNodeName {
		get {
			if (ActiveZone != null)
				return (ActiveZone.SelectedNode != null) ? ActiveZone.SelectedNode.LevelNode.NodeName : string.Empty;
			else
				return string.Empty;
		}
	}

	/// <summary>
	/// Reports Locked when no zone or node is selected, as well as when the player's data says the
	/// level is locked.
	/// </summary>
	public string SelectedNodeStatus {
		get {
			if (ActiveZone != null && ActiveZone.SelectedNode != null)
				return (GlobalController.Instance.Player.IsLevelLocked(ActiveZone.ZoneId, ActiveZone.SelectedNode.LevelNode.NodeId))
					? "<#FF0000>Locked</color>"
						: "<#00FF00>Unlocked</color>";
			else
				return "<#FF0000>Locked</color>";
		}
	}

	public string SelectedNodeScore {
		get {
			if (ActiveZone != null && ActiveZone.SelectedNode != null)
				return GlobalController.Instance.Player.GetLevelBestScore(ActiveZone.ZoneId, ActiveZone.SelectedNode.LevelNode.NodeId).ToString ();
			else
				return "0";
		}
	}

	/// <summary>
	/// Handles touch and mouse-up in the same way: a ray from the tapped screen point that hits an
	/// object tagged ZoneNode makes that node the selection. The touch path runs on every frame a
	/// finger is down, not only on release.
	/// </summary>
	void Update() {
		if (CanAct)
		{
			if (Input.touchCount > 0) 
			{
				RaycastHit hit;
				if (Physics.Raycast(ZoneCamera.ScreenPointToRay(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 10f)), out hit, Mathf.Infinity))
				{
					if (hit.collider.gameObject.tag == "ZoneNode")
					{
						ActiveZone.SelectedNode = hit.collider.gameObject.GetComponent<MenuZoneNode>();
						SetupSelector();
					}
					
				}
			}
			
			if (Input.GetMouseButtonUp(0))
			{
				RaycastHit hit;
				if (Physics.Raycast(ZoneCamera.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10f)), out hit, Mathf.Infinity))
				{
					if (hit.collider.gameObject.tag == "ZoneNode")
					{
						ActiveZone.SelectedNode = hit.collider.gameObject.GetComponent<MenuZoneNode>();
						SetupSelector();
					}
					
				}
			}
		}
	}

	/// <summary>
	/// Parents the StarSelector marker under the node at local origin with scale 4, so it moves
	/// with the node. It also records the zone and level in GlobalController. Does nothing if no
	/// node is selected.
	/// </summary>
	void SetupSelector() {
		if (ActiveZone.SelectedNode != null)
		{
			StarSelector.transform.SetParent(ActiveZone.SelectedNode.transform, false);
			StarSelector.transform.localScale = new Vector3(4f, 4f, 4f);
			StarSelector.transform.localPosition = Vector3.zero;

			GlobalController.Instance.SelectedZone = ActiveZone.Zone;
			GlobalController.Instance.SelectedLevel = ActiveZone.SelectedNode.LevelNode;
		}
	}

	/// <summary>
	/// Flies the camera 1000 units forward along local z over 1 s. A second tween with an empty
	/// callback only acts as a 0.5 s timer, so ActivateZoneObjects swaps the scenery at mid-flight.
	/// </summary>
	void CameraMoveToZone()
	{
		MasterAudio.PlaySoundAndForget("SwipeLvl");
		CanAct = false;

		Vector3 cameraMovePos = ZoneCamera.gameObject.transform.localPosition + new Vector3(0f, 0f, 1000f);

		LeanTween.moveLocal (ZoneCamera.gameObject, cameraMovePos, 1f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(CameraMoveEnd);
		LeanTween.value(gameObject, delegate(float alpha) {}, 0f, 1f, 0.5f).setEase(LeanTweenType.easeInSine).setOnComplete(ActivateZoneObjects);
	}

	/// <summary>
	/// Fades grid brightness from 0.2 to 0 and connector alpha from 0.5 to 0 over 0.4 s. The camera
	/// only starts back once the brightness tween completes.
	/// </summary>
	void CameraMoveToZoneSelector()
	{
		MasterAudio.PlaySoundAndForget("SwipeLvlBack");
		CanAct = false;

		LeanTween.value(gameObject, delegate(float beta) {
			SpacetimeGrid.Brightness = beta;
		}, 0.2f, 0f, 0.4f).setEase(LeanTweenType.easeInSine).setOnComplete(CameraMoveToZoneSelectorEnd);

		// Color is a value type, so the closure keeps its own copy, changes its alpha on each step
		// and writes it back to the material.
		Color matLockColor = ConnectorsMaterialLocked.GetColor("_TintColor");
		LeanTween.value(gameObject, delegate(float alpha) {
			matLockColor.a = alpha;
			ConnectorsMaterialLocked.SetColor("_TintColor", matLockColor);
		}, 0.5f, 0f, 0.4f).setEase(LeanTweenType.easeInSine);

		Color matFreeColor = ConnectorsMaterialFree.GetColor("_TintColor");
		LeanTween.value(gameObject, delegate(float alpha) {
			matFreeColor.a = alpha;
			ConnectorsMaterialFree.SetColor("_TintColor", matFreeColor);
		}, 0.5f, 0f, 0.4f).setEase(LeanTweenType.easeInSine);
	}

	/// <summary>
	/// The -1000 offset undoes the +1000 of CameraMoveToZone. The empty 0.5 s tween again acts as a
	/// mid-flight timer for DeactivateZoneObjects, and ShowZoneSelector at the end restores CanAct.
	/// </summary>
	void CameraMoveToZoneSelectorEnd() {

		ActiveZone.HideHud();

		Vector3 cameraMovePos = ZoneCamera.gameObject.transform.localPosition + new Vector3(0f, 0f, -1000f);

		LeanTween.moveLocal (ZoneCamera.gameObject, cameraMovePos, 1f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(ShowZoneSelector);
		LeanTween.value(gameObject, delegate(float alpha) {}, 0f, 1f, 0.5f).setEase(LeanTweenType.easeInSine).setOnComplete(DeactivateZoneObjects);

	}

	void ActivateZoneObjects() {
		MainMenuBtn.SetActive(false);
		BackBtn.SetActive(true);
		ZoneSelectorNebula.SetActive (false);
		ActiveZone.ShowNebula ();
		ActiveZone.ShowZone ();
	}

	/// <summary>
	/// Clearing ActiveZone here makes the next GoBack send the GoToMenu event instead of leaving a
	/// zone.
	/// </summary>
	void DeactivateZoneObjects() {
		MainMenuBtn.SetActive(true);
		BackBtn.SetActive(false);
		ZoneSelectorNebula.SetActive (true);
		
		ActiveZone.HideZone ();
		ActiveZone.HideNebula ();
		ActiveZone = null;
	}

	/// <summary>
	/// Runs when the camera arrives. SetupSelector puts the marker back on the zone's previously
	/// selected node, if there is one. Then the grid and connectors fade in and the info panels
	/// slide in, which re-enables input.
	/// </summary>
	void CameraMoveEnd()
	{
		ActiveZone.InitConnections();
		ActiveZone.ShowHud();
		SetupSelector();

		LeanTween.value(gameObject, delegate(float beta) {
			SpacetimeGrid.Brightness = beta;
		}, 0f, 0.2f, 0.4f).setEase(LeanTweenType.easeInSine);
		
		Color matLockColor = ConnectorsMaterialLocked.GetColor("_TintColor");
		LeanTween.value(gameObject, delegate(float alpha) {
			matLockColor.a = alpha;
			ConnectorsMaterialLocked.SetColor("_TintColor", matLockColor);
		}, 0f, 0.5f, 0.4f).setEase(LeanTweenType.easeInSine);
		
		Color matFreeColor = ConnectorsMaterialFree.GetColor("_TintColor");
		LeanTween.value(gameObject, delegate(float alpha) {
			matFreeColor.a = alpha;
			ConnectorsMaterialFree.SetColor("_TintColor", matFreeColor);
		}, 0f, 0.5f, 0.4f).setEase(LeanTweenType.easeInSine);

		ShowZoneInfoUI();
	}

	/// <summary>
	/// Moves the title and selectors 500 units off screen in alternating directions.
	/// ShowZoneSelector uses the exact opposite offsets, so each hide needs one matching show or
	/// the panels drift.
	/// </summary>
	void HideZoneSelector()
	{
		Vector3 selectorTitle = ZoneSelectorTitle.transform.localPosition + new Vector3(0f, 500f, 0f);
		LeanTween.moveLocal (ZoneSelectorTitle, selectorTitle, 0.4f).setEase(LeanTweenType.easeInOutCubic);

		Vector3 selector1 = ZoneSelector1.transform.localPosition + new Vector3(0f, -500f, 0f);
		LeanTween.moveLocal (ZoneSelector1, selector1, 0.4f).setEase(LeanTweenType.easeInOutCubic);
		
		Vector3 selector2 = ZoneSelector2.transform.localPosition + new Vector3(0f, 500f, 0f);
		LeanTween.moveLocal (ZoneSelector2, selector2, 0.4f).setEase(LeanTweenType.easeInOutCubic);
		
		Vector3 selector3 = ZoneSelector3.transform.localPosition + new Vector3(0f, -500f, 0f);
		LeanTween.moveLocal (ZoneSelector3, selector3, 0.4f).setEase(LeanTweenType.easeInOutCubic);	
	}

	/// <summary>
	/// The last tween's completion sets CanAct, ending the way back from a zone.
	/// </summary>
	void ShowZoneSelector()
	{
		Vector3 selectorTitle = ZoneSelectorTitle.transform.localPosition + new Vector3(0f, -500f, 0f);
		LeanTween.moveLocal (ZoneSelectorTitle, selectorTitle, 0.4f).setEase(LeanTweenType.easeInOutCubic);
		
		Vector3 selector1 = ZoneSelector1.transform.localPosition + new Vector3(0f, 500f, 0f);
		LeanTween.moveLocal (ZoneSelector1, selector1, 0.4f).setEase(LeanTweenType.easeInOutCubic);
		
		Vector3 selector2 = ZoneSelector2.transform.localPosition + new Vector3(0f, -500f, 0f);
		LeanTween.moveLocal (ZoneSelector2, selector2, 0.4f).setEase(LeanTweenType.easeInOutCubic);
		
		Vector3 selector3 = ZoneSelector3.transform.localPosition + new Vector3(0f, 500f, 0f);
		LeanTween.moveLocal (ZoneSelector3, selector3, 0.4f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(() => { CanAct = true; });

	}

	void HideZoneInfoUI()
	{
		Vector3 zoneStar = StarInfo.transform.localPosition + new Vector3(-500f, 0f, 0f);
		LeanTween.moveLocal(StarInfo, zoneStar, 0.4f).setEase(LeanTweenType.easeInOutCubic);
		
		Vector3 zonePlay = PlayBtn.transform.localPosition + new Vector3(500f, 0f, 0f);
		LeanTween.moveLocal(PlayBtn, zonePlay, 0.4f).setEase(LeanTweenType.easeInOutCubic);
		
		Vector3 zoneInfo = ZoneInfo.transform.localPosition + new Vector3(0f, -500f, 0f);
		LeanTween.moveLocal(ZoneInfo, zoneInfo, 0.4f).setEase(LeanTweenType.easeInOutCubic);
	}

	void ShowZoneInfoUI()
	{
		Vector3 zoneStar = StarInfo.transform.localPosition + new Vector3(500f, 0f, 0f);
		LeanTween.moveLocal(StarInfo, zoneStar, 0.4f).setEase(LeanTweenType.easeInOutCubic);

		Vector3 zonePlay = PlayBtn.transform.localPosition + new Vector3(-500f, 0f, 0f);
		LeanTween.moveLocal(PlayBtn, zonePlay, 0.4f).setEase(LeanTweenType.easeInOutCubic);

		Vector3 zoneInfo = ZoneInfo.transform.localPosition + new Vector3(0f, 500f, 0f);
		LeanTween.moveLocal(ZoneInfo, zoneInfo, 0.4f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(() => { CanAct = true; });
	}

	/// <summary>
	/// Builds the scene name from the zone and node ids, so zone 2 and node 5 give "Level2_5". It
	/// then opens the "Loading" scene. Nothing happens for a locked level.
	/// </summary>
	public void PlayLevel()
	{
		if (GlobalController.Instance.Player.IsLevelUnlocked(ActiveZone.ZoneId, ActiveZone.SelectedNode.LevelNode.NodeId))
		{
			GlobalController.Instance.LevelToLoad = ("Level" + ActiveZone.ZoneId + "_" + ActiveZone.SelectedNode.LevelNode.NodeId);
			Application.LoadLevel("Loading");
		}
	}

	/// <summary>
	/// The 0.4 s delay matches the panel slide time, so the camera only starts moving once the
	/// panels are off screen.
	/// </summary>
	public void GoToZoneSelector() 
	{
		if (CanAct)
		{
			CanAct = false;
			HideZoneInfoUI();
			LeanTween.delayedCall(0.4f, () => {
				CameraMoveToZoneSelector();
			});
		}
	}

	public void GoToZone1()
	{
		if (CanAct)
		{
			MasterAudio.PlaySoundAndForget("Click");
			CanAct = false;
			ActiveZone = ZoneOne;
			HideZoneSelector();
			LeanTween.delayedCall(0.4f, () => {
				CameraMoveToZone();
			});
		}
	}

	/// <summary>
	/// The Error sound plays both for a locked zone and for any tap during a transition, since
	/// either failing condition reaches the else branch.
	/// </summary>
	public void GoToZone2()
	{
		if (CanAct && GlobalController.Instance.IsZoneUnlocked(MenuZones.Zone2))
		{
			MasterAudio.PlaySoundAndForget("Click");
			CanAct = false;
			ActiveZone = ZoneTwo;
			HideZoneSelector();
			LeanTween.delayedCall(0.4f, () => {
				CameraMoveToZone();
			});
		}
		else
			MasterAudio.PlaySoundAndForget("Error");
	}

	public void GoToZone3()
	{
		if (CanAct && GlobalController.Instance.IsZoneUnlocked(MenuZones.Zone3))
		{
			MasterAudio.PlaySoundAndForget("Click");
			CanAct = false;
			ActiveZone = ZoneThree;
			HideZoneSelector();
			LeanTween.delayedCall(0.4f, () => {
				CameraMoveToZone();
			});
		}
		else
			MasterAudio.PlaySoundAndForget("Error");
	}

	/// <summary>
	/// Inside a zone this returns to the selector. On the selector it hands control to the
	/// PlayMaker state machine through its GoToMenu event.
	/// </summary>
	public void GoBack()
	{
		if (CanAct)
		{
			if (ActiveZone != null)
				GoToZoneSelector();
			else
				GetComponent<PlayMakerFSM>().SendEvent("GoToMenu");
		}
	}
}
