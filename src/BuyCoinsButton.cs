/*
 * Shows a store product's real price each time the button is enabled, and starts that product's
 * purchase on click.
 */
using UnityEngine;
using Lanroro;

public class BuyCoinsButton : MonoBehaviour {
	public string identifier;
	public UISysFontLabel priceLabel;
	
	bool mStarted;
	
	// Use this for initialization
	void Start () {
		mStarted = true;
		OnEnable ();
	}
	
	void OnEnable()
	{
		if (!mStarted)
			return;
		
		priceLabel.Text = StoreManager.GetProductRealPrice(identifier);
	}

	void OnClick()
	{
		StoreManager.Purchase(identifier);
	}
}
