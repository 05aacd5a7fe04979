/*
 * Connects to the Android billing plugin, shows store prices and grants purchases only after a
 * remote check. Awake loads the store, OnBillingConnected requests product details, and
 * OnRetrieveProductsFinised fills the price labels and resubmits every owned purchase through
 * QBC.API.CheckSKU. New purchases from Purchase reach the same check via OnProductPurchased.
 * OnIapCheck receives the verdict as an IapCheckEvent. Valid iap_1 to iap_3 are consumed and
 * granted in OnProcessingConsumeProduct only once the consume succeeds, while iap_5 to iap_9 are
 * granted at once through StoreProxy. Each grant is reported to Business and Tapjoy.
 */
using System;
using UnityEngine;
using TapjoyUnity;
using Newtonsoft.Json;

using QBC;
using GA.API;

public class AndroidStoreManager : MonoBehaviour
{
	/// <summary>
	/// Static, so it is shared by every instance and keeps its value across scene loads. It becomes
	/// true only when product details were retrieved successfully, and nothing in this class sets
	/// it back to false.
	/// </summary>
	public static bool _isInited = false;

	// IAP
	public GameObject Iap1GO;
	/// <summary>
	/// Price labels. Each one that is matched receives the store's price and currency code on two
	/// lines.
	/// </summary>
	public UILabel Iap1Label;
	public GameObject Iap2GO;
	public UILabel Iap2Label;

	public GameObject Iap3GO;
	public UILabel Iap3Label;

	public GameObject Iap4GO;
	public UILabel Iap4Label;

	public GameObject Iap5GO;
	public UILabel Iap5Label;

	public GameObject Iap6GO;
	public UILabel Iap6Label;

	public GameObject Iap7GO;
	public UILabel Iap7Label;

	public GameObject Iap8GO;
	public UILabel Iap8Label;

	public GameObject Iap9GO;
	public UILabel Iap9Label;

	/// <summary>
	/// Anti-cheat booleans read by CheckShips, where a false value means the matching ship purchase
	/// is not counted as owned.
	/// </summary>
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredBool iap5 = false;
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredBool iap6 = false;
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredBool iap7 = false;
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredBool iap8 = false;
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredBool iap9 = false;

	// StoreProxy
	private StoreProxy StoreProxy;

	/// <summary>
	/// The listener is attached only while the component is enabled, so a check result raised while
	/// it is disabled is not handled here.
	/// </summary>
	private void OnEnable()
	{
		QBCEvents.instance.AddListener<IapCheckEvent>(OnIapCheck);
	}

	private void OnDisable()
	{
		// Remove Listener
		QBCEvents.instance.RemoveListener<IapCheckEvent>(OnIapCheck);
	}

