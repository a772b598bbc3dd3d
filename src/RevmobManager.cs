using UnityEngine;

public class RevmobManager : MonoBehaviour {
	
	public static RevmobManager instance;	

	// Callback
	public delegate void OnInterstitialClosed();
	public delegate void OnInterstitialDimissed();
	public delegate void OnMoreGamesClosed();
	public delegate void OnMoreGamesDimissed();
	
	public event OnInterstitialClosed interstitialClosedHandler;
	public event OnInterstitialDimissed interstitialDimissedHandler;
	
	// cache multiple interstitial
	public bool multipleInterstitial = false;
	public bool autoShow = false;

	void Awake () {
		instance = this;
	}

	void Start () {
		#if UNITY_IPHONE		
		RevmobPluginIOS.SetRevmobCallbackHandler(name);
		//Cache Interstitial			
		RevmobPluginIOS.RevmobCacheInterstitial();
		#elif UNITY_ANDROID
		#endif

	}
	
	public bool HasCachedInterstitial () {
		#if UNITY_IPHONE
		return RevmobPluginIOS.RevmobHasCachedInterstitial();
		#elif UNITY_ANDROID
		return false;
		#else
		return false;
		#endif	
	}
	
	public void ShowInterstitial () {
		#if UNITY_IPHONE
		RevmobPluginIOS.RevmobShowInterstitial();
		#elif UNITY_ANDROID
		#endif
	}
	public bool ShowInterstitial2 () {
		if(HasCachedInterstitial()) {
			#if UNITY_IPHONE
			RevmobPluginIOS.RevmobShowInterstitial();
			#elif UNITY_ANDROID
			#endif
			return true;
		} else {
			return false;
		}
	}
	
	void OnRevmobInterstitialDimissed () {
		if(multipleInterstitial) {
			//Cache Interstitial
			#if UNITY_IPHONE
			RevmobPluginIOS.RevmobCacheInterstitial();
			#elif UNITY_ANDROID
			#endif
		}
		if(interstitialDimissedHandler != null)
			interstitialDimissedHandler();
	}
	
	void OnRevmobInterstitialClosed () {	
		if(interstitialClosedHandler != null)
			interstitialClosedHandler();
	}	
}
