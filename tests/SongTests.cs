/*
 * Checks the song list scene. It covers which songs show levels or a price, how previews are
 * fetched, played and cached on disk, how spending coins unlocks and downloads a song, and how a
 * level opens the game. Item and Enabled find list entries and their level buttons, and some tests
 * relaunch to show that what was written to the data folder survives.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The song list, previews, unlocking a song, choosing a level.
public class SongTests : GameTest
{
	/// <summary>
	/// Matches on the start of the name label and takes the first hit, so First throws when no
	/// entry starts with the name.
	/// </summary>
	static Transform Item(string songName)
	{
		var list = Obj("ListSongs").transform;
		return Enumerable.Range(0, list.childCount).Select(list.GetChild).First(t => t.Find("lblSongName").GetComponent<Text>().text.StartsWith(songName));
	}
	static bool Enabled(Transform item, string button) { return item.Find("Levels/" + button).GetComponent<Button>().interactable; }

	[Fact]
	public void SongListShowsEverySongTheDownloadedWithTheirLevelsTheOthersWithPriceSizeAndImage()
	{
		Launch();
		// This is set before the list is built, and the first song's row is then expected with all
		// four levels enabled, btnGod included.
		SongListData.songList[0].pointsHard = 1;
		ToSongs();
		Assert.Equal(3, Obj("ListSongs").transform.childCount);
		var song1 = Item("Neon Heartbeat");
		Assert.True(Enabled(song1, "btnEasy") && Enabled(song1, "btnMedium") && Enabled(song1, "btnHard") && Enabled(song1, "btnGod"));
		Assert.False(song1.Find("Price").gameObject.activeSelf);
		Assert.NotNull(SongListData.songList[0].songHard);
		var song2 = Item("Midnight Groove");
		Assert.Equal("10", song2.Find("Price/lblPrice").GetComponent<Text>().text);
		Assert.Equal("2.5 MB", song2.Find("Price/lblSize").GetComponent<Text>().text);
		Assert.False(Enabled(song2, "btnEasy") || Enabled(song2, "btnGod"));
		// The two locked songs must have their preview images saved to the data folder.
		Assert.True(File.Exists(DataFile("song2_preview.jpg")));
		Assert.True(File.Exists(DataFile("song3_preview.jpg")));
	}

	[Fact]
	public void ADownloadedCopyOfABundleWinsOverTheShippedOne()
	{
		// A copy in the data folder's Android directory overrides the bundle in StreamingAssets.
		// The shipped file, found four levels above the test binary, is copied with its song name
		// replaced, so the loaded name shows which copy was used.
		Directory.CreateDirectory(DataFile("Android"));
		string shipped = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "../../../../src/StreamingAssets/Android/song1.unity3d"));
		File.WriteAllText(DataFile("Android/song1.unity3d"), shipped.Replace("Neon Heartbeat", "Neon Remix"));
		Launch();
		ToSongs();
		Assert.Equal("Neon Remix", SongListData.songList[0].songEasy.Name);
	}

	[Fact]
	public void TappingASongPlaysItsPreviewOverThePausedMusicFetchedOnceThenFromDisk()
	{
		Launch();
		ToSongs();
		Do("click btnSong 2", "wait 6");
		var preview = Item("Midnight Groove").GetComponent<AudioSource>();
		Assert.True(preview.isPlaying);
		// The background music must sit below 0.01 volume while a preview plays.
		Assert.True(BackgroundSong.audioS.volume < 0.01f);
		Assert.True(File.Exists(DataFile("Android/song2-prev.mp3")));
		// Index 1 is the second song, and its preview flag is read back from the saved XML, not
		// from memory.
		Assert.True(PreviewSongListInfo.PreviewSongListXML.Load(DataFile("PreviewSongList.xml")).previewSongListParameters[1].songDownload);
		Do("click btnClose");
		Assert.Null(Item("Midnight Groove").GetComponent<AudioSource>());
		Do("click btnSong 3");
		Assert.Equal("song1-song", Item("Neon Heartbeat").GetComponent<AudioSource>().clip.name);
		// A second tap on the same song removes its AudioSource, so each tap switches playback on
		// or off.
		Do("click btnSong 3");
		Assert.Null(Item("Neon Heartbeat").GetComponent<AudioSource>());
		Launch();
		ToSongs();
		Do("click btnSong 2");
		// After the relaunch the preview comes from the cached mp3 through a file URL instead of
		// the network.
		Assert.Contains("bundleUrl : file://" + DataFile("Android/song2-prev.mp3"), Log);
		Assert.True(Item("Midnight Groove").GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void OfflineASongWhosePreviewWasNeverFetchedPlaysNoOtherSongsPreviewAndStaysUnfetched()
	{
		Launch();
		ToSongs();
		// A fetched preview already exists from song 2. The offline tap on a song that was never
		// fetched must not reuse it, and that entry's flag must stay false.
		Do("click btnSong 2", "click btnClose", "network off", "click btnSong 1");
		Assert.Null(Item("Summer Spin").GetComponent<AudioSource>());
		Assert.False(PreviewSongListInfo.PreviewSongListXML.Load(DataFile("PreviewSongList.xml")).previewSongListParameters[2].songDownload);
	}

	[Fact]
	public void UnlockingASongAsksFirstThenRemovesItsPriceAndDownloadsIt()
	{
		Launch();
		SetCoins(10);
		ToSongs();
		Do("click btnSong 2");
		Assert.Equal("Midnight Groove\nLuna Park", TextOf("PanelDownload/lblName"));
		Do("click btnDownload");
		Assert.Equal("Spend 10 coins to download this song?", TextOf("PanelSecurity/lblSecurity"));
		Assert.Equal(10, Coins);
		// An offline confirmation must not charge anything: the coins stay at 10 when the download
		// cannot happen.
		Do("network off", "click btnAcceptS", "wait 1");
		Assert.Equal(10, Coins);
		Do("network on", "click btnSong 2", "click btnDownload", "click btnAcceptS", "wait 1");
		// A price of 10 taken from 10 coins leaves 0, and the second entry is saved as downloaded.
		Assert.Equal(0, Coins);
		Assert.Equal("downloaded", SavedSong(1).state);
		Assert.True(File.Exists(DataFile("Android/song2.unity3d")));
		Assert.True(Enabled(Item("Midnight Groove"), "btnEasy"));
	}

	[Fact]
	public void SongPanelTellsOfMissingCoinsOfNoNetworkAndComesBackFromTheStore()
	{
		Launch();
		SetCoins(9);
		ToSongs();
		Do("click btnSong 2");
		Assert.False(Get<Button>("PanelDownload/btnDownload").interactable);
		// The shortfall is the price minus the coins: 10 - 9 = 1.
		Assert.Equal("This song costs 10 coins. You need 1 more.", TextOf("PanelDownload/lblMessage"));
		Do("click btnStore", "click btnBack", "wait 1");
		Assert.Equal("Scene 3 - Songs", Scene);
		Assert.Equal("Midnight Groove\nLuna Park", TextOf("PanelDownload/lblName"));
		SetCoins(10, "Scene 3 - Songs");
		// Without network, the internet panel opens and the coin confirmation never appears.
		Do("network off", "click btnSong 2", "click btnDownload");
		Assert.NotNull(Obj("PanelInternet"));
		Assert.Null(Obj("PanelSecurity"));
	}

	[Fact]
	public void ALevelShowsTheInterstitialThenLoadsTheDancerAndTheStyleAndOpensTheGame()
	{
		Launch();
		ToSongs();
		Do("click btnHard", "wait 1");
		Assert.Contains("Interstitial shown", Log);
		Assert.Equal("Scene 5 - Game", Scene);
		Assert.Equal("hard", CurrentGameData.Instance.levelType);
		Assert.Equal(2, CurrentGameData.Instance.style);
		Assert.Same(SongListData.songList[0].songHard, CurrentGameData.Instance.song);
		// The background sprite is index 2 of the game's list, matching style 2.
		Assert.Same(Game._backgrounds[2], Game._background.sprite);
		Assert.Equal("Lola", CurrentGameData.Instance.character.name);
		Assert.Equal(-20, Obj("Character").transform.position.x);
		Assert.NotNull(Obj("Lane 3").transform.Find("Sparks"));
		Assert.Equal("Neon Heartbeat\nThe Velvet Comets", TextOf("lblSong"));
	}
}
