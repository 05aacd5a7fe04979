/*
 * Runs a paged screen of six ship panels spaced 1000 units apart on x, with the holder's local x
 * placed at -(ShipId-1)*1000. OnEnable snaps straight to the selected ship. GoNext and GoPrevious
 * slide the holder one page, fade both arrows out, and then swap the visible model. AnimationEnd
 * fades the arrows back in and reopens paging. CanGoPrevNext blocks a second page move until the
 * slide ends, and SkillInfoOpen blocks paging while the skill panel is down. ShowSkillInfo and
 * HideSkillInfo move that panel by equal and opposite 1000-unit steps.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

//------------------------------------------------------
public class TechTreeManager : MonoBehaviour {
	
	public GameObject TreeHolder;
	
	public Color EnabledColor;
	public Color DisabledColor;
	
	public GameObject SkillInfoPanel;
	public GameObject SkillInfoOverlayGO;
	
	public GameObject NextArrow;
	private UISprite NextArrowSprite;
	
	public GameObject PreviousArrow;
	private UISprite PreviousArrowSprite;
	
	private UIWidget OverlaySprite;
	
	private bool SkillInfoOpen = false;
	
	public GameObject R1Model;
	public GameObject R2Model;
	public GameObject R3Model;
	public GameObject R4Model;
	public GameObject R5Model;
	public GameObject R6Model;
	
	/// <summary>
	/// Current page, kept within 1..6 by HasNext and HasPrevious when swipes trigger a move;
	/// GoToPanel and ShowModel only act on those six values.
	/// </summary>
	private int ActiveShipId = 1;
	/// <summary>
	/// Cleared when a slide starts and set again in AnimationEnd, so any GoNext or GoPrevious
	/// during the 1 s slide is ignored.
	/// </summary>
	private bool CanGoPrevNext = true;
	
	//------------------------------------
	// PROPERTIES
	//------------------------------------
	public bool HasNext { get { return (ActiveShipId < 6)?true:false; } }
	/// <summary>
	/// HasNext is true for ids 1 to 5 and HasPrevious for 2 to 6, so a swipe never steps past
	/// either end.
	/// </summary>
	public bool HasPrevious { get { return (ActiveShipId > 1)?true:false; } }
	
	//------------------------------------
	// PRIVATE METHODS
	//------------------------------------
	void Awake() {
		NextArrowSprite = NextArrow.GetComponent<UISprite>();
		PreviousArrowSprite = PreviousArrow.GetComponent<UISprite>();
		OverlaySprite = SkillInfoOverlayGO.GetComponent<UIWidget>();
	} // Awake
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update() {
	}
	
	//------------------------------------
	// PUBLIC METHODS
	//------------------------------------
	void OnEnable() {
		// The selected ship decides the start page; an id outside 1..6 leaves the holder where it
		// was and hides every model.
		ActiveShipId = Singleton<GlobalController>.Instance.SelectedShip.ShipId;
		GoToPanel(ActiveShipId);
		ShowModel(ActiveShipId);
		UpdatePrevNext();
	} // OnEnable

	public void GoNext() {
		// The flag is cleared before any tween starts, so a repeat call in the same frame is
		// already rejected.
		if(!SkillInfoOpen && CanGoPrevNext) {
			CanGoPrevNext = false;
			
			ActiveShipId++;
			// The move is relative to the current position: from ship 2 at -1000 the target is
			// -2000, which matches GoToPanel's absolute layout for ship 3.
			Vector3 Target = TreeHolder.transform.localPosition + new Vector3(-1000,0,0);
			LeanTween.moveLocal(TreeHolder,Target,1).setEase(LeanTweenType.easeInOutCubic).setOnComplete(AnimationEnd);
			
			// Color is a struct, so the closure works on its own copy; each tick writes its alpha
			// to both arrows, which then share the next arrow's RGB.
			Color AnimColor = NextArrowSprite.color;
			LeanTween.value(gameObject,delegate(float alpha) {
				AnimColor.a = alpha;
				NextArrowSprite.color = AnimColor;
				PreviousArrowSprite.color = AnimColor;
			},1F,0F,0.5F).setEase(LeanTweenType.easeInSine).setOnComplete(()=>{
				// The model swaps when the 0.5 s fade-out ends, halfway through the 1 s slide,
				// while the arrows are invisible.
				ShowModel(ActiveShipId);
			});
		}
	} // GoNext
	
	public void GoPrevious() {
		if(!SkillInfoOpen && CanGoPrevNext) {
			CanGoPrevNext = false;
			
			ActiveShipId--;
			// Mirror of GoNext: adds 1000, so ship 3 at -2000 slides to -1000.
			Vector3 Target = TreeHolder.transform.localPosition + new Vector3(1000,0,0);
			LeanTween.moveLocal(TreeHolder,Target,1).setEase(LeanTweenType.easeInOutCubic).setOnComplete(AnimationEnd);
			
			Color AnimColor = NextArrowSprite.color;
			LeanTween.value(gameObject,delegate(float alpha) {
				AnimColor.a = alpha;
				NextArrowSprite.color = AnimColor;
				PreviousArrowSprite.color = AnimColor;
			},1F,0F,0.5F).setEase(LeanTweenType.easeInSine).setOnComplete(()=>{
				ShowModel(ActiveShipId);
			});
		}
	} // GoPrevious
	
	/// <summary>
	/// Runs when the slide completes; UpdatePrevNext comes first so an end arrow is already hidden
	/// before the fade-in starts, e.g. Next stays off on reaching ship 6.
	/// </summary>
	private void AnimationEnd() {
		UpdatePrevNext();
		
		Color AnimColor = NextArrowSprite.color;
		LeanTween.value(gameObject,delegate(float alpha) {
			AnimColor.a = alpha;
			NextArrowSprite.color = AnimColor;
			PreviousArrowSprite.color = AnimColor;
		},0F,1F,0.2F).setEase(LeanTweenType.easeInSine).setOnComplete(()=>{
			UpdatePrevNext();
		});
		
		// Paging reopens at once rather than after the 0.2 s fade-in, so a new slide may start
		// while the arrows are still fading in.
		CanGoPrevNext = true;
	}
	
	public void SwipeLeft() {
		if(HasNext) {
			GoNext();
		}
	}
	
	public void SwipeRight() {
		if(HasPrevious) {
			GoPrevious();
		}
	}
	
	public void ShowSkillInfo(int ShipId,int SKillId) {
		// Because the panel move is relative, a second open without this guard would push the
		// panel another 1000 units down.
		if(!SkillInfoOpen) {
			MasterAudio.PlaySoundAndForget("ShowMenu");
			
			SkillInfoPanel.GetComponent<TechTreeSkillInfo>().SetSkillIds(ShipId,SKillId);
			SkillInfoOpen = true;
			
			Color AnimColor = OverlaySprite.color;
			
			// Drops the panel 1000 units below where it is now; HideSkillInfo lifts it by the same
			// 1000, so opens and closes must stay paired.
			Vector3 Target = SkillInfoPanel.transform.localPosition + new Vector3(0,-1000,0);
			LeanTween.moveLocal(SkillInfoPanel,Target,0.8F).setEase(LeanTweenType.easeOutQuint);
			// The overlay goes from alpha 0 to 0.8 over 0.4 s, starting 0.5 s after the panel
			// begins to move.
			LeanTween.value(gameObject,delegate(float alpha) {
				AnimColor.a = alpha;
				OverlaySprite.color = AnimColor;
			},0F,0.8F,0.4F).setEase(LeanTweenType.easeOutQuint).setDelay(0.5F);
		}
	}
	
	/// <summary>
	/// SkillInfoOpen stays true until the 0.4 s lift completes, so paging and reopening stay
	/// blocked during the close.
	/// </summary>
	public void HideSkillInfo() {
		MasterAudio.PlaySoundAndForget("HideMenu");
		
		Color AnimColor = OverlaySprite.color;
		LeanTween.value(gameObject,delegate(float alpha) {
			AnimColor.a = alpha;
			OverlaySprite.color = AnimColor;
		},0.8F,0F,0.2F).setEase(LeanTweenType.linear);
		
		Vector3 Target = SkillInfoPanel.transform.localPosition + new Vector3(0,1000,0);
		LeanTween.moveLocal(SkillInfoPanel,Target,0.4F).setEase(LeanTweenType.easeInQuint).setOnComplete(()=>{
			SkillInfoOpen = false;
		});
	}
	
	/// <summary>
	/// Uses the ids last given to the panel through SetSkillIds; on success the panel is refreshed
	/// so its buttons switch to the learned state.
	/// </summary>
	public void UnlockSkill() {
		int ShipId = SkillInfoPanel.GetComponent<TechTreeSkillInfo>().ShipId;
		int SkillId = SkillInfoPanel.GetComponent<TechTreeSkillInfo>().SkillId;
		
		if(Singleton<GlobalController>.Instance.LearnSkill(ShipId,SkillId)) {
			MasterAudio.PlaySoundAndForget("SkillLearned");
			SkillInfoPanel.GetComponent<TechTreeSkillInfo>().UpdateInfo();
		} else {
			MasterAudio.PlaySoundAndForget("Error");
		}
	}
	
	private void UpdatePrevNext() {
		if(HasNext) {
			NextArrow.SetActive(true);
		} else {
			NextArrow.SetActive(false);
		}
		
		if(HasPrevious) {
			PreviousArrow.SetActive(true);
		} else {
			PreviousArrow.SetActive(false);
		}
	}
	
	/// <summary>
	/// Sets an absolute position with x = -(ShipId-1)*1000, e.g. ship 4 goes to -3000; any other id
	/// leaves the holder unmoved.
	/// </summary>
	private void GoToPanel(int ShipId) {
		switch(ShipId) {
			case 1:
				TreeHolder.transform.localPosition = Vector3.zero;
				break;
			case 2:
				TreeHolder.transform.localPosition = new Vector3(-1000,0,0);
				break;
			case 3:
				TreeHolder.transform.localPosition = new Vector3(-2000,0,0);
				break;
			case 4:
				TreeHolder.transform.localPosition = new Vector3(-3000,0,0);
				break;
			case 5:
				TreeHolder.transform.localPosition = new Vector3(-4000,0,0);
				break;
			case 6:
				TreeHolder.transform.localPosition = new Vector3(-5000,0,0);
				break;
			default:
				break;
		}
	} // GoToPanel
	
	/// <summary>
	/// All six models are hidden first, so exactly one is active for ids 1..6 and none for any
	/// other id.
	/// </summary>
	private void ShowModel(int ShipId) {
		R1Model.SetActive(false);
		R2Model.SetActive(false);
		R3Model.SetActive(false);
		R4Model.SetActive(false);
		R5Model.SetActive(false);
		R6Model.SetActive(false);
		
		switch(ShipId) {
			case 1:
				R1Model.SetActive(true);
				break;
			case 2:
				R2Model.SetActive(true);
				break;
			case 3:
				R3Model.SetActive(true);
				break;
			case 4:
				R4Model.SetActive(true);
				break;
			case 5:
				R5Model.SetActive(true);
				break;
			case 6:
				R6Model.SetActive(true);
				break;
			default:
				break;
		}
	} // ShowModel

} // TechTreeManager
