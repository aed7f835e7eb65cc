/*
 * Plays the example's scene under xUnit through the same commands a user would type, and checks
 * the state that results. The constructor gives every test its own console writer, clears
 * PlayerPrefs and relaunches with seed 2 after it puts the game's static fields back to their
 * defaults. Tests act only through Game.Press, Game.Run and Game.Step. They read state through
 * static properties that look up Game.gameManager and beadsManager on each use, so the properties
 * keep working after a scene reload. Until steps frames until a condition holds, and the test
 * fails if it never does.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Each test puts up the example's scene and plays it as the example does.</summary>
public class GameTests
{
	/// <summary>
	/// Holds each test's console output. The checks on printed ad lines and OpenURL lines read it.
	/// </summary>
	readonly StringWriter output = new StringWriter();
	static GameManager gm => Game.gameManager;
	static BeadsManager bm => Game.beadsManager;
	static GameOverScript over => bm.GameOverDialogue.GetComponent<GameOverScript>();
	static Transform chain => bm.BeadsParent.transform;
	/// <summary>
	/// The Button sits on the parent of the image that GameOverScript holds.
	/// </summary>
	static Button tapToContinue => over.TapToContinuWalaButton.transform.parent.GetComponent<Button>();

	public GameTests()
	{
		Console.SetOut(output);
		PlayerPrefs.DeleteAll();
		// The AppLovin stub keeps its preload flag in a static field, so showing an ad clears any
		// flag left by an earlier test.
		if (AppLovin.HasPreloadedInterstitial()) AppLovin.ShowInterstitial();
		Launch();
	}

	/// <summary>Starts as a new process would, with the game's static fields at their defaults.</summary>
	static void Launch()
	{
		BeadsManager.i = 0;
		BeadsManager.isDied = false;
		MoveUpScript.startMoving = false;
		GameManager.isMute = false;
		// Seed 2 fixes the random rows, and exact values below depend on it, such as block health
		// 2.
		Game.Launch(2);
	}

	/// <summary>
	/// Takes the children as they are at the time of the call.
	/// </summary>
	static Transform[] Children(Transform t) { return Enumerable.Range(0, t.childCount).Select(t.GetChild).ToArray(); }

	static void Until(Func<bool> done)
	{
		// Runs at most 3000 frames, 50 seconds of game time at 1/60 s a frame, and then the
		// condition must hold.
		for (int n = 0; n < 3000 && !done(); n++) Game.Step();
		Assert.True(done());
	}

	static void PlayToGameOver()
	{
		Game.Press("Play");
		Until(() => bm.GameOverDialogue.activeInHierarchy);
	}

	[Fact]
	public void LaunchShowsTheMenuWithTheSnakeGrownInOneColour()
	{
		Assert.Equal(GameManager.MainMenuScene, PlayerPrefs.GetString(GameManager._SceneName));
		Assert.True(gm.MainMenu.activeInHierarchy);
		Assert.True(gm.mainMusic.enabled);
		Assert.False(gm.HurdleSpawner.activeInHierarchy);
		Assert.Equal(5, chain.childCount);
		Assert.All(Enumerable.Range(0, 5), k => Assert.Equal(bm.thisColor, chain.GetChild(k).GetComponent<SpriteRenderer>().color));

		PlayerPrefs.SetInt("BestScore", 12);
		PlayerPrefs.SetInt("FromGameOver", 1);
		// A second launch in the same test, with a best score and FromGameOver set, as after a
		// game over.
		Launch();
		Assert.Equal("12", gm.BestScoreText.text);
		Assert.False(gm.MainMenu.activeInHierarchy);
		Assert.True(gm.TapToStartBttn.activeInHierarchy);
	}

	[Fact]
	public void PlayClimbsAndSpawnsTheFirstRows()
	{
		Game.Press("Play");
		Game.Run("frames 10");
		Assert.Equal(GameManager.GamePlayScene, PlayerPrefs.GetString(GameManager._SceneName));
		Assert.True(chain.position.y > 0.5f);
		// The rows are twenty apart, the spawner's hurdle_gap.
		Assert.Equal(new[] { 15f, 35f, 55f }, Enumerable.Range(0, 3).Select(k => bm.HurdlePos.transform.GetChild(k).position.y));
	}

	[Fact]
	public void DragSteersTheHeadWithinItsBoundsAndTheFirstBeadFollows()
	{
		Game.Press("Play");
		Game.Run("drag 0.2 5");
		// Moving 0.2 a frame for 5 frames takes the head from 0 to 1.0. Then 1 a frame for 10
		// frames would pass the bound, so the head is clamped at 3.28.
		Assert.Equal(1f, bm.snakeHead.transform.position.x, 3);
		// The bead eases a third of the way toward the head each frame (xSmooth 20 times 1/60 s).
		// Because the head updates first, the bead reaches about 0.65 after five frames.
		Assert.True(chain.GetChild(0).position.x > 0.5f);
		Game.Run("drag 1 10");
		Assert.Equal(3.28f, bm.snakeHead.transform.position.x);
	}

	[Fact]
	public void EachHitCostsABeadAndScoresAPointUntilTheBlockBreaks()
	{
		Game.Press("Play");
		Game.Run("frames 5");
		var row = bm.HurdlePos.transform.GetChild(0);
		// Children 0 to 3 are walls, so child 6 is the middle block at x 0, in the path of the
		// head that has not been dragged.
		var block = row.GetChild(6).GetComponent<HurdleScript>();
		Assert.Equal("2", block.hurdleHealth.text);
		Until(() => PlayerPrefs.GetInt("Score") == 1);
		// The first hit costs one of the five beads and one point of the block's health.
		Assert.Equal(4, chain.childCount);
		Assert.Equal("1", block.hurdleHealth.text);
		// The score text is expected to show only after one more frame.
		Game.Step();
		Assert.True(bm.scoreText.gameObject.activeInHierarchy);
		Assert.Equal("1", bm.scoreText.text);
		Until(() => PlayerPrefs.GetInt("Score") == 2);
		Assert.Equal(3, chain.childCount);
		Assert.DoesNotContain(block.transform, Children(row));
		// When the block breaks, the walls on both its sides are removed as well.
		Assert.All(block.hurdleAdjacentColliders, wall => Assert.DoesNotContain(wall.transform, Children(row)));
	}

	[Fact]
	public void EatingFoodAddsItsNumberOfBeads()
	{
		Game.Press("Play");
		Until(() => chain.GetChild(chain.childCount - 1).position.y > 16f);
		var row = bm.HurdlePos.transform.GetChild(0);
		var food = Children(row).Select(t => t.GetComponent<FoodHealth>()).First(f => f != null);
		int beads = chain.childCount;
		// One frame of drag by the x difference puts the head on the food's x.
		Game.Run("drag " + (food.transform.position.x - bm.snakeHead.transform.position.x) + " 1");
		Until(() => chain.childCount != beads);
		Assert.Equal(beads + int.Parse(food.foodHealthText.text), chain.childCount);
	}

	[Fact]
	public void GameOverCountsDownThenOffersTheButtonsAndAnAd()
	{
		PlayToGameOver();
		Assert.Equal(1, chain.childCount);
		Assert.True(gm.gameOverMusic.enabled);
		Assert.False(gm.gameMusic.enabled);
		Assert.True(PlayerPrefs.GetInt("Score") > 0);
		Assert.Equal(PlayerPrefs.GetInt("Score"), PlayerPrefs.GetInt("BestScore"));
		Game.Step();
		Assert.Equal("6", over.oneMoreLifeText.text);
		Assert.Equal(PlayerPrefs.GetInt("Score").ToString(), over.BestScoreText.text);
		Assert.False(over.UIButtons_Gameover.activeInHierarchy);
		Assert.False(tapToContinue.interactable);
		// 361 frames are six seconds of game time at 1/60 s, plus one frame.
		Game.Run("frames 361");
		Assert.True(over.UIButtons_Gameover.activeInHierarchy);
		Assert.False(over.oneMoreLifeBttn.activeInHierarchy);
		Assert.True(tapToContinue.interactable);
		Assert.DoesNotContain("interstitial shown", output.ToString());
		// The ad is shown 105 frames later.
		Game.Run("frames 105");
		Assert.Contains("interstitial shown", output.ToString());
	}

	[Fact]
	public void ContinueShowsNoVideoUntilAnAdIsReadyThenRevivesWithFourBeads()
	{
		PlayToGameOver();
		// The first press finds no ad ready and shows the no-video box, which Escape closes
		// through closeDibi.
		Game.Press("OneMoreLife");
		Assert.True(gm.NoVidoDB.activeInHierarchy);
		Game.Run("escape");
		Assert.False(gm.NoVidoDB.activeInHierarchy);
		Game.Press("OneMoreLife");
		Assert.Equal(4, chain.childCount);
		Assert.False(bm.GameOverDialogue.activeInHierarchy);
		float y = chain.GetChild(0).position.y;
		Game.Run("frames 10");
		// A revived snake stays in place until a tap starts it again.
		Assert.Equal(y, chain.GetChild(0).position.y);
		Game.Run("tap");
		Game.Run("frames 10");
		Assert.True(chain.GetChild(0).position.y > y);
		Assert.True(bm.scoreText.gameObject.activeInHierarchy);
	}

	[Fact]
	public void RestartShowsTapToStartAndItStartsPlay()
	{
		PlayToGameOver();
		Until(() => tapToContinue.interactable);
		Game.Press("TapToContinue");
		Assert.False(gm.MainMenu.activeInHierarchy);
		Assert.True(gm.TapToStartBttn.activeInHierarchy);
		Assert.Equal(5, chain.childCount);
		Game.Press("TapToStart");
		Assert.Equal(GameManager.GamePlayScene, PlayerPrefs.GetString(GameManager._SceneName));
		Assert.True(MoveUpScript.startMoving);
	}

	[Fact]
	public void HomeShowsTheMenuWithTheBestKeptAndAnAd()
	{
		PlayerPrefs.SetInt("BestScore", 99);
		PlayToGameOver();
		Until(() => over.UIButtons_Gameover.activeInHierarchy);
		output.GetStringBuilder().Clear();
		Game.Press("Home");
		Assert.True(gm.MainMenu.activeInHierarchy);
		Assert.Equal("99", gm.BestScoreText.text);
		Assert.Contains("interstitial shown", output.ToString());
	}

	[Fact]
	public void MuteLastsOverAReloadAndQuitUnmutes()
	{
		Game.Press("Music");
		Assert.True(gm.mainMusic.mute && gm.gameMusic.mute && gm.gameOverMusic.mute);
		PlayToGameOver();
		Until(() => tapToContinue.interactable);
		Game.Press("TapToContinue");
		Assert.True(gm.mainMusic.mute && gm.gameMusic.mute && gm.gameOverMusic.mute);
		Game.Run("quit");
		Assert.True(Engine.quit);
		Assert.Equal(0, PlayerPrefs.GetInt("isMute"));
	}

	[Fact]
	public void EscapeTogglesTheRateDialogueAndQuitsOnceRated()
	{
		Game.Run("escape");
		Assert.True(gm.RateDialogue.activeInHierarchy);
		Game.Run("escape");
		Assert.False(gm.RateDialogue.activeInHierarchy);
		Game.Run("escape");
		Game.Press("RateYes");
		Game.Press("Like");
		Game.Press("MoreGames");
		Assert.False(Engine.quit);
		Assert.Equal(new[] { "OpenURL market://details?id=com.example.beadsnake", "OpenURL https://www.facebook.com/LansaRia/", "OpenURL market://search?q=pub:Duality+Studios" },
			output.ToString().Split('\n').Where(l => l.StartsWith("OpenURL")).Select(l => l.Trim()));
		Game.Run("escape");
		Assert.True(Engine.quit);

		PlayerPrefs.DeleteAll();
		// Each remaining case relaunches with cleared prefs, so no rating state carries over.
		Launch();
		Game.Press("Rate");
		Assert.Equal(1, PlayerPrefs.GetInt("IsRated"));
		PlayerPrefs.DeleteAll();
		Launch();
		Game.Run("escape");
		Game.Press("RateNo");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void BlockSpriteStepsUpEverySevenHealth()
	{
		// A row copied straight from the prefab at y 100, outside the spawner. The next Step runs
		// Start on its blocks.
		var row = UnityEngine.Object.Instantiate(gm.HurdleSpawner.GetComponent<HurdleManager>().Hurdle[0], new Vector3(0f, 100f, 0f), Quaternion.identity);
		var blocks = Children(row.transform).Select(t => t.GetComponent<HurdleScript>()).Where(h => h != null).ToArray();
		int[] health = { 7, 8, 21, 42, 49 };
		for (int k = 0; k < 5; k++) (blocks[k].min_HurdleHealth, blocks[k].max_HurdleHealth) = (health[k], health[k] + 1);
		Game.Step();
		var b = blocks[0];
		Assert.Equal(new[] { b.one, b.two, b.three, b.six, b.six }, blocks.Select(h => h.GetComponent<SpriteRenderer>().sprite));
	}

	[Fact]
	public void RestartAndHomeDoNothingWhileBeadsAreLeft()
	{
		var scene = gm;
		// While beads are left, neither call reloads the scene. Assert.Same checks this through
		// the unchanged GameManager.
		bm.Restart_if_TimerisOut();
		Game.Step();
		bm.HomeBttn_GameOver();
		Game.Step();
		Assert.Same(scene, gm);
	}
}
