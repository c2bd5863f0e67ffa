// The host's part, which Unity does from the scene file: the scene sc_game's objects and inspector values, built
// in code, and the commands that stand for the player's taps and drags, run between frames of a fixed length.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class GameScene
{
	/// <summary>
	/// Seconds per simulated frame. A "wait" runs Math.Round(seconds / FrameLength) frames, so
	/// "wait 1" gives 10 frames and "wait 0.02" rounds 0.2 down to none.
	/// </summary>
	public const float FrameLength = 0.1f;
	/// <summary>
	/// Handed to the RateButton's OpenUrl component as its andoidURL.
	/// </summary>
	public const string StoreUrl = "market://details?id=com.fireplace.logs";

	public static void Load()
	{
		// Build is registered under the same name that LoadLevel is then given, and one frame runs
		// before any command is read.
		Engine.Register("sc_game", Build);
		Application.LoadLevel("sc_game");
		Engine.Frame(FrameLength);
	}

	// Runs each line as a command until the input ends or the game asks to quit, then quits as the engine does.
	public static void Play(TextReader input)
	{
		string line;
		// The quit flag is tested before each read, so once it is set no further line is consumed.
		while (!Engine.quitRequested && (line = input.ReadLine()) != null)
		{
			// A failing command, such as an unknown name or "wait" with no number, is printed and
			// the loop goes on with the next line.
			try
			{
				Run(line);
			}
			catch (Exception e)
			{
				Console.WriteLine("Error: " + e.Message);
			}
		}
		// Broadcast whether the loop ended by quit or by end of input.
		Engine.Broadcast("OnApplicationQuit");
	}

	public static void Run(string line)
	{
		// Empty entries are dropped, so repeated spaces are harmless and a blank line yields no
		// first word and is skipped.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.FirstOrDefault())
		{
			case null:
				return;
			case "wait":
				// Invariant culture makes "." the decimal point whatever the machine's locale.
				for (int i = 0; i < Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / FrameLength); i++)
					Engine.Frame(FrameLength);
				return;
			case "click":
			case "send":
				// "send UI Foo A B" calls Foo on UI with the objects A and B as arguments; a false
				// result from Send means the target has no such method.
				string method = words[0] == "click" ? "OnClick" : words[2];
				if (!Engine.Send(Find(words[1]), method, words.Skip(3).Select(Find).ToArray<object>()))
					Console.WriteLine(words[1] + " has no " + method);
				break;
			case "drag":
				GameObject item = Find(words[1]), target = Find(words[2]);
				// The copy stands in for the dragged widget; the target receives it in OnDrop
				// while it still exists, and only then is the copy released onto the target.
				GameObject copy = (GameObject)Object.Instantiate(item, item.transform.position, Quaternion.identity);
				Engine.Send(target, "OnDrop", copy);
				Engine.Send(copy, "OnDragDropRelease", target);
				break;
			case "pause":
			case "resume":
				// Pause and resume differ only in the flag passed, and neither advances a frame.
				Engine.Broadcast("OnApplicationPause", words[0] == "pause");
				return;
			case "show":
				// Components convert to bool as Unity objects, so each missing widget simply adds
				// nothing to the printed line.
				foreach (GameObject go in Engine.objects.Where(o => o.activeInHierarchy))
				{
					UILabel label = go.GetComponent<UILabel>();
					UISprite sprite = go.GetComponent<UISprite>();
					UIButton button = go.GetComponent<UIButton>();
					Console.WriteLine(go.name + (label ? " \"" + label.text + "\"" : "") + (sprite ? " sprite " + sprite.spriteName : "")
						+ (button ? (button.isEnabled ? " on " : " off ") + button.normalSprite : ""));
				}
				return;
			case "quit":
				Application.Quit();
				return;
			default:
				throw new ArgumentException("unknown command " + words[0]);
		}
		// Reached only by click, send and drag, which break; every other command returns first.
		Engine.Frame(FrameLength);
	}

	private static GameObject Find(string name)
	{
		// Only active objects match, and the first match wins; all four level effects are named
		// FireEffect, so only an active one can be found.
		return Engine.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy) ?? throw new ArgumentException("no object " + name + " on the screen");
	}

	private static void Build()
	{
		// First throws if no clip named "drop" or "fire" is among these resources.
		Object[] sounds = Resources.LoadAll("Sounds");
		Main main = Add("Main").AddComponent<Main>();
		main.levels = new GameObject[4];
		main.fireEffects = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			// Levels start inactive at the root, and each holds an inactive FireEffect child.
			main.levels[i] = Add("Level" + i, null, false);
			main.fireEffects[i] = Add("FireEffect", main.levels[i].transform, false);
		}
		main.dropSound = (AudioClip)sounds.First(s => s.name == "drop");
		main.loopSound = (AudioClip)sounds.First(s => s.name == "fire");
		main.autoSaveTime = 5;

		GameUIController ui = Add("UI").AddComponent<GameUIController>();
		ui.cashLabel = Label("CashLabel", ui.transform);
		ui.scoreLabelsContainer = Add("ScoreLabels", ui.transform).transform;
		ui.scorePrefab = Add("ScoreLabel", Add("Prefabs", null, false).transform);
		ui.scorePrefab.AddComponent<UILabel>();
		ui.scorePrefab.AddComponent<ScoreTextScript>();

		ui.fireplacesContainer = Add("FireplaceShop", ui.transform, false);
		int[] fireplacePrices = { 0, 300, 1000, 3000 };
		ui.fireplaces = new FireplaceItem[4];
		for (int i = 0; i < 4; i++)
		{
			FireplaceItem fireplace = ui.fireplaces[i] = Add("Fireplace" + i, ui.fireplacesContainer.transform).AddComponent<FireplaceItem>();
			fireplace.gameObject.AddComponent<UIButton>();
			fireplace.index = i;
			fireplace.buyPrice = fireplacePrices[i];
			// Only fireplaces 0 and 1 start available, and only 0 starts owned, at price 0.
			fireplace.isAvailable = i < 2;
			fireplace.isPurchased = i == 0;
			fireplace.priceLabel = Label("Fireplace" + i + "Price", fireplace.transform);
		}

		ui.logsContainer = Add("LogsShop", ui.transform);
		int[] logPrices = { 0, 20, 100 };
		int[] logSeconds = { 5, 30, 150 };
		ui.logItems = new LogItem[3];
		for (int i = 0; i < 3; i++)
		{
			// Object names count from 1 while index counts from 0, so Log1 has index 0.
			string name = "Log" + (i + 1);
			LogItem log = ui.logItems[i] = Add(name, ui.logsContainer.transform).AddComponent<LogItem>();
			log.index = i;
			log.isAvailable = true;
			log.buyPrice = logPrices[i];
			log.score = logSeconds[i];
			Add(name + "Icon", log.transform).AddComponent<UISprite>();
			log.priceLabel = Label(name + "Price", log.transform);
			log.quantityLabel = Label(name + "Count", log.transform);

			name = "Drova" + (i + 1);
			// Each Drova sits at the root and points at the LogItem of the same number.
			DroppableItem drova = Add(name).AddComponent<DroppableItem>();
			drova.item = log;
			Add(name + "Icon", drova.transform).AddComponent<UISprite>();
			drova.quantityLabel = Label(name + "Count", drova.transform);
		}

		GameObject fire = Add("Fire");
		fire.AddComponent<Collider>();
		fire.AddComponent<UI2DSprite>();
		fire.AddComponent<DropContainer>().bpSprites = new[] { new Sprite() };

		Menu menu = Add("Menu").AddComponent<Menu>();
		menu.menuType = MenuType.GameMenu;
		menu.gameMenu = Add("GameMenu", menu.transform, false);
		menu.winMenu = Add("WinMenu", menu.transform, false);
		menu.looseMenu = Add("LooseMenu", menu.transform, false);
		menu.gameMenuButton = Add("MenuButton", menu.transform);

		SoundPlayer sound = Add("Sound").AddComponent<SoundPlayer>();
		// The sources array holds the same two AudioSources as the named fields, with the one-shot
		// source first.
		sound.sources = new[] { sound.oneShotSoundsSource = sound.gameObject.AddComponent<AudioSource>(), sound.loopSoundSource = sound.gameObject.AddComponent<AudioSource>() };

		GameObject music = Add("Music");
		AudioSource track = music.AddComponent<AudioSource>();
		MusicPlayer player = music.AddComponent<MusicPlayer>();
		player.playlist = Resources.LoadAll("Music").Cast<AudioClip>().ToArray();
		// Throws if the Music resources are empty.
		track.clip = player.playlist[0];

		GameObject soundButton = Add("SoundButton");
		ToggleImage toggle = soundButton.AddComponent<ToggleImage>();
		toggle.button = soundButton.AddComponent<UIButton>();
		toggle.trueSpriteName = "sound_on";
		toggle.falseSpriteName = "sound_off";
		Add("RateButton").AddComponent<OpenUrl>().andoidURL = StoreUrl;
	}

	private static GameObject Add(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		// activeInHierarchy also depends on the parent, so an active child such as ScoreLabel
		// under the inactive Prefabs cannot be found.
		go.transform.parent = parent;
		go.SetActive(active);
		return go;
	}

	private static UILabel Label(string name, Transform parent) => Add(name, parent).AddComponent<UILabel>();
}
