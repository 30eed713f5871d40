using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// Store scene: Start fills each coin item from MyStore, and btnBack returns to the scene whose
/// store flag is set.
/// </summary>
public class ControllerStore : MonoBehaviour {

	public List<ControllerItemStore> _items = new List<ControllerItemStore>();

	// Product 0 of MyStore is RemoveAds; the coin packs follow it.
	void Start () {
		for(int i = 0; i < _items.Count; i++) {
			_items[i].InitItem(MyStore.GetProduct(i + 1), MyStore.GetProductID(i + 1));
		}
	}

	public void ActionsButtons (GameObject button) {
		switch(button.name) {
			case "btnBack" :
				// Characters is checked first, so it wins if both flags are set; neither flag is
				// cleared here.
				if(ControllerCharacterStore.instance.showStore) {
					SceneManager.LoadScene("Scene 2 - Characters");
				} else if(ControllerSongStore.instance.showStore) {
					SceneManager.LoadScene("Scene 3 - Songs");
				} else {
					SceneManager.LoadScene("Scene 1 - Main");
				}
				break;
		}
	}
}
