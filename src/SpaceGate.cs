/*
 * Polls GameController each frame and shows the gate object once the game is complete. While the
 * game is not complete it keeps the gate hidden and resets its flags. It turns on the warp
 * animation once when the real player reaches the OnGate state.
 */
using UnityEngine;

public class SpaceGate : MonoBehaviour
{

    private float baseEmissionRate = 0;
    private bool GateVisible = false;
    private bool GateInPlayed = false;

    public GameObject OnOff;
    public GameObject warpanim;

    void Start()
    {
        Init();
    }

    /// <summary>
    /// Hides both objects; Update only ever activates warpanim, so this is the only place it is
    /// turned off.
    /// </summary>
    public void Init()
    {
        OnOff.SetActive(false);
        GateVisible = false;
        
        warpanim.SetActive(false);
    }

    void Update()
    {
        if (Singleton<GameController>.Instance.GameComplete && !GateVisible)
        {
            GateVisible = true;
            OnOff.SetActive(true);
        }
        else if (!Singleton<GameController>.Instance.GameComplete)
        {
            OnOff.SetActive(false);
            GateVisible = false;
            GateInPlayed = false;
        }
        
        if (!GateInPlayed && Singleton<GameController>.Instance.RealPlayer.PlayerState == PlayerState.OnGate)
        {
            GateInPlayed = true;
            warpanim.SetActive(true);
        }
    }

}
