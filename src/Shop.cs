/*
 * Shop screen that, while enabled, switches the HUD into shop mode after saving its level-info and
 * stars-dock visibility, and restores them on disable. On enable and after each store purchase it
 * refreshes the HUD balances and hides the remove-ads button when ads are off. If payments are not
 * ready it requests the product list.
 */
using UnityEngine;

public class Shop : MonoBehaviour {
	public static Shop instance;
	private HUD _hud;
	public 	HUD hud {
		get {
			if (_hud == null) {
				_hud = FindObjectOfType(typeof(HUD)) as HUD;
			}

			return _hud;
		}
	}

	private BrushButton _brush;
	public BrushButton brush {
		get {
			if (_brush == null) _brush = FindObjectOfType(typeof(BrushButton)) as BrushButton;
			return _brush;
		}
	}

	private Lanroro.AutoAds	_autoads = null;
	public Lanroro.AutoAds autoads 
	{
		get
		{
			if (_autoads == null) _autoads = FindObjectOfType(typeof(Lanroro.AutoAds)) as Lanroro.AutoAds;
			return _autoads;
		}
	}

	private bool 		mStarted = false;
	private bool		mLevelInfo;
	private bool		mStarsButton;
	
	public AudioClip	failClip;

	public GameObject	removeAdsButton;

	void Awake() {
		instance = this;
	}
	
	private System.Action<string> purchaseHandler;

	void Start() {
		mStarted = true;

		// The handler is kept in a field so OnDestroy removes the same delegate from the static
		// event.
		Lanroro.StoreManager.onPurchaseComplete += purchaseHandler = (identifier) => {
			this.Refresh();
			AM.sfx.BuySound();
		};

		OnEnable();
	}

	void OnDestroy() {
		Lanroro.StoreManager.onPurchaseComplete -= purchaseHandler;
	}

	void OnEnable() {
		if (!mStarted) {
			return;
		}

		this.Refresh();

		// Visibility is saved before changing it so OnDisable can restore it exactly.
		this.mLevelInfo = hud.levelInfo.activeSelf;
		this.mStarsButton = hud.starsDock.activeSelf;
		hud.levelInfo.SetActive(false);
		hud.starsDock.SetActive(true);
		this.hud.starsButton.collider.enabled = true;	
		// The brush button may be absent; when present it is unchecked each time the shop opens.
		if (brush != null) brush.checkbox.isChecked = false;

		if (!Lanroro.StoreManager.IsPaymentReady()) {
			Lanroro.StoreManager.FetchProducts();
		}
	}

	void OnDisable() {
		// If the shop is disabled before its first full OnEnable, both saved flags are still false
		// and both HUD parts end up hidden.
		hud.levelInfo.SetActive(mLevelInfo);
		hud.starsDock.SetActive(mStarsButton);
		// The stars button's collider follows the dock's saved state, not its own.
		hud.starsButton.collider.enabled = mStarsButton;
	}

	void Refresh() {
		hud.Refresh();

		// The button is only hidden here, never shown again.
		if (!autoads.ShouldShowAds()) {
			removeAdsButton.SetActive(false);
		}
	}

}
