/*
 * On each enable, looks up the GameStore StoreProxy and recalculates unlockables.
 */
using UnityEngine;

public class StorePanel : MonoBehaviour
{
    private StoreProxy StoreProxy;

    private void OnEnable()
    {
        StoreProxy = GameObject.Find("GameStore").GetComponent<StoreProxy>();
        StoreProxy.RecalculateUnlockable();
    }

}