	// Subscribe for events
	private void OnIapCheck(IapCheckEvent e)
	{
		// A transport or server error skips decryption and only shows the support dialog. Nothing
		// is granted or consumed.
		if (e.ErrorInfo != null)
		{
			Debug.Log("Failed to check IAP:" + e.ErrorInfo.ErrorMessage);
			this.StoreProxy.ShowDialog("Unable to verify purchase. Try to restart application or contact support service.");
		}
		else
		{
			try
			{
				// The answer is XOR-decrypted with a fixed key before JSON parsing. A bad decrypt
				// or malformed JSON throws and lands in the catch below.
				string decryptAnswer = QBC.QBCImpl.XORdecrypt(e.Answer, "nqcheck");
				var answer = JsonConvert.DeserializeObject<QBCIap>(decryptAnswer);
				Debug.Log("Check Answer:" + decryptAnswer);
				// Only an answer the server marked valid grants anything. A valid answer whose SKU
				// is not listed below, such as iap_4, is silently ignored.
				if (answer.Valid)
				{
					switch (answer.SKU)
					{
						// The three consumables are not granted here. Consume asks the plugin to
						// consume the item, and the reward is given in OnProcessingConsumeProduct
						// when OnProductConsumed reports success.
						case "iap_1":
							// Consume product after we check it's properly signed
							Consume(answer.SKU);
							break;
						case "iap_2":
							Consume(answer.SKU);
							break;
            case "iap_3":
              // Consume product after we check it's properly signed
              Consume(answer.SKU);
              break;
            case "iap_5":
							StoreProxy.ExecuteIAP5();
							// The Business amount is a whole number paired with the decimal price
							// sent to Tapjoy, for example 100 with 0.99 here.
							Business.NewEvent("IAP:iap_5", "USD", 100);
							Tapjoy.TrackPurchase(answer.SKU, "USD", 0.99d);
							break;
						case "iap_6":
							StoreProxy.ExecuteIAP6();
							Business.NewEvent("IAP:iap_6", "USD", 300);
							Tapjoy.TrackPurchase(answer.SKU, "USD", 2.99d);
							break;
						case "iap_7":
							StoreProxy.ExecuteIAP7();
							Business.NewEvent("IAP:iap_7", "USD", 500);
							Tapjoy.TrackPurchase(answer.SKU, "USD", 4.99d);
							break;
						case "iap_8":
							StoreProxy.ExecuteIAP8();
							Business.NewEvent("IAP:iap_8", "USD", 600);
							Tapjoy.TrackPurchase(answer.SKU, "USD", 6.99d);
							break;
						case "iap_9":
							StoreProxy.ExecuteIAP9();
							Business.NewEvent("IAP:iap_9", "USD", 1000);
							Tapjoy.TrackPurchase(answer.SKU, "USD", 9.99d);
							break;
					}
				}
				else
				{
					this.StoreProxy.ShowDialog("Unable to verify purchase. Try to restart application or contact support service.");
				}
			}
			catch (Exception e1)
			{
				// Exceptions from decrypting, from parsing and from the grant calls themselves all
				// end up here. A grant that threw partway still shows the failure dialog.
				Debug.Log(e1.Message);
				this.StoreProxy.ShowDialog("Unable to verify purchase. Try to restart application or contact support service.");
			}
		}
	}

	private void Awake()
	{
		// GameObject.Find returns null when no active GameStore object exists, and calling
		// GetComponent on that then throws, so the object must be in the scene before Awake runs.
		StoreProxy = GameObject.Find("GameStore").GetComponent<StoreProxy>();
		// Handlers are attached before loadStore so the setup callback has a listener whenever it
		// fires.
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;

		SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore();
	}

	private void OnDestroy()
	{
		AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumed;
	}

	/// <summary>
	/// Public entry point. The outcome arrives through ActionProductPurchased in
	/// OnProductPurchased, not as a return value.
	/// </summary>
	public void Purchase(string SKU)
	{
		SA_Singleton<AndroidInAppPurchaseManager>.instance.purchase(SKU);
	}

	private void Consume(string SKU)
	{
		SA_Singleton<AndroidInAppPurchaseManager>.instance.consume(SKU);
	}

	/// <summary>
	/// Packs the purchase signature, SKU and original JSON into a check request. Valid starts
	/// false, and the verdict comes back to OnIapCheck.
	/// </summary>
	private void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
	{
		var qpcIap = new QBC.QBCIap
		{
			Signature = purchase.signature,
			SKU = purchase.SKU,
			Data = purchase.originalJson,
			Valid = false
		};
		QBC.API.CheckSKU(qpcIap);
	}

