// The host's part that Unity and its scene would play: builds the game scene, wiring what the
// inspector would, and plays it from commands typed one a line (wait S, tap NAME, menu, play).
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene {

	// Art is blank: objects carry names, not sprites.
	public static ControlPlayerScore Build() {
		// LoadLevel marks every object in the running scene destroyed and empties Engine.objects,
		// so each Build (the play command, or a test's constructor) starts from an empty scene and
		// leaves loadedLevelName as "Game", which Status prints.
		Application.LoadLevel("Game");
		// Camera.main is the first live object holding a Camera, so this one at the origin with
		// orthographicSize 5 is the one ScreenToWorldPoint measures from.
		new GameObject("Main Camera").AddComponent<Camera>();

		// The lives trigger lies from 3.25 to 4 below the camera centre: a fruit falling back enters
		// it before it is removed at 4, pizza and spectre are removed at 3 before they reach it.
		var hudObject = new GameObject("HUD");
		hudObject.transform.position = new Vector3(0, -3.625f, 0);
		var trigger = hudObject.AddComponent<Collider2D>();
		trigger.isTrigger = true;
		// A height of 0.75 about -3.625 gives the band from -4 to -3.25; the width of 100 spans
		// far beyond the visible ±3 units (5 × 480 / 800).
		trigger.size = new Vector2(100, 0.75f);
		// The score script sits on the trigger's own object, because Engine.Frame sends
		// OnTriggerEnter2D to the scripts of the trigger's object and of the body.
		var hud = hudObject.AddComponent<ControlPlayerScore>();
		hud.health = new GameObject("Heart");
		hud.health1 = new GameObject("Heart1");
		hud.health2 = new GameObject("Heart2");
		hud.scoreLabel = Label("ScoreLabel");
		hud.timeLabel = Label("TimeLabel");
		hud.scoreGameOver = Label("ScoreGameOver");
		hud.txt_hightScore = Label("HighScore");
		hud.GameOverLabel = new GameObject("GameOverLabel");
		hud.pausse = new GameObject("PauseButton");
		hud.bong_den = new GameObject("bong_den");
		hud.BG_bong_den = new GameObject("BG_bong_den");
		// A live object, unlike the prefabs below, so its Start and Update run each frame.
		var player = new GameObject("ControlPlayer").AddComponent<ControlPlayer>();

		// Prefab takes the object out of Engine.objects, so the loop never runs it; the one popup
		// and splash prefab are shared by every item.
		var popup = Engine.Prefab("ScorePopup");
		var splash = Effect("Splash");
		var fireworks = Effect("PhaoHoa");
		// Instantiate copies each component memberwise, so every clone's ScreenScore and sound
		// fields point at these same prefabs and clips.
		var lon = Item("Fruit_lon").AddComponent<Fruit_lon>();
		lon.ScreenScore = popup;
		lon.ScreenScore1 = splash;
		lon.Sound_fruitDeath = new AudioClip("Sound_fruitDeath");
		var trung = Item("Fruit_trung").AddComponent<Fruit_trung>();
		trung.ScreenScore = popup;
		trung.ScreenScore1 = splash;
		// One clip object for all three fruits, so a count of that clip covers any fruit.
		trung.Sound_fruitDeath = lon.Sound_fruitDeath;
		var nho = Item("Fruit_nho").AddComponent<Fruit_nho>();
		nho.ScreenScore = popup;
		nho.ScreenScore1 = splash;
		nho.Sound_fruitDeath = lon.Sound_fruitDeath;
		var spectre = Item("Spectre").AddComponent<Spectre_MouseDown>();
		spectre.ScreenScore = popup;
		spectre.PhaoHoa = fireworks;
		spectre.Sound_Spec = new AudioClip("Sound_Spec");
		var pizza = Item("Pizza").AddComponent<Pizza>();
		pizza.ScreenScore = popup;
		pizza.ScreenScore1 = splash;
		pizza.Sound_pizzaDeath = new AudioClip("Sound_pizzaDeath");
		// No script here moves the bomb, so it has no body and stays where it appears.
		var bomb = Engine.Prefab("Bomb");
		bomb.AddComponent<Collider2D>();
		bomb.AddComponent<OnMouseDown_bom_gameOver>();

		// Both spawners sit at y -2.8, the height the tests throw their own items from.
		var classic = new GameObject("LevelClassic");
		classic.transform.position = new Vector3(0, -2.8f, 0);
		var classicSpawner = classic.AddComponent<LevelClassic>();
		classicSpawner.level = hud;
		classicSpawner.StartFruit = new AudioClip("StartFruit");
		// These are prefabs, never live; the classic spawner throws fruit and the spectre, the
		// level spawner pizza and the bomb.
		classicSpawner.coin = new[] { lon.gameObject, trung.gameObject, nho.gameObject, spectre.gameObject };
		var level = new GameObject("Level_levelFruit");
		level.transform.position = new Vector3(0, -2.8f, 0);
		var levelSpawner = level.AddComponent<Level_levelFruit>();
		// The level spawner reads scorelevel from this live ControlPlayer, which its Update copies
		// from the static level score each frame.
		levelSpawner.bomLevel = player;
		levelSpawner.StartFruit = new AudioClip("StartFruit");
		levelSpawner.coin = new[] { pizza.gameObject, bomb };
		return hud;
	}

	static Text Label(string name) => new GameObject(name).AddComponent<Text>();

	// A thrown item: its gravity scale lifts it about 4 units, in an arc of some 3.5 s.
	static GameObject Item(string name) {
		var go = Engine.Prefab(name);
		go.AddComponent<Collider2D>();
		// The loop applies 0.3 × 9.81, about 2.94 units/s², to each clone of this item.
		go.AddComponent<Rigidbody2D>().gravityScale = 0.3f;
		return go;
	}

	/// <summary>
	/// An effect prefab carries a ParticleSystem and a Renderer beside its Particle script; the
	/// Renderer starts on the "Default" layer and the tests expect clones to end on "dien".
	/// </summary>
	static GameObject Effect(string name) {
		var go = Engine.Prefab(name);
		go.AddComponent<ParticleSystem>();
		go.AddComponent<Renderer>();
		go.AddComponent<Particle>();
		return go;
	}

	// The first live object whose name starts with name.
	public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name.StartsWith(name));

	/// <summary>
	/// Reflects only SetActive: a destroyed object can still read as shown.
	/// </summary>
	static string Shown(GameObject go) => go.activeSelf ? "shown" : "hidden";

	public static string Status(ControlPlayerScore hud) {
		// Instantiate adds "(Clone)" to every copy, so this lists thrown items and effects only;
		// the invariant culture keeps a point as decimal separator, and the layer is printed only
		// for objects with a Renderer.
		var items = Engine.objects.Where(o => o.name.EndsWith("(Clone)")).Select(o => string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.00}, {2:0.00}){3}",
			o.name, o.transform.position.x, o.transform.position.y, o.GetComponent<Renderer>() == null ? "" : " " + o.GetComponent<Renderer>().sortingLayerName));
		// One static counter object for the whole run, so these numbers add up across every scene
		// built.
		var ads = AdmobHandler.admob;
		string status = $"level {Application.loadedLevelName} | {hud.scoreLabel.text} | time {hud.timeLabel.text} | {hud.txt_hightScore.text} | hearts {new[] { hud.health, hud.health1, hud.health2 }.Count(h => h.activeSelf)}"
			+ $" | game over {Shown(hud.GameOverLabel)} ({hud.scoreGameOver.text}) | pause {Shown(hud.pausse)} | time scale {Time.timeScale.ToString(CultureInfo.InvariantCulture)} | bong_den {Shown(hud.bong_den)}, BG_bong_den {Shown(hud.BG_bong_den)}"
			+ $"\nHUD score {ControlPlayerScore.scorepoints}, ControlPlayer score {ControlPlayer.scorepoints}, scorelevel {Find("ControlPlayer")?.GetComponent<ControlPlayer>().scorelevel}"
			+ $" | ads: {ads.interstitialsRequested} interstitials requested, {ads.interstitialsShown} shown, {ads.bannersShown} banners"
			+ $"\nsounds: {string.Join(", ", AudioSource.played.Select(c => c.name))}\nitems: {string.Join(", ", items)}";
		// Each status lists only the sounds played since the previous one.
		AudioSource.played.Clear();
		return status;
	}

	const string Help = "commands: wait S, tap NAME, menu, play";

	static void Main() {
		// play replaces hud; menu keeps the old one, whose labels Status still reads after the
		// scene is cleared.
		var hud = Build();
		System.Console.WriteLine(Help);
		string line;
		while ((line = System.Console.ReadLine()) != null) {
			// Splitting at most once keeps everything after the first space as the argument.
			var words = line.Trim().Split(' ', 2);
			// Run rounds S / 0.02 to a count of frames: wait 1 runs 50, while a negative S or one
			// under 0.01 runs none.
			if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
				Engine.Run(seconds);
			else if (words[0] == "tap" && words.Length == 2) {
				// A prefix match over live objects only, so "tap Fruit" hits the first live fruit
				// of any kind, and prefabs can never be tapped.
				var target = Find(words[1]);
				if (target == null) {
					System.Console.WriteLine("nothing live is named " + words[1]);
					continue;
				}
				// Tap sends OnMouseDown to the object's scripts and then runs one frame.
				Engine.Tap(target);
			}
			else if (words[0] == "menu")
				hud.Back_Menu();
			else if (words[0] == "play")
				hud = Build();
			else {
				// Unknown commands and malformed ones, such as wait without a number, print the
				// help and skip the status.
				System.Console.WriteLine(Help);
				continue;
			}
			System.Console.WriteLine(Status(hud));
		}
	}
}
