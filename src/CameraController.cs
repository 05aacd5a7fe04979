/*
 * Drives a CameraFollow each late frame while the game is playing. It switches the followed
 * transform between the player and the player's orbit node, eases follow damping back up after
 * each switch, and blends distance and tilt toward one of three zoom presets chosen from the
 * player's state.
 */
using System;
using UnityEngine;

public class CameraController : MonoBehaviour
{
	private Camera RingsCamera;
	public CameraFollow CameraFollow;
	public PlayerController Player;
	public Transform Target;

	private Transform _Target;
	private float _MoveDampening = 5f;

	public float ZoomInValue = 20f;
	public float ZoomOutValue = 35f;
	public float ZoomTime = .5f;
	public float Tilt = -45f;

	public float WinZoom = 15f;
	public float WinTilt = -65f;

	private void Start()
	{
		// Both fields start on the player, so the first LateUpdate sees no target change.
		Target = _Target = Player.PlayerTransform;
		CameraFollow.Follow(Target);
	}

	// Update is called once per frame
	void LateUpdate ()
	{
		if(!Target)
			return;

		if (Target && Singleton<GameController>.Instance.GameState == GameState.Playing && Player)
		{
			// The orbit node is followed only while it exists and the player is in LockToOrbit,
			// OnOrbit or OnGate. Otherwise the player itself is followed.
			if ((Player.PlayerState == PlayerState.LockToOrbit && Player.OrbitNodeGO != null) ||
					(Player.PlayerState == PlayerState.OnOrbit && Player.OrbitNodeGO != null) ||
					(Player.PlayerState == PlayerState.OnGate && Player.OrbitNodeGO != null))
			{
				Target = Player.OrbitNodeGO.transform;
				if (!_Target.Equals(Target))
				{
					// Damping drops to 0.1 on a switch so the camera drifts slowly to the new
					// target, then rises toward 5 by unscaled time. For example, with UnscaledDT
					// 0.02 it goes from 0.1 to about 0.25 in one frame.
					_MoveDampening = CameraFollow.MoveDampening = 0.1f;
					_Target = Target;
					CameraFollow.Follow(Target);
				}
				else 
				if (CameraFollow.MoveDampening < 5)
				{
					_MoveDampening = CameraFollow.MoveDampening;
					_MoveDampening = Mathf.Lerp(_MoveDampening, 5f, 1.5f * (float)Player.UnscaledDT);
					CameraFollow.MoveDampening = _MoveDampening;
				}
			}
			else
			{
				Target = Player.PlayerTransform;
				if (!_Target.Equals(Target))
				{
					_MoveDampening = CameraFollow.MoveDampening = 0.1f;
					_Target = Target;
					CameraFollow.Follow(Target);
				}
				else
				if (CameraFollow.MoveDampening < 5)
				{
					_MoveDampening = CameraFollow.MoveDampening;
					_MoveDampening = Mathf.Lerp(_MoveDampening, 5f, 1.5f * (float)Player.UnscaledDT);
					CameraFollow.MoveDampening = _MoveDampening;
				}
			}

			// Time warp takes precedence over the gate state. ZoomIn changes only the distance and
			// leaves tilt where it was, and CameraFollow later clamps Distance and Tilt to its own
			// limits.
			if (Player.TimeWarpMode)
			{
				ZoomIn();
			}
			else if (Player.PlayerState == PlayerState.OnGate)
			{
				OngateZoom();
			}
			else
			{
				ZoomOut();
			}


		} // END: if (GameController.GameState == GameState.Playing)
	}

	void ZoomIn()
	{
		CameraFollow.Distance = Mathf.Lerp(CameraFollow.Distance, ZoomInValue, ZoomTime*Time.deltaTime);
	}
		
	void ZoomOut()
	{
		CameraFollow.Distance = Mathf.Lerp(CameraFollow.Distance, ZoomOutValue, ZoomTime*Time.deltaTime);
		CameraFollow.Tilt = Mathf.Lerp(CameraFollow.Tilt, Tilt, ZoomTime*Time.deltaTime);
	}

	void OngateZoom()
	{
		CameraFollow.Distance = Mathf.Lerp(CameraFollow.Distance, WinZoom, ZoomTime*Time.deltaTime);
		CameraFollow.Tilt = Mathf.Lerp(CameraFollow.Tilt, WinTilt, ZoomTime*Time.deltaTime);
	}

	public void ResetCamera()
	{
		CameraFollow.Distance = ZoomOutValue;
		CameraFollow.Tilt = Tilt;
	}
}
