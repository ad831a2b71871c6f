// What the game does, played on the scene that the example builds. One class: the scripts
// keep static state, so the tests must not run in parallel.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit builds a new instance for each test, so the constructor gives every test its own scene and
/// prefs file, and Dispose removes that file.
/// </summary>
public class GameTests : System.IDisposable {

	readonly string prefs = Path.GetTempFileName();
	ControlPlayerScore hud;

	public GameTests() {
		// The temp file is deleted at once so PlayerPrefs starts empty; since every path is new,
		// PlayerPrefs rereads rather than keeping an earlier test's values.
		File.Delete(prefs);
		PlayerPrefs.path = prefs;
		// Time.time is static and keeps running across tests, so timed tests take their own start.
		hud = GameScene.Build();
		// Clears sounds left by earlier tests, so Played counts and Single see only this test's.
		AudioSource.played.Clear();
	}

	public void Dispose() { File.Delete(prefs); }

	static LevelClassic Classic => GameScene.Find("LevelClassic").GetComponent<LevelClassic>();
	static Level_levelFruit Level => GameScene.Find("Level_levelFruit").GetComponent<Level_levelFruit>();

	/// <summary>
	/// Called before any frame, so the spawners never start: Engine.Frame starts and updates
	/// scripts only on live, active objects.
	/// </summary>
	static void StopSpawners() {
		GameScene.Find("LevelClassic").SetActive(false);
		GameScene.Find("Level_levelFruit").SetActive(false);
	}

	// An item from the spawners' lists, thrown at spawner height.
	static GameObject Spawn(string name, float x) =>
		Object.Instantiate(Classic.coin.Concat(Level.coin).First(c => c.name == name), new Vector3(x, -2.8f, 0), Quaternion.identity);

	/// <summary>
	/// Compares by reference, counting plays since the constructor cleared the list.
	/// </summary>
	static int Played(AudioClip clip) => AudioSource.played.Count(c => c == clip);

	/// <summary>
	/// At most 10000 frames of 0.02 s, 200 s of game time; fails if done never holds, and returns
	/// Time.time for the caller to subtract a start from.
	/// </summary>
	static float RunUntil(System.Func<bool> done) {
		for (int i = 0; i < 10000 && !done(); i++)
			Engine.Frame();
		Assert.True(done());
		return Time.time;
	}

	/// <summary>
	/// Effects have no Rigidbody2D, so each clone still sits exactly where it was placed.
	/// </summary>
	static void AssertAppearedAt(Vector3 at, params string[] names) {
		foreach (var name in names)
			Assert.Equal(at, GameScene.Find(name + "(Clone)").transform.position);
	}

	[Fact]
	public void ClassicSpawnerThrowsTheFirstItemAfterThreeSeconds() {
		float start = Time.time;
		// The upper bound of 3.05 leaves room for a few 0.02 s frames of step.
		Assert.InRange(RunUntil(() => Played(Classic.StartFruit) == 1) - start, 3f, 3.05f);
		var item = Engine.objects.Single(o => o.name.EndsWith("(Clone)"));
		Assert.Contains(item.name, Classic.coin.Select(c => c.name + "(Clone)"));
		Assert.Equal(-2.8f, item.transform.position.y);
		Assert.InRange(item.transform.position.x, -2f, 2f);
	}

	// Each band at its upper edge: a wait that ran into the next band must not add that band's wait.
	[Theory]
	[InlineData(44.9f, 6f, 7f)]
	[InlineData(89.9f, 4f, 5f)]
	[InlineData(179.9f, 2f, 3f)]
	[InlineData(299.9f, 1f, 2f)]
	[InlineData(300.1f, 0.7f, 1f)]
	public void ClassicWaitFollowsTheRoundTimeAtTheSpawn(float timeAtSpawn, float min, float max) {
		// Sets the round time so that, after the 3 s first wait, the first spawn falls at
		// timeAtSpawn: 44.9 - 3 + 3 = 44.9.
		hud.timegame = timeAtSpawn - 3;
		float first = RunUntil(() => Played(Classic.StartFruit) == 1);
		// The bounds allow for frame steps: -0.01 below min and +0.05 above max.
		Assert.InRange(RunUntil(() => Played(Classic.StartFruit) == 2) - first, min - 0.01f, max + 0.05f);
	}

