using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;

public class MyAds : MonoBehaviour {
	public string zoneId;
	public string googleInterstitialId;
	public string appleInterstitialId;
	InterstitialAd interstitial;
	string sceneName;
	private static MyAds _instance;

	public static MyAds Instance {
		get {
			if ( _instance == null ) {
				_instance = new GameObject("MyAds").AddComponent<MyAds>();
			}
			return _instance;
		}
	}

	void Awake () {
		DontDestroyOnLoad(this);
		_instance = this;
	}

	void Start () {
		InitializeInterstitial ();
	}

	/// <summary>
	/// Set the Next scene ads.
	/// </summary>
	/// <value>The name of the scene to load after the ad is closed.</value>
	public static string SetNextSceneAds 
	{
		set { _instance.sceneName = value; }
	}

	/// <summary>
	/// Determines whether Ads are initialized. System suggest that this should be in OnEnabled of some
	/// active GameObject. But unfortunately this System has provide us with its own Manager. Which doesn't
	/// have OnEnabled type of function except Awake() and Start().
	/// </summary>
	/// <value><strong><c>true</c></strong> if ads is initialized; otherwise, <strong><c>false</c></strong>.</value>
	public static bool IsAdsInitialized 
	{
		get {return Advertisement.isInitialized; }
	}

	/// <summary>
	/// Determines whether Interstitial ad is loaded. We can show Ad. when initialized till then no need.
	/// </summary>
	/// <value><strong><c>true</c></strong> if this instance is interstitial initialized; otherwise, <strong><c>false</c></strong>.</value>
	public static bool IsInterstitialInitialized 
	{
		get 
		{ 
			return _instance.interstitial != null && _instance.interstitial.IsLoaded(); 
		}
	}

	/// <summary>
	/// Initializes the interstitial.
	/// </summary>
	public static  void InitializeInterstitial () 
	{
		if ( PlayerPrefs.HasKey("PURCHASE_SINADS") && PlayerPrefs.GetString("PURCHASE_SINADS") == "true" )
		{
			return;
		}

		Debug.Log("inicializando la interstitital");
		// Initialize an InterstitialAd.
		string id = _instance.googleInterstitialId;
		#if UNITY_IOS	
		id = _instance.appleInterstitialId;
		#endif
		_instance.interstitial = new InterstitialAd(id);
		// Called when the ad is closed.
		_instance.interstitial.AdClosing += _instance.HandleAdClosing;
		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		// Load the interstitial with the request.
		_instance.interstitial.LoadAd(request);
	}

	/// <summary>
	/// Shows an ad.
	/// </summary>
	public static void ShowAds()
	{
		if ( Advertisement.isInitialized ) 
		{
			Advertisement.Show();
		}
	}

	/// <summary>
	/// Shows the ads rewarded.
	/// </summary>
	public static void ShowAdsRewarded()
	{
		if ( Advertisement.isInitialized ) 
		{
	        var options = new ShowOptions {resultCallback = _instance.HandleShowResult};
			Advertisement.Show(_instance.zoneId, options);
		}
	}

	/// <summary>
	/// Handles the show result.
	/// </summary>
	/// <param name="result">Result.</param>
	void HandleShowResult(ShowResult result)
	{
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Video completed. ganaste monedas");
				 ControllerPoints.S_AddPoints (1);
                break;
            case ShowResult.Skipped:
                Debug.LogWarning("Video was skipped.");
                break;
            case ShowResult.Failed:
                Debug.LogError("Video failed to show.");
                break;
        }
    }

	/// <summary>
	/// Shows the interstitial when it is loaded.
	/// </summary>
	public static void ShowInterstitial()
	{
		if ( IsInterstitialInitialized ) 
		{
			_instance.interstitial.Show();
		}
	}

	/// <summary>
	/// Raises the ad closing event.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">E.</param>
	void HandleAdClosing( object sender, System.EventArgs e )
	{
		interstitial.Destroy();
		InitializeInterstitial();
		SceneManager.LoadScene( sceneName );
	}
}
