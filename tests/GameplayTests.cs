/*
 * Each test launches, goes to the game scene through ToGame, and plays a song using the base
 * class's helpers. PlayNotes hits or misses a range of the song's notes, and Do sends clicks,
 * keys, touches, IMGUI presses and waits. The asserts then read labels, the life slider, the
 * dancer controller, PlayerPrefs and the saved song data. Together they cover scoring and the
 * multiplier, the hit window, the pause panel and the Escape menu, game over, the God difficulty,
 * finish rewards, the next song offered, the dancer switch and the hit sparks.
 */
using System.IO;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Playing a song, pause, game over, the finish, the effects.
public class GameplayTests : GameTest
{
	/// <summary>
	/// The life bar is the "sldLife" slider, where 1 means full.
	/// </summary>
	static float Bar { get { return Get<Slider>("sldLife").value; } }
	/// <summary>
	/// Returns the "Sparks" child of the object "Lane n". If that child is missing, Find gives null
	/// and reading .gameObject throws.
	/// </summary>
	static GameObject Sparks(int lane) { return Obj("Lane " + lane).transform.Find("Sparks").gameObject; }
	static ControllerCharacterAnimationGame Dancer { get { return Game._cChar; } }

	[Fact]
	public void HitsScoreWithTheMultiplierFillTheBarAndStepTheDancerAndAMissResetsThem()
	{
		Launch();
		ToGame();
		// Twelve hits are expected to give score 1500, multiplier x2, combo "12x", a full bar and
		// dancer animation index 2. One miss then resets the multiplier to x1, removes the combo
		// and drops the bar by 10/30: 1 - 0.3333 = 0.6667, compared to 4 decimals.
		PlayNotes(0, 12);
		Assert.Equal(12, Gameplay.GetNumNotesHit());
		Assert.Equal("1500", TextOf("lblScore"));
		Assert.Equal("x2", TextOf("lblMultiplier"));
		Assert.Equal("12x", TextOf("Combo/lblCombo"));
		Assert.Equal(1f, Bar);
		Assert.Equal(2, Dancer._indexAnimation);
		Assert.NotNull(Obj("Note(Clone)"));
		PlayNotes(12, 13, hit: false);
		Assert.Equal(1, Gameplay.GetNumNotesMissed());
		Assert.Equal("x1", TextOf("lblMultiplier"));
		Assert.Null(Obj("Combo"));
		Assert.Equal(1f - 10f / 30, Bar, 4);
		Assert.Equal(1, Dancer._indexAnimation);
	}

	[Fact]
	public void ATouchOutsideTheHitWindowOrOnAnotherLaneIsNoHit()
	{
		Launch();
		ToGame();
		var first = CurrentGameData.Instance.song.Notes[0];
		// Steps one frame at a time until the song reaches 0.3 s before the first note. The cap of
		// 600 frames ends the loop even if that time is never reached.
		for (int f = 0; f < 600 && Get<SongPlayer>("Gameplay").time < first.Time - 0.3f; f++) Host.Frames(1);
		// Screen.width / 8 is integer division done first, so the screen is split into eight
		// columns and lane L's centre is column 2L+1. For example, a width of 720 gives 90 * 3 =
		// 270 for lane 1.
		int x = Screen.width / 8 * (2 * first.Lane + 1);
		// The first tap comes 0.3 s early, and the second touch is held 180 pixels to the right.
		// Neither may count as a hit, and the note must end up missed.
		Do("touch " + x + " 640 began", "touch " + x + " 640 ended", "wait 0.1", "touch " + (x + 180) + " 640 began", "wait 0.3");
		Assert.Equal(0, Gameplay.GetNumNotesHit());
		Assert.Equal(1, Gameplay.GetNumNotesMissed());
		// The held touch lies over lane first.Lane + 1, so that lane's paddle is expected to show
		// the first hover sprite.
		Assert.Same(Game._buttonsHover[0], Game._paddles[first.Lane + 1].sprite);
	}

