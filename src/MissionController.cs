/*
 * Tracks the selected level's mission every frame. Start derives the mission type from which of
 * the goal and the time limit are positive, and shows the timer only for timed missions. It then
 * calls Reset to zero the counters and load the time limit. While the game is in the Playing state
 * and the player is not dead, Update advances LevelProgress and the countdown label, and reports
 * completion or failure once.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;

public class MissionController : Singleton<MissionController>
{
	
	public MissionType MissionType;
	public ObscuredInt EarnedPickups {get;set;}
	public ObscuredFloat TimePlayed = 0;
	public ObscuredBool GameComplete {get;set;}
	public ObscuredFloat LevelProgress {get;set;}

	private Mission CurrMission;
	private ObscuredFloat TimeLeft;

    public TextMeshProUGUI MissionText;
    public GameObject TimerGO;
	private UILabel TimerLbl;

// Use this for initialization
	private void Start () {
		CurrMission = Singleton<GlobalController>.Instance.SelectedLevel.Mission;
		// A goal only means Regular, a time only means Survival, and both mean InTime. If both are
		// zero, MissionType keeps whatever value it already had.
		if (CurrMission.PGoal > 0 && CurrMission.PTime == 0) {
			MissionType = MissionType.Regular;
			TimerGO.SetActive(false);
		}
		else if (CurrMission.PGoal == 0 && CurrMission.PTime > 0) {
			MissionType = MissionType.Survival;
			TimerGO.SetActive(true);
		}
		else if (CurrMission.PGoal > 0 && CurrMission.PTime > 0) {
			MissionType = MissionType.InTime;
			TimerGO.SetActive(true);
		}
		TimerLbl = TimerGO.GetComponentInChildren<UILabel>();
        MissionText.text = CurrMission.Description;
		Reset ();
	}

	private void Update () {
		if (Singleton<GameController>.Instance.GameState == GameState.Playing && Singleton<GameController>.Instance.RealPlayer.PlayerState != PlayerState.Dead) 
		{
			switch (MissionType) {
				case MissionType.Regular:
					// Fraction of the goal reached; for example, 3 of 10 pickups gives 0.3. The
					// float cast keeps the division from being integer division.
					LevelProgress = EarnedPickups / (float) CurrMission.PGoal;
					if (!GameComplete && EarnedPickups >= CurrMission.PGoal) {
						GameComplete = true;
						Singleton<HUDController>.Instance.ReportAlert("Mission Complete", ColorUtils.HexToRGB("FF6600"));
					}
					break;
				case MissionType.Survival:
					// Grows by elapsed time divided by the limit, so with PTime 120 it reaches 1
					// after 120 seconds.
					LevelProgress += Time.deltaTime / CurrMission.PTime;
					TimeLeft -= Time.deltaTime;
					// Clamping holds TimeLeft at exactly 0, which the equality check below depends
					// on.
					TimeLeft = Mathf.Clamp(TimeLeft, 0, 99999);
					// Shows minutes and seconds; for example, 125.4 seconds reads 02:05.
					TimerLbl.text = Mathf.Floor(TimeLeft / 60).ToString("00") + ":" + Mathf.Floor(TimeLeft % 60).ToString("00");
					if (!GameComplete && TimeLeft == 0) {
						GameComplete = true;
						Singleton<HUDController>.Instance.ReportAlert("Mission Complete", ColorUtils.HexToRGB("FF6600"));
					}
					break;
				case MissionType.InTime:
					// Progress and the countdown stop changing once the mission is complete.
					if (!GameComplete) {
						LevelProgress = EarnedPickups / (float)CurrMission.PGoal;
						TimeLeft -= Time.deltaTime;
						TimeLeft = Mathf.Clamp(TimeLeft, 0, 99999);
						TimerLbl.text = Mathf.Floor(TimeLeft / 60).ToString("00") + ":" + Mathf.Floor(TimeLeft % 60).ToString("00");
					}
					if (!GameComplete && EarnedPickups >= CurrMission.PGoal && TimeLeft > 0) {
						GameComplete = true;
						Singleton<HUDController>.Instance.ReportAlert("Mission Complete", ColorUtils.HexToRGB("FF6600"));
					} else if (!GameComplete && TimeLeft == 0) {
						Singleton<GameController>.Instance.RealPlayer.KillPlayer();
						Singleton<HUDController>.Instance.ReportAlert("Out of time \n Mission Failed", Color.red);
					}
					break;
			}
			Singleton<GlobalController>.Instance.Player.TimePlayed += Time.deltaTime;
		}
	}
	
	public void Reset() {
		EarnedPickups = 0;
		LevelProgress = 0f;
		TimePlayed = 0;
		GameComplete = false;
		// The countdown starts from the mission's time limit, which is zero for Regular missions.
		TimeLeft = CurrMission.PTime;
	}
}
