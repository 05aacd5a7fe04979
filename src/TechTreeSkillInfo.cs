/*
 * Fills the skill detail panel that the manager slides in. SetSkillIds stores the ids and calls
 * UpdateInfo. UpdateInfo empties both grids, rebuilds bonus rows and prerequisite rows from the
 * skill data, lays them out, and chooses between the Acquire and Learned buttons. The manager
 * calls UpdateInfo again after a successful learn, so it must be repeatable; clearing first keeps
 * rows from piling up.
 */
using TMPro;
using UnityEngine;

//------------------------------------------------------
public class TechTreeSkillInfo : MonoBehaviour {
	public int ShipId = 1;
	public int SkillId = 1;
	
	public UISprite SkillIco;
	public TextMeshPro SkillName;
	public TextMeshProUGUI SkillDescription;
	public TextMeshPro SkillEnergy;
	public TextMeshPro SkillExp;
	
	public GameObject RSkillPrefab;
	public GameObject SkillBonusPrefab;
	
	public UIGrid RSkillGrid;
	public UIGrid SkillBonusGrid;
	
	public Color ActiveSkillColor;
	public Color InactiveSkillColor;
	public Color ActiveAcquireColor;
	public Color InactiveAcquireColor;
	
	public GameObject AcquireBtn;
	public GameObject LearnedBtn;
	
	/// <summary>
	/// Unlock state as of the last UpdateInfo, used to choose the buttons.
	/// </summary>
	private bool IsSkillUnlocked;
	
	//------------------------------------
	// PRIVATE METHODS
	//------------------------------------
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	//------------------------------------
	// PUBLIC METHODS
	//------------------------------------
	public void SetSkillIds(int ShipId,int SkillId) {
		this.ShipId = ShipId;
		this.SkillId = SkillId;
		
		UpdateInfo();
	}
	
	public void UpdateInfo() {
		ClearGrids();
		
		IsSkillUnlocked = Singleton<GlobalController>.Instance.Player.IsSkillUnlocked(ShipId,SkillId);
		
		ShipSkill Skill = Singleton<GlobalController>.Instance.GetShip(ShipId).GetSkill(SkillId);
		
		// The panel always shows the enabled icon, whatever the unlock state.
		SkillIco.spriteName = Skill.SkillEnabledIco;
		SkillName.text = Skill.SkillName;
		SkillDescription.text = Skill.SkillDescription;
		// The wider format groups up to twelve digits in threes, so 1234567 gives "1 234 567" once
		// Trim removes the spaces left by empty groups.
		SkillEnergy.text = Skill.SkillRequiredEnergy.ToString("### ### ### ###").Trim();
		SkillExp.text = Skill.SkillRequiredExp.ToString("### ### ### ###").Trim();
		
		foreach(ShipSkillBonus SkillBonus in Skill.ShipSkillBonuses) {
			GameObject SkillBonusGO = NGUITools.AddChild(SkillBonusGrid.gameObject,SkillBonusPrefab);
			SkillBonusGO.GetComponent<TextMeshPro>().text = SkillBonus.BonusName;
		}
		
		// Each prerequisite row takes its icon and text color from whether the player has that
		// prerequisite.
		foreach(int RS in Skill.RequiredSkillsIds) {
			ShipSkill TS = Singleton<GlobalController>.Instance.GetShip(ShipId).GetSkill(RS);
			bool TIsSkillUnlocked = Singleton<GlobalController>.Instance.Player.IsSkillUnlocked(ShipId,RS);
			
			GameObject RSkillGO = NGUITools.AddChild(RSkillGrid.gameObject,RSkillPrefab);
			RSkillGO.GetComponentInChildren<TextMeshPro>().text = TS.SkillName;
			if(TIsSkillUnlocked) {
				RSkillGO.GetComponentInChildren<UISprite>().spriteName = TS.SkillEnabledIco;
				RSkillGO.GetComponentInChildren<TextMeshPro>().color = ActiveSkillColor;
			} else {
				RSkillGO.GetComponentInChildren<UISprite>().spriteName = TS.SkillDisabledIco;
				RSkillGO.GetComponentInChildren<TextMeshPro>().color = InactiveSkillColor;
			}
		}
		
		// Lays out the rows added above.
		SkillBonusGrid.Reposition();
		RSkillGrid.Reposition();
		
		if(!IsSkillUnlocked) {
			// Acquire shows only for a locked skill that SkillCanBeLearned allows, Learned shows
			// only for an unlocked skill, and a locked skill that cannot yet be learned shows
			// neither.
			if(Singleton<GlobalController>.Instance.SkillCanBeLearned(ShipId,SkillId)) {
				AcquireBtn.SetActive(true);
			} else {
				AcquireBtn.SetActive(false);
			}
			LearnedBtn.SetActive(false);
		} else {
			AcquireBtn.SetActive(false);
			LearnedBtn.SetActive(true);
		}
		
	} // UpdateInfo
	
	public void ClearGrids() {
		// The loop always removes child 0, so it depends on NGUITools.Destroy taking the child off
		// the grid at once; childCount must fall on every pass for the loop to end.
		while(SkillBonusGrid.transform.childCount > 0) {
			NGUITools.Destroy(SkillBonusGrid.transform.GetChild(0).gameObject);
		}
		while(RSkillGrid.transform.childCount > 0) {
			NGUITools.Destroy(RSkillGrid.transform.GetChild(0).gameObject);
		}
		
		SkillBonusGrid.Reposition();
		RSkillGrid.Reposition();
	} // ClearGrids
} // TechTreeSkillInfo
