/*
 * Drives one skill node of the tree. Awake finds the manager by scene object name, Start fills the
 * name, icon, energy and experience labels from GlobalController's ship and skill data, and each
 * LateUpdate polls whether the player has unlocked the skill. Once unlocked, the node switches to
 * its learned look a single time. Nodes without NameGO skip all label work but still expose
 * ConnectionColor from the manager's colors. Getters fall back to placeholders when the player or
 * ship is missing.
 */
using System;
using TMPro;
using UnityEngine;

//------------------------------------------------------
public class TechTreeNode : MonoBehaviour {
	public int ShipId = 0;
	public int SkillId = 0;
	
	public GameObject NameGO;
	private TextMeshPro NameLabel;
	
	public GameObject IcoGO;
	private UISprite Ico;
	
	public GameObject EnergyGO;
	private TextMeshPro EnergyLabel;
	
	public GameObject ExpGO;
	private TextMeshPro ExpLabel;
	
	public GameObject LearnGrp;
	
	private TechTreeManager TechTreeManager;
	/// <summary>
	/// Latches the learned look so it is applied once; it is never reset, so a node does not go
	/// back to looking locked.
	/// </summary>
	private bool _Done = false;
	
	//------------------------------------
	// PROPERTIES
	//------------------------------------
	public bool IsSkillUnlocked {
		get {
			// With no player loaded the skill counts as locked.
			if(Singleton<GlobalController>.Instance.Player != null) {
				return Singleton<GlobalController>.Instance.Player.IsSkillUnlocked(ShipId,SkillId);
			} else {
				return false;
			}
		}
	} // IsSkillUnlocked
	
	public bool IsSkillLocked {
		get {
			if(Singleton<GlobalController>.Instance.Player != null) {
				return !Singleton<GlobalController>.Instance.Player.IsSkillUnlocked(ShipId,SkillId);
			} else {
				return true;
			}
		}
	} // IsSkillLocked
	
	public Color ConnectionColor {
		get {
			// Unlocked gives the manager's EnabledColor and locked gives DisabledColor; gray is
			// used only when there is no player.
			if(Singleton<GlobalController>.Instance.Player != null) {
				
				if(Singleton<GlobalController>.Instance.Player.IsSkillUnlocked(ShipId,SkillId)) {
					return TechTreeManager.EnabledColor;
				} else {
					return TechTreeManager.DisabledColor;
				}
				
			} else {
				return Color.gray;
			}
		}
	} // ConnectionColor
	
	public string SkillName {
		get {
			if(Singleton<GlobalController>.Instance.GetShip(ShipId) != null) {
				return Singleton<GlobalController>.Instance.GetShip(ShipId).GetSkill(SkillId).SkillName;
			} else {
				return "SkillName";
			}
		}
	} // SkillName

	public string SkillEnergy {
		get {
			if(Singleton<GlobalController>.Instance.GetShip(ShipId) != null) {
				// The "### ###" format drops leading zeros and keeps the space literal, so 1500
				// gives "1 500" and 1234567 gives "1234 567"; zero formats to a lone space, which
				// Trim reduces to an empty string.
				return Singleton<GlobalController>.Instance.GetShip(ShipId).GetSkill(SkillId).SkillRequiredEnergy.ToString("### ###").Trim();
			} else {
				return "0";
			}
		}
	} // SkillEnergy

	public string SkillExp {
		get {
			if(Singleton<GlobalController>.Instance.GetShip(ShipId) != null) {
				return Singleton<GlobalController>.Instance.GetShip(ShipId).GetSkill(SkillId).SkillRequiredExp.ToString("### ###").Trim();
			} else {
				return "0";
			}
		}
	} // SkillExp

	public string SkillIco {
		get {
			// Unlocked skills show the enabled sprite and locked ones the disabled sprite;
			// "R1_skill_d" is used only when the ship lookup returns null.
			if(IsSkillUnlocked) {
				return Singleton<GlobalController>.Instance.GetShip(ShipId).GetSkill(SkillId).SkillEnabledIco;
			} else {
				if(Singleton<GlobalController>.Instance.GetShip(ShipId) != null) {
					return Singleton<GlobalController>.Instance.GetShip(ShipId).GetSkill(SkillId).SkillDisabledIco;
				} else {
					return "R1_skill_d";
				}
			}
		}
	} // SkillIco
	
	//------------------------------------
	// PRIVATE METHODS
	//------------------------------------
	void Awake() {
		// Needs an active object named "TechTree Panel" at Awake, since GameObject.Find only
		// returns active objects.
		TechTreeManager = GameObject.Find("TechTree Panel").GetComponent<TechTreeManager>();
		
		if(NameGO != null) {
			NameLabel = NameGO.GetComponent<TextMeshPro>();
			Ico = IcoGO.GetComponent<UISprite>();
			// Uses the first TextMeshPro found on the object or its children.
			EnergyLabel = EnergyGO.GetComponentsInChildren<TextMeshPro>()[0];
			ExpLabel = ExpGO.GetComponentsInChildren<TextMeshPro>()[0];
		}
	} // Awake
	
	// Use this for initialization
	void Start () {
		if(NameGO != null) {
			NameLabel.text = SkillName;
			Ico.spriteName = SkillIco;
			EnergyLabel.text = SkillEnergy;
			ExpLabel.text = SkillExp;
		}
	} // Start
	
	// LateUpdate is called once per frame
	void LateUpdate() {
		// Unlocks are picked up by polling every frame; after the latch is set the check does
		// nothing.
		UpdateState();
	} // LateUpdate
	
	//------------------------------------
	// PUBLIC METHODS
	//------------------------------------
	public void ShowSkillInfo() {
		TechTreeManager.ShowSkillInfo(ShipId,SkillId);
	} // ShowSkillInfo
	
	private void UpdateState() {
		if(NameGO != null) {
			// Hides both cost labels, shows LearnGrp and refreshes the icon, which now resolves to
			// the enabled sprite.
			if(!_Done && IsSkillUnlocked) {
				EnergyGO.SetActive(false);
				ExpGO.SetActive(false);
				LearnGrp.SetActive(true);
				Ico.spriteName = SkillIco;
				_Done = true;
			}
		}
	} // UpdateState

} // TechTreeNode
