/*
 * Drives the main scene through the GameTest helpers: Launch starts the game, Do replays UI
 * commands in order, and the assertions read the scene, the log, PlayerPrefs and the coin total.
 * Facebook login and logout, the friend invite, the remove-ads purchase and the coin store each
 * begin from their own Launch.
 */
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// Facebook, remove ads, the store.
public class MainTests : GameTest
{
	[Fact]
	public void FacebookLogsInShowsTheLogoutPanelLogsOutAndSharesTheUrl()
	{
		Launch();
		// The first click only logs in, so the panel must stay closed until a second click made
		// while logged in.
		Do("click btnFacebook");
		Assert.True(FB.IsLoggedIn);
		Assert.Null(Obj("PanelFacebook"));
		Do("click btnFacebook");
		Assert.NotNull(Obj("PanelFacebook"));
		Do("click btnLogout");
		Assert.False(FB.IsLoggedIn);
		Assert.Null(Obj("PanelFacebook"));
		Do("click btnShare");
		Assert.Contains("OpenURL: https://example.com/myapp/", Log);
	}

	[Theory]
	[InlineData(4, 0)]
	[InlineData(14, 2)]
	public void InvitingFriendsGivesOneCoinPerFive(int friends, int coins)
	{
		Launch();
		Do("friends " + friends, "click btnFreePoints", "click btnInvitar");
		Assert.True(FB.IsLoggedIn);
		Assert.Equal(coins, Coins);
		Assert.Equal("You have " + coins, TextOf("Canvas/Panel/Points/lblPoints"));
	}

	[Fact]
	public void RemoveAdsAnswersUnpaidAndOnlyAnApprovedPurchaseHidesTheButtonAndStopsInterstitials()
	{
		Launch();
		Do("click btnRemoveAds");
		Assert.Contains("Purchase declined: RemoveAds", Log);
		Assert.False(PlayerPrefs.HasKey("PURCHASE_SINADS"));
		Assert.NotNull(Obj("btnRemoveAds"));
		// After approval the game is relaunched, and the button is expected to be gone from the
		// newly built scene.
		UnityPurchasing.ApprovePurchase("RemoveAds");
		Launch();
		Assert.Null(Obj("btnRemoveAds"));
		ToGame();
		Assert.Equal("Scene 5 - Game", Scene);
		Assert.DoesNotContain("Interstitial shown", Log);
	}

	[Fact]
	public void StoreListsTheCoinPacksSellsNothingUnpaidAndItsVideoAndInviteGiveCoins()
	{
		Launch();
		Do("click btnStore");
		Assert.Equal("Scene 6 - Store", Scene);
		Assert.Equal(new[] { "10Coins", "50Coins", "100Coins" }, new[] { "btnCoins10", "btnCoins50", "btnCoins100" }.Select(b => TextOf(b + "/lblTitle")));
		Assert.Same(Get<ControllerItemStore>("btnCoins50")._iconsPoints[2], Get<Image>("btnCoins50/imgIcon").sprite);
		Do("click btnCoins10");
		Assert.Equal(0, Coins);
		UnityPurchasing.ApprovePurchase("50Coins");
		Assert.Equal(50, Coins);
		// Trace: the declined 10-coin click leaves 0, the approved 50 pack gives 50, and this
		// click adds 1 for 51. With the video skipped, the next btnStore click adds nothing, and
		// inviting 5 friends takes 51 to 52.
		Do("click btnStore");
		Assert.Equal(51, Coins);
		Advertisement.Result = ShowResult.Skipped;
		Do("click btnStore", "friends 5", "click btnStoreFB");
		Assert.Equal(52, Coins);
		Assert.True(Get<Button>("btnStoreFB").interactable);
		Do("click btnBack");
		Assert.Equal("Scene 1 - Main", Scene);
	}
}