	/// <summary>
	/// Runs only after a successful consume, so each consumed iap_1 to iap_3 purchase is granted
	/// here through StoreProxy. Other SKUs do nothing.
	/// </summary>
	private void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase)
	{
		switch (purchase.SKU)
		{
			case "iap_1":
				StoreProxy.ExecuteIAP1();
				Business.NewEvent("iap_1", "USD", 100);
				Tapjoy.TrackPurchase(purchase.SKU, "USD", 0.99d);
				break;
			case "iap_2":
				StoreProxy.ExecuteIAP2();
				Business.NewEvent("iap_2", "USD", 500);
				Tapjoy.TrackPurchase(purchase.SKU, "USD", 4.99d);
				break;
			case "iap_3":
				StoreProxy.ExecuteIAP3();
				Business.NewEvent("iap_3", "USD", 1000);
				Tapjoy.TrackPurchase(purchase.SKU, "USD", 9.99d);
				break;
		}
	}

	/// <summary>
	/// On success the purchase is only submitted for verification and nothing is granted yet. A
	/// failure is only logged.
	/// </summary>
	private void OnProductPurchased(BillingResult result)
	{
		if (result.isSuccess)
		{
			Debug.Log("Product Purchased: " + result.purchase.SKU + "\n Full Response: " + result.purchase.originalJson);
			// Consume product after we check it's properly signed
			OnProcessingPurchasedProduct(result.purchase);
			Debug.Log("Purchase Signature: " + result.purchase.signature);
		}
		else
		{
			Debug.Log("Product Purchase Failed: " + result.response.ToString() + " " + result.message);
		}
	}

	/// <summary>
	/// A failed consume is only logged, so nothing is granted for that item.
	/// </summary>
	private void OnProductConsumed(BillingResult result)
	{
		if (result.isSuccess)
		{
			Debug.Log("Product Consumed: " + result.purchase.SKU + "\n Full Response: " + result.purchase.originalJson);
			OnProcessingConsumeProduct(result.purchase);
		}
		else
		{
			Debug.Log("Product Cousume Failed: " + result.response.ToString() + " " + result.message);
		}
	}




	private void OnBillingConnected(BillingResult result)
	{
		// Detaches itself first so the handler runs once for the single subscription made in
		// Awake.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

		if (result.isSuccess)
		{
			// Product details are requested only after a successful connection. A failed
			// connection is just logged, and the price labels keep their current text.
			SA_Singleton<AndroidInAppPurchaseManager>.instance.retrieveProducDetails();
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
		}

		Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
	}


	private void OnRetrieveProductsFinised(BillingResult result)
	{
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;

		string SKU;

		if (result.isSuccess)
		{
			_isInited = true;
			// Maps each product SKU to a slot index, then maps the index to its label. An unknown
			// SKU keeps -1 and matches no case, and iap_4 (index 3) writes no label. For example,
			// iap_6 gives 5 and sets Iap6Label.
			foreach (var product in SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.products)
			{
        SKU = product.SKU;

        var num = -1;
				switch (SKU)
				{
					case "iap_1":
						num = 0;
						break;
					case "iap_2":
						num = 1;
						break;
					case "iap_3":
						num = 2;
						break;
					case "iap_4":
						num = 3;
						break;
					case "iap_5":
						num = 4;
						break;
					case "iap_6":
						num = 5;
						break;
					case "iap_7":
						num = 6;
            break;
          case "iap_8":
            num = 7;
            break;
          case "iap_9":
            num = 8;
            break;
        }
				switch(num)
				{
          case 0:
            Iap1Label.text = product.price + "\n" + product.priceCurrencyCode;
            break;
          case 1:
            Iap2Label.text = product.price + "\n" + product.priceCurrencyCode;
            break;
          case 2:
            Iap3Label.text = product.price + "\n" + product.priceCurrencyCode;
            break;
          case 3:
            break;
          case 4:
						Iap5Label.text = product.price + "\n" + product.priceCurrencyCode;
						break;
					case 5:
						Iap6Label.text = product.price + "\n" + product.priceCurrencyCode;
						break;
					case 6:
						Iap7Label.text = product.price + "\n" + product.priceCurrencyCode;
            break;
          case 7:
            Iap8Label.text = product.price + "\n" + product.priceCurrencyCode;
            break;
          case 8:
            Iap9Label.text = product.price + "\n" + product.priceCurrencyCode;
            break;
        }
			}

			// The logged count is of owned purchases, not products. Every owned purchase then goes
			// through the same check as a new one, so an owned iap_1 to iap_3 item is verified,
			// consumed and granted through OnIapCheck.
			Debug.Log("Success. Billing init complete inventory contains: " + SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.purchases.Count + " products");
			foreach (var product in SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.purchases)
			{
				var qpcIap = new QBC.QBCIap
				{
					Signature = product.signature,
					SKU = product.SKU,
					Data = product.originalJson,
					Valid = false
				};
				QBC.API.CheckSKU(qpcIap);
			}
		}
		else
		{
			Debug.Log("Connection Error Responce " + result.response.ToString() + " " + result.message);
		}
	}

	/// <summary>
	/// Only logs the license result. Nothing is granted or blocked by it.
	/// </summary>
	private void LicenseRequestResult(AN_LicenseRequestResult result)
	{
		Debug.Log("License Check Result: AN_LicenseRequestResult: " + result.ToString());
	}

  /// <summary>
  /// For each of iap5 to iap9 that is false, checks the unlocked ship whose id is one higher than
  /// the index given to GetShip and IsSkillUnlocked. It clears the player's matching flag, relocks
  /// the ship if any of that ship's skills is not unlocked, then saves. For example: iap5 is false,
  /// ship 2 is unlocked, and IsSkillUnlocked(1, id) rejects a skill of GetShip(1), so ship 2 is
  /// relocked.
  /// </summary>
  private void CheckShips()
  {
    if(!iap5)
    {
      if(Singleton<GlobalController>.Instance.Player.IsShipUnlocked(2))
        {
          Singleton<GlobalController>.Instance.Player.iap5 = false;
          Ship ship = Singleton<GlobalController>.Instance.GetShip(1);
          foreach (ShipSkill skill in ship.ShipSkills)
          {
            if(!Singleton<GlobalController>.Instance.Player.IsSkillUnlocked(1, skill.SkillId))
            {
              Singleton<GlobalController>.Instance.Player.RemoveShipUnlocked(2);
              // One missing skill is enough, so the loop stops at the first one.
              break;
            }
          }
          // SaveState runs whenever the ship was unlocked, even when no skill was missing and only
          // the player flag changed.
          Singleton<GlobalController>.Instance.SaveState();
        }
    }
    if (!iap6)
    {
      if (Singleton<GlobalController>.Instance.Player.IsShipUnlocked(3))
      {
        Singleton<GlobalController>.Instance.Player.iap6 = false;
        Ship ship = Singleton<GlobalController>.Instance.GetShip(2);
        foreach (ShipSkill skill in ship.ShipSkills)
        {
          if (!Singleton<GlobalController>.Instance.Player.IsSkillUnlocked(2, skill.SkillId))
          {
            Singleton<GlobalController>.Instance.Player.RemoveShipUnlocked(3);
            break;
          }
        }
        Singleton<GlobalController>.Instance.SaveState();
      }
    }
    if (!iap7)
    {
      if (Singleton<GlobalController>.Instance.Player.IsShipUnlocked(4))
      {
        Singleton<GlobalController>.Instance.Player.iap7 = false;
        Ship ship = Singleton<GlobalController>.Instance.GetShip(3);
        foreach (ShipSkill skill in ship.ShipSkills)
        {
          if (!Singleton<GlobalController>.Instance.Player.IsSkillUnlocked(3, skill.SkillId))
          {
            Singleton<GlobalController>.Instance.Player.RemoveShipUnlocked(4);
            break;
          }
        }
        Singleton<GlobalController>.Instance.SaveState();
      }
    }
    if (!iap8)
    {
      if (Singleton<GlobalController>.Instance.Player.IsShipUnlocked(5))
      {
        Singleton<GlobalController>.Instance.Player.iap8 = false;
        Ship ship = Singleton<GlobalController>.Instance.GetShip(4);
        foreach (ShipSkill skill in ship.ShipSkills)
        {
          if (!Singleton<GlobalController>.Instance.Player.IsSkillUnlocked(4, skill.SkillId))
          {
            Singleton<GlobalController>.Instance.Player.RemoveShipUnlocked(5);
            break;
          }
        }
        Singleton<GlobalController>.Instance.SaveState();
      }
    }
    if (!iap9)
    {
      if (Singleton<GlobalController>.Instance.Player.IsShipUnlocked(6))
      {
        Singleton<GlobalController>.Instance.Player.iap9 = false;
        Ship ship = Singleton<GlobalController>.Instance.GetShip(5);
        foreach (ShipSkill skill in ship.ShipSkills)
        {
          if (!Singleton<GlobalController>.Instance.Player.IsSkillUnlocked(5, skill.SkillId))
          {
            Singleton<GlobalController>.Instance.Player.RemoveShipUnlocked(6);
            break;
          }
        }
        Singleton<GlobalController>.Instance.SaveState();
      }
    }
  }
}
