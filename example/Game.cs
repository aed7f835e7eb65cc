// The engine's part: puts up the game's scene as the scene file would hold it, and plays it from
// typed commands, one a line (see README.md). Art is blank placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the one live scene in static fields. Build replaces them on every load, so callers should
/// read gameManager and beadsManager again after a Step rather than keep old references.
/// </summary>
public static class Game
{
	/// <summary>
	/// Launch registers Build in Engine.scenes under this name. A SceneManager.LoadScene of this
	/// name makes the end of Engine.Frame run Build again and replace the whole scene.
	/// </summary>
	public const string Scene = "Main";
	public static GameManager gameManager;
	public static BeadsManager beadsManager;
	/// <summary>
	/// Maps each button name to its object and to the scene method a press calls. AddButton fills
	/// it during Build, so it holds only the current scene's buttons.
	/// </summary>
	static Dictionary<string, (GameObject button, Action click)> buttons;

	/// <summary>
	/// Reads commands until the quit flag is set or standard input ends (ReadLine gives null). It
	/// prints the status line once before the first command and again after each one.
	/// </summary>
	public static void Main(string[] args)
	{
		// An optional first argument seeds the random generator, so the same seed gives the same
		// rows. A non-numeric argument makes int.Parse throw before anything is built.
		Launch(args.Length > 0 ? int.Parse(args[0]) : (int?)null);
		Console.WriteLine("commands: frames N | tap | drag DX N | escape | press NAME | quit");
		Console.WriteLine(Status());
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			Run(line);
			Console.WriteLine(Status());
		}
	}

	/// <summary>Puts the scene up, registered for SceneManager.LoadScene, and runs its first frame.</summary>
	public static void Launch(int? seed = null)
	{
		if (seed != null) UnityEngine.Random.InitState(seed.Value);
		Engine.scenes[Scene] = Build;
		Build();
		// Build only sends Awake and OnEnable, through PutUp. This first frame runs Start and the
		// first Update before any command is read.
		Step();
	}

	public static void Run(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string Word(int k) => k < words.Length ? words[k] : "";
		// A count that is missing or not an integer means 1, so "frames" alone runs one frame. A
		// count of 0 or less runs none.
		int Count(int k) => int.TryParse(Word(k), out var n) ? n : 1;
		switch (Word(0))
		{
			case "frames": for (int n = Count(1); n > 0 && !Engine.quit; n--) Step(); break;
			case "tap": Step(down: true); break;
			case "drag":
				// The invariant culture makes "0.2" parse the same way on any machine. A delta
				// that can't be parsed stays 0, which holds the button without moving the head.
				float.TryParse(Word(1), NumberStyles.Float, CultureInfo.InvariantCulture, out var dx);
				// Each frame adds dx to the head's x, so "drag 0.2 5" moves it 1.0 to the right,
				// within the head's bounds.
				for (int n = Count(2); n > 0; n--) Step(held: true, dx: dx);
				break;
			case "escape": Step(escape: true); break;
			case "press": Press(Word(1)); break;
			// Goes through Engine.Quit, which calls OnApplicationQuit on every behaviour and sets
			// the flag that ends Main's loop.
			case "quit": Application.Quit(); break;
			default: Console.WriteLine("unknown command: " + line); break;
		}
	}

	/// <summary>
	/// Sets the input for exactly one frame. The next Step overwrites every field, so a tap's
	/// button-down lasts one frame. A tap also counts as held, so GetMouseButton is true in the
	/// frame the button goes down.
	/// </summary>
	public static void Step(bool down = false, bool held = false, bool escape = false, float dx = 0f)
	{
		Input.mouseDown = down;
		Input.mouseHeld = down || held;
		Input.escapeDown = escape;
		Input.mouseX = dx;
		// Kept to detect a reload. A scene change requested during the frame runs Build at the
		// frame's end, and Build assigns a new GameManager.
		var loaded = gameManager;
		Engine.Frame();
		// A scene put up again runs its first frame before it takes input, as in the engine.
		if (gameManager != loaded) Step();
	}

	/// <summary>Clicks a shown and interactable button as the scene wires it, then runs one frame.</summary>
	public static void Press(string name)
	{
		// A press counts only if the name was registered by the current Build, the object and all
		// its parents are active, and its Button is interactable.
		if (buttons.TryGetValue(name, out var b) && b.button.activeInHierarchy && b.button.GetComponent<Button>().interactable)
		{
			b.click();
			// A click that calls SceneManager.LoadScene only marks the scene pending, so this is
			// still the clicked scene's GameManager.
			gameManager.ButtonSound();
		}
		else Console.WriteLine("nothing was clicked: " + name);
		Step();
	}

	/// <summary>
	/// Builds the summary line printed after each command. Score, over and countdown appear only
	/// while their objects are active. Music lists the sources that are enabled, not the ones that
	/// play, and muted is read from the menu music alone.
	/// </summary>
	public static string Status()
	{
		GameManager gm = gameManager;
		BeadsManager bm = beadsManager;
		var over = bm.GameOverDialogue.GetComponent<GameOverScript>();
		var tapToContinue = over.TapToContinuWalaButton.transform.parent.gameObject;
		// Labels come in a fixed order, and only those whose panel is active in the hierarchy are
		// kept. Tap-to-continue is marked locked while its Button is not interactable.
		var shown = new (string label, GameObject panel)[] {
			("menu", gm.MainMenu), ("tap-to-start", gm.TapToStartBttn), ("rate", gm.RateDialogue), ("no-video", gm.NoVidoDB),
			("game-over", bm.GameOverDialogue), ("one-more-life", over.oneMoreLifeBttn), ("home", over.UIButtons_Gameover),
			(tapToContinue.GetComponent<Button>().interactable ? "tap-to-continue" : "tap-to-continue(locked)", tapToContinue) }
			.Where(p => p.panel.activeInHierarchy).Select(p => p.label);
		var music = new[] { ("menu", gm.mainMusic), ("game", gm.gameMusic), ("game-over", gm.gameOverMusic) }.Where(m => m.Item2.enabled).Select(m => m.Item1);
		return "SceneName=" + PlayerPrefs.GetString(GameManager._SceneName)
			+ (bm.scoreText.gameObject.activeInHierarchy ? " score=" + bm.scoreText.text : "")
			+ " best=" + gm.BestScoreText.text
			+ " beads=" + bm.BeadsParent.transform.childCount
			+ " head=" + bm.snakeHead.transform.position.x.ToString("F2", CultureInfo.InvariantCulture)
			+ " shown=" + string.Join(",", shown)
			+ (bm.GameOverDialogue.activeInHierarchy ? " over=" + over.ScoreText.text + "/" + over.BestScoreText.text : "")
			+ (over.oneMoreLifeBttn.activeInHierarchy ? " countdown=" + over.oneMoreLifeText.text : "")
			+ " music=" + string.Join(",", music)
			+ (gm.mainMusic.mute ? " muted" : "");
	}

	/// <summary>
	/// Makes every object of the scene anew, wires the managers' fields, and then hands the roots
	/// to Engine.PutUp, which takes the old scene down. All wiring must come before PutUp, because
	/// PutUp sends Awake and OnEnable to the active objects at once.
	/// </summary>
	static void Build()
	{
		var clip = new AudioClip();
		buttons = new Dictionary<string, (GameObject, Action)>();
		var manager = New("GameManager");
		manager.AddComponent<AudioSource>();
		var gm = gameManager = manager.AddComponent<GameManager>();
		var bm = beadsManager = New("BeadsManager").AddComponent<BeadsManager>();
		bm.tag = "BeadsManager";

		var canvas = New("Canvas");
		canvas.AddComponent<Animator>();
		var menu = New("MainMenu", canvas);
		menu.AddComponent<MainMenuEnable>();
		AddButton("Play", menu, gm.PlayGame);
		var music = AddButton("Music", menu, gm.musicOFFBttn);
		music.AddComponent<Image>();
		AddButton("Rate", menu, gm.RateBttn);
		AddButton("Like", menu, gm.FbLikeBttn);
		AddButton("MoreGames", menu, gm.MoreGamesBtn);
		var best = Label("BestScore", menu);
		var tapToStart = AddButton("TapToStart", canvas, gm.PlayGame_From_GameOver);
		var rate = New("RateDialogue", canvas);
		AddButton("RateYes", rate, gm.RateYesBttn);
		AddButton("RateNo", rate, gm.RateNoBttn);
		rate.SetActive(false);
		var noVideo = New("NoVideo", canvas);
		noVideo.AddComponent<closeDibi>();
		AddButton("NoVideoOk", noVideo, gm.NoDb);
		// The box is set inactive before PutUp. So closeDibi gets no Awake or OnEnable, and isDb
		// stays false, until the box is first shown.
		noVideo.SetActive(false);
		var score = Label("Score", canvas);
		var snakeText = Label("SnakeText", canvas);

		var gameOver = New("GameOver", canvas);
		var over = gameOver.AddComponent<GameOverScript>();
		over.tapToStart = new Sprite();
		over.tapToContinue = new Sprite();
		over.ScoreText = Label("Score", gameOver);
		over.BestScoreText = Label("BestScore", gameOver);
		over.ScoreText1 = Label("Score1", gameOver);
		over.BestScoreText1 = Label("BestScore1", gameOver);
		over.oneMoreLifeBttn = AddButton("OneMoreLife", gameOver, bm.ContinueAgainIfTapBeforeTimer);
		over.oneMoreLifeText = Label("Countdown", over.oneMoreLifeBttn);
		over.ScoreCircle = New("ScoreCircle", over.oneMoreLifeBttn);
		// The TapToContinue button holds the TapToContinueImage child that GameOverScript keeps.
		// Status and the tests reach the button through that child's parent.
		over.TapToContinuWalaButton = New("TapToContinueImage", AddButton("TapToContinue", gameOver, bm.Restart_if_TimerisOut));
		over.TapToContinuWalaButton.AddComponent<Image>();
		over.UIButtons_Gameover = New("UIButtons_Gameover", gameOver);
		AddButton("Home", over.UIButtons_Gameover, bm.HomeBttn_GameOver);
		gameOver.SetActive(false);

		// Each music source sits on its own root object with an Animator. The returned AudioSource
		// goes into both managers' fields below, so both managers act on the same three sources.
		AudioSource Music(string name)
		{
			var source = New(name);
			source.AddComponent<Animator>();
			return source.AddComponent<AudioSource>();
		}
		gm.mainMusic = bm.mainMenuMusic = Music("MainMenuMusic");
		gm.gameMusic = bm.gamePlayMusic = Music("GamePlayMusic");
		gm.gameOverMusic = bm.GameOverMusic = Music("GameOverMusic");

		var head = New("SnakeHead");
		head.tag = "SnakeHead";
		var movement = gm.snakeMoveScript = head.AddComponent<SnakeMovement>();
		movement.min_X = -3.28f;
		movement.max_X = 3.28f;
		var chain = New("Beads");
		chain.tag = "Player";
		chain.AddComponent<MoveUpScript>();
		// At build time the first bead is the chain's only child. The tests expect five beads once
		// the scene has launched, with snakeSize 5.
		var first = Bead();
		first.transform.SetParent(chain.transform);
		first.GetComponent<TailScript>().player = head.transform;
		first.GetComponent<TailScript>().isFirstBead = true;

		var hurdles = New("Hurdles");
		var spawner = New("HurdleSpawner");
		var hurdleManager = spawner.AddComponent<HurdleManager>();
		hurdleManager.hurdle_gap = 20;
		hurdleManager.HurdleParent = hurdles;
		var food = Food(clip);
		var sprites = Enumerable.Range(0, 6).Select(k => new Sprite()).ToArray();
		hurdleManager.Hurdle = new[] { Row(1, 6, food, sprites), Row(1, 50, food, sprites) };

		var adMob = New("AdMob");
		adMob.AddComponent<GoogleMobileAdsDemoScript>();

		bm.snakeSize = 5;
		bm.scoreText = score;
		bm.SnakeText = snakeText;
		// This second bead is built only for copying. It is not passed to PutUp, so it stays out
		// of the scene and its scripts never run; only copies made by Instantiate join the scene.
		// The food and row prefabs stay out in the same way.
		bm.newBeadPrefab = Bead();
		bm.BeadsParent = gm.BeadsParent = chain;
		bm.snakeHead = head;
		bm.TapToStartBttn = gm.TapToStartBttn = tapToStart;
		bm.colorArray = new[] { new Color32(230, 70, 70, 255), new Color32(70, 200, 100, 255), new Color32(70, 120, 240, 255) };
		bm.particleMaterialArray = new[] { new Material(), new Material(), new Material() };
		bm.GameOverDialogue = gameOver;
		bm.HurdlePos = hurdles;
		bm.NoVideo = gm.NoVidoDB = noVideo;

		gm.gameid = "com.example.beadsnake";
		gm.menuAnim_Canvas = canvas;
		gm.buttonSound = clip;
		gm.MainMenu = menu;
		gm.HurdleSpawner = spawner;
		gm.MusicOffBttn = music;
		gm.RateDialogue = rate;
		gm.beadsManager = bm;
		gm.BestScoreText = best;

		// Only these roots and their children join the scene. An object built above but left out
		// of this list would never get its Awake, Start or Update.
		Engine.PutUp(Scene, manager, bm.gameObject, canvas, gm.mainMusic.gameObject, gm.gameMusic.gameObject, gm.gameOverMusic.gameObject,
			head, chain, hurdles, spawner, adMob);
	}

	/// <summary>A bead: the first one of the chain, and the prefab of the others.</summary>
	static GameObject Bead()
	{
		var bead = New("Bead");
		bead.AddComponent<SpriteRenderer>();
		var collider = bead.AddComponent<CircleCollider2D>();
		collider.radius = 0.1f;
		collider.isTrigger = true;
		bead.AddComponent<TailScript>();
		bead.AddComponent<AudioSource>();
		New("Particles", bead).AddComponent<ParticleSystemRenderer>().gameObject.SetActive(false);
		return bead;
	}

	static GameObject Food(AudioClip clip)
	{
		var food = New("Food");
		var health = food.AddComponent<FoodHealth>();
		health.min_FoodHealth = 1;
		health.max_FoodHealth = 6;
		health.SnakeAddSound = clip;
		health.foodHealthText = food.AddComponent<Text>();
		food.AddComponent<SpriteRenderer>();
		var box = food.AddComponent<BoxCollider2D>();
		box.size = new Vector2(0.5f, 0.5f);
		box.isTrigger = true;
		return food;
	}

	/// <summary>A row prefab: five blocks across the play width with walls between them, and food
	/// offsets halfway to the next row.</summary>
	static GameObject Row(int minHealth, int maxHealth, GameObject food, Sprite[] sprites)
	{
		var row = New("Row");
		var foodRandPos = row.AddComponent<FoodRandPos>();
		foodRandPos.Food = food;
		foodRandPos.min_FoodSpawn = 1;
		foodRandPos.max_FoodSpawn = 3;
		foodRandPos.foodPosArray = new[] { new Vector2(-2.6f, 10f), new Vector2(0f, 10f), new Vector2(2.6f, 10f) };
		// The walls at x -1.95, -0.65, 0.65 and 1.95 sit on the borders between the blocks at
		// -2.6, -1.3, 0, 1.3 and 2.6. The walls are created first, so at build time children 0 to
		// 3 are walls and children 4 to 8 are blocks.
		var walls = Enumerable.Range(0, 4).Select(k => New("Wall", row, -1.95f + 1.3f * k)).ToArray();
		foreach (var wall in walls) wall.AddComponent<BoxCollider2D>().size = new Vector2(0.1f, 1.3f);
		for (int k = 0; k < 5; k++)
		{
			var block = New("Block", row, -2.6f + 1.3f * k);
			var hurdle = block.AddComponent<HurdleScript>();
			hurdle.min_HurdleHealth = minHealth;
			hurdle.max_HurdleHealth = maxHealth;
			(hurdle.one, hurdle.two, hurdle.three, hurdle.four, hurdle.five, hurdle.six) = (sprites[0], sprites[1], sprites[2], sprites[3], sprites[4], sprites[5]);
			hurdle.hurdleHealth = block.AddComponent<Text>();
			// Block k keeps the walls on its two sides, walls k-1 and k. So block 0 gets only wall
			// 0, and block 4 gets only wall 3.
			hurdle.hurdleAdjacentColliders = walls.Where((wall, n) => n == k - 1 || n == k).ToArray();
			block.AddComponent<SpriteRenderer>();
			block.AddComponent<Animator>();
			block.AddComponent<BoxCollider2D>().size = new Vector2(1.3f, 1.3f);
		}
		return row;
	}

	/// <summary>
	/// The object is parented first and x is set afterwards as a local position, so a child lands
	/// at x relative to its parent. SetParent keeps the world position, which is still zero for a
	/// new object.
	/// </summary>
	static GameObject New(string name, GameObject parent = null, float x = 0f)
	{
		var g = new GameObject(name);
		g.transform.SetParent(parent?.transform);
		g.transform.localPosition = new Vector3(x, 0f, 0f);
		return g;
	}

	static Text Label(string name, GameObject parent) { return New(name, parent).AddComponent<Text>(); }

	static GameObject AddButton(string name, GameObject parent, Action click)
	{
		var button = New(name, parent);
		button.AddComponent<Button>();
		buttons[name] = (button, click);
		return button;
	}
}
