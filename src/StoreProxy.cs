/*
 * Runs the store screen. PrePurchase records the chosen product id and, for most ids, fills
 * ConfirmDialogMSg from that product's title label and opens the confirm window. ConfirmPurchase
 * then runs DoPurchase after 0.3 s, which dispatches on the stored id. Ids 1 to 5 spend in-game
 * credits directly, and the other paid ids pass a product string to AndroidStoreManager. The
 * public ExecuteIAP methods apply paid results and report them in the purchase-executed window.
 * RecalculateUnlockable hides entries already owned.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public class StoreProxy : MonoBehaviour {

	public MainMenu MainMenu;
	public AndroidStoreManager AndroidStoreManager;

	public UILabel P1Title;
	public UILabel P2Title;
	public UILabel P3Title;
	public UILabel P4Title;
	public UILabel P5Title;
	public UILabel P6Title;
	public UILabel P7Title;
	public UILabel P8Title;
	public UILabel P9Title;
	public UILabel P10Title;
	public UILabel P11Title;
	public UILabel P12Title;
	public UILabel P13Title;
	public UILabel P14Title;

	public UIGrid ProductsGrid;

	/// <summary>
	/// Store entries that RecalculateUnlockable deactivates once the matching ship or flag is
	/// owned.
	/// </summary>
	public GameObject IAP5;
	public GameObject IAP6;
	public GameObject IAP7;
	public GameObject IAP8;
	public GameObject IAP9;
	public GameObject IAP15;
	

	
	GameObject PurchaseConfirmDlg;
	GameObject PurchaseExecutedDlg;
	GameObject OverlayBG;
	UISprite OverlaySprite;

	/// <summary>
	/// Text for the confirm window, set just before that window is shown.
	/// </summary>
	public string ConfirmDialogMSg { get; set; }
	public string PurchaseExecutedDlgMSg { get; set; }

	/// <summary>
	/// Written by PrePurchase and read later by the delayed DoPurchase, so a second PrePurchase
	/// before confirmation replaces the choice.
	/// </summary>
	ObscuredInt PurchaseId;


	bool CanAct = true;

	// Use this for initialization
	void Start () {
		RecalculateUnlockable ();
	}



	/// <summary>
	/// Ids outside 1 to 15 match no case. They still overwrite the stored PurchaseId but open no
	/// dialog.
	/// </summary>
	public void PrePurchase(int PurchaseId)
	{
		MasterAudio.PlaySoundAndForget ("Click");

		this.PurchaseId = PurchaseId;
		switch (PurchaseId) {


		case 1:
			this.ConfirmDialogMSg = "Are you sure you want to purchase " + this.P1Title.text + "?";
			UIWindow.GetWindow (DialogController.PURCHASE_CONFIRM_DLG).Show ();
			break;

		case 2:
			this.ConfirmDialogMSg = "Are you sure you want to purchase " + this.P2Title.text + "?";
			UIWindow.GetWindow (DialogController.PURCHASE_CONFIRM_DLG).Show ();
			break;

		case 3:
			this.ConfirmDialogMSg = "Are you sure you want to purchase " + this.P3Title.text + "?";
			UIWindow.GetWindow (DialogController.PURCHASE_CONFIRM_DLG).Show ();
			break;

		case 4:
			this.ConfirmDialogMSg = "Are you sure you want to purchase " + this.P4Title.text + "?";
			UIWindow.GetWindow (DialogController.PURCHASE_CONFIRM_DLG).Show ();
			break;

		case 5:
			this.ConfirmDialogMSg = "Are you sure you want to purchase " + this.P5Title.text + "?";
			UIWindow.GetWindow (DialogController.PURCHASE_CONFIRM_DLG).Show ();
			break;

		case 6:
			this.ConfirmDialogMSg = "Are you sure you want to purchase " + this.P6Title.text + "?";
			UIWindow.GetWindow (DialogController.PURCHASE_CONFIRM_DLG).Show ();
			break;

		case 7:
			this.ConfirmDialogMSg = "Are you sure you want to purchase " + this.P7Title.text + "?";
			UIWindow.GetWindow (DialogController.PURCHASE_CONFIRM_DLG).Show ();
			break;

		case 8:
			this.ConfirmDialogMSg = "Are you sure you want to purchase " + this.P8Title.text + "?";
			UIWindow.GetWindow (DialogController.PURCHASE_CONFIRM_DLG).Show ();
			break;

		// Opens an offer wall instead of the confirm window. If the named GameObject is absent
		// nothing happens. If it is present but cannot show offers, an apology dialog appears.
		case 9: //TapJoy Offer Wall         
			GameObject mTapJoyStore = GameObject.Find("TapJoyStore");       
			if( mTapJoyStore )
			{
				TapJoyGame mTapjoyGame = mTapJoyStore.GetComponent<TapJoyGame>();
				if(!mTapjoyGame.showTapjoyOffers()){
					Singleton<DialogController>.Instance.DialogMessage = "Sorry, Offer Wall is not available at this moment";
					Singleton<DialogController>.Instance.ShowDlg();
				}                
			}
			break;

		case 10:
			this.ConfirmDialogMSg = "Are you sure you want to purchase " + this.P10Title.text + "?";
			UIWindow.GetWindow (DialogController.PURCHASE_CONFIRM_DLG).Show ();
			break;

		case 11:
			this.ConfirmDialogMSg = "Are you sure you want to purchase " + this.P11Title.text + "?";
			UIWindow.GetWindow (DialogController.PURCHASE_CONFIRM_DLG).Show ();
			break;

		case 12:
			this.ConfirmDialogMSg = "Are you sure you want to purchase " + this.P12Title.text + "?";
			UIWindow.GetWindow (DialogController.PURCHASE_CONFIRM_DLG).Show ();
			break;

		case 13:
			this.ConfirmDialogMSg = "Are you sure you want to purchase " + this.P13Title.text + "?";
			UIWindow.GetWindow (DialogController.PURCHASE_CONFIRM_DLG).Show ();
			break;

		case 14:
			this.ConfirmDialogMSg = "Are you sure you want to purchase " + this.P14Title.text + "?";
			UIWindow.GetWindow (DialogController.PURCHASE_CONFIRM_DLG).Show ();
			break;

		// Opens a store page and grants the reward after a 1 s delay, without any result from the
		// page. Setting iap15 then lets RecalculateUnlockable hide IAP15.
		case 15: //Review Orbitarium
			Application.OpenURL("market://details?id=com.elriren.orbitarium");
			
			LeanTween.delayedCall (1f, () => {

				Singleton<GlobalController>.Instance.Player.iap15 = true;
				Singleton<GlobalController>.Instance.AddExpCredits(500,100);				
				
				MasterAudio.PlaySoundAndForget("SkillLearned");            
				this.PurchaseExecutedDlgMSg = "Thank you!";
				UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show ();
				
				RecalculateUnlockable();
			});									

			break;


		}

	}

	
	/// <summary>
	/// Id 15 and any id not listed fall through without action.
	/// </summary>
	void DoPurchase()
	{
		switch (PurchaseId) {
		case 1:
			Purchase1 ();
			break;
			
			
		case 2:
			Purchase2 ();
			break;
			
			
		case 3:
			Purchase3 ();
			break;
			
			
		case 4:
			Purchase4 ();
			break;
			
			
		case 5:
			Purchase5 ();
			break;
			
			
		case 6:
			Purchase6 ();
			break;
			
			
		case 7:
			Purchase7 ();
			break;
			
			
		case 8:
			Purchase8 ();
			break;

			
		case 9:		
			Purchase9();			
			break;


		case 10:
			Purchase10();			
			break;
		
		case 11:
			Purchase11();
			break;

		case 12:
			Purchase12();
			break;

		case 13:
			Purchase13();
			break;

		case 14:
			Purchase14();
			break;					
			
		}
		
	}	



	
	void Purchase1()
	{
		// The check is strictly greater than the cost. Exactly 300 credits plays Error and buys
		// nothing, while 301 leaves 1 credit and adds 5 power-ups.
		if (Singleton<GlobalController>.Instance.PlayerCredits > 300) {
			Singleton<GlobalController>.Instance.MinusCredits (300);		
			Singleton<GlobalController>.Instance.AddPowerUps (5);	

			MasterAudio.PlaySoundAndForget ("SkillLearned");
									
		} else {			
			MasterAudio.PlaySoundAndForget ("Error");
						
		}


	}
	
	void Purchase2()
	{
		// Costs and rewards for ids 1 to 5: 300 buys 5 power-ups, 500 buys 10, 600 buys 50 exp,
		// 1000 buys 100 exp and 10000 buys 1000 exp.
		if (Singleton<GlobalController>.Instance.PlayerCredits > 500) {
			Singleton<GlobalController>.Instance.MinusCredits (500);			
			Singleton<GlobalController>.Instance.AddPowerUps (10);	

			MasterAudio.PlaySoundAndForget ("SkillLearned");
						
		} else {

			MasterAudio.PlaySoundAndForget ("Error");

		}

	}
	
	void Purchase3()
	{
		if (Singleton<GlobalController>.Instance.PlayerCredits > 600) {			
			Singleton<GlobalController>.Instance.MinusCredits (600);			
			Singleton<GlobalController>.Instance.AddExp (50);	
			
			MasterAudio.PlaySoundAndForget ("SkillLearned");
						
		} else {
			MasterAudio.PlaySoundAndForget ("Error");
		}
	}
	
	void Purchase4()
	{
		if (Singleton<GlobalController>.Instance.PlayerCredits > 1000) {			
			Singleton<GlobalController>.Instance.MinusCredits (1000);			
			Singleton<GlobalController>.Instance.AddExp (100);
			
			MasterAudio.PlaySoundAndForget ("SkillLearned");
						
		} else {
			MasterAudio.PlaySoundAndForget ("Error");
		}
	}
	
	void Purchase5()
	{
		if (Singleton<GlobalController>.Instance.PlayerCredits > 10000) {			
			Singleton<GlobalController>.Instance.MinusCredits (10000);			
			Singleton<GlobalController>.Instance.AddExp (1000);
			
			MasterAudio.PlaySoundAndForget ("SkillLearned");
						
		} else {
			MasterAudio.PlaySoundAndForget ("Error");
		}
	}
	
	void Purchase6()
	{
		// Product strings pair with the report methods by title. ExecuteIAP1 to 3 quote P6 to
		// P8Title, and ExecuteIAP5 to 9 quote P10 to P14Title.
		AndroidStoreManager.Purchase("iap_1");							
	}
	
	void Purchase7()
	{
		AndroidStoreManager.Purchase("iap_2");				
	}
	
	void Purchase8()
	{
		AndroidStoreManager.Purchase("iap_3");									
	}

	void Purchase9()
	{
		
	}

	void Purchase10()
	{
		AndroidStoreManager.Purchase("iap_5");				
	}
	
	void Purchase11()
	{
		
		AndroidStoreManager.Purchase("iap_6");				
	}
	
	void Purchase12()
	{
		AndroidStoreManager.Purchase("iap_7");				
	}
	
	
	void Purchase13()
	{				
		AndroidStoreManager.Purchase("iap_8");				
	}
	
	void Purchase14()
	{		
		AndroidStoreManager.Purchase("iap_9");			
	}
    

	public void ConfirmPurchase()
	{
		// The 0.3 s delay runs DoPurchase after the click handler returns.
		LeanTween.delayedCall (0.3f, () => {		
			DoPurchase ();        	
		});
	}


	/// <summary>
	/// Adds credits and reports the sale without checking PurchaseId, so it applies whatever the
	/// current selection is.
	/// </summary>
	public void ExecuteIAP1()
	{		

		Singleton<GlobalController>.Instance.AddCredits(5000);	
		
		MasterAudio.PlaySoundAndForget("SkillLearned");
        
		this.PurchaseExecutedDlgMSg = this.P6Title.text + " has been purchased and added to your inventory.";
		UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show ();

	}

	public void ExecuteIAP2()
	{
		
		Singleton<GlobalController>.Instance.AddCredits(50000);	
		
		MasterAudio.PlaySoundAndForget("SkillLearned");
        
		this.PurchaseExecutedDlgMSg = this.P7Title.text + " has been purchased and added to your inventory.";
		UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show ();
		
	}

	public void ExecuteIAP3()
	{
		
		Singleton<GlobalController>.Instance.AddCredits(500000);	
		
		MasterAudio.PlaySoundAndForget("SkillLearned");
        
		this.PurchaseExecutedDlgMSg = this.P8Title.text + " has been purchased and added to your inventory.";
		UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show ();
		
	}

	/// <summary>
	/// If ship 2 is already unlocked, it only sets and saves the flag, with no sound or dialog.
	/// Otherwise it unlocks the ship, saves, and shows the dialog a second later if CanAct holds.
	/// ExecuteIAP6 to 9 follow the same pattern for ships 3 to 6.
	/// </summary>
	public void ExecuteIAP5()
	{	
		if(Singleton<GlobalController>.Instance.Player.IsShipUnlocked(2)){
			Singleton<GlobalController>.Instance.Player.iap5 = true;
			Singleton<GlobalController>.Instance.SaveState();		
		}else{
			Singleton<GlobalController>.Instance.Player.UnlockShip(2);
			Singleton<GlobalController>.Instance.Player.iap5 = true;
			Singleton<GlobalController>.Instance.SaveState();		
			
			MasterAudio.PlaySoundAndForget("SkillLearned");			

			LeanTween.delayedCall (1f, () => {
				if(CanAct)	{		
					this.PurchaseExecutedDlgMSg = this.P10Title.text + " has been purchased and applied.";
					UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show ();
				}				
			});	

		}
		
		// Runs on both paths. The iap5 flag has just been set, so IAP5 is always hidden
		// afterwards.
		RecalculateUnlockable ();
	}

	public void ExecuteIAP6()
	{
		if(Singleton<GlobalController>.Instance.Player.IsShipUnlocked(3)){
			Singleton<GlobalController>.Instance.Player.iap6 = true;
			Singleton<GlobalController>.Instance.SaveState();		
		}else{
			Singleton<GlobalController>.Instance.Player.UnlockShip(3);
			Singleton<GlobalController>.Instance.Player.iap6 = true;
			Singleton<GlobalController>.Instance.SaveState();				
			
			MasterAudio.PlaySoundAndForget("SkillLearned");						
			
			LeanTween.delayedCall (1f, () => {
				if(CanAct)	{		
					this.PurchaseExecutedDlgMSg = this.P11Title.text + " has been purchased and applied.";
					UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show ();
				}				
			});	
		}
		
		RecalculateUnlockable ();
	}

	public void ExecuteIAP7()
	{
		if(Singleton<GlobalController>.Instance.Player.IsShipUnlocked(4)){
			Singleton<GlobalController>.Instance.Player.iap7 = true;
			Singleton<GlobalController>.Instance.SaveState();		
		}else{	
			Singleton<GlobalController>.Instance.Player.UnlockShip(4);
			Singleton<GlobalController>.Instance.Player.iap7 = true;
			Singleton<GlobalController>.Instance.SaveState();				
			
			MasterAudio.PlaySoundAndForget("SkillLearned");			

			LeanTween.delayedCall (1f, () => {
				if(CanAct)	{		
					this.PurchaseExecutedDlgMSg = this.P12Title.text + " has been purchased and applied.";
					UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show ();
				}				
			});	

		}
		
		RecalculateUnlockable ();
	}

	public void ExecuteIAP8()
	{
		if(Singleton<GlobalController>.Instance.Player.IsShipUnlocked(5)){
			Singleton<GlobalController>.Instance.Player.iap8 = true;
			Singleton<GlobalController>.Instance.SaveState();		
		}else{
			Singleton<GlobalController>.Instance.Player.UnlockShip(5);
			Singleton<GlobalController>.Instance.Player.iap8 = true;
			Singleton<GlobalController>.Instance.SaveState();				
			
			MasterAudio.PlaySoundAndForget("SkillLearned");			

			LeanTween.delayedCall (1f, () => {
				if(CanAct)	{		
					this.PurchaseExecutedDlgMSg = this.P13Title.text + " has been purchased and applied.";
					UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show ();
				}				
			});				

		}
		
		RecalculateUnlockable ();
	}

	public void ExecuteIAP9()
	{
		if(Singleton<GlobalController>.Instance.Player.IsShipUnlocked(6)){
			Singleton<GlobalController>.Instance.Player.iap9 = true;
			Singleton<GlobalController>.Instance.SaveState();		
		}else{
			Singleton<GlobalController>.Instance.Player.UnlockShip(6);
			Singleton<GlobalController>.Instance.Player.iap9 = true;
			Singleton<GlobalController>.Instance.SaveState();					
			
			MasterAudio.PlaySoundAndForget("SkillLearned");			

			LeanTween.delayedCall (1f, () => {
				if(CanAct)	{		
					this.PurchaseExecutedDlgMSg = this.P14Title.text + " has been purchased and applied.";
					UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show ();
				}				
			});	
		}
		
		RecalculateUnlockable ();
	}

	/// <summary>
	/// Entries are only ever deactivated here and never reactivated, so repeated calls are
	/// harmless. An entry hides when its ship is unlocked by any means or its purchase flag is set.
	/// </summary>
	public void RecalculateUnlockable()
	{	
		if(Singleton<GlobalController>.Instance.Player.IsShipUnlocked(2) || Singleton<GlobalController>.Instance.Player.iap5 ){
			this.IAP5.SetActive(false);
		}

		if(Singleton<GlobalController>.Instance.Player.IsShipUnlocked(3) || Singleton<GlobalController>.Instance.Player.iap6 ){
			this.IAP6.SetActive(false);
		}

		if(Singleton<GlobalController>.Instance.Player.IsShipUnlocked(4) || Singleton<GlobalController>.Instance.Player.iap7 ){
			this.IAP7.SetActive(false);
		}

		if(Singleton<GlobalController>.Instance.Player.IsShipUnlocked(5) || Singleton<GlobalController>.Instance.Player.iap8 ){
			this.IAP8.SetActive(false);
		}

		if(Singleton<GlobalController>.Instance.Player.IsShipUnlocked(6) || Singleton<GlobalController>.Instance.Player.iap9 ){
			this.IAP9.SetActive(false);
		}

		if(Singleton<GlobalController>.Instance.Player.iap15 ){
			this.IAP15.SetActive(false);
		}

		// Lays the grid's children out again after the SetActive changes, then asks MainMenu to
		// refresh its ship status.
		this.ProductsGrid.Reposition ();
		this.MainMenu.UpdateShipStatus ();
	}
    

    /// <summary>
    /// Shows any message in the purchase-executed window, reusing the same text property as the
    /// purchase reports.
    /// </summary>
    public void ShowDialog(string message)
    {
        this.PurchaseExecutedDlgMSg = message;
        UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show();
    }

}