	[Fact]
	public void PauseStopsTheSongAndTheDancerUntilResumedAndItsButtonsLeaveOrRestart()
	{
		Launch();
		ToGame();
		// Five seconds in pause must miss no note, and the dancer's Animator speed must read 0
		// until Resume sets it back to 1.
		Do("click btnPause", "wait 5");
		Assert.NotNull(Obj("PanelPause"));
		Assert.Equal(0, Gameplay.GetNumNotesMissed());
		Assert.Equal(0f, Obj("Character").GetComponent<Animator>().speed);
		Do("click btnResume");
		Assert.Equal(1f, Obj("Character").GetComponent<Animator>().speed);
		PlayNotes(0, 1);
		Assert.Equal(1, Gameplay.GetNumNotesHit());
		// Reset reloads the game scene with the hit count back at 0, while btnSong leaves for the
		// songs scene.
		Do("click btnPause", "click btnReset", "wait 1");
		Assert.Equal(0, Gameplay.GetNumNotesHit());
		Assert.Equal("Scene 5 - Game", Scene);
		Do("click btnPause", "click btnSong", "wait 1");
		Assert.Equal("Scene 3 - Songs", Scene);
	}

	[Fact]
	public void TheBackKeyShowsThePauseMenuWhoseButtonsResumeOrLeaveForMain()
	{
		Launch();
		ToGame();
		// Escape opens the IMGUI menu. GUI.Drawn holds button labels in brackets, such as
		// "[Resume]", plus the song title, and "gui" presses a label for the next frame.
		Do("key Escape", "wait 5");
		Assert.Contains("[Resume]", GUI.Drawn);
		Assert.Contains("Neon Heartbeat", GUI.Drawn);
		Assert.Equal(0, Gameplay.GetNumNotesMissed());
		Do("gui Resume");
		Assert.DoesNotContain("[Resume]", GUI.Drawn);
		PlayNotes(0, 1);
		Assert.Equal(1, Gameplay.GetNumNotesHit());
		Get<InGameMenu>("Gameplay").CustomSkin = null;
		Do("key Escape", "gui Back to Main Menu", "wait 1");
		Assert.Equal("Scene 1 - Main", Scene);
	}

	[Fact]
	public void AnEmptyBarEndsTheGameWithTheDancer()
	{
		Launch();
		ToGame();
		// Two misses from the start are expected to empty the bar. Game over then shows the finish
		// picture for dancer 0.
		PlayNotes(0, 2, hit: false);
		Assert.NotNull(Obj("PanelGameOver"));
		Assert.Same(Game._finishCharacters[0], Get<Image>("PanelGameOver/imgCharacter").sprite);
		// Three more seconds add no misses, keep the dancer frozen and show no finish panel.
		Do("wait 3");
		Assert.Equal(2, Gameplay.GetNumNotesMissed());
		Assert.Equal(0f, Obj("Character").GetComponent<Animator>().speed);
		Assert.Null(Obj("Panel Finish"));
	}

	[Fact]
	public void InGodThreeMissesEndTheGameAndHitsNeverRefillTheBar()
	{
		Launch();
		SongListData.songList[0].pointsHard = 1;
		ToGame("btnGod");
		// God starts with a full bar. Two misses leave 1 - 2/3 = 1/3, the two hits that follow do
		// not raise it, and a third miss ends the game.
		Assert.Equal(1f, Bar);
		PlayNotes(0, 2, hit: false);
		PlayNotes(2, 4);
		Assert.Equal(1f / 3, Bar, 4);
		Assert.Null(Obj("PanelGameOver"));
		PlayNotes(4, 5, hit: false);
		Assert.NotNull(Obj("PanelGameOver"));
	}

