/*
 * Turns Tapjoy virtual currency into in-game credits and holds the Game Store offer wall
 * placement. Tapjoy and placement events are subscribed in OnEnable and removed in OnDisable. A
 * balance check spends the whole reported amount and queues it; it runs in Start when already
 * connected and five seconds after each resume, and an earned-currency event does the same. Each
 * spend response takes one pending amount, credits it through GlobalController and shows a dialog,
 * while a failed spend drops one. The offer wall is requested in Start and on resume and is shown
 * through showTapjoyOffers.
 */
using UnityEngine;
using System.Collections;
using TapjoyUnity;
using TapjoyUnity.MiniJSON;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class TapJoyGame : MonoBehaviour
{
    /// <summary>
    /// Created in Start, so it is null until then, and OnApplicationPause checks for that.
    /// </summary>
    public TJPlacement offerWallPlacement;
    // One pending amount per spend request, in the order the spend responses arrive.
    Queue<ObscuredInt> pointsToConsume = new Queue<ObscuredInt>();

    void OnEnable()
    {
        // Every subscription here has a matching removal in OnDisable, so the two lists must
        // change together.
        Debug.Log("C#: Awaking and adding Tapjoy Events");
        Tapjoy.OnConnectSuccess += HandleTapjoyConnectSuccess;
        Tapjoy.OnConnectFailure += HandleTapjoyConnectFailed;
        Tapjoy.OnViewWillOpen += HandleViewWillOpen;
        Tapjoy.OnViewDidOpen += HandleViewDidOpen;
        Tapjoy.OnViewWillClose += HandleViewWillClose;
        Tapjoy.OnViewDidClose += HandleViewDidClose;

        TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
        TJPlacement.OnContentReady += HandlePlacementContentReady;
        TJPlacement.OnContentShow += HandlePlacementContentShow;
        TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
        TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
        TJPlacement.OnRewardRequest += HandleOnRewardRequest;

        Tapjoy.OnAwardCurrencyResponse += HandleAwardCurrencyResponse;
        Tapjoy.OnAwardCurrencyResponseFailure += HandleAwardCurrencyResponseFailure;
        Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
        Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;
        Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
        Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
        Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;

        Tapjoy.OnVideoStart += HandleVideoStart;
        Tapjoy.OnVideoError += HandleVideoError;
        Tapjoy.OnVideoComplete += HandleVideoComplete;

    }

    // Use this for initialization
    void Start()
    {
        // Content and balance are requested here only when Tapjoy is already connected. Otherwise
        // this class sends its first request on the next resume.
        offerWallPlacement = TJPlacement.CreatePlacement("Game Store");
        if (Tapjoy.IsConnected)
        {
            GetCurrencyBalance();
            offerWallPlacement.RequestContent();
        }
    }

    void OnDisable()
    {
        Debug.Log("C#: Disabling and removing Tapjoy Events");
        Tapjoy.OnConnectSuccess -= HandleTapjoyConnectSuccess;
        Tapjoy.OnConnectFailure -= HandleTapjoyConnectFailed;
        Tapjoy.OnViewWillOpen -= HandleViewWillOpen;
        Tapjoy.OnViewDidOpen -= HandleViewDidOpen;
        Tapjoy.OnViewWillClose -= HandleViewWillClose;
        Tapjoy.OnViewDidClose -= HandleViewDidClose;

        TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
        TJPlacement.OnContentReady -= HandlePlacementContentReady;
        TJPlacement.OnContentShow -= HandlePlacementContentShow;
        TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
        TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
        TJPlacement.OnRewardRequest -= HandleOnRewardRequest;

        Tapjoy.OnAwardCurrencyResponse -= HandleAwardCurrencyResponse;
        Tapjoy.OnAwardCurrencyResponseFailure -= HandleAwardCurrencyResponseFailure;
        Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
        Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;
        Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
        Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;
        Tapjoy.OnEarnedCurrency -= HandleEarnedCurrency;

        Tapjoy.OnVideoStart -= HandleVideoStart;
        Tapjoy.OnVideoError -= HandleVideoError;
        Tapjoy.OnVideoComplete -= HandleVideoComplete;
    }


    void OnApplicationPause(bool pauseStatus)
    {
        // A false pauseStatus means the app is resuming, and only that case acts.
        if (!pauseStatus)
        {
            if (offerWallPlacement != null)
            {
                Debug.Log("Game Unpaused");
                offerWallPlacement.RequestContent();
                // Started by name, so the string must match the coroutine method. Each resume
                // starts another delayed balance check.
                StartCoroutine("GetWaitCurrencyBalance");
            }
        }
    }


    private IEnumerator GetWaitCurrencyBalance()
    {
        // The balance request goes out five seconds after the resume, not at once.
        yield return new WaitForSeconds(5.0f);
        
        Debug.Log("Get Points From Coroutine");
        Tapjoy.GetCurrencyBalance();
    }

    #region Tapjoy Methods

    /// <summary>
    /// The balance comes back later through HandleGetCurrencyBalanceResponse, which spends and
    /// credits it.
    /// </summary>
    public void GetCurrencyBalance()
    {
        Tapjoy.GetCurrencyBalance();
    }

    #endregion

    #region Tapjoy Delegate Methods

    public void HandleTapjoyConnectSuccess()
    {
        Debug.Log("Tapjoy: Connect Success");
    }

    public void HandleTapjoyConnectFailed()
    {
        Debug.Log("Tapjoy: Connect Failed");
    }

    public void HandleViewWillOpen(int viewType)
    {
        Debug.Log("C#: HandleViewWillOpen, viewType: " + viewType);
    }

    public void HandleViewDidOpen(int viewType)
    {
        Debug.Log("C#: HandleViewDidOpen, viewType: " + viewType);
    }

    public void HandleViewWillClose(int viewType)
    {
        Debug.Log("C#: HandleViewWillClose, viewType: " + viewType);
    }

    public void HandleViewDidClose(int viewType)
    {
    }

    /* TJPlacement Delegate Methods */

    public void HandlePlacementRequestSuccess(TJPlacement placement)
    {
        // All three branches only log. The Game Store placement and any other placement with
        // content produce the same message.
        if (placement.GetName().Equals("Game Store") && placement.IsContentAvailable())
        {
            Debug.Log("C#: Content available for " + placement.GetName());
        }
        else if (placement.IsContentAvailable())
        {
            Debug.Log("C#: Content available for " + placement.GetName());
        }
        else
        {
            Debug.Log("C#: No content available for " + placement.GetName());
        }
    }

    public void HandlePlacementRequestFailure(TJPlacement placement, string error)
    {
        Debug.Log("C#: HandlePlacementRequestFailure");
        Debug.Log("C#: Request for " + placement.GetName() + " has failed because: " + error);
    }

    public void HandlePlacementContentReady(TJPlacement placement)
    {
        Debug.Log("C#: HandlePlacementContentReady");
        // Nothing is done when content is available; only the empty case logs.
        if (placement.IsContentAvailable())
        {
        }
        else
        {
            Debug.Log("C#: no content");
        }
    }
    public void HandlePlacementContentShow(TJPlacement placement)
    {
    }

    public void HandlePlacementContentDismiss(TJPlacement placement)
    {
    }

    private void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId)
    {
        // Purchase and reward requests are marked completed without granting anything here.
        // Credits come only through the spend-response path.
        request.Completed();
    }

    private void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity)
    {
        request.Completed();
    }

    public void HandleAwardCurrencyResponse(string currencyName, int balance)
    {
    }

    public void HandleAwardCurrencyResponseFailure(string error)
    {
    }

    public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
    {
        Debug.Log("C#: HandleGetCurrencyBalanceResponse: currencyName: " + currencyName + ", balance: " + balance);

        // A zero or negative balance does nothing. For example, a balance of 150 calls
        // SpendCurrency(150) and queues 150 in pointsToConsume. The spend response then takes it
        // off the queue and adds 150 credits.
        if (balance > 0) {
            Tapjoy.SpendCurrency(balance);
            // The spend response arrives later through an event. A newer balance or earned event
            // queues its own amount behind this one.
            pointsToConsume.Enqueue((ObscuredInt)balance);
        }
    }

    public void HandleGetCurrencyBalanceResponseFailure(string error)
    {
        Debug.Log("C#: HandleGetCurrencyBalanceResponseFailure: " + error);
    }

    public void HandleSpendCurrencyResponse(string currencyName, int balance)
    {
        Debug.Log("C#: HandleSpendCurrencyResponse: currencyName: " + currencyName + ", balance: " + balance);
        // Each response credits the amount of its own request once. A spend response with
        // nothing pending shows no message.
        if (pointsToConsume.Count > 0)
        {
            // The credited amount is the queued one. The response's balance argument is only
            // logged.
            ObscuredInt points = pointsToConsume.Dequeue();
            Singleton<GlobalController>.Instance.AddCredits(points);
            MasterAudio.PlaySoundAndForget("SkillLearned", 1f, null, 0f, null);
            Singleton<DialogController>.Instance.DialogMessage = "You have earned " + points.ToString() + " credits.";
            Singleton<DialogController>.Instance.ShowDlg();
        }
    }

    public void HandleSpendCurrencyResponseFailure(string error)
    {
        Debug.Log("C#: HandleSpendCurrencyResponseFailure: " + error);
        // The failed request's amount was not spent, so nothing is credited for it.
        if (pointsToConsume.Count > 0)
            pointsToConsume.Dequeue();
    }

    public void HandleEarnedCurrency(string currencyName, int amount)
    {
        Debug.Log("C#: HandleEarnedCurrency: currencyName: " + currencyName + ", amount: " + amount);

        // Same path as a positive balance: the earned amount is spent at once and queued, so
        // HandleSpendCurrencyResponse credits it. Zero or negative amounts are ignored.
        if (amount > 0)
        {
            Tapjoy.SpendCurrency(amount) ;
            pointsToConsume.Enqueue((ObscuredInt)amount);
        }

    }



    public void HandleVideoStart()
    {
        Debug.Log("C#: HandleVideoStarted");
    }

    public void HandleVideoError(string status)
    {
        Debug.Log("C#: HandleVideoError, status: " + status);
    }

    public void HandleVideoComplete()
    {
        Debug.Log("C#: HandleVideoComplete");
    }
    #endregion

    #region Tapjoy Placements Methods
    public bool showTapjoyOffers()
    {
        // Returns false without showing anything when content is not ready, so the caller can
        // react. This needs Start to have created the placement.
        if (offerWallPlacement.IsContentReady())
        {
            offerWallPlacement.ShowContent();
            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion
}
