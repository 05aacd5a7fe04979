/*
 * Tracks whether a spawner's mine is alive. ActivateTimer, called when the mine explodes, starts a
 * countdown in FixedUpdate from the value given to SetTimer. ActivationDelay holds the time left.
 * The slot frees at zero or when the real player dies, so MineManager's next cycle can spawn a new
 * mine.
 */
using UnityEngine;

public class MineSpawner: MonoBehaviour {
	
	public float ActivationRadius = 10f;
	public float ActivationDelay = 1f;
	public bool IsMineActive { get; set; }
	public Transform cTransform { get; set; }
	private float cActivationDelay;
	bool TimerActivated = false;
	
	void Awake () {
		cTransform = transform;
	}

	void FixedUpdate () {
		
		if (TimerActivated)
		{
			ActivationDelay -= Time.deltaTime;
			ActivationDelay = Mathf.Clamp(ActivationDelay, 0f, 9999f);
			
			if (ActivationDelay == 0 || GameController.Instance.RealPlayer.PlayerState == PlayerState.Dead)
			{
				ActivationDelay = 0f;
				TimerActivated = false;
				IsMineActive = false;
			}
		}
	}
	
	void OnDrawGizmos() {
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(this.transform.position, ActivationRadius);
	}

	public void SetTimer(float time) {
		cActivationDelay = time;
		ActivationDelay = cActivationDelay;
	}

	public void ActivateTimer() {
		TimerActivated = true;
		ActivationDelay = cActivationDelay;
	}
}