	[Fact]
	public void LevelSpawnerThrowsTheFirstItemAfterFiveToTenSeconds() {
		float start = Time.time;
		Assert.InRange(RunUntil(() => Played(Level.StartFruit) == 1) - start, 5f, 10.05f);
		var item = Engine.objects.Single(o => o.name == "Pizza(Clone)" || o.name == "Bomb(Clone)");
		Assert.InRange(item.transform.position.x, -2.5f, 2.5f);
		// Set after the spawn frames, so ControlPlayer.Start has already run its reset; one Update
		// copies 6400 into scorelevel.
		ControlPlayer.scorepoints = 6400;
		Engine.Frame();
		Assert.Equal(6400, Level.bomLevel.scorelevel);
	}

	[Theory]
	[InlineData(6399, 30f, 90f)]
	[InlineData(6400, 3f, 3.5f)]
	[InlineData(15100, 1f, 1.5f)]
	[InlineData(29700, 0.7f, 1f)]
	public void LevelWaitFollowsTheScorelevel(int score, float min, float max) {
		GameScene.Find("LevelClassic").SetActive(false);
		// One frame first, so ControlPlayer.Start resets the score before the test sets it, not
		// after.
		Engine.Frame();
		ControlPlayer.scorepoints = score;
		float first = RunUntil(() => Played(Level.StartFruit) == 1);
		Assert.InRange(RunUntil(() => Played(Level.StartFruit) == 2) - first, min - 0.01f, max + 0.05f);
	}

	[Fact]
	public void ItemsFlyUpTowardTheCentreSpinAndFallOutOfSight() {
		StopSpawners();
		var fruit = Spawn("Fruit_lon", 2);
		var pizza = Spawn("Pizza", -2);
		Engine.Frame();
		// After one frame each item heads toward the centre: the fruit at x 2 moves left and up,
		// the pizza at -2 moves right.
		Assert.True(fruit.GetComponent<Rigidbody2D>().velocity.x < 0 && fruit.GetComponent<Rigidbody2D>().velocity.y > 0);
		Assert.True(pizza.GetComponent<Rigidbody2D>().velocity.x > 0);
		Assert.NotEqual(0, fruit.transform.eulerAngles.z);
		float start = Time.time;
		// The fruit stays above spawn height for more than 2 s of its arc.
		Assert.True(RunUntil(() => fruit.transform.position.y < -2.8f) - start > 2);
		RunUntil(() => !Engine.objects.Contains(fruit) && !Engine.objects.Contains(pizza));
		// The ranges allow for the last frame's fall: the fruit is removed just below -4, the
		// pizza just below -3.
		Assert.InRange(fruit.transform.position.y, -4.2f, -4.0001f);
		Assert.InRange(pizza.transform.position.y, -3.2f, -3.0001f);
	}

	[Theory]
	[InlineData("Fruit_lon", 10)]
	[InlineData("Fruit_trung", 15)]
	[InlineData("Fruit_nho", 20)]
	public void TappingFruitScoresOnBothScoresAndSplashes(string name, int points) {
		StopSpawners();
		var fruit = Spawn(name, 0);
		Engine.Run(0.5f);
		// Taken before Tap, whose frame moves the fruit after OnMouseDown has placed the effects.
		var at = fruit.transform.position;
		Engine.Tap(fruit);
		Assert.Equal(points, ControlPlayerScore.scorepoints);
		Assert.Equal(points, ControlPlayer.scorepoints);
		Assert.DoesNotContain(fruit, Engine.objects);
		Assert.Equal("Sound_fruitDeath", AudioSource.played.Single().name);
		AssertAppearedAt(at, "ScorePopup", "Splash");
	}

