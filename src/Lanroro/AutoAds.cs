using UnityEngine;
using System.Collections.Generic;

namespace Lanroro
{
	public class AutoAds : MonoBehaviour
	{
		public bool isAdFree; // is ad free by default? if yes, no permission to show at start.
		public string[] identifiers; // List of IAPIndentifiers. These products would enable user to have ad-free experience
		public Vector2 position = new Vector2(0.5f, 1);

		private System.Action<string> purchaseHandler;

		void Start()
		{
			StoreManager.onPurchaseComplete += purchaseHandler = delegate(string identifier) {
				// Checks every listed product, not just the one bought.
				if(!ShouldShowAds())
				{
					AdsManager.RemoveAds();
				}
			};

			if(ShouldShowAds())
			{
				AdsManager.ShowAds(position.x, position.y);
			}
		}

		void OnDestroy()
		{
			StoreManager.onPurchaseComplete -= purchaseHandler;
		}

		/// <summary>
		/// False if isAdFree or any listed product is owned; with an empty list only isAdFree
		/// decides.
		/// </summary>
		public bool ShouldShowAds()
		{
			if(isAdFree)
			{// no permission to ads unless user buy ads for removal
				return false;
			}

			foreach(string identifier in identifiers){
				if(StoreManager.IsPurchased(identifier))
				{
					return false;
				}
			}

			return true;
		}
	}
}
