/*
 * Each test starts with Launch and then drives the character scene through the base class's
 * scripted commands: clicks, touches, waits, the network switch and the store. The asserts then
 * read labels, the carousel controller, the coin count and the saved character list. Together they
 * cover dragging and tapping the dancer carousel, selecting an unlocked dancer, and buying a
 * locked dancer with enough coins, without network, or with too few coins. Every assert reads the
 * state left by the commands before it, including their waits.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The dancer carousel, selecting, buying.
public class CharacterTests : GameTest
{
	/// <summary>
	/// Looks up the CarouselController on the object named "Characters" again on each use, so it
	/// always reflects the current scene.
	/// </summary>
	static CarouselController Carousel { get { return Get<CarouselController>("Characters"); } }
	/// <summary>
	/// Starts at x=360 and makes three moves of -30 each, ending at x=270, so the finger travels 90
	/// pixels to the left before release. The first test expects one such drag to take the carousel
	/// from index 0 to index 2 of the three dancers.
	/// </summary>
	static void Drag() { Do("touch 360 640 began", "touch 330 640 moved -30 0", "touch 300 640 moved -30 0", "touch 270 640 moved -30 0", "touch 270 640 ended", "wait 2"); }
	/// <summary>
	/// Begins and ends at x=447 with no move in between. This is a tap to the right of the x=360
	/// used by the centre tap, and it is expected to bring the next dancer, Mia, to the front.
	/// </summary>
	static void TapRight() { Do("touch 447 640 began", "touch 447 640 ended", "wait 2"); }

	[Fact]
	public void CarouselLoadsTheDancersTurnsOnADragAndSnapsTheNearestToTheFront()
	{
		Launch();
		Do("click btnPlay", "wait 1");
		// Three dancers are expected: the first, Lola, is unlocked and shows Select, while Zoe at
		// index 2 shows Buy.
		Assert.Equal(3, Carousel.objectsCarousel.Count);
		Assert.Equal("Lola", TextOf("lblNameCharacter"));
		Assert.Equal("Select", TextOf("btnSelect/Text"));
		Drag();
		Assert.Equal(2, Carousel.currentVisibleObject);
		Assert.Equal("Zoe", TextOf("lblNameCharacter"));
		Assert.Equal("Buy", TextOf("btnSelect/Text"));
		var front = Carousel.objectsCarousel[2].transform.localPosition;
		// After the snap, the front dancer must lie within minRangeDistance of (0, positionY,
		// radio) and must be idle.
		Assert.True(Vector3.Distance(front, new Vector3(0, Carousel.positionY, Carousel.radio)) <= Carousel.minRangeDistance);
		Assert.True(Carousel.objectsCarousel[2].GetComponent<ControllerCharacterAnimationGiro>().isIdle);
	}

	[Fact]
	public void CarouselTellsATapFromADragAndATouchOnNothing()
	{
		Launch();
		// A tap at x=100 hits no dancer, so the name stays Lola.
		Do("click btnPlay", "wait 1", "touch 100 640 began", "touch 100 640 ended", "wait 2");
		Assert.Equal("Lola", TextOf("lblNameCharacter"));
		TapRight();
		Assert.Equal("Mia", TextOf("lblNameCharacter"));
		Assert.Null(Obj("PanelUnlocked"));
		// A tap at the centre lands on the front dancer, Mia, who is locked, and opens the unlock
		// prompt priced at 20 coins.
		Do("touch 360 640 began", "touch 360 640 ended", "wait 1");
		Assert.Equal("Unlock this dancer for 20 coins?", TextOf("PanelUnlocked/Background/lblTitle"));
	}

	[Fact]
	public void SelectingAnUnlockedDancerOpensTheSongsWithIt()
	{
		Launch();
		ToSongs();
		Assert.Equal("Scene 3 - Songs", Scene);
		Assert.Equal(0, CurrentGameData.Instance.charIndex);
		Assert.Equal("Lola", CurrentGameData.Instance.charName);
	}

	[Fact]
	public void BuyingALockedDancerWithEnoughCoinsDownloadsAndUnlocksIt()
	{
		Launch();
		// Twenty coins is exactly the price, so the purchase is expected to leave 0. With enough
		// coins, no lblMessage is shown.
		SetCoins(20);
		Do("click btnPlay", "wait 1");
		TapRight();
		Do("click btnSelect");
		Assert.Equal("Unlock this dancer for 20 coins?", TextOf("PanelUnlocked/Background/lblTitle"));
		Assert.Null(Obj("PanelUnlocked/lblMessage"));
		Do("click btnAcceptU", "wait 1");
		Assert.Equal(0, Coins);
		// A purchase leaves the dancer's Android/mia.unity3d file in the data folder. It also
		// writes state "unlock" for entry 1 (Mia) in CharacterList.xml.
		Assert.True(File.Exists(DataFile("Android/mia.unity3d")));
		Assert.Equal("unlock", CharacterListInfo.CharacterListXML.Load(DataFile("CharacterList.xml")).characterListParameters[1].state);
		Assert.Equal("Select", TextOf("btnSelect/Text"));
		// Selecting Mia and starting an Easy song spawns her as "Character" with the in-game
		// animation controller.
		Do("click btnSelect", "wait 1", "click btnEasy", "wait 1");
		Assert.Equal("Mia", CurrentGameData.Instance.character.name);
		Assert.NotNull(Obj("Character").GetComponent<ControllerCharacterAnimationGame>());
	}

	[Fact]
	public void BuyingWithoutNetworkShowsTheInternetPanelAndKeepsTheCoins()
	{
		Launch();
		SetCoins(50);
		Do("click btnPlay", "wait 1");
		TapRight();
		// The network is switched off before the purchase is accepted. The internet panel shows,
		// the 50 coins stay, and entry 1 stays "lock" in the in-memory list.
		Do("network off", "click btnSelect", "click btnAcceptU", "wait 1");
		Assert.NotNull(Obj("PanelInternet"));
		Assert.Equal(50, Coins);
		Assert.Equal("lock", CharacterListData.characterList[1].state);
	}

	[Fact]
	public void TooFewCoinsTellHowManyAreMissingAndTheStoreLeadsBackToTheDancer()
	{
		Launch();
		// Nineteen coins is one short of 20. Accept is disabled and the message reports the gap:
		// 20 - 19 = 1.
		SetCoins(19);
		Do("click btnPlay", "wait 1");
		TapRight();
		Do("click btnSelect");
		Assert.False(Get<Button>("btnAcceptU").interactable);
		Assert.Equal("You have 19 coins. You need 1 more.", TextOf("PanelUnlocked/lblMessage"));
		Do("click btnStore");
		Assert.Equal("Scene 6 - Store", Scene);
		// Coming back from the store returns to the characters scene with Mia still at the front,
		// the unlock panel open again for her, and the store flag cleared.
		Do("click btnBack", "wait 3");
		Assert.Equal("Scene 2 - Characters", Scene);
		Assert.Equal("Mia", TextOf("lblNameCharacter"));
		Assert.Equal("Mia", TextOf("PanelUnlocked/lblName"));
		Assert.False(ControllerCharacterStore.instance.showStore);
	}
}
