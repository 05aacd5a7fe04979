/*
 * Gives each MineSpawner in the scene one mine at a time. InitMineManager collects every object
 * tagged MineSpawner, gives each a respawn time of CycleTime, spawns the first mines and starts a
 * loop. That loop tops up every free spawner each CycleTime seconds. Mine speed and turn rate
 * scale with the real player's: a MaxSpeed of 10 with SpeedModifier 0.2 gives 12. InitMineManager
 * should run once, since it adds to the list and starts a new loop on every call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class MineManager : MonoBehaviour {
	
	public float CycleTime = 10f;
	public float MineLifetime = 7f;
	public float SpeedModifier = 0.2f;
	public float TurnSpeedModifier = 0.5f;
	public float ActivationDelay = 1f;
	public float MineEnergy = 100f;
	private List<MineSpawner> MinesSpawners;

	void Awake () {
		MinesSpawners = new List<MineSpawner> ();
	}

	public void InitMineManager () {
		List<GameObject> Spawners = new List<GameObject>(GameObject.FindGameObjectsWithTag("MineSpawner"));
		
		if (Spawners.Count > 0)
		{
			for (int i = 0; i < Spawners.Count; i++)
			{
				MinesSpawners.Add (Spawners[i].GetComponent<MineSpawner>());
				Spawners[i].GetComponent<MineSpawner>().SetTimer(CycleTime);
			}

			InitMines ();
			StartCoroutine ("MinesWatcher");
		}
	}

	public IEnumerator MinesWatcher() {
		while (true) {
			yield return new WaitForSeconds(CycleTime);
			InitMines ();
		}
	}

	/// <summary>
	/// Marking the spawner busy before InitMine keeps the next cycle from spawning a second mine
	/// there.
	/// </summary>
	void InitMines () {
		for (int i = 0; i < MinesSpawners.Count; i++)
		{
			if (!MinesSpawners[i].IsMineActive)
			{
				Transform mine = PoolManager.Pools["Mines"].Spawn("Mine", MinesSpawners[i].cTransform.position, Quaternion.identity);
				Mine mineScript = mine.GetComponent<Mine>();
				mineScript.ParentSpawner = MinesSpawners[i];
				mineScript.MineLifetime = MineLifetime;
				mineScript.ActivationDelay = ActivationDelay;
				mineScript.velocity.y = GameController.Instance.RealPlayer.MaxSpeed + (GameController.Instance.RealPlayer.MaxSpeed * SpeedModifier);
				mineScript.TurningSpeed = GameController.Instance.RealPlayer.TurningSpeed + (GameController.Instance.RealPlayer.TurningSpeed * TurnSpeedModifier);
				mineScript.MineEnergy = MineEnergy;
				MinesSpawners[i].IsMineActive = true;
				mineScript.InitMine();
			}
		}
	}
}
