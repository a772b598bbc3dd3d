/*
 * Keeps ChartBoostManager's interstitial and more-games ads cached: Start caches both, then
 * re-caches each one whenever its pop-up is dismissed, and OnDestroy unsubscribes both handlers.
 */
using UnityEngine;

namespace Lanroro {
public class AutoChartBoost : MonoBehaviour 
{
	private AutoAds _autoads;
	public AutoAds autoads 
	{
		get 
		{
			if(_autoads == null)
			{
			    _autoads = FindObjectOfType(typeof(AutoAds)) as AutoAds;
			}
			
			return _autoads;
		}
	}
	private bool mStarted;
	/// <summary>
	/// Handlers are kept in fields so OnDestroy can remove the same delegate instances it added,
	/// since a new lambda would not match.
	/// </summary>
	private System.Action interstitialHandler;
	private System.Action moreGamesHandler;

	void Start ()
	{
		mStarted = true;
		
		ChartBoostManager.CacheInterstitial();
		ChartBoostManager.CacheMoreGames();
		
		//Re-cache when the interstitial or more games pop-up is dismissed
        ChartBoostManager.onInterstitialDimissed += interstitialHandler = () => {
			ChartBoostManager.CacheInterstitial();
		};

        ChartBoostManager.onMoreGamesDimissed += moreGamesHandler = () => {
			ChartBoostManager.CacheMoreGames();
		};
    }

	void OnDestroy()
	{
		ChartBoostManager.onInterstitialDimissed -= interstitialHandler;
		ChartBoostManager.onMoreGamesDimissed -= moreGamesHandler;
	}
}
}
