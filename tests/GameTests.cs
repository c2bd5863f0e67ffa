/*
 * Plays the game as a player would. Each test resets PlayerPrefs and loads the scene through
 * GameScene, feeds command lines (wait, click, drag, send, pause, resume) to GameScene.Run, and
 * then checks named objects, label texts, saved prefs and the lines printed on the console. Get
 * finds a live object by name in Engine.objects. Capture swaps the process-wide Console.Out to
 * collect what a call prints, and Output uses it to run commands. Scores that burn over time are
 * mostly checked against ranges rather than exact values.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine;
using Xunit;

// The game's jobs, played through the scene sc_game as the example loads it. The scripts share statics
// (Instance, PlayerPrefs, Time), so these tests stay in one class, which xunit runs one at a time.
public class GameTests
{
	/// <summary>
	/// Prefs are cleared before the load, because loading restores progress from them, as
	/// StartRestoresTheSavedProgress shows; Main.Instance is read after the load so it is the new
	/// scene's instance.
	/// </summary>
	private static Main NewGame()
	{
		PlayerPrefs.DeleteAll();
		GameScene.Load();
		return Main.Instance;
	}

	/// <summary>
	/// Destroyed objects are removed from Engine.objects, so Get never returns one; a name with no
	/// live object makes First throw.
	/// </summary>
	private static GameObject Get(string name) => Engine.objects.First(go => go.name == name);

	private static string Text(string name) => Get(name).GetComponent<UILabel>().text;

	/// <summary>
	/// Console.Out is shared by the whole process, so the finally block puts it back even when the
	/// action throws; otherwise later output would go to a dead writer.
	/// </summary>
	private static string Capture(Action action)
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	/// <summary>
	/// The commands run in order, and everything they print comes back as one string.
	/// </summary>
	private static string Output(params string[] commands) => Capture(() => Array.ForEach(commands, GameScene.Run));

	[Fact]
	public void StartRestoresTheSavedProgress()
	{
		// The prefs are written before GameScene.Load, since the load reads them.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetFloat("Score", 500);
		PlayerPrefs.SetInt("FireplaceUpgradeLevel", 2);
		PlayerPrefs.SetInt("Quantity_1", 7);
		GameScene.Load();
		GameUIController ui = GameUIController.Instance;
		Assert.True(Get("Level2").activeSelf);
		Assert.Equal("499", ui.cashLabel.text);
		Assert.Equal(new[] { "FREE", "40", "200" }, ui.logItems.Select(log => log.priceLabel.text));
		Assert.Equal(new[] { "x0", "x7", "x0" }, ui.logItems.Select(log => log.quantityLabel.text));
		// With FireplaceUpgradeLevel 2, the fireplaces at indexes 0 to 2 count as bought, and
		// index 3, the next one, is available.
		Assert.Equal(new[] { true, true, true, false }, ui.fireplaces.Select(f => f.isPurchased));
		Assert.True(ui.fireplaces[3].isAvailable);
	}

	[Fact]
	public void FireBurnsDownAndGoesOutBelowOneSecond()
	{
		Main main = NewGame();
		main.score = 500;
		Output("wait 1");
		// At a score of 500 the fire takes 2 per second, between the theory's rates for 100 and
		// 2000.
		Assert.Equal(498, main.score, 0.01);
		Assert.True(main.fireEffect.activeSelf);
		Assert.True(SoundPlayer.Instance.loopSoundSource.isPlaying);
		// From 1.5, one second leaves 0.5. That is below one second, so the fire effect and the
		// loop sound stop, and the next second takes it to 0, not below.
		main.score = 1.5f;
		Output("wait 1");
		Assert.Equal(0.5, main.score, 0.01);
		Assert.False(main.fireEffect.activeSelf);
		Assert.False(SoundPlayer.Instance.loopSoundSource.isPlaying);
		Output("wait 1");
		Assert.Equal(0, main.score);
	}

	[Theory]
	[InlineData(100, 1)]
	[InlineData(2000, 3)]
	[InlineData(4000, 4)]
	[InlineData(6000, 5)]
	public void FireBurnsFasterTheMoreItHolds(float score, float perSecond)
	{
		Main main = NewGame();
		main.score = score;
		Output("wait 1");
		Assert.Equal(score - perSecond, main.score, 0.01);
	}

	[Fact]
	public void ScoreIsSavedEveryAutoSaveTimeAndOnPause()
	{
		Main main = NewGame();
		main.score = 100;
		Output("wait 4.5");
		// A default of -1 can only come back when the key was never written, so nothing was saved
		// before five seconds.
		Assert.Equal(-1, PlayerPrefs.GetFloat("Score", -1));
		Output("wait 0.5");
		// The first save comes after five seconds. At 1 per second the score is near 95 by then.
		Assert.InRange(PlayerPrefs.GetFloat("Score"), 94, 96);
		main.score = 50;
		Output("pause");
		main.score = 40;
		Output("resume");
		// Pausing saved 50; the change to 40 before resuming is not written on resume.
		Assert.Equal(50, PlayerPrefs.GetFloat("Score"));
	}

	[Fact]
	public void BuyingLogsTakesTheirPriceUpToTheMaximum()
	{
		Main main = NewGame();
		main.score = 100;
		Output("click Log2");
		LogItem log = GameUIController.Instance.logItems[1];
		// Log2 costs 20 at level 0, so 100 becomes 80; the lower bound leaves room for a little
		// burning.
		Assert.InRange(main.score, 79.8, 80);
		Assert.Equal("x1", log.quantityLabel.text);
		Assert.Equal(1, PlayerPrefs.GetInt("Quantity_1"));
		log.quantity = log.maxQuantity;
		// A log at its maximum quantity is not bought again. The quantity stays, and the score
		// only burns.
		Output("click Log2");
		Assert.Equal(log.maxQuantity, log.quantity);
		Assert.InRange(main.score, 79.6, 79.9);
		main.score = 10;
		// 10 is less than Log3's price, so nothing is bought.
		Output("click Log3");
		Assert.Equal(0, GameUIController.Instance.logItems[2].quantity);
	}

	[Fact]
	public void ThrowingALogOnTheFireAddsItsSeconds()
	{
		Main main = NewGame();
		Output("click Log1");
		Assert.Equal("x1", Text("Drova1Count"));
		Assert.Equal("drova_1", Get("Drova1Icon").GetComponent<UISprite>().spriteName);
		// Log1 is free at level 0, so clicking it with a score of 0 gives one log. Dragging it
		// onto Fire plays the drop sound and adds that log's 5 seconds.
		Assert.Contains("Sound: drop", Output("drag Drova1 Fire"));
		Assert.InRange(main.score, 4.8, 5);
		Assert.Equal(new[] { "x0", "x0" }, new[] { Text("Log1Count"), Text("Drova1Count") });
		Assert.Equal("drova_1.1", Get("Drova1Icon").GetComponent<UISprite>().spriteName);
		Assert.Equal(0, PlayerPrefs.GetInt("Quantity_0", -1));
		// The dragged copy is destroyed once it is released.
		Assert.DoesNotContain(Engine.objects, go => go.name == "Drova1(Clone)");
		GameObject label = Get("ScoreLabel(Clone)");
		Assert.Equal("+5 sec", label.GetComponent<UILabel>().text);
		Assert.True(label.transform.localPosition.y > 0);
		// The floating "+5 sec" label has moved up and is gone after one second.
		Output("wait 1");
		Assert.False(label);
		Output("drag Drova1 Fire");
		// With no log left, the drag adds nothing; the score only burns from about 4, and no label
		// appears.
		Assert.InRange(main.score, 3.6, 4);
		Assert.DoesNotContain(Engine.objects, go => go.name == "ScoreLabel(Clone)");
	}

	[Fact]
	public void BuyingTheNextFireplaceRaisesTheLevel()
	{
		Main main = NewGame();
		main.score = 400;
		// Fireplace2 is clicked before Fireplace1 is bought, and nothing comes of it. Fireplace1
		// then takes its 300 of the 400, leaving just under 100.
		Output("send UI ToggleFireplaceShop", "click Fireplace2", "click Fireplace1");
		FireplaceItem[] fireplaces = GameUIController.Instance.fireplaces;
		Assert.InRange(main.score, 99.4, 99.6);
		Assert.Equal(1, PlayerPrefs.GetInt("FireplaceUpgradeLevel"));
		Assert.True(Get("Level1").activeSelf);
		Assert.False(Get("Level0").activeSelf);
		Assert.Equal("30", Text("Log2Price"));
		Assert.Equal(8, GameUIController.Instance.logItems[0].score);
		Assert.True(fireplaces[2].isAvailable);
		Assert.Equal(new[] { "✔", "✔", "1000", "3000" }, fireplaces.Select(f => f.priceLabel.text));
		Assert.Equal(new[] { false, false, true, false }, fireplaces.Select(f => f.GetComponent<UIButton>().isEnabled));
		// The fireplace bought earlier gets a gray disabled colour, and the one now bought gets
		// green.
		Assert.Equal(new[] { Color.gray, Color.green }, fireplaces.Take(2).Select(f => f.GetComponent<UIButton>().disabledColor));
		fireplaces[3].buyPrice = 0;
		// With about 99 the 1000 for Fireplace2 can't be paid, so the level stays 1. The click
		// still refreshes the price labels, so the zeroed fourth price shows FREE.
		Output("click Fireplace2");
		Assert.Equal(1, main.fireplaceUpgradeLevel);
		Assert.Equal("FREE", fireplaces[3].priceLabel.text);
	}

	[Fact]
	public void SwitchingShowsOnlyABoughtFireplace()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("FireplaceUpgradeLevel", 1);
		GameScene.Load();
		// Fireplace2 is not bought at level 1, so choosing it leaves Level0 shown.
		Output("send UI ToggleFireplaceShop", "send UI SetFarmSlot Fireplace0", "send UI SetFarmSlot Fireplace2");
		Assert.True(Get("Level0").activeSelf);
		Assert.False(Get("Level1").activeSelf);
		Assert.False(Get("Level2").activeSelf);
	}

	[Fact]
	public void ShopsOpenAndClose()
	{
		NewGame();
		Output("send UI ToggleFireplaceShop");
		Assert.Equal("300", Text("Fireplace1Price"));
		Output("send UI ToggleFireplaceShop", "send UI ToggleLogsShop");
		Assert.False(Get("FireplaceShop").activeSelf);
		Assert.False(Get("LogsShop").activeSelf);
		Output("send UI ToggleLogsShop");
		Assert.True(Get("LogsShop").activeSelf);
	}

	[Fact]
	public void MenusPauseTheFireAndShowTheEnd()
	{
		Main main = NewGame();
		main.score = 100;
		// While the game menu is open the score holds through a full second and the volume drops
		// to 0.3.
		Output("send Menu ShowGameMenu", "wait 1");
		Assert.True(Get("GameMenu").activeSelf);
		Assert.False(Get("MenuButton").activeSelf);
		Assert.Equal(100, main.score);
		Assert.Equal(0.3f, AudioListener.volume);
		Output("send Menu CloseGameMenu");
		Assert.False(Get("GameMenu").activeSelf);
		Assert.True(Get("MenuButton").activeSelf);
		Assert.Equal(1, AudioListener.volume);
		// After closing, the score burns again from 100.
		Assert.InRange(main.score, 99.8, 99.95);
		Output("send Menu Win");
		Assert.True(Get("WinMenu").activeSelf);
		Assert.False(Get("MenuButton").activeSelf);
		Output("send Menu GameOver");
		Assert.True(Get("LooseMenu").activeSelf);
		// GameOver stops time and mutes every sound source.
		Assert.Equal(0, Time.timeScale);
		Assert.All(SoundPlayer.Instance.sources, source => Assert.True(source.mute));
	}

	[Fact]
	public void SoundOnAndOffIsSavedForTheNextStart()
	{
		NewGame();
		Output("click SoundButton", "send Menu MuteSound");
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal(0, PlayerPrefs.GetInt("AudioMute"));
		// Muted, a two-second wait prints no sound.
		Assert.DoesNotContain("Sound:", Output("wait 2"));
		// Loading again keeps the mute, because it was saved in prefs.
		GameScene.Load();
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal("sound_off", Get("SoundButton").GetComponent<UIButton>().normalSprite);
		Output("click SoundButton", "send Menu MuteSound");
		Assert.Equal(1, AudioListener.volume);
		Assert.Equal("sound_on", Get("SoundButton").GetComponent<UIButton>().normalSprite);
	}

	[Fact]
	public void MusicPlaysThePlaylistInTurnUntilStopped()
	{
		NewGame();
		AudioSource source = Get("Music").GetComponent<AudioSource>();
		Assert.Equal("track1", source.clip.name);
		// The playlist moves on to track2 and then wraps back to track1; the clip lengths come
		// from the WAV files' headers.
		Assert.Contains("Sound: track2 on Music", Output("wait 1"));
		Assert.Contains("Sound: track1 on Music", Output("wait 1.5"));
		Assert.Empty(Output("send Music StopPlay", "wait 2"));
		Assert.False(source.isPlaying);
		Output("send Music StartPlay");
		Assert.True(source.isPlaying);

		// A player kept over scenes goes on playing, and the next scene's copy of it leaves.
		Engine.Register("sc_menu", () =>
		{
			GameObject music = new GameObject("Music");
			music.AddComponent<AudioSource>().clip = source.clip;
			MusicPlayer player = music.AddComponent<MusicPlayer>();
			player.playlist = new[] { source.clip };
			player.dontDestroy = true;
		});
		Application.LoadLevel("sc_menu");
		GameObject kept = Get("Music");
		// The second load builds another Music whose copy leaves, so only the kept one is left.
		Application.LoadLevel("sc_menu");
		GameObject[] players = Engine.objects.Where(go => go.name == "Music").ToArray();
		// The players are destroyed before the assertions, because a kept object would survive the
		// next test's scene load.
		Array.ForEach(players, UnityEngine.Object.Destroy);
		Assert.Same(kept, Assert.Single(players));
		Assert.True(kept.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void SoundEffectsPlayOneAtATimeByNameOrClip()
	{
		NewGame();
		SoundPlayer sound = SoundPlayer.Instance;
		Assert.Contains("Sound: fire on Sound", Capture(() => sound.PlaySound("fire")));
		// A second sound while the first still plays prints nothing; after 1.1 seconds the next
		// one plays.
		Assert.Empty(Capture(() => sound.PlaySound("drop")));
		Output("wait 1.1");
		Assert.Contains("Sound: drop on Sound", Capture(() => sound.PlaySound(Main.Instance.dropSound)));
		// A clip that is not in the player's list gives a warning instead of a sound.
		Assert.Contains("Warning: Can't find audioclip with name : rain", Capture(() => sound.PlaySound(new AudioClip { name = "rain" })));
		Output("wait 1.1");
		sound.MuteSounds(true);
		Assert.Empty(Capture(() => sound.PlaySound("drop")));
	}

	[Fact]
	public void RateButtonOpensTheStore()
	{
		NewGame();
		Assert.Contains("Open URL: " + GameScene.StoreUrl, Output("click RateButton"));
		Get("RateButton").GetComponent<OpenUrl>().iosURL = "itms-apps://fireplace";
		Application.platform = RuntimePlatform.IPhonePlayer;
		string output = Output("click RateButton");
		// The platform is put back before the assertion, so a failing check can't leave the static
		// set to iPhone for later tests.
		Application.platform = RuntimePlatform.Android;
		Assert.Contains("Open URL: itms-apps://fireplace", output);
	}

	[Fact]
	public void QuitGameEndsThePlayAndSavesTheScore()
	{
		Main main = NewGame();
		main.score = 42;
		GameScene.Play(new StringReader("send Menu QuitGame\nwait 10\n"));
		// The saved score is the one at the quit. Had the ten-second wait burned, it would be near
		// 32.
		Assert.InRange(PlayerPrefs.GetFloat("Score"), 41.8, 42);
	}

	[Fact]
	public void CloseLevelHidesItSavesAndAsksForTheMenu()
	{
		Main main = NewGame();
		main.score = 30;
		// CloseLevel asks for a level named menu, which the build doesn't have, so Engine.Load
		// logs the error.
		Assert.Contains("Error: Level 'menu' is not in the build", Output("send Main CloseLevel"));
		Assert.False(Get("Level0").activeSelf);
		Assert.Equal(30, PlayerPrefs.GetFloat("Score"));
	}

	[Fact]
	public void FarmSlotsUnlockAndAreSaved()
	{
		PlayerPrefs.DeleteAll();
		GryadkaManager manager = new GryadkaManager();
		// GryadkaManager is built on its own and keeps its state in PlayerPrefs, so a new instance
		// reads what the last one saved.
		Assert.Equal(10, manager.GetGryadkaCount());
		manager.UnlockNextGryadka();
		manager.UnlockGryadka(5);
		GryadkaManager saved = new GryadkaManager();
		// Slot 0 is open from the start. UnlockNextGryadka opens 1, and UnlockGryadka(5) opens 5.
		Assert.Equal(new[] { 0, 1, 5 }, Enumerable.Range(0, 10).Where(i => saved.GetGryadkaByIndex(i).isAvailable));
		saved.UnlockAllGryadkas();
		// With every slot open, UnlockNextGryadka has nothing left to open and doesn't throw.
		saved.UnlockNextGryadka();
		saved = new GryadkaManager();
		Assert.All(Enumerable.Range(0, 10), i => Assert.True(saved.GetGryadkaByIndex(i).isAvailable));
	}

	[Fact]
	public void SavedFarmDataOfAnotherTypeIsRefused()
	{
		// The prefs are not cleared here; the next test that needs them clears them first.
		PlayerPrefs.SetString("FarmState", Helper.SerializeData(new Version(1, 0)));
		Assert.Throws<SerializationException>(() => new GryadkaManager());
	}

	[Fact]
	public void SecondsToTimeShowsMinutesSecondsAndHundredths()
	{
		// 75.5 seconds is 1 minute, 15 seconds and 50 hundredths.
		Assert.Equal("1:15.50", Helper.SecondsToTime(75.5f));
	}

	[Fact]
	public void ResetLevelMakesTheFireTakeDropsAgain()
	{
		NewGame();
		GameObject fire = Get("Fire");
		DropContainer container = fire.GetComponent<DropContainer>();
		fire.GetComponent<Collider>().enabled = false;
		container.index = 2;
		Output("send Fire ResetLevel");
		Assert.True(fire.GetComponent<Collider>().enabled);
		Assert.Equal(0, container.index);
		Assert.Same(container.bpSprites[0], fire.GetComponent<UI2DSprite>().sprite2D);
	}
}
