/*
 * Landing node that finds the player by the "Player" tag at start and reacts to the player's state
 * each frame. While the player is on the orbit and the node is Locked, it eases the player's local
 * rotation toward 270° or 90° about Z and spins itself at RPM full turns per second. While the
 * player is locking on, it aims its up axis at the player instead. StartAcceleration ramps RPM and
 * plays a charge-up sound, and StopAcceleration cancels both and zeroes the speed.
 */
using UnityEngine;

public class OrbitLandingNode : MonoBehaviour
{
    PlayerController Player;
    bool IsPaused = false;
    Transform cTransform;
    float AccVal;
    bool AnimStarted;

    Quaternion NrotationTo = Quaternion.Euler(0, 0, 90);
    Quaternion rotationTo = Quaternion.Euler(0, 0, 270);

    public bool Clockwise { get; set; }

    public bool Locked { get; set; }

    public float RPM { get; set; }

    PlaySoundResult psr;

    void Awake()
    {
        cTransform = transform;
    }

    // Use this for initialization
    void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Player.PlayerState == PlayerState.OnOrbit && Locked)
        {
            if (Clockwise)
            {
                Player.PlayerTransform.localRotation = Quaternion.Lerp(Player.PlayerTransform.localRotation, rotationTo, 2 * Time.deltaTime);
                // Both branches push RPM away from zero in its own sign, because StartAcceleration
                // negates the ramp target when clockwise. The step is added every frame, so the
                // total gain depends on frame count.
                RPM -= AccVal;
            }
            else
            {
                Player.PlayerTransform.localRotation = Quaternion.Lerp(Player.PlayerTransform.localRotation, NrotationTo, 2 * Time.deltaTime);
                RPM += AccVal;
            }
            
            cTransform.Rotate(Vector3.forward, RPM * Time.deltaTime * 360);
        }
        else if (Player.PlayerState == PlayerState.LockToOrbit)
        {
            Vector3 Dirr = Player.PlayerTransform.position - cTransform.position;
            Dirr.Normalize();
            // Subtracting 90 turns the node's up axis toward the player. For example, a player
            // straight above gives 90°, so the rotation is 0.
            float Angle = Mathf.Atan2(Dirr.y, Dirr.x) * Mathf.Rad2Deg;
            cTransform.rotation = Quaternion.Euler(0f, 0f, Angle - 90);
        } 

    }

    public void StartAcceleration()
    {
        if (!AnimStarted)
        {
            AccVal = 0;
            AnimStarted = true;
            // The ramp target is 3.5% of the current RPM, so RPM 2 reaches a step of 0.07 per
            // frame after two seconds. AnimStarted blocks a restart until StopAcceleration clears
            // it.
            float SpeedToAdd = RPM * 0.035f;
            if (Clockwise)
            {
                SpeedToAdd = -SpeedToAdd;
            }
            LeanTween.value(gameObject, alpha => AccVal = alpha, 0f, SpeedToAdd, 2f).setEase(LeanTweenType.linear).setOnComplete(() => {
                AccVal = 0;
            });

            psr = MasterAudio.PlaySound3DFollowTransform("ChargeUp", cTransform);
            if (psr != null)
            {
                if (psr.SoundPlayed)
                {
                    // MaxCharge plays only if the charge-up actually played and the node is still
                    // Locked when it ends.
                    psr.ActingVariation.SoundFinished += StartPlayMaxCharge;
                }
            }
        }
    }

    void StartPlayMaxCharge()
    {
        if (Locked)
        {
            MasterAudio.PlaySound3DFollowTransform("MaxCharge", cTransform);
        }        
    }
    public void StopAcceleration()
    {
        MasterAudio.StopAllSoundsOfTransform(cTransform);
        LeanTween.cancel(gameObject);

        AccVal = 0;
        RPM = 0;
        AnimStarted = false;
    }
    void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;        
        Gizmos.DrawRay(new Ray(transform.position, transform.up ));
    }
}