	[Fact]
	public void TapsDoNothingWhileTheTimeScaleIsNotOne() {
		StopSpawners();
		var items = new[] { "Fruit_lon", "Fruit_trung", "Fruit_nho", "Spectre", "Pizza" }.Select(n => Spawn(n, 0)).ToArray();
		Engine.Frame();
		// Just off one, showing that taps need a time scale of exactly one.
		Time.timeScale = 1.002f;
		foreach (var item in items)
			Engine.Tap(item);
		Assert.Equal(0, ControlPlayerScore.scorepoints);
		Assert.Equal(0, ControlPlayer.scorepoints);
		Assert.All(items, item => Assert.Contains(item, Engine.objects));
		Assert.Empty(AudioSource.played);
	}

	[Fact]
	public void TappingPizzaScoresOnlyTheLevelBonus() {
		StopSpawners();
		var pizza = Spawn("Pizza", 0);
		Engine.Frame();
		var at = pizza.transform.position;
		Engine.Tap(pizza);
		Assert.Equal(100, ControlPlayer.scorepoints);
		// Pizza adds 100 to the level score only, leaving the HUD score at 0.
		Assert.Equal(0, ControlPlayerScore.scorepoints);
		Assert.DoesNotContain(pizza, Engine.objects);
		Assert.Equal("Sound_pizzaDeath", AudioSource.played.Single().name);
		AssertAppearedAt(at, "ScorePopup", "Splash");
	}

	[Fact]
	public void TappingTheSpectreScoresTenWithFireworks() {
		StopSpawners();
		var spectre = Spawn("Spectre", 0);
		Engine.Frame();
		var at = spectre.transform.position;
		Engine.Tap(spectre);
		Assert.Equal(10, ControlPlayerScore.scorepoints);
		// Unlike the fruit, the spectre is not destroyed by a tap.
		Assert.Contains(spectre, Engine.objects);
		Assert.Equal("Sound_Spec", AudioSource.played.Single().name);
		AssertAppearedAt(at, "ScorePopup", "PhaoHoa");
	}

	[Fact]
	public void TappingABombEndsTheRoundASecondLater() {
		StopSpawners();
		var fruit = Spawn("Fruit_lon", 0);
		// Left alive, so a tap after game over can be shown to score nothing.
		var late = Spawn("Fruit_nho", 1);
		Engine.Frame();
		Engine.Tap(fruit);
		Engine.Tap(Spawn("Bomb", -1));
		Assert.False(hud.pausse.activeSelf);
		Engine.Run(0.9f);
		Assert.False(hud.GameOverLabel.activeSelf);
		// 0.9 s plus 0.1 s: the game over shows only once a full second has passed.
		Engine.Run(0.1f);
		Assert.True(hud.GameOverLabel.activeSelf);
		Assert.Equal("Score: 10", hud.scoreGameOver.text);
		Assert.Equal(0.001f, Time.timeScale);
		Engine.Tap(late);
		Assert.Equal(10, ControlPlayerScore.scorepoints);
	}

	[Fact]
	public void EachMissedFruitCostsALifeAndTheLastEndsTheRound() {
		StopSpawners();
		var hearts = new[] { hud.health, hud.health1, hud.health2 };
		for (int lost = 1; lost <= 3; lost++) {
			var fruit = Spawn("Fruit_lon", 0);
			// Each fruit falls back through the lives band and costs one heart.
			RunUntil(() => !Engine.objects.Contains(fruit));
			Assert.Equal(3 - lost, hud.HP);
			// Hearts hide from the last: after one loss Heart and Heart1 are still shown.
			Assert.Equal(Enumerable.Range(0, 3).Select(i => i < 3 - lost), hearts.Select(h => h.activeSelf));
		}
		Assert.False(hud.GameOverLabel.activeSelf);
		Engine.Run(1);
		Assert.True(hud.GameOverLabel.activeSelf);
		Assert.Equal(0.001f, Time.timeScale);
	}

