/*
 * Runs an in-game shop screen. Start binds tap handlers to named layout elements and caches their
 * rects. Update turns drag input into a horizontal carousel offset that snaps to whole card widths
 * and picks the centred item, and OnGUI draws nearby item cards, the currency total and any open
 * popup. Tap handlers mostly hand work to Update through stacks (selectItemType, openPopup,
 * openYesNo) that Update drains in the frame loop, and coroutines push a dialog's final visible
 * state onto those stacks once its animation ends. Buying an item goes Clicked_Buy, then
 * BuyWithVC, then the confirm dialog, then ClickedYes; coin packs go out through the Android
 * activity in Buy_VC and are credited through msg or through MicroTransactions state polled in
 * Update.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

public class Store : MonoBehaviour
{	
	/// <summary>
	/// Per category (indexed by currentType), holds the carousel position last bought through
	/// ClickedYes. Clicked_Buy only buys an unowned item at position record + 1, so items in a
	/// category are bought in order.
	/// </summary>
	public PossessRecord record = new PossessRecord();
	/// <summary>
	/// Set to (int) of the category in SwitchItemSet; indexes record.list.
	/// </summary>
	public int currentType;
	/// <summary>
	/// Index of the centred card, written by Update and stored into record.list on purchase.
	/// </summary>
	public int currentPosition;
	private LayoutContainer store;
	public Texture2D small_coins, medium_coins, large_coins, weaponinfinite, ammoinfinite, weaponadd;
	public Texture2D small_coins_selected, medium_coins_selected, large_coins_selected, weaponinfinite_selected, ammoinfinite_selected, weaponadd_selected;
	public Texture2D popUpBG, vcCoinImage, close, yesNoPopUpBackground, modalBackground, tapjoy_offer;
	public Queue<BrilarelItem> displayQueue = new Queue<BrilarelItem>();
	/// <summary>
	/// Card backgrounds drawn by OnGUI: index 0 for owned but not equipped, 1 for not owned, 2 for
	/// equipped.
	/// </summary>
	public List<Texture2D> slider_bgs = new List<Texture2D>();
	public Stack<BrilarelItem> nextItem = new Stack<BrilarelItem>();
	/// <summary>
	/// Written by AnimateInVCDialog and drained by Update, which keeps only the most recently
	/// pushed value.
	/// </summary>
	public Stack<bool> openPopup = new Stack<bool>();
	public Stack<bool> openYesNo = new Stack<bool>();
	/// <summary>
	/// Filled by HandleIt from tap callbacks; Update pops one entry per frame and switches the
	/// carousel to that category.
	/// </summary>
	public Stack<ItemType> selectItemType = new Stack<ItemType>();
	public ItemType curSelection;
	/// <summary>
	/// Coin pack chosen in the dialog from MicroTransactions.coins; null means none is chosen, and
	/// Buy_VC does nothing then.
	/// </summary>
	private BrilarelCoins currentCoins = null;
	public bool showPopUp = false, showYesNo = false;
	public EquipmentManager equipmentManager;
	public AudioClip equip, buy;
	public AudioClip playSound, backSound, yesSound, noSound, selectCategorySound;
	/// <summary>
	/// Each font list here is indexed by PlatformInt(), which returns 0 to 3, so each needs four
	/// entries.
	/// </summary>
	public List<FontType> nameFonts = new List<FontType>();
	public List<FontType> descriptionFonts = new List<FontType>();
	public List<FontType> priceFonts = new List<FontType>();
	public List<FontType> coinsTextFont = new List<FontType>();
	public List<FontType> buyEquipFonts = new List<FontType>();
	public List<FontType> barFonts = new List<FontType>();
	public List<FontType> yesNoButtonFonts = new List<FontType>();
	public List<FontType> yesNoTitleFonts = new List<FontType>();
	public string buyTitle = "You don't have enough coins, want to buy some?";
	public string yesNoTitle = "Do you want to buy this item?";
	public string yesText = "yes";
	public string noText = "no";
	public string buyText = "Buy!", equipText = "!Equip", equippedText = "Equipped";
	public string rangeText = "Range:", powerText = "Power:";
	/// <summary>
	/// Indexed by HighLightSelected with (int)ItemType values, so the order of Start's Add calls
	/// must match those values; index 4 is Button_5, the coin dialog button.
	/// </summary>
	public List<LayoutAnimationState> buttonstates = new List<LayoutAnimationState>();
	/// <summary>
	/// Index of the centred card; OnGUI draws only cards within two places of it.
	/// </summary>
	private int cur;
	
	public BrilarelItem currentItem;
	
	/// <summary>
	/// Indexed by ShowBars with values clamped to 0..9, so it needs ten textures.
	/// </summary>
	public List<Texture2D> bars = new List<Texture2D>();

	/// <summary>
	/// Running sum of recent horizontal drag movement, decayed toward zero in OnGUI; Update uses
	/// its sign to bias snapping toward the direction of a flick.
	/// </summary>
	private float moveRecent;
	/// <summary>
	/// -1 means no touch is being tracked; the first touch frame only records a baseline.
	/// </summary>
	private float lastXPosition = -1;
	
	/// <summary>
	/// Snap target in pixels, always a multiple of the card width once Update has rounded it.
	/// </summary>
	private float closest = 0f;
	/// <summary>
	/// Current carousel scroll in pixels; 0 shows the first card.
	/// </summary>
	private float offsetX = 0f;
	
	private LinkedList<BrilarelItem> currentItems = new LinkedList<BrilarelItem>();

	private PageLayout.ImageData description;
	private PageLayout.ImageData itemIcon;
	private PageLayout.ImageData item_Title;
	private PageLayout.ImageData price_Rect;
	private PageLayout.ImageData buyRect;
	private PageLayout.ImageData slideCoin;

	private PageLayout.ImageData btn1;
	private PageLayout.ImageData btn2;
	private PageLayout.ImageData btn3;
	private PageLayout.ImageData btn4;
	private PageLayout.ImageData btn6;

	private PageLayout.ImageData slider;
	private PageLayout.ImageData displaySlider;
	
	private PageLayout.ImageData money;
	private PageLayout.ImageData tapjoy_offer_rect;
	private PageLayout.ImageData no_vc_rect;
	private PageLayout.ImageData bg_rect;
	private PageLayout.ImageData scr,lcr,mcr,closeBtn, dcr1, dcr2, dcr3, dcr4;
	private PageLayout.ImageData buyvc;
	private PageLayout.ImageData yes_btn;
	private PageLayout.ImageData no_btn;
	private PageLayout.ImageData yes_no_title;
	private PageLayout.ImageData yes_no_background;
	private PageLayout.ImageData modal_Background;

	private PageLayout.ImageData scpr, lcpr, mcpr, dcpr1, dcpr2, dcpr3, sct, lct, mct, dct1, dct2, dct3, vctr;

	private PageLayout.ImageData power_field;
	private PageLayout.ImageData power_bar;
	private PageLayout.ImageData range_field;
	private PageLayout.ImageData range_bar;

	private PageLayout.ImageData playData;

	/// <summary>
	/// Each holds the centred index last seen for its category, stored as a float.
	/// </summary>
	public float selectedBullet, selectedGrenade, selectedTurret, selectedCleaner, selectedPrimary;

	/// <summary>
	/// Set by OnGUI, where Event.current is available, and read by Update.
	/// </summary>
	public bool mouseOverBuyButton = false;
	private string message;
	
	/// <summary>
	/// True once a press starts over the buy button; the buy fires on the matching release in
	/// Update.
	/// </summary>
	private bool clickedBuy = false;
	
	private Rect hold;
	
	/// <summary>
	/// True while the carousel is still easing toward its snap target, and set on a DragPerform
	/// event; Update ignores buy releases while it is set.
	/// </summary>
	private bool locked;
	/// <summary>
	/// Guards stop a second open or close coroutine from starting while one is running.
	/// </summary>
	private bool yesNoAnimating;
	private bool vcDialiogAnimating;

	public void Awake()
	{
		// Start calls BuildEquipment on this component, so it must sit on the same GameObject.
		equipmentManager = GetComponent<EquipmentManager>();
	}
	
	// Use this for initialization
	public void Start ()
	{
		// Clears every category's purchase record, so at start only position 1 satisfies
		// Clicked_Buy's record + 1 rule.
		for(int i = 0; i < record.list.Length; i++){
			record.list[i] = 0;
		}
		// Loads store data only when the shared loader has not already done so.
		if (!Static.Loader.Loaded)
		{
			Static.Loader.LoadStore();
		}
		Static.MicroTransactions.PingServer();
		// All the lookups below use this layout by element name; a missing name fails here in
		// Start.
		store = Static.InGameGUIs["StoreLayout"];
		
		store["Button_1"].Taps().Consume(Clicked_Btn_1);
		store["Button_2"].Taps().Consume(Clicked_Btn_2);
		store["Button_3"].Taps().Consume(Clicked_Btn_3);
		store["Button_4"].Taps().Consume(Clicked_Btn_4);
		store["Button_5"].Taps().Consume(Clicked_Btn_5);
		store["Button_6"].Taps().Consume(Clicked_Btn_6);
		store["BackRect"].Taps().Consume(Clicked_Back);
		
		store["BuyVC_Btn"].Taps().Consume(Buy_VC);
		store["BuyStatus"].Taps().Consume(Clicked_Buy);
		
		store["Store_Play_Button"].Taps().Consume(Clicked_Play);
		
		store["Small_Coins_Rect"].Taps().Consume(Clicked_VCSmall);
		store["Medium_Coins_Rect"].Taps().Consume(Clicked_VCMedium);
		store["Large_Coins_Rect"].Taps().Consume(Clicked_VCLarge);
		
		store["Down1_Coins_Rect"].Taps().Consume(Clicked_VCDown1);
		store["Down2_Coins_Rect"].Taps().Consume(Clicked_VCDown2);
		store["Down3_Coins_Rect"].Taps().Consume(Clicked_VCDown3);
		
		store["Canceling_X_icon"].Taps().Consume(Clicked_Close);
		store["TapJoyOffers"].Taps().Consume(Clicked_TapJoyOffers);
		
		store["Yes_Button_Rect"].Taps().Consume(ClickedYes);
		store["No_Button_Rect"].Taps().Consume(ClickedNo);
		
		// Makes the layout visible and lets it take taps, so the bound handlers can fire.
		store.Visible = true;
		store.accepts_clicks = true;

		// Caches rects for OnGUI; their CurrentRect is read every GUI event, so it follows layout
		// animation.
		description = store.layout["Description"];
		itemIcon = store.layout["ItemIconRect"];
		item_Title = store.layout["ItemNameRect"];
		price_Rect = store.layout["PriceRect"];
		buyRect = store.layout["BuyStatus"];
		slideCoin = store.layout["Slider_Coin_Rect"];
		
		
		btn1 = store.layout["Bullets_Image_Rect"];
		btn6 = store.layout["Special_Bullets_Image_Rect"];
		btn2 = store.layout["Area_Image_Rect"];
		btn3 = store.layout["Turrets_IMage_Rect"];
		btn4 = store.layout["Store_Cleaning_Button_Image_Rect"];
		
		slider = store.layout["SliderSpacer"];
		displaySlider = store.layout["SliderRect"];
		money = store.layout["MoneyRect"];
		no_vc_rect = store.layout["NoVC"];
		bg_rect = store.layout["VC_Popup"];
		tapjoy_offer_rect = store.layout["TapJoyOffers"];
		scr = store.layout["Small_Coins_Image_Rect"];
		lcr = store.layout["Large_Coins_Image_Rect"];
		mcr = store.layout["Medium_Coins_Image_Rect"];
		dcr1= store.layout["Down1_Coins_Image_Rect"];
		dcr2= store.layout["Down2_Coins_Image_Rect"];
		dcr3= store.layout["Down3_Coins_Image_Rect"];
		dcr4 = store.layout["Down4_Coins_Image_Rect"];
		closeBtn = store.layout["Canceling_X_icon"];
		scpr = store.layout["Small_Coins_Price_Rect"];
		mcpr = store.layout["Medium_Coins_Price_Rect"];
		lcpr = store.layout["Large_Coins_Price_Rect"];
		sct = store.layout["Small_Coins_Title"];
		lct = store.layout["Large_Coins_Title"];
		mct = store.layout["Medium_Coins_Title"];
		dct1= store.layout["Down1_Coins_Title"];
		dct2= store.layout["Down2_Coins_Title"];
		dct3= store.layout["Down3_Coins_Title"];
		dcpr1 = store.layout["Down1_Coins_Price_Rect"];
		dcpr2 = store.layout["Down2_Coins_Price_Rect"];
		dcpr3 = store.layout["Down3_Coins_Price_Rect"];
		vctr = store.layout["VC_Title_Rect"];
		buyvc = store.layout["BuyVC_Btn"];
		
		playData = store.layout["Store_Play_Button"];
		
		power_field = store.layout["Power_Field"];
		power_bar = store.layout["Power_Bar"];
		range_field = store.layout["Range_Field"];
		range_bar = store.layout["Range_Bar"];
		
		yes_btn = store.layout["Yes_Button_Rect"];
		no_btn = store.layout["No_Button_Rect"];
		yes_no_title = store.layout["Yes_No_Title"];
		yes_no_background = store.layout["Yes_No_Pop_Up_BG"];
		modal_Background = store.layout["Modal_BG"];
		
		// The play button is shown only when a real level follows the shop; see ContinuingToLevel.
		if(ContinuingToLevel)
		{
			playData.Enabled = true;	
		}else
		{
			playData.Enabled = false;	
		}
		// Order sets each button's index in buttonstates, which HighLightSelected reads by
		// ItemType value.
		buttonstates.Add( store.layout["Button_6"].State );
		buttonstates.Add( store.layout["Button_2"].State );
		buttonstates.Add( store.layout["Button_3"].State );
		buttonstates.Add( store.layout["Button_4"].State );
		buttonstates.Add( store.layout["Button_5"].State );
		buttonstates.Add( store.layout["Button_1"].State );

		// Must run before SwitchItemSet, which reads equipmentManager.itemMap.
		equipmentManager.BuildEquipment();
		HighLightSelected((int)ItemType.AmmoPrimary);
		SwitchItemSet(ItemType.AmmoPrimary);
		curSelection = ItemType.AmmoPrimary;
		// Turns off the GUILayout pass, because OnGUI only draws with explicit rects.
		useGUILayout = false;
	
		
		// Sends an analytics event with the level, night and currency on entering the store.
		var parameters = new Dictionary<string, string>();
		Debug.Log(Static.GameNavigator.CurrentLevel);
		parameters["Level"] = Static.GameNavigator.CurrentLevel.ToString();
		parameters["Night"] = Static.GameProgress.CurrentLevelProgress().GetNight().ToString();
		parameters["Currency"] = Static.GameProgress.Inventory.currency.ToString();
		FlurryWrapper.logEventWithParameters("Entered Store", parameters);
	}
	
	public void ClickedYes(InputEvent e)
	{
		// Ignored unless the confirm dialog has finished animating in.
		if(showYesNo)
		{
			Static.SoundMaster.PlaySFX(buy);
			// The price is negated, so ModifyCurrency takes it as a deduction.
			Static.GameProgress.Inventory.ModifyCurrency((int)(-1.0f * currentItem.price));
			
			Static.GameProgress.SavePurchase(currentItem.name);
			
			equipmentManager.Equip(currentItem);
			// Advances this category's purchase record, which unlocks the next position for
			// Clicked_Buy.
			record.list[currentType] = currentPosition;
			
			if(!yesNoAnimating)
			{
				yesNoAnimating = true;
				StartCoroutine(AnimateInYesNo(false));
			}
			
			var parameters = new Dictionary<string, string>();
			parameters["Item"] = currentItem.displayName;
			// Adds the price back to report the balance from before the deduction; e.g. 700 coins,
			// price 200, leaves 500 and logs 700.
			parameters["Amount of coins"] = (Static.GameProgress.Inventory.currency + currentItem.price).ToString();
			FlurryWrapper.logEventWithParameters("Purchased", parameters);
		}
	}
	
	public void ClickedNo(InputEvent e)
	{
		if(showYesNo)
		{
			Static.SoundMaster.PlaySFX(backSound);
			if(!yesNoAnimating)
			{
				yesNoAnimating = true;
				StartCoroutine(AnimateInYesNo(false));
			}
		}
	}
	
	public void HighLightSelected(int btn)
	{
		// The category sound plays only when switching away from the centred item's category.
		if(currentItem != null && btn != (int)currentItem.itemType)
		{
			Static.SoundMaster.PlaySFX(selectCategorySound);
		}
		// All buttons go to frame 0 and the chosen one to frame 1, so exactly one shows
		// highlighted.
		foreach(LayoutAnimationState s in buttonstates)
		{
			s.FrameTime = 0f;
		}
		
		buttonstates[btn].FrameTime = 1f;
	}
	
	public bool ContinuingToLevel{
		get{
			string level = Static.GameNavigator.CurrentLevel;
			// Null, empty and the two named hub levels count as not heading into a level.
			if(level == "museum" || level == "nicevilleworld" || level == null || level == string.Empty)
			{
				return false;
			}
			return true;
		}
	}
	
	public void Clicked_Btn_1(InputEvent e)
	{
		HandleIt(ItemType.AmmoPrimary);
	}
	
	private void HandleIt(ItemType type)
	{
		// Category taps are ignored while either popup is shown; the switch itself happens in
		// Update.
		if(!showPopUp && !showYesNo)
		{
			HighLightSelected( (int)type );
			selectItemType.Push(type);
		}
	}
	
	public void Clicked_Btn_2(InputEvent e)
	{
		HandleIt(ItemType.Grenade);
	}
	
	public void Clicked_Btn_3(InputEvent e)
	{
		HandleIt(ItemType.Turret);
	}
	
	public void Clicked_Btn_4(InputEvent e)
	{
		HandleIt(ItemType.Cleaning);
	}
	
	public void Clicked_Btn_5(InputEvent e)
	{
		
		// Highlights index 4 (Button_5) before the dialog opens; closing the dialog restores the
		// category highlight.
		HighLightSelected(4);
		Debug.Log("CLICKED VC! VC Dialog Animating: " + vcDialiogAnimating);
		if(!vcDialiogAnimating)
		{
			vcDialiogAnimating = true;
			StartCoroutine(AnimateInVCDialog(true));
		}
	}
	
	public void Clicked_Btn_6(InputEvent e)
	{
		HandleIt(ItemType.Ammo);
	}
	
	public void Clicked_TapJoyOffers(InputEvent e)
	{
	}
	
	public void Clicked_Close(InputEvent e)
	{
		Debug.Log("Clicked close?");
		// Closing is blocked while a transaction is busy. Update also calls this with null when a
		// transaction is cancelled.
		if(showPopUp && !Static.MicroTransactions.Busy())
		{
			
			Static.SoundMaster.PlaySFX(backSound);
			if(!vcDialiogAnimating)
			{
				vcDialiogAnimating = true;
				StartCoroutine(AnimateInVCDialog(false));
			}
		}
	}
	
	/// <summary>
	/// The default null argument lets Update call this on a buy release without an input event.
	/// </summary>
	public void Clicked_Buy(InputEvent e = null)
	{
		if(showPopUp)
			return;
		if(currentItem == null)
			return;
		
		// An owned item is equipped unless it already is. An unowned item can only be bought if it
		// sits right after the last one recorded for this category; e.g. record 2 allows position
		// 3 only.
		if(Owned(currentItem))
		{
			if(equipmentManager.Equipped(currentItem))
			{
			   return;
			}
			
			var parameters = new Dictionary<string, string>();
			parameters["Item"] = currentItem.displayName;
			FlurryWrapper.logEventWithParameters("Equipped", parameters);
			Static.SoundMaster.PlaySFX(equip);
			equipmentManager.Equip(currentItem);
		}else if(!Owned(currentItem) && record.list[currentType] == (currentPosition - 1))
		{
			BuyWithVC();   
		}
	}
	
	/// <summary>
	/// Credits currency for exactly "10000", "30000" or "80000"; any other string, including "-1",
	/// only gets stored in message.
	/// </summary>
	public void msg(string str)
	{
	
		message = str;
		if(message == "10000") // gold 10000
		{
			Static.GameProgress.AddCurency(10000);
			Debug.Log("unity10000");
		}
		if(message == "30000") // gold 30000
		{
			Static.GameProgress.AddCurency(30000);
			Debug.Log("unity30000");
		}
		if(message == "80000") // gold 80000
		{
			Static.GameProgress.AddCurency(80000);
			Debug.Log("unity80000");
		}
		if(message == "-1") // fail
		{
			
		}
	
	}
	
	public void Buy_VC(InputEvent e)
	{
		// Gets the running Android activity through UnityPlayer, so the Call below runs Java
		// methods on it.
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		
		Debug.Log("BUY VC: " + Static.MicroTransactions.state + ", " + currentCoins + ", " + showPopUp);
		
		// Runs only when no transaction is active, a pack is chosen and the coin dialog is open.
		if(Static.MicroTransactions.state == TransactionState.None && currentCoins != null && showPopUp)
		{
			
			var parameters = new Dictionary<string, string>();
			parameters["Item Being Viewed"] = currentItem.displayName;
			parameters["Currency Held"] = Static.GameProgress.Inventory.currency.ToString();
			parameters["Amount selected"] = currentCoins.numberOfCoins.ToString();
			
			// Picks the native purchase method by pack size; a pack of any other size starts
			// nothing.
			if(currentCoins.numberOfCoins == 10000)
			{
				Debug.Log("VCS_unity_1");
				jo.Call("VCS");
				Debug.Log("VCS_unity");
			}
			
			if(currentCoins.numberOfCoins == 30000)
			{
				Debug.Log("VCM_unity_1");
				jo.Call("VCM");
				Debug.Log("VCM_unity");
			}
			
			if(currentCoins.numberOfCoins == 80000)
			{
				Debug.Log("VCB_unity_1");
				jo.Call("VCB");
				Debug.Log("VCB_unity");
			}
		}
	}
	
	private string FormatCurrency()
	{
		// The custom format prints nothing for 0, which is why OnGUI shows "0" itself; 1234567
		// prints as 1,234,567 with the current culture's separator.
		return string.Format("{0:#,###,###}", (int)Static.GameProgress.Inventory.currency);
	}
	
	public void Clicked_Back(InputEvent e)
	{
		// Back and Play are both ignored while either popup is open.
		if(showPopUp || showYesNo)
		{
			return;
		}
		Static.SoundMaster.PlaySFX(backSound);
		Static.GameNavigator.Back();
	}
	
	public void Clicked_Play(InputEvent e)
	{
		
		
		if(showPopUp || showYesNo)
		{
			return;
		}
		Static.SoundMaster.PlaySFX(playSound);
		Static.GameNavigator.Forward(Transition.Level);
		
	}
	
	public void Clicked_VCSmall(InputEvent e)
	{
		Clicked_VC(0);
	}
	
	public void Clicked_VCMedium(InputEvent e)
	{
		Clicked_VC(1);
	}
	
	public void Clicked_VCLarge(InputEvent e)
	{
		Clicked_VC(2);
	}
	
	public void Clicked_VCDown1(InputEvent e)
	{
		Clicked_VC(3);
	}
	
	public void Clicked_VCDown2(InputEvent e)
	{
		Clicked_VC(4);
	}
	
	public void Clicked_VCDown3(InputEvent e)
	{
		Clicked_VC(5);
	}
	
	public void Clicked_VC(int i)
	{
		// Selection only changes while the dialog is open and no transaction is active. Indices 0
		// to 5 match the six pack buttons.
		if(showPopUp && Static.MicroTransactions.state == TransactionState.None)
		{
			Static.SoundMaster.PlaySFX(playSound);
			currentItem = null;
			currentCoins = Static.MicroTransactions.coins[i];
		}
	}
	
	public void Update ()
	{
	
		// True whenever at least one of the two popups is closed.
		if(!showPopUp || !showYesNo)
		{
			// Spans the whole strip of cards; its width is used below to work out cur.
			Rect screen = new Rect(-offsetX, 0, currentItems.Count * slider.CurrentRect.width, Screen.height);
			
			if(Input.GetMouseButton(0) && !showPopUp && !showYesNo)
			{
				// On phones the delta comes from touch 0's x position; elsewhere it comes from the
				// mouse axis.
				if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
				{
					// The first frame of a touch only sets the baseline, so its delta is zero.
					if(lastXPosition == -1)
						lastXPosition = Input.GetTouch(0).position.x;
					// Moving the finger left raises offsetX, which brings later cards into view.
					offsetX -= Input.GetTouch(0).position.x - lastXPosition;
					moveRecent += Input.GetTouch(0).position.x - lastXPosition;
					lastXPosition = Input.GetTouch(0).position.x;
				}else
				{
					offsetX -= Input.GetAxis("Mouse X");
					moveRecent += Input.GetAxis("Mouse X");
				}
				
				// Keeps the scroll between the first and last card; e.g. 5 cards 200 wide allow 0
				// to 800.
				offsetX = Mathf.Clamp(offsetX, 0f, Mathf.Max(0, currentItems.Count * slider.CurrentRect.width - slider.CurrentRect.width));
				
			}else{
				lastXPosition = -1;
				if(Input.GetMouseButtonUp(0))
				{
					// Rounds to the nearest whole card. With width 200 and offsetX 330, closest is
					// 400; if moveRecent is 30 (ratio 0.15 > 0.1) and 400 > 330, the next check
					// steps back to 200.
					closest = Mathf.Round((offsetX / slider.CurrentRect.width)) * slider.CurrentRect.width;
					if(moveRecent / (slider.CurrentRect.width) > 0.1 && closest > offsetX)
					{
						closest = closest - slider.CurrentRect.width;
					}
					
					if(moveRecent / (slider.CurrentRect.width) < -0.1 && closest < offsetX)
					{
						closest = closest + slider.CurrentRect.width;
					}
					closest = Mathf.Clamp(closest, 0f, Mathf.Max(0, currentItems.Count * slider.CurrentRect.width - slider.CurrentRect.width));
					
				}
				// Eases toward the snap target at a rate of deltaTime*7 until within 2 pixels,
				// then sets it exactly; locked stays true while easing.
				if(Mathf.Abs(offsetX - closest) > 2)
				{
					locked = true;
					offsetX = Mathf.Lerp(offsetX, closest, Time.deltaTime * 7);
				}
				else
				{
					offsetX = closest;
					locked = false;
				}
			}
			
			// Works out to closest / width; e.g. 5 cards, width 200, closest 400 gives |(1000 -
			// 400) / 200 - 5| = 2. It uses the snap target, so the selection changes on release
			// rather than when easing ends.
			cur = (int)Mathf.Abs((screen.width - closest) / ((slider.CurrentRect.width)) - currentItems.Count);
			
			// Range check skips selection when the category is empty (count 0 admits no cur).
			if(cur <= currentItems.Count - 1 && cur >= 0)
			{
				currentItem = currentItems.ElementAt(cur);
				currentPosition = cur;
				if(curSelection == ItemType.Cleaning)
				selectedCleaner = cur;
				else if(curSelection == ItemType.Grenade)
				selectedGrenade = cur;
				else if(curSelection == ItemType.Turret)
				selectedTurret = cur;
				else if(curSelection == ItemType.Ammo)
				selectedBullet = cur;
				else if(curSelection == ItemType.AmmoPrimary)
				selectedPrimary = cur;
			}
		}
		
		if(selectItemType.Count > 0)
		{
			// One tap is handled per frame, latest first; older queued taps stay for later frames.
			ItemType type = selectItemType.Pop();
			if(curSelection != type)
			{
				curSelection = type;
				SwitchItemSet(curSelection );
			}
		}
		
		if(openPopup.Count > 0)
		{
			// Takes the most recent open or close result and drops any older ones; closing also
			// clears the chosen pack.
			showPopUp = openPopup.Pop();
			
			if(!showPopUp)
			{
				currentCoins = null;	
			}
			openPopup.Clear();
		}
		
		if(openYesNo.Count > 0){
			showYesNo = openYesNo.Pop();
		}
		
		// A buy needs a press and a release both over the button, with the carousel settled.
		if(mouseOverBuyButton && Input.GetMouseButtonDown(0) && !clickedBuy)
		{
			clickedBuy = true;
		}
		
		if(Input.GetMouseButtonUp(0) && clickedBuy && !locked && mouseOverBuyButton)
		{
			clickedBuy = false;
			Clicked_Buy();
		}
		
		// Polls the transaction result each frame. On success FinishTransaction runs before Reset,
		// because it still needs currentCoins.
		if(Static.MicroTransactions.state == TransactionState.Cancel)
		{
			Static.MicroTransactions.Reset();
			Clicked_Close(null);
		}else if(Static.MicroTransactions.state == TransactionState.Success)
		{
			FinishTransaction();
			Static.MicroTransactions.Reset();
		}
	}
	
	private void FinishTransaction()
	{
		Static.SoundMaster.PlaySFX(buy);
		// Requires a chosen pack; credits its coin count.
		Static.GameProgress.Inventory.ModifyCurrency(currentCoins.numberOfCoins);
		// A pack worth zero coins records the "ALL_ITEMS" purchase.
		if(currentCoins.numberOfCoins == 0)
		{
			Static.GameProgress.Inventory.SavePurchase("ALL_ITEMS");
		}
		if(!vcDialiogAnimating)
		{
			vcDialiogAnimating = true;
			StartCoroutine(AnimateInVCDialog(false));
		}
		
		var parameters = new Dictionary<string, string>();
		if(currentItem != null)
		{
			parameters["Item Being Viewed"] = currentItem.displayName;
		}
		
		// Subtracts the credited amount to log the balance from before the purchase.
		parameters["Currency Held Before Transaction"] = (Static.GameProgress.Inventory.currency - currentCoins.numberOfCoins).ToString();
		parameters["Currency Acquired"] = currentCoins.numberOfCoins.ToString();
		
		// Clears the selection so a second success cannot credit the same pack.
		currentCoins = null;
	}
	
	public void SetClosestBySelection(ItemType type)
	{
		// slider is only cached in Start; before that, the snap target stays unchanged.
		if(slider != null)
		{
			// Sets the snap target to the equipped item's card, so Update eases from the reset
			// offset 0 to it.
			closest = EquippedIndex(type) * slider.CurrentRect.width;
		}
	}
	
	public void SwitchItemSet(ItemType type)
	{
		currentType = (int)type;
		
		// Resets scroll and copies the category list; currentItem stays null until Update picks
		// the centred card.
		offsetX = 0;
		closest = 0;
		currentItems.Clear();
		for(int i = 0; i < equipmentManager.itemMap[type].Count; i++)
		{
			currentItems.AddLast(equipmentManager.itemMap[type][i]);
		}
		currentItem = null;
		SetClosestBySelection(type);
	}
	
	public bool IsRectIn(Rect rect, float offset)
	{
		// Only horizontal overlap is checked. Offset is the card's translation, so with screen
		// width 1024 and offset 800, a rect shows only if xMin < 224 and xMax > 0.
		if(rect.xMin < Screen.width - offset && rect.xMax > 0)
		{
			return true;
		}
		return false;
	}
	
	public void DrawTexture(Rect rect, Texture tex, float offset)
	{
		if(tex != null)
		if(IsRectIn(rect, offset))
		{
			GUI.DrawTexture(rect, tex);
		}
	}
	
	public bool MouseOverButton()
	{
		if(buyRect != null)
		{
			// Uses Event.current, so it is only called from OnGUI, after GUI.matrix is restored,
			// which puts the button in screen space.
			return buyRect.CurrentRect.Contains(Event.current.mousePosition);
		}
		return false;
	}
	
	public void OnGUI()
	{
		// Strip origin, moved left by the scroll offset; each card is drawn at hold.x + width *
		// index.
		hold = new Rect(-offsetX, 0, currentItems.Count * slider.CurrentRect.width, Screen.height);
		
		
		// Draws each category button with the small icon of that category's equipped item.
		if(Static.Inventory.playerData != null)
		{
			//Setting all preview icons 
			if(Static.Inventory.playerData.altBulletType != null && Static.Inventory.playerData.altBulletType.smallIcon != null)
				GUI.DrawTexture(btn6.CurrentRect, Static.Inventory.playerData.altBulletType.smallIcon);
			if(Static.Inventory.playerData.grenadeType != null && Static.Inventory.playerData.grenadeType.smallIcon != null)
				GUI.DrawTexture(btn2.CurrentRect, Static.Inventory.playerData.grenadeType.smallIcon);
			if(Static.Inventory.playerData.turretType != null && Static.Inventory.playerData.turretType.smallIcon != null)
				GUI.DrawTexture(btn3.CurrentRect, Static.Inventory.playerData.turretType.smallIcon);
			if(Static.Inventory.playerData.cleanerType != null && Static.Inventory.playerData.cleanerType.smallIcon != null)
				GUI.DrawTexture(btn4.CurrentRect, Static.Inventory.playerData.cleanerType.smallIcon);
			if(Static.Inventory.playerData.bulletType != null && Static.Inventory.playerData.bulletType.smallIcon != null)
				GUI.DrawTexture(btn1.CurrentRect, Static.Inventory.playerData.bulletType.smallIcon);
		}
		
		LayoutAnimationState state = money.State;
		state.OverrideText = (int)Static.GameProgress.Inventory.currency == 0 ? "0" : FormatCurrency();
		// Decays the flick total toward zero; this runs once per GUI event, not once per frame.
		moveRecent = Mathf.Lerp(moveRecent, 0, 2*Time.deltaTime);
		
		// Saved so the screen-space popups and the mouse test below are not translated with the
		// cards.
		Matrix4x4 backup = GUI.matrix;
		
		
		int index = 0;
		foreach(BrilarelItem item in currentItems)
		{
			// Only the centred card and two on each side are drawn.
			if(index < cur - 2 || index > cur + 2)
			{
				
				index = index + 1;
				continue;
			}
			float width = slider.CurrentRect.width;
			float off = hold.x + width*index;
			// Translating the whole GUI lets every card use the same layout rects.
			GUI.matrix = Matrix4x4.TRS(new Vector3(off, 0, 0), Quaternion.identity, Vector3.one );
			// Unowned, non-default items show price, coin icon and the buy label; owned or default
			// items show the equip or equipped label on a background matching that state.
			if(!Owned(item) && !item.itemFlags.defaultItem)
			{
				
				DrawTexture(displaySlider.CurrentRect, slider_bgs[1], off);
				
				descriptionFonts[PlatformInt()].Label(description.CurrentRect, item.description);
				
				if(item.largeIcon != null)
				{
					DrawTexture(itemIcon.CurrentRect, item.largeIcon, off);
				}
				DrawTexture(slideCoin.CurrentRect, vcCoinImage, off);
				if(IsRectIn(item_Title.CurrentRect, off))
				{
					nameFonts[PlatformInt()].Label(item_Title.CurrentRect, item.displayName);
				}
				
				if(IsRectIn(price_Rect.CurrentRect, off))
				{
					priceFonts[PlatformInt()].Label(price_Rect.CurrentRect, item.price + "");
				}
				
				ShowBars(off, item.range, item.power);
				
				if(IsRectIn(buyRect.CurrentRect, off))
				{
					buyEquipFonts[PlatformInt()].Label(buyRect.CurrentRect, this.buyText);
				}
				
			}else if(Owned(item) || item.itemFlags.defaultItem)
			{	
				if(!Equipped(item))
				{	
					DrawTexture(displaySlider.CurrentRect, slider_bgs[0], off);
				}else if(Equipped(item)){
					
					DrawTexture(displaySlider.CurrentRect, slider_bgs[2], off);
				}
				
				if(IsRectIn(description.CurrentRect, off))
				descriptionFonts[PlatformInt()].Label(description.CurrentRect, item.description);
				
				if(item.largeIcon != null)
				{
					DrawTexture(itemIcon.CurrentRect, item.largeIcon, off);
				}
				
				if(IsRectIn(item_Title.CurrentRect, off))
				{
					nameFonts[PlatformInt()].Label(item_Title.CurrentRect, item.displayName);
				}
				ShowBars(off, item.range, item.power);
				
				if(!Equipped(item))
				{
					if(IsRectIn(buyRect.CurrentRect, off))
					buyEquipFonts[PlatformInt()].Label(buyRect.CurrentRect, this.equipText);
				}else if(Equipped(item)){
					if(IsRectIn(buyRect.CurrentRect, off))
					buyEquipFonts[PlatformInt()].Label(buyRect.CurrentRect, this.equippedText);
				}
				
			}
			
			index = index + 1;
		}
		GUI.matrix = backup;
		
		// A drag-perform event also blocks buy releases.
		if(Event.current.type == EventType.DragPerform)
		{
			locked = true;
		}
		
		// Popups are drawn after the cards so they appear on top.
		if(showPopUp)
		ShowVCDialog();
		
		if(showYesNo)
		ShowYesNo();
		mouseOverBuyButton = MouseOverButton();
	}
	
	private void ShowBars(float offset, int range, int power)
	{
		// Clamps both stats to 0..9 so they index the ten bar textures.
		if(power > 9)
			power = 9;
		if(range > 9)
			range = 9;
		if(range < 0)
			range = 0;
		if(power < 0)
			power = 0;
		
		if(IsRectIn(power_field.CurrentRect,offset))
			barFonts[PlatformInt()].Label(power_field.CurrentRect, powerText);
		
		if(IsRectIn(power_bar.CurrentRect, offset))
			DrawTexture(power_bar.CurrentRect, this.bars[power], offset);
			
		if(IsRectIn(range_field.CurrentRect, offset))
			barFonts[PlatformInt()].Label(range_field.CurrentRect, rangeText);
		
		if(IsRectIn(range_bar.CurrentRect, offset))
			DrawTexture(range_bar.CurrentRect, bars[range], offset);
	}
	
	private void BuyWithVC()
	{
		Debug.Log("Buying with vc...");
		Static.SoundMaster.PlaySFX(selectCategorySound);
		
		
		var parameters = new Dictionary<string, string>();
		parameters["Item Being Viewed"] = currentItem.displayName;
		parameters["Currency Held"] = Static.GameProgress.Inventory.currency.ToString();
		
		// The confirm dialog only opens when the balance covers the price; otherwise nothing
		// happens.
		if(Static.GameProgress.Inventory.currency >= currentItem.price)
		{
			if(!yesNoAnimating)
			{
				yesNoAnimating = true;
				StartCoroutine(AnimateInYesNo(true));
			}
		}else
		{
			return;
		}
	}
	
	/// <summary>
	/// Waits for the layout animation to finish, then pushes the result so Update sets showYesNo on
	/// a later frame; the dialog counts as shown only once it is fully in.
	/// </summary>
	private IEnumerator AnimateInYesNo( bool animateIn)
	{
		if(animateIn)
		{
			yield return store.AnimateIn( new string[]{"Yes_Button_Rect",
													   "No_Button_Rect", 
													   "Yes_No_Title", 
													   "Yes_No_Pop_Up_BG"});
		}else{
			yield return store.AnimateOut( new string[]{"Yes_Button_Rect",
													   "No_Button_Rect", 
													   "Yes_No_Title", 
													   "Yes_No_Pop_Up_BG"});
		}
		
		openYesNo.Push(animateIn);
		yesNoAnimating = false;
	}
	
	/// <summary>
	/// Resets the transaction state whether opening or closing, then animates the named elements
	/// and hands the final state to Update through openPopup.
	/// </summary>
	private IEnumerator AnimateInVCDialog(bool animateIn)
	{
		
		Debug.Log("AnimateInVCDialog");
		Static.MicroTransactions.Reset();
		if(animateIn)
		{
			yield return store.AnimateIn( new string[]{"NoVC", 
						  "VC_Popup",
						  "Small_Coins_Image_Rect",
						  "Medium_Coins_Image_Rect",
						  "Canceling_X_icon",
						  "Small_Coins_Price_Rect",
						  "Medium_Coins_Price_Rect",
						  "Large_Coins_Price_Rect",
						  "Small_Coins_Title",
						  "Large_Coins_Title",
						  "Medium_Coins_Title",
						  "VC_Title_Rect",
						  "BuyVC_Btn",
					  	  "TapJoyOffers"});
		}else{
			yield return store.AnimateOut( new string[]{"NoVC", 
						  "VC_Popup",
						  "Small_Coins_Image_Rect",
						  "Medium_Coins_Image_Rect",
						  "Canceling_X_icon",
						  "Small_Coins_Price_Rect",
						  "Medium_Coins_Price_Rect",
						  "Large_Coins_Price_Rect",
						  "Small_Coins_Title",
						  "Large_Coins_Title",
						  "Medium_Coins_Title",
						  "VC_Title_Rect",
						  "BuyVC_Btn",
					  	  "TapJoyOffers"});
			
			// On close, puts the highlight back on the centred item's category after Clicked_Btn_5
			// had highlighted the coin button.
			if(currentItem != null)
			{
				HighLightSelected((int)currentItem.itemType);
			}
		}
		openPopup.Push(animateIn);
		vcDialiogAnimating = false;
	}
	
	public void ShowVCDialog()
	{
		GUI.DrawTexture( modal_Background.CurrentRect, modalBackground );
		GUI.DrawTexture( bg_rect.CurrentRect, popUpBG );
		// The Unavailable, InProgress and Fail states show a status line in place of the pack
		// tiles.
		if(Static.MicroTransactions.state == TransactionState.Unavailable)
		{
			coinsTextFont[PlatformInt()].Label(no_vc_rect.CurrentRect, "无法联系到计费服务器");
		}
		else if(Static.MicroTransactions.state == TransactionState.InProgress)
		{
			coinsTextFont[PlatformInt()].Label(no_vc_rect.CurrentRect, "Processing");
		}
		else if(Static.MicroTransactions.state == TransactionState.Fail)
		{
			coinsTextFont[PlatformInt()].Label(no_vc_rect.CurrentRect, "Unable to complete transaction");
		}
		else{
			Texture2D smallCoinsImage = small_coins;
			Texture2D mediumCoinsImage = medium_coins;
			Texture2D largeCoinsImage = large_coins;
			Texture2D weaponInfiniteImage = weaponinfinite;
			Texture2D ammoInfiniteImage = ammoinfinite;
			Texture2D weaponAddImage = weaponadd;
			
			// The tile whose pack matches currentCoins gets its selected texture; packs are
			// compared by reference.
			if(currentCoins == Static.MicroTransactions.coins[0])
			{
				smallCoinsImage = small_coins_selected;
			}
			if(currentCoins == Static.MicroTransactions.coins[1])
			{
				mediumCoinsImage = medium_coins_selected;
			}
			if(currentCoins == Static.MicroTransactions.coins[2])
			{
				largeCoinsImage = large_coins_selected;
			}
			if(currentCoins == Static.MicroTransactions.coins[3])
			{
				weaponInfiniteImage = weaponadd_selected;
			}
			if(currentCoins == Static.MicroTransactions.coins[4])
			{
				ammoInfiniteImage = ammoinfinite_selected;
			}
			if(currentCoins == Static.MicroTransactions.coins[5])
			{
				weaponAddImage = weaponadd_selected;
			}
			
			
			
			GUI.DrawTexture( scr.CurrentRect, smallCoinsImage );
			GUI.DrawTexture( mcr.CurrentRect, mediumCoinsImage );
			GUI.DrawTexture( lcr.CurrentRect, largeCoinsImage );
			coinsTextFont[PlatformInt()].Label(vctr.CurrentRect, buyTitle);
			buyEquipFonts[PlatformInt()].Label(buyvc.CurrentRect, buyText);
			
		
			// Each pack's price label is its currency symbol followed by its price.
			coinsTextFont[PlatformInt()].Label(scpr.CurrentRect, Static.MicroTransactions.coins[0].currencySymbol + Static.MicroTransactions.coins[0].price);
			coinsTextFont[PlatformInt()].Label(mcpr.CurrentRect, Static.MicroTransactions.coins[1].currencySymbol + Static.MicroTransactions.coins[1].price);
			coinsTextFont[PlatformInt()].Label(lcpr.CurrentRect, Static.MicroTransactions.coins[2].currencySymbol + Static.MicroTransactions.coins[2].price);
			
			coinsTextFont[PlatformInt()].Label(sct.CurrentRect, Static.MicroTransactions.coins[0].description);
			coinsTextFont[PlatformInt()].Label(mct.CurrentRect, Static.MicroTransactions.coins[1].description);
			coinsTextFont[PlatformInt()].Label(lct.CurrentRect, Static.MicroTransactions.coins[2].description);
		}
		GUI.DrawTexture(closeBtn.CurrentRect, close);
	}
	
	public void ShowYesNo()
	{
		GUI.DrawTexture(yes_no_background.CurrentRect, yesNoPopUpBackground);
		yesNoTitleFonts[PlatformInt()].Label(yes_no_title.CurrentRect, yesNoTitle);
		yesNoButtonFonts[PlatformInt()].Label(yes_btn.CurrentRect, yesText);
		yesNoButtonFonts[PlatformInt()].Label(no_btn.CurrentRect, noText);
	}
	private bool Owned(BrilarelItem i)
	{
		// Ownership is looked up by the item's name in saved progress.
		return Static.GameProgress.Owned(i.name) ? true : false;
	}
	
	private bool Equiped()
	{
		// Requires currentItem to be set; checks it against its category's equipped item.
		ScriptableObject item = equipmentManager.equippedItems[currentItem.itemType].Invoke();
		return item == currentItem;
	}
	
	public int EquippedIndex(ItemType type)
	{
		// Returns the index of the equipped item in the category's list, or 0 if none matches.
		List<BrilarelItem> validItems = equipmentManager.itemMap[type];
		int i = 0, idx = 0;
		
		foreach(BrilarelItem xi in validItems)
		{
			ScriptableObject item = equipmentManager.equippedItems[type].Invoke();
			if(xi == item)
			{
				idx = i;
			}
			i = i + 1;
		}
		
		return idx;
	}
	
	public bool Equipped(BrilarelItem item)
	{
		// equippedItems maps each category to a delegate that returns its equipped item; the check
		// is by reference.
		ScriptableObject eq_item = equipmentManager.equippedItems[item.itemType].Invoke();
		return eq_item == item;
	}
	private int PlatformInt()
	{
		
		// Picks the font index: 3 if either side is over 1200, then 1 for height ≤ 320, 2 for
		// height ≤ 640, else 0; e.g. 960x640 gives 2 and 1024x768 gives 0.
		if(Screen.width > 1200 ||  Screen.height > 1200)
		{
			return 3;
		}else if(Screen.height <= 320)
		{
			return 1;
		}else if(Screen.height <= 640)
		{
			return 2;
		}
		return 0;
	}
}