	[Fact]
	public void FinishingShowsTheResultSavesTheBestAndChecksPaysACoinPerCheckAndOffersTheSongAgain()
	{
		Launch();
		// Clicking btnFacebook first is what makes the new best score appear as a feed share in
		// the log.
		Do("click btnFacebook");
		ToGame("btnMedium");
		PlayNotes(0, NoteCount);
		Do("wait 6");
		Assert.NotNull(Obj("Panel Finish"));
		// A full Medium run is expected to give 10300 points, 100% hits, a streak of 40 and 3
		// checks. At one coin per check that makes +3 coins, and the score and checks are saved
		// into song 0's Medium fields.
		Assert.Equal("10300", TextOf("lblScoreF"));
		Assert.Equal("100%", TextOf("lblHits"));
		Assert.Equal("40", TextOf("lblStreak"));
		Assert.Equal("10300", TextOf("lblBestScoreF"));
		Assert.Equal("+3 coins", TextOf("lblStamp"));
		Assert.Equal(3, Coins);
		Assert.Equal("10300", SavedSong(0).scoreMedium);
		Assert.Equal(3, SavedSong(0).pointsMedium);
		Assert.Contains("FB feed share: Super Sexy Dance | New best on Neon Heartbeat", Log);
		// The popup offers the same song again, titled as name, newline, artist. Choosing Easy
		// from it plays song 0's Easy chart.
		Assert.Equal("Neon Heartbeat\nThe Velvet Comets", TextOf("PopupSong/lblTitle"));
		Assert.Equal("3", TextOf("PopupSong/btnMedium/lblPoints"));
		Do("click btnPreview");
		Assert.True(Obj("PopupSong").GetComponent<AudioSource>().isPlaying);
		Do("click btnEasy", "wait 1");
		Assert.Equal("Scene 5 - Game", Scene);
		Assert.Same(SongListData.songList[0].songEasy, CurrentGameData.Instance.song);
	}

	[Fact]
	public void ALowerScoreKeepsTheBestAndGodPaysTwoCoinsPerCheck()
	{
		Launch();
		SongListData.songList[0].pointsHard = 1;
		// A preset best of 99999 beats the run, so it stays as the best score. Three God checks at
		// two coins each give +6.
		SongListData.songList[0].scoreGod = "99999";
		ToGame("btnGod");
		PlayNotes(0, NoteCount);
		Do("wait 6");
		Assert.Equal("99999", TextOf("lblBestScoreF"));
		Assert.Equal("99999", SavedSong(0).scoreGod);
		Assert.Equal(3, SavedSong(0).pointsGod);
		Assert.Equal("+6 coins", TextOf("lblStamp"));
		Assert.Equal(6, Coins);
	}

	[Fact]
	public void TheNextSongOfferedIsTheNextDownloadedOne()
	{
		Launch();
		// Song 2 is marked downloaded, so it is the song the popup offers next.
		SongListData.songList[2].state = "downloaded";
		ToGame();
		PlayNotes(0, NoteCount);
		Do("wait 6");
		Assert.Equal("Summer Spin\nDJ Copper", TextOf("PopupSong/lblTitle"));
		// With the network off, preview adds no AudioSource and the download does not mark the
		// song. The 3 coins from the run stay.
		Do("network off", "click btnPreview", "click PopupSong/btnDownload");
		Assert.Null(Obj("PopupSong").GetComponent<AudioSource>());
		Assert.False(PreviewSongListData.previewSongList[2].songDownload);
		Assert.Equal(3, Coins);
	}

	[Fact]
	public void TheDancerButtonSwitchesTheDancerAndKeepsItAndStaysOffWithNoDancerLoaded()
	{
		Launch();
		ToGame();
		// The dancer button flips the flag and stores it as the string "false" or "true" under
		// "enable_character".
		Do("click btnEnableChar");
		Assert.False(Game._enableCharacter);
		Assert.Equal("false", PlayerPrefs.GetString("enable_character"));
		Do("click btnEnableChar");
		Assert.Equal("true", PlayerPrefs.GetString("enable_character"));
		Launch();
		// After a relaunch with chkCharacter off, the button leaves the flag "false", and two
		// misses still end the game.
		Do("click btnSettings", "toggle chkCharacter off");
		ToGame();
		Do("click btnEnableChar");
		Assert.Equal("false", PlayerPrefs.GetString("enable_character"));
		PlayNotes(0, 2, hit: false);
		Assert.NotNull(Obj("PanelGameOver"));
	}

	[Fact]
	public void AHitsSparksTurnThemselvesOffWhenDone()
	{
		Launch();
		ToGame();
		Do("wait 1");
		// The sparks start inactive. A hit on the first note's lane turns them on, and after 2
		// seconds they are off again.
		Assert.False(Sparks(0).activeSelf);
		int lane = CurrentGameData.Instance.song.Notes[0].Lane;
		PlayNotes(0, 1);
		Assert.True(Sparks(lane).activeSelf);
		Do("wait 2");
		Assert.False(Sparks(lane).activeSelf);
	}
}