	[Fact]
	public void HudShowsScoreTimeAndAKeptHighScore() {
		StopSpawners();
		// Stored in the prefs file under this key, so the HUD reads it as the kept high score.
		PlayerPrefs.SetInt("DaylaScore", 15);
		var fruit = Spawn("Fruit_lon", 0);
		Engine.Run(2.6f);
		Engine.Tap(fruit);
		Assert.Equal("Score: 10", hud.scoreLabel.text);
		Assert.Equal("Score: 10", hud.scoreGameOver.text);
		// 2.6 s plus the tap frame, 2.62 s, is expected to read "3".
		Assert.Equal("3", hud.timeLabel.text);
		Assert.Equal("High Score:15", hud.txt_hightScore.text);
		Engine.Tap(Spawn("Fruit_lon", 0));
		Assert.Equal("High Score:20", hud.txt_hightScore.text);
		// A fresh scene reads the high score of 20 back from the prefs file.
		hud = GameScene.Build();
		Engine.Frame();
		Assert.Equal("Score: 0", hud.scoreLabel.text);
		Assert.Equal("High Score:20", hud.txt_hightScore.text);
	}

	[Fact]
	public void BulbShowsSixtySecondsOfEachNinety() {
		StopSpawners();
		// The bulb shows through the first 60 s, is hidden from 60 to 90 s and shows again after
		// 90 s.
		Engine.Run(59.9f);
		Assert.True(hud.bong_den.activeSelf && !hud.BG_bong_den.activeSelf);
		Engine.Run(0.2f);
		Assert.True(!hud.bong_den.activeSelf && hud.BG_bong_den.activeSelf);
		Engine.Run(30);
		Assert.True(hud.bong_den.activeSelf && !hud.BG_bong_den.activeSelf);
	}

	[Fact]
	public void InterstitialShowsAtTheStartThenEverySecondGameOver() {
		var ads = AdmobHandler.admob;
		int requested = ads.interstitialsRequested, shown = ads.interstitialsShown, banners = ads.bannersShown;
		// checkADS is static, so it is reset to give the ad count a known start.
		ControlPlayerScore.checkADS = 0;
		Engine.Run(0.1f);
		Assert.Equal(requested + 1, ads.interstitialsRequested);
		Assert.Equal(shown + 1, ads.interstitialsShown);
		// 0.1 s is 5 frames, one banner each.
		Assert.Equal(banners + 5, ads.bannersShown);
		Engine.Tap(Spawn("Bomb", 0));
		Engine.Run(1.1f);
		// The first game over shows no interstitial; the second, in a new scene, does.
		Assert.Equal(shown + 1, ads.interstitialsShown);
		hud = GameScene.Build();
		Engine.Frame();
		Engine.Tap(Spawn("Bomb", 0));
		Engine.Run(1.1f);
		Assert.Equal(shown + 2, ads.interstitialsShown);
	}

	[Fact]
	public void BackToTheMenuShowsAnAdAndResetsTheScore() {
		StopSpawners();
		var fruit = Spawn("Fruit_lon", 0);
		Engine.Frame();
		Engine.Tap(fruit);
		int shown = AdmobHandler.admob.interstitialsShown;
		hud.Back_Menu();
		Assert.Equal(shown + 1, AdmobHandler.admob.interstitialsShown);
		Assert.Equal(0, ControlPlayerScore.scorepoints);
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void ParticlesDrawOnTheDienLayer() {
		StopSpawners();
		var fruit = Spawn("Fruit_lon", 0);
		Engine.Frame();
		Engine.Tap(fruit);
		Assert.Equal("dien", GameScene.Find("Splash(Clone)").GetComponent<Renderer>().sortingLayerName);
	}
}
