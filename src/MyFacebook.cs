/*
 * Wraps the Facebook SDK in one persistent object that initializes the SDK on Start, logs users in
 * with read permissions, and sends app invites that reward the player with points. The static
 * methods reach the callbacks through _instance, so they rely on Awake having set it first.
 * FacebookLoginWithInvite chains a login into an invite, and the invite callback parses the raw
 * response to count recipients.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using Facebook.MiniJSON;

public class MyFacebook : MonoBehaviour
{
	private static MyFacebook _instance;

	public static MyFacebook Instance  {
		get {
			if ( _instance == null ) {
				_instance = new GameObject("MyFacebook").AddComponent<MyFacebook>();
			}
			return _instance;
		}
	}

	void Awake () {
		DontDestroyOnLoad(this);
		_instance = this;
	}

	void Start () {
		FacebookInit ();
	}

	/// <summary>
	/// Determines whether Facebook is initialized.
	/// </summary>
	/// <value><strong><c>true</c></strong> if this instance is Facebook initialized; otherwise, <strong><c>false</c></strong>.</value>
	public static bool IsFacebookInitialized
	{
		get { return FB.IsInitialized; }
	}

	/// <summary>
	/// Facebooks the init.
	/// </summary>
	public static void FacebookInit()
	{
		Debug.Log("FB.IsInitialized = " + FB.IsInitialized);
	    if ( !FB.IsInitialized )
		{
			// FB.Init is called only while the SDK is not yet initialized, so repeated calls do
			// nothing. Both callbacks only write to the log.
			FB.Init(_instance.OnInitComplete, _instance.OnHideUnity);
		}
	}

	/// <summary>
	/// Facebooks the login.
	/// </summary>
	public static void FacebookLogin()
	{
		var permissions = new List<string>() { "public_profile", "email", "user_friends" };
		// This uses the same permission set as FacebookLoginWithInvite, but its callback only logs
		// an error and opens no dialog.
		FB.LogInWithReadPermissions(permissions, _instance.LoginCallback);
	}

	public static void FacebookLoginWithInvite() 
	{ 
		var permissions = new List<string>() { "public_profile", "email", "user_friends" };
		// The invite dialog opens only after a login whose result reports no error, through
		// LoginWithInviteCallback.
		FB.LogInWithReadPermissions(permissions, _instance.LoginWithInviteCallback);
	}

	/// <summary>
	/// Facebooks the logout.
	/// </summary>
	public static void FacebookLogout()
	{
		FB.LogOut();
	}

	/// <summary>
	/// Facebooks the invite.
	/// </summary>
	public static void FacebookInvite()
	{
		FB.AppRequest(
			message: "Come play this great game!",
			data: null,
			title: null,
			callback: _instance.InviteCallback
		);
	}

	/// <summary>
	/// Raises the init complete event.
	/// </summary>
	private void OnInitComplete()
	{
		Debug.Log("Success - Check logk for details");
		string logMessage = string.Format ("OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'", FB.IsLoggedIn, FB.IsInitialized);
		Debug.Log(logMessage);
	}

	/// <summary>
	/// Invites the callback.
	/// </summary>
	/// <param name="result">Result.</param>
	private void InviteCallback(IAppRequestResult result)
	{
		Debug.Log("result.Cancelled = " + result.Cancelled);
		Debug.Log("result.RawResult = " + result.RawResult);
		List<object> friends = DeserializeJSONInvited (result.RawResult);
		// Integer division grants one point per five recipients. For example, 12 friends give 2
		// points and 4 give none, and an unparsed response yields an empty list and no points.
		int points = friends.Count / 5; 
		Debug.Log( friends.Count );
		if ( points > 0 ) {
			ControllerPoints.S_AddPoints( points );
		}
	}

	/// <summary>
	/// Raises the hide unity event.
	/// </summary>
	/// <param name="isGameShown">If set to <c>true</c> is game shown.</param>
	private void OnHideUnity(bool isGameShown)
	{
		string logMessage = string.Format("Success Response: OnHideUnity Called {0}\n", isGameShown);
		Debug.Log(logMessage);
	}

	/// <summary>
	/// Logins the callback.
	/// </summary>
	/// <param name="result">Result.</param>
	void LoginCallback(IResult result) 
	{
		if (result.Error != null) {
			Debug.Log (result.Error);
		}
	}

	/// <summary>
	/// Logins the with invite callback.
	/// </summary>
	/// <param name="result">Result.</param>
	void LoginWithInviteCallback(IResult result) 
	{
		if ( result.Error == null ) {
			FacebookInvite ();
		}
	}

	/// <summary>
	/// Deserializes the JS onInvited.
	/// </summary>
	/// <returns>The JS onInvited.</returns>
	/// <param name="response">Response.</param>
	List<object> DeserializeJSONInvited( string response ) {
		// Returns the "to" entry of the parsed JSON as a list. It returns an empty list when the
		// text does not parse to an object or has no "to" key.
		var responseObject = Json.Deserialize( response ) as Dictionary<string, object>;
		object to;
		List<object> invited = new List<object>();
		if ( responseObject != null && responseObject.TryGetValue( "to", out to ) )
		{
			invited = (List<object>)to;
		}
		return invited;
	}
}
