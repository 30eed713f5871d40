/*
 * Drives one store button. InitItem fills the title, description and price from a store product
 * and picks an icon by product id. ActionButton routes clicks by GameObject name to a rewarded ad,
 * a Facebook invite, or a purchase of that id.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using Facebook.Unity;

public class ControllerItemStore : MonoBehaviour {

	public Image _img;
	public Sprite _icons;
	public Text _title;
	public Text _description;
	public Text _price;
	public List<Sprite> _iconsPoints = new List<Sprite>();
	public bool _validateStateButton;
	public ValidationType _validationType;
	
	private Button _btn;
	
	private string _id;
	// Use this for initialization

	void Start () {
		_btn = GetComponent<Button>();
		SetIcon();
	}

	void Update () {
		if(!_validateStateButton) {
			return;
		}

		// When enabled, the button stays usable only while the Facebook SDK or the ads layer
		// reports initialization, checked every frame.
		_btn.interactable = (_validationType == ValidationType.facebook) ? MyFacebook.IsFacebookInitialized : MyAds.IsAdsInitialized;
	}
	
	public void InitItem(ProductMetadata item, string id) {
		_id = id;
		_title.text = item.localizedTitle;
		_description.text = item.localizedDescription;
		_price.text = item.localizedPriceString;
		SetIcon();
	}

	void SetIcon() {
		Debug.Log (" id = " + _id);
		if(_id == null) {
			return;
		}
		// Index 0 of _iconsPoints is never chosen here; ids without these substrings keep the
		// current sprite.
		if(_id.Contains("10Coins")) {
			_img.sprite = _iconsPoints[1];
		} else if (_id.Contains("50Coins")) {
			_img.sprite = _iconsPoints[2];
		} else if (_id.Contains("100Coins")) {
			_img.sprite = _iconsPoints[3];
		}
	}
	
	public void ActionButton() {
		Debug.Log ("nombre del boton  = " + gameObject.name);
		if(gameObject.name == "btnStore"){
			MyAds.ShowAdsRewarded();
		}else if(gameObject.name == "btnStoreFB") {
			InvitarAmigos();
		} else {
			MyStore.PurchaseProduct(_id);
		}
	}
	
	
	private void InvitarAmigos() {
		if (FB.IsLoggedIn) {
			MyFacebook.FacebookInvite();
		} else {
			MyFacebook.FacebookLoginWithInvite();
		}
	}
}
