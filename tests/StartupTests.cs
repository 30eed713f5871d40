/*
 * Covers start-up and the state it keeps: default preferences, merging the server's song, preview
 * and character lists with saved progress, device registration, the new-song popup, settings,
 * language, background music and the XML round trip of the saved lists. Many tests launch twice,
 * so the second Launch reads back what the first wrote to PlayerPrefs or the data folder.
 * Launch(online: false) runs without network.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Start-up, the new-song popup, settings, language, music, push registration, lists on disk.
public class StartupTests : GameTest
{
	[Fact]
	public void FirstLaunchSetsDefaultsPlaysMusicMergesTheServerListsAndShowsMain()
	{
		Launch();
		Assert.Equal("Scene 1 - Main", Scene);
		Assert.Equal("true", PlayerPrefs.GetString("enable_song"));
		Assert.Equal("true", PlayerPrefs.GetString("enable_character"));
		Assert.Equal(1f, PlayerPrefs.GetFloat("volum_value"));
		Assert.True(BackgroundSong.audioS.isPlaying);
		Assert.Equal(new[] { "song1", "song2", "song3" }, SongListData.songList.Select(s => s.fileName));
		Assert.Equal(3, PreviewSongListData.previewSongList.Count);
		Assert.Equal("song3", SavedSong(2).fileName);
		Assert.True(File.Exists(DataFile("CharacterList.xml")));
		// No popup appears on the very first launch, even though the merged list brings in a third
		// song.
		Assert.Null(Obj("Canvas/NewSongPopup(Clone)"));
		Assert.Equal("You have 0", TextOf("Canvas/Panel/Points/lblPoints"));
	}

	[Fact]
	public void ServerListIsMergedWithTheProgressByPositionAndNewSongsKeepTheServersValues()
	{
		Directory.CreateDirectory(data);
		// The shipped list, four levels above the test binary, seeds a saved list whose second
		// entry has progress and a changed minScore.
		var mine = SongListInfo.SongListXML.Load(Path.Combine(System.AppContext.BaseDirectory, "../../../../src/StreamingAssets/SongList.xml")).songListParameters;
		mine[1].state = "downloaded";
		mine[1].pointsEasy = 2;
		mine[1].minScore = 99;
		new SongListInfo.SongListXML().Save(DataFile("SongList.xml"), mine);
		Launch();
		var merged = SongListData.songList;
		Assert.Equal("downloaded", merged[1].state);
		Assert.Equal(2, merged[1].pointsEasy);
		// Progress fields (state and pointsEasy) come from the saved entry at the same index,
		// while minScore comes from the server: 10, not the saved 99.
		Assert.Equal(10, merged[1].minScore);
		// The third entry exists only on the server, so it keeps the server's lock state and
		// minScore of 5.
		Assert.Equal("lock", merged[2].state);
		Assert.Equal(5, merged[2].minScore);
		Assert.Equal("downloaded", SavedSong(1).state);
		Assert.True(CharacterListData.characterList[0].isUpdate);
	}

	[Fact]
	public void AServerListShorterThanTheSavedOneIsStillMergedSavedAndShowsTheNewSong()
	{
		Launch();
		SongListData.songList[0].pointsEasy = 2;
		// Appending copies makes each saved list one entry longer than the server's: four against
		// three.
		SongListData.songList.Add(SongListData.songList[2]);
		PreviewSongListData.previewSongList.Add(PreviewSongListData.previewSongList[2]);
		CharacterListData.characterList[1].state = "unlock";
		CharacterListData.characterList.Add(CharacterListData.characterList[2]);
		SongListData.Instance.Save(DataFile("SongList.xml"));
		PreviewSongListData.Instance.Save(DataFile("PreviewSongList.xml"));
		CharacterListData.Instance.Save(DataFile("CharacterList.xml"));
		Launch();
		// The saved list is cut back to the server's three entries, while index 0 keeps its
		// pointsEasy of 2.
		Assert.Equal(3, SongListInfo.SongListXML.Load(DataFile("SongList.xml")).songListParameters.Count);
		Assert.Equal(2, SavedSong(0).pointsEasy);
		var dancers = CharacterListInfo.CharacterListXML.Load(DataFile("CharacterList.xml")).characterListParameters;
		Assert.Equal(3, dancers.Count);
		Assert.Equal("unlock", dancers[1].state);
		Assert.Equal("DJ Copper - Summer Spin", TextOf("NewSongPopup(Clone)/PanelNewSong/lblSongName"));
	}

	[Fact]
	public void WithoutNetworkTheLocalListsStayAndNothingIsRegistered()
	{
		// Offline, the shipped two-song list stays in memory and no SongList.xml is written.
		Launch(online: false);
		Assert.Equal("Scene 1 - Main", Scene);
		Assert.Equal(2, SongListData.songList.Count);
		Assert.False(File.Exists(DataFile("SongList.xml")));
		Assert.Equal("true", PlayerPrefs.GetString("gcmSuccess"));
		Assert.False(PlayerPrefs.HasKey("REGISTER_GCM"));
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void TheDeviceRegistersOnTheFirstLaunchAndUpdatesOnTheNext()
	{
		Launch();
		// The first launch posts to register.php and sets REGISTER_GCM; the second launch posts to
		// update.php instead.
		Assert.Contains("POST /register.php: name=Stand-in device, email=English", Log);
		Assert.Equal("true", PlayerPrefs.GetString("REGISTER_GCM"));
		Launch();
		Assert.Contains("POST /update.php: name=Stand-in device, email=English", Log);
		Assert.Equal("true", PlayerPrefs.GetString("gcmSuccess"));
	}

	[Fact]
	public void LaterLaunchShowsTheNewSongOnceAndDownloadsItWithEnoughCoins()
	{
		Launch();
		PlayerPrefs.SetInt("game-points", 7);
		Launch();
		Assert.Equal("DJ Copper - Summer Spin", TextOf("NewSongPopup(Clone)/PanelNewSong/lblSongName"));
		Assert.Equal("3.1 MB", TextOf("NewSongPopup(Clone)/PanelNewSong/lblSongSize"));
		Assert.True(File.Exists(DataFile("song3_preview_new.jpg")));
		// Trace: offline, the download keeps the Main scene and all 7 coins. Once online, the song
		// is fetched from the server, 5 coins are spent leaving 2, and the game opens on the
		// medium level.
		Do("click btnDownload", "network off", "click btnContinue", "wait 2");
		Assert.Equal("Scene 1 - Main", Scene);
		Assert.Equal(7, Coins);
		Do("network on", "click btnContinue", "wait 2");
		Assert.Contains("bundleUrl : https://www.dance-server.example/Unity/Android/song3.unity3d", Log);
		Assert.Equal("Scene 5 - Game", Scene);
		Assert.Equal(2, Coins);
		Assert.Equal("downloaded", SavedSong(2).state);
		Assert.True(File.Exists(DataFile("Android/song3.unity3d")));
		Assert.Equal("medium", CurrentGameData.Instance.levelType);
		Assert.Same(SongListData.songList[2].songMedium, CurrentGameData.Instance.song);
		// The popup is shown only once; after the song is downloaded, a relaunch shows no popup.
		Launch();
		Assert.Null(Obj("NewSongPopup(Clone)/PanelNewSong"));
	}

	[Theory]
	[InlineData(4, true, "This song costs 5 coins. You need 1 more.")]
	[InlineData(5, false, "No internet connection. Try again later.")]
	public void NewSongPopupTellsOfMissingCoinsOrOfNoNetwork(int coins, bool online, string message)
	{
		Launch();
		PlayerPrefs.SetInt("game-points", coins);
		Launch(online);
		Assert.Null(Obj("btnContinue"));
		Do("click btnDownload", "click btnContinue");
		Assert.Equal(message, TextOf("PanelNewSong/lblMessage"));
		// Either failure removes the download button, shows no btnContinue and leaves the coins
		// unchanged.
		Assert.Null(Obj("PanelNewSong/btnDownload"));
		Assert.Null(Obj("btnContinue"));
		Assert.Equal(coins, Coins);
	}

	[Fact]
	public void SettingsPlayAndStopTheMusicSetTheVolumeAndKeepTheDancerChoice()
	{
		Launch();
		Do("click btnSettings", "toggle chkSound off");
		Assert.False(BackgroundSong.audioS.isPlaying);
		Assert.False(Get<Slider>("sldVolume").interactable);
		// A disabled slider also paints its background in the slider's disabledColor.
		Assert.Equal(Get<Slider>("sldVolume").colors.disabledColor, Get<Image>("sldVolume/Background").color);
		Assert.Equal("false", PlayerPrefs.GetString("enable_song"));
		Do("toggle chkSound on", "slider sldVolume 0.4", "toggle chkCharacter off");
		Assert.True(BackgroundSong.audioS.isPlaying);
		// The volume is applied to the music and stored in volum_value; both are compared to 3
		// decimal places.
		Assert.Equal(0.4f, BackgroundSong.audioS.volume, 3);
		Assert.Equal(0.4f, PlayerPrefs.GetFloat("volum_value"), 3);
		Launch();
		Do("click btnSettings");
		Assert.False(Get<Toggle>("chkCharacter").isOn);
		Assert.Equal(0.4f, Get<Slider>("sldVolume").value, 3);
		ToGame();
		// With chkCharacter off, the game scene holds no Character object.
		Assert.Null(Obj("Character"));
	}

	[Fact]
	public void ChosenLanguageTranslatesLabelsAndMessagesAndIsKept()
	{
		Launch();
		Do("click btnLanguage", "click Spanish");
		Assert.True(Obj("PanelLanguage/Spanish/Check").activeSelf);
		// Only the chosen language's Check marker is active.
		Assert.False(Obj("PanelLanguage/English").transform.Find("Check").gameObject.activeSelf);
		Assert.Equal("Jugar", TextOf("btnPlay/Text"));
		Assert.Equal("Tienes 0", TextOf("Canvas/Panel/Points/lblPoints"));
		Launch();
		Assert.Equal("Spanish", Localization.instance.currentLanguage);
		Assert.Equal("Jugar", TextOf("btnPlay/Text"));
		// GetTextLocalize returns the format string for the kept language, filled here with 5 and
		// 5.
		Assert.Equal("Esta canción cuesta 5 monedas. Te faltan 5.", string.Format(Utility.GetTextLocalize("titlePopupNoDownload2"), 5, 5));
	}

	[Fact]
	public void MusicFadesInToTheVolumeFadesOutInTheGameAndStopsWhenSoundIsOff()
	{
		Launch();
		// Right after launch the music is still fading in, between 0.01 and 0.99; after 30 seconds
		// it is above 0.99.
		Assert.InRange(BackgroundSong.audioS.volume, 0.01f, 0.99f);
		Do("wait 30");
		Assert.True(BackgroundSong.audioS.volume > 0.99f);
		ToGame();
		// Pausing the game fades the music below 0.01 within 5 seconds.
		Do("click btnPause", "wait 5");
		Assert.True(BackgroundSong.audioS.volume < 0.01f);
		Launch();
		Do("click btnSettings", "toggle chkSound off");
		ToGame();
		Assert.Equal("Scene 5 - Game", Scene);
		Assert.False(BackgroundSong.audioS.isPlaying);
		// With sound off, neither game over nor the finish panel may restart the music.
		PlayNotes(0, 2, hit: false);
		Assert.NotNull(Obj("PanelGameOver"));
		Do("wait 3");
		Assert.False(BackgroundSong.audioS.isPlaying);
		Do("click btnSong", "wait 1", "click btnEasy", "wait 1");
		PlayNotes(0, NoteCount);
		Do("wait 6");
		Assert.NotNull(Obj("Panel Finish"));
		Assert.False(BackgroundSong.audioS.isPlaying);
	}

	[Fact]
	public void SavedListsLoadBackEqualWithTheirElementNames()
	{
		Launch();
		SongListData.Instance.Save(DataFile("s.xml"));
		CharacterListData.Instance.Save(DataFile("c.xml"));
		PreviewSongListData.Instance.Save(DataFile("p.xml"));
		string songs = File.ReadAllText(DataFile("s.xml"));
		Assert.Contains("<SongList", songs);
		Assert.Contains("<Songs>", songs);
		Assert.Contains("<SongApp>", songs);
		Assert.Contains("<CharacterApp>", File.ReadAllText(DataFile("c.xml")));
		Assert.Contains("<PreviewSongApp>", File.ReadAllText(DataFile("p.xml")));
		SongListData.Load(DataFile("s.xml"));
		CharacterListData.Load(DataFile("c.xml"));
		// The preview list is loaded from text rather than from a path.
		PreviewSongListData.LoadText(File.ReadAllText(DataFile("p.xml")));
		SongListData.Instance.Save(DataFile("s2.xml"));
		// Saving the reloaded song list must produce the same text, so loading and saving lose
		// nothing.
		Assert.Equal(songs, File.ReadAllText(DataFile("s2.xml")));
		Assert.Equal(new[] { "Lola", "Mia", "Zoe" }, CharacterListData.characterList.Select(c => c.charTitle));
		Assert.Equal(20, CharacterListData.characterList[1].price);
		Assert.Equal("Summer Spin", PreviewSongListData.previewSongList[2].songName);
	}
}
