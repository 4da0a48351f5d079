// The host's part, as Unity's player and the game's scene would do it: builds the scene the scripts
// expect (the objects they look up by name, every Inspector reference filled, the screens, the level
// sections, the prefabs and the buttons), loads it, runs frames and the typed commands. Engine scenes
// are not written: this builds a plain one in code, with blank placeholder art and sound.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Parse;
using Prime31;
using UnityEngine;

/// <summary>
/// Built once through Build and then driven line by line through Do. Make fills the public fields;
/// Show and Click read them afterwards.
/// </summary>
public class Scene
{
	/// <summary>
	/// Each manager sits on its own root object named after its type. Make creates all of them
	/// first, before anything refers to them.
	/// </summary>
	public GameManager gameManager;
	public GuiManager guiManager;
	public UserManager userManager;
	public SocialManager socialManager;
	public SoundManager soundManager;
	public PopUpManager popUpManager;
	public ViewManager viewManager;
	public LevelManager levelManager;
	public ClockManager clockManager;
	public Level level;
	public GameObject santa;
	public UICamera uiCamera;

	/// <summary>
	/// Every panel made by Screen, in creation order: MainMenuScreen, InGameScreen, PauseScreen,
	/// GameOverScreen, HowToPlayScreen, LeaderboardScreen. Show compares each one with the GUI
	/// camera to name the current screen, and Make hands the same list to the view manager.
	/// </summary>
	List<UIPanel> screens = new List<UIPanel>();

	/// <summary>
	/// A new scene and a fresh start of the stand-ins, then the scene load.
	/// </summary>
	public static Scene Build(bool debug)
	{
		Engine.Reset();
		// ParseServer.Reset clears the logged-in user and rereads the data file before anything is
		// built. Make then fills every reference before Engine.Load runs.
		ParseServer.Reset();
		FacebookAndroid.Reset();
		TwitterAndroid.Reset();
		RenderSettings.fog = true;
		Scene scene = new Scene();
		scene.Make(debug);
		Engine.Load();
		return scene;
	}

	public void Do(string line)
	{
		// Runs of spaces give no empty words, so "click  Play" still works. A blank line yields no
		// words and does nothing.
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		switch (words[0])
		{
		case "wait":
			// Each second becomes 60 frames, rounded: "wait 1.5" runs 90 frames, "wait 0.01"
			// rounds 0.6 up to 1, and "wait 0.005" rounds 0.3 down to none. A missing or
			// non-numeric argument throws out of Do, as it does for tilt.
			int frames = (int)Math.Round(Number(words[1]) * 60);
			for (int i = 0; i < frames; i++) Engine.Frame();
			break;
		case "click":
			Click(words[1]);
			break;
		case "tilt":
			// Only the x tilt is set; every tilt command resets y and z to 0.
			Input.acceleration = new Vector3(Number(words[1]), 0f, 0f);
			break;
		case "enter":
			// Find reports each name it can't find. The trigger fires only when both objects are
			// found.
			GameObject trigger = Find(words[1]), other = Find(words[2]);
			if (trigger != null && other != null) Engine.Trigger(trigger, other);
			break;
		case "show":
			Console.Write(Show());
			break;
		default:
			// Any unknown first word, including a misspelt command, prints this usage line.
			Console.WriteLine("commands: wait S, click NAME, tilt X, enter TRIGGER OTHER, show");
			break;
		}
	}

	static float Number(string word)
	{
		// Invariant culture keeps the decimal point a dot, so "0.5" parses the same on any machine
		// locale.
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		// On null the name is reported here and the null is passed back, so callers only need to
		// stop.
		if (go == null) Console.WriteLine("no active object " + name);
		return go;
	}

	/// <summary>
	/// A tap reaches the object when the UI camera that draws it takes input, as NGUI delivers it.
	/// </summary>
	void Click(string name)
	{
		GameObject go = Find(name);
		if (go == null) return;
		UICamera camera = uiCamera;
		// The walk goes all the way to the root and keeps the last UICamera it meets, so the
		// topmost one wins over the default uiCamera. Pop-up buttons sit under PopUpCamera, so a
		// tap on Button1 is checked against popUpInput, which Make leaves disabled, and is refused
		// until that component is enabled.
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (t.GetComponent<UICamera>() != null) camera = t.GetComponent<UICamera>();
		}
		if (!camera.enabled)
		{
			Console.WriteLine("input is off: " + name + " not tapped");
			return;
		}
		// Every button made by Button carries a MethodCallerOnClick holding the handler and the
		// name of the method to run.
		Engine.Send(go, "OnClick", null);
	}

	public string Show()
	{
		StringBuilder text = new StringBuilder();
		string screen = "none";
		foreach (UIPanel p in screens)
		{
			// A screen counts as current when its x and y exactly equal the GUI camera's. Screens
			// sit 2000 apart on x at y 0, so a camera at (4000, 0) gives PauseScreen, and any
			// other spot leaves "none".
			Vector3 at = p.transform.position, eye = viewManager.guiCamera.transform.position;
			if (at.x == eye.x && at.y == eye.y) screen = p.name;
		}
		text.AppendLine("screen: " + screen);
		text.AppendLine("state: " + gameManager.currentState);
		// The score is floored for display, so 12.7 prints as 12.
		text.AppendLine("score: " + Mathf.Floor(gameManager.score));
		text.AppendLine("player: " + santa.transform.position);
		foreach (UIWidget w in UnityEngine.Object.FindObjectsOfType(typeof(UIWidget)))
		{
			// isVisible drops widgets on inactive objects and widgets whose own alpha, or any
			// parent panel's alpha, is 0. That leaves out the hidden screens, the Tint and the
			// inactive alert window.
			if (!w.isVisible) continue;
			// A widget that is neither a label nor a sprite, such as the Soot UITexture, prints as
			// a texture with its name only.
			if (w is UILabel) text.AppendLine("  label " + w.name + ": " + ((UILabel)w).text);
			else if (w is UISprite) text.AppendLine("  sprite " + w.name + " " + ((UISprite)w).spriteName);
			else text.AppendLine("  texture " + w.name);
		}
		return text.ToString();
	}

	static GameObject Make(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		// The parent is set before the local position, so the object lands at its parent's origin.
		// With a null parent it is a root object at the world origin.
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	static T Add<T>(string name, Transform parent) where T : Component
	{
		return Make(name, parent).AddComponent<T>();
	}

	static T At<T>(T c, float x, float y) where T : Component
	{
		// Sets the local position, so x and y are relative to the parent, and returns the same
		// component so it can be chained inside Make.
		c.transform.localPosition = new Vector3(x, y, 0f);
		return c;
	}

	static UISprite Sprite(string name, Transform parent)
	{
		UISprite s = Add<UISprite>(name, parent);
		// The sprite name is the object's name, so Show prints such a sprite as "sprite Play
		// Play".
		s.spriteName = name;
		return s;
	}

	static UILabel Label(string name, Transform parent, string text)
	{
		UILabel l = Add<UILabel>(name, parent);
		l.text = text;
		return l;
	}

	static UISprite Button(string name, Transform parent, MonoBehaviour handler, string method)
	{
		// Click delivers OnClick to this object. The method name is passed as a string and is not
		// checked here, so renaming that method on the handler needs a matching change in Make.
		UISprite s = Sprite(name, parent);
		MethodCallerOnClick caller = s.gameObject.AddComponent<MethodCallerOnClick>();
		caller.scriptWithMethod = handler;
		caller.methodToInvoke = method;
		return s;
	}

	static AudioSource Source(string name, Transform parent, AudioClip clip)
	{
		AudioSource a = Add<AudioSource>(name, parent);
		a.clip = clip;
		// With playOnAwake off, a source stays silent on load until a script plays it.
		a.playOnAwake = false;
		return a;
	}

	UIPanel Screen(string name, float x)
	{
		// Screens are root objects. Only the first one made starts at alpha 1, so after Build the
		// main menu is the one visible screen.
		UIPanel p = At(Add<UIPanel>(name, null), x, 0f);
		p.alpha = screens.Count == 0 ? 1f : 0f;
		screens.Add(p);
		return p;
	}

	static GameObject Item(string name, Collectable.CollectableType type)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<BoxCollider>();
		go.AddComponent<Renderer>();
		// Only tnt and pipe items get an AudioSource, with its clip named after the lower-cased
		// object name ("Tnt" gives "tnt"). Only tnt gets a particle system.
		if (type == Collectable.CollectableType.tnt || type == Collectable.CollectableType.pipe)
			go.AddComponent<AudioSource>().clip = new AudioClip(name.ToLower(), 1f);
		if (type == Collectable.CollectableType.tnt) go.AddComponent<ParticleSystem>();
		// The type is set before MakePrefab, so the prefab carries it.
		go.AddComponent<Collectable>().collectableType = type;
		Engine.MakePrefab(go);
		return go;
	}

	void Make(bool debug)
	{
		// The managers are created before anything else so later steps can hand them out as
		// references.
		gameManager = Add<GameManager>("GameManager", null);
		guiManager = Add<GuiManager>("GUIManager", null);
		clockManager = Add<ClockManager>("ClockManager", null);
		soundManager = Add<SoundManager>("SoundManager", null);
		levelManager = Add<LevelManager>("LevelManager", null);
		viewManager = Add<ViewManager>("ViewManager", null);
		userManager = Add<UserManager>("UserManager", null);
		socialManager = Add<SocialManager>("SocialManager", null);
		popUpManager = Add<PopUpManager>("PopUpManager", null);
		GameManager gm = gameManager;
		GuiManager gui = guiManager;

		// Cameras
		Camera mainCamera = Add<Camera>("MainCamera", null);
		// Its target is set further down, once the player exists.
		CameraFollow follow = mainCamera.gameObject.AddComponent<CameraFollow>();
		follow.damping = 10f;
		follow.panLimit = 3f;
		GameObject introCamera = Make("IntroCamera", null);
		introCamera.AddComponent<Camera>();
		introCamera.AddComponent<IgnoreFog>();
		// The intro camera starts inactive; of the managers, only the gameManager gets a reference
		// to it.
		introCamera.SetActive(false);
		Camera guiCamera = Add<Camera>("GUICamera", null);
		uiCamera = guiCamera.gameObject.AddComponent<UICamera>();
		Camera popUpCamera = Add<Camera>("PopUpCamera", null);
		// Both the pop-up Camera and its UICamera start disabled. Click therefore refuses taps on
		// any pop-up button until popUpInput, handed to the PopUpManager below, is enabled.
		popUpCamera.enabled = false;
		UICamera popUpInput = popUpCamera.gameObject.AddComponent<UICamera>();
		popUpInput.enabled = false;

		// The player, with a collider and a grandparent
		santa = Make("santa", Make("PlayerHolder", Make("PlayerRoot", null).transform).transform);
		santa.tag = "Player";
		santa.AddComponent<BoxCollider>();
		AccelerometerPaning paning = santa.AddComponent<AccelerometerPaning>();
		paning.animator = santa.AddComponent<Animator>();
		paning.panLimit = 3f;
		paning.depthMin = 0f;
		paning.depthMax = -1f;
		paning.sensitivity = 4f;
		paning.damping = 10f;
		paning.gameManager = gm;
		// The follow camera, the levelManager and the gameManager all point at this same santa
		// object.
		follow.target = santa.transform;

		// The level: sections of one kind each, their items placed along their paths
		GameObject cellPrefab = Make("Cell", null);
		LeaderboardCell cell = cellPrefab.AddComponent<LeaderboardCell>();
		cell.highlight = Sprite("Highlight", cellPrefab.transform);
		cell.positionLabel = Label("Position", cellPrefab.transform, "");
		cell.nameLabel = Label("Name", cellPrefab.transform, "");
		cell.highscoreLabel = Label("Highscore", cellPrefab.transform, "");
		Engine.MakePrefab(cellPrefab);
		GameObject cogPrefab = Sprite("FlyingCog", null).gameObject;
		Engine.MakePrefab(cogPrefab);
		// One section is made per key, and each key's array goes to that section's path as its
		// collection prefabs.
		Dictionary<string, GameObject[]> kinds = new Dictionary<string, GameObject[]>
		{
			{ "Presents", new[] { Item("GreenPresent", Collectable.CollectableType.greenPresent),
				Item("RedPresent", Collectable.CollectableType.redPresent),
				Item("BluePresent", Collectable.CollectableType.bluePresent) } },
			{ "Coal", new[] { Item("Coal", Collectable.CollectableType.coal) } },
			{ "Cogs", new[] { Item("Cog", Collectable.CollectableType.cog) } },
			{ "Tnt", new[] { Item("Tnt", Collectable.CollectableType.tnt) } },
			{ "Pipes", new[] { Item("Pipe", Collectable.CollectableType.pipe) } },
		};
		GameObject levelRoot = Make("LevelRoot", null);
		// LevelRoot sits 15 units up, and its BoxCollider becomes the levelManager's levelEmitter.
		levelRoot.transform.localPosition = new Vector3(0f, 15f, 0f);
		BoxCollider levelEnd = levelRoot.AddComponent<BoxCollider>();
		GameObject levelObject = Make("Level", null);
		levelObject.AddComponent<BoxCollider>();
		level = levelObject.AddComponent<Level>();
		foreach (KeyValuePair<string, GameObject[]> kind in kinds)
		{
			// The y uses the section count before this section is added, so sections fall 10 units
			// apart below LevelRoot: the first at 0 and the fifth at -40, in the dictionary's
			// enumeration order.
			SectionScore section = At(Add<SectionScore>(kind.Key, levelRoot.transform), 0f, -10f * level.sections.Count);
			DiamondsPath path = section.gameObject.AddComponent<DiamondsPath>();
			path.collectionPrefabs.AddRange(kind.Value);
			// Each path is a Path object under its section, with Start at its origin and End 3
			// units below.
			path.pathRoot = Make("Path", section.transform).transform;
			path.path.Add(Make("Start", path.pathRoot).transform);
			path.path.Add(At(Make("End", path.pathRoot).transform, 0f, -3f));
			path.diamondsRoot = section.transform;
			path.sectionScore = section;
			level.sections.Add(section);
		}

		LevelManager lm = levelManager;
		lm.gameManager = gm;
		lm.startLevelSpeed = 2f;
		lm.levelRoot = levelRoot;
		lm.level = levelObject;
		lm.levelMultiplier = 1f;
		// CalculateFPS is added to the LevelManager's own object.
		lm.calculateFPS = lm.gameObject.AddComponent<CalculateFPS>();
		lm.player = santa;
		lm.chimneyMaterial = new Material();
		lm.levelEmitter = levelEnd;

		// Sound: blank placeholder clips with their lengths
		SoundManager sm = soundManager;
		Transform sound = sm.transform;
		sm.gameManager = gm;
		sm.appIntro = Source("AppIntro", sound, new AudioClip("appIntro", 4f));
		sm.menuLoop = Source("MenuLoop", sound, new AudioClip("menuLoop", 20f));
		sm.gameLoops.Add(Source("GameLoop1", sound, new AudioClip("gameLoop1", 16f)));
		sm.gameLoops.Add(Source("GameLoop2", sound, new AudioClip("gameLoop2", 16f)));
		sm.presentCollect = Source("PresentCollect", sound, new AudioClip("presentCollect", 0.5f));
		sm.gameIntro = new AudioClip("gameIntro", 2f);
		sm.button = new AudioClip("button", 0.3f);
		sm.fart.Add(new AudioClip("fart1", 1f));
		sm.fart.Add(new AudioClip("fart2", 1.2f));
		sm.animateSwish = new AudioClip("animateSwish", 0.4f);
		sm.soot = new AudioClip("soot", 1f);
		sm.animateButton = new AudioClip("animateButton", 0.3f);
		sm.cogSound = new AudioClip("cogSound", 0.5f);
		sm.clockSound = new AudioClip("clockSound", 10f);
		sm.coalSound = new AudioClip("coalSound", 0.5f);
		sm.hoDiddyHo = new AudioClip("hoDiddyHo", 1.5f);
		sm.cmonRudolf = new AudioClip("cmonRudolf", 1.5f);
		sm.letsGo = new AudioClip("letsGo", 1f);
		sm.youveDoneIt = new AudioClip("youveDoneIt", 1.5f);
		sm.hurrah = new AudioClip("hurrah", 1f);
		sm.careful = new AudioClip("careful", 1f);
		sm.ohNo = new AudioClip("ohNo", 1f);

		// The six screens, at distinct x and the GUI camera's z
		Transform menu = Screen("MainMenuScreen", 0f).transform;
		// The screens are kept 2000 units apart on x, which is what Show relies on to tell the
		// current one. Their creation order sets the order of screens and of the view manager's
		// panels.
		Transform play = Screen("InGameScreen", 2000f).transform;
		Transform pause = Screen("PauseScreen", 4000f).transform;
		Transform over = Screen("GameOverScreen", 6000f).transform;
		Transform howTo = Screen("HowToPlayScreen", 8000f).transform;
		Transform board = Screen("LeaderboardScreen", 10000f).transform;

		// Main menu
		gui.mainMenuSanta = Sprite("MainMenuSanta", menu).transform;
		gui.mainMenuSanta.gameObject.AddComponent<ScriptOfFart>().soundManager = sm;
		gui.snow = Sprite("Snow", menu).gameObject;
		// The three menu buttons stack downward from the panel's origin, 100 units apart.
		gui.playButton = At(Button("Play", menu, gm, "StartGame"), 0f, 0f);
		gui.playCaption = Sprite("PlayCaption", gui.playButton.transform);
		gui.playButtonWidth = 260f;
		gui.howToPlayButton = At(Button("HowToPlay", menu, gm, "GotoHowToPlay"), 0f, -100f);
		gui.howToPlayCaption = Sprite("HowToPlayCaption", gui.howToPlayButton.transform);
		gui.howToPlayWidth = 300f;
		gui.leaderboardButton = At(Button("Leaderboard", menu, gm, "GotoLeaderboard"), 0f, -200f);
		gui.leaderboardCaption = Sprite("LeaderboardCaption", gui.leaderboardButton.transform);
		gui.leaderboardWidth = 320f;
		gui.connectRoot = Make("ConnectRoot", menu);
		// Connect calls into the GuiManager, Mute into the SoundManager and Post and Promo into
		// the SocialManager, while the other menu buttons call the GameManager.
		Button("Connect", gui.connectRoot.transform, gui, "ConnectLeaderboard");
		// The UIToggle goes on the Mute button's object next to its MethodCallerOnClick, and the
		// SoundManager keeps that toggle.
		sm.muteCheckbox = Button("Mute", menu, sm, "Toggle").gameObject.AddComponent<UIToggle>();
		Button("Post", menu, socialManager, "Post");
		gui.santaTwitter = At(Sprite("SantaTweet", menu), 0f, -600f).gameObject;
		Button("Promo", gui.santaTwitter.transform, socialManager, "SantaPromo");
		GameObject menuFire = Make("MainMenuFire", menu);
		GameObject fire = Sprite("Fire", menuFire.transform).gameObject;

		// In game
		gui.inGameScreen = play.gameObject;
		gui.scoreLabel = Label("Score", play, "0");
		gui.coal1 = Sprite("Coal1", play);
		gui.coal2 = Sprite("Coal2", play);
		gui.coal3 = Sprite("Coal3", play);
		gui.cross1 = Sprite("Cross1", play);
		gui.cross2 = Sprite("Cross2", play);
		gui.cross3 = Sprite("Cross3", play);
		gui.clockRoot = Make("ClockRoot", play);
		gui.clockFace = At(Sprite("ClockFace", gui.clockRoot.transform), 300f, 200f);
		gui.cog1 = Sprite("Cog1", gui.clockRoot.transform);
		gui.cog2 = Sprite("Cog2", gui.clockRoot.transform);
		gui.cog3 = Sprite("Cog3", gui.clockRoot.transform);
		gui.multiplier = Sprite("Multiplier", gui.clockRoot.transform);
		gui.cogPrefab = cogPrefab;
		gui.pauseButton = Button("Pause", play, gm, "Pause").gameObject;
		gm.tint = Sprite("Tint", play);
		gm.tint.alpha = 0f;
		// The Counter sits on the Counter label's object and is given that same label.
		gm.counter = Label("Counter", play, "").gameObject.AddComponent<Counter>();
		gm.counter.label = gm.counter.GetComponent<UILabel>();
		gm.counter.cycleTime = 3f;
		GameObject inGameFire = Sprite("InGameFire", play).gameObject;
		gui.FPSLabel = Label("FPS", play, "");
		gui.levelSpeedLabel = Label("LevelSpeed", play, "");
		// The FPS and level speed labels stay active only when the program was started with
		// --debug, so without that flag they never appear in Show.
		gui.FPSLabel.gameObject.SetActive(debug);
		gui.levelSpeedLabel.gameObject.SetActive(debug);

		// Pause
		Button("Resume", pause, gm, "Resume");
		Button("OptionsBack", pause, gm, "BackFromOptions");

		// Game over
		gui.oops = Sprite("Oops", over).gameObject;
		// Each piece the game over screen moves gets a start and a destination position as plain
		// values. The objects themselves are created at their parent's origin.
		gui.oopsStartPos = new Vector3(0f, 500f, 0f);
		gui.oopsDestination = new Vector3(0f, 200f, 0f);
		gui.scoreBackground = Sprite("ScoreBackground", over).gameObject;
		gui.scoreBackgroundStartPos = new Vector3(-800f, 0f, 0f);
		gui.scoreBackgroundDestination = new Vector3(0f, 0f, 0f);
		gui.finalScore = Label("FinalScore", gui.scoreBackground.transform, "0");
		gui.highScoreCaption = Sprite("HighScoreCaption", gui.scoreBackground.transform);
		gui.lighting = Sprite("Lighting", over);
		gui.ShareRoot = Make("ShareRoot", over);
		Button("PostScore", gui.ShareRoot.transform, gm, "PostScore");
		Button("TweetScore", gui.ShareRoot.transform, gm, "TweetScore");
		gui.gameOverRestartButton = Button("Restart", over, gm, "Restart").gameObject;
		gui.restartStartPos = new Vector3(0f, -600f, 0f);
		gui.restartDestination = new Vector3(-150f, -300f, 0f);
		gui.gameOverLeaderboardButton = Button("Leaderboard", over, gm, "GotoLeaderboard").gameObject;
		gui.leaderBoardStartPos = new Vector3(0f, -600f, 0f);
		gui.leaderBoardDestination = new Vector3(0f, -300f, 0f);
		gui.gameOverMainMenuButton = Button("MainMenu", over, gm, "GotoMainMenu").gameObject;
		gui.mainMenuStartPos = new Vector3(0f, -600f, 0f);
		gui.mainMenuDestination = new Vector3(150f, -300f, 0f);
		UITexture soot = Add<UITexture>("Soot", over);
		soot.material = new Material();
		gui.soot = soot.gameObject.AddComponent<AnimatedTextureExtendedUV>();
		// The soot sheet is 8 by 8 cells, all 64 used, at 10 frames a second, and the Soot object
		// starts inactive.
		gui.soot.colCount = 8;
		gui.soot.rowCount = 8;
		gui.soot.totalCells = 64;
		gui.soot.fps = 10;
		soot.gameObject.SetActive(false);
		gui.whiteSoot = new Texture2D(64, 64) { name = "whiteSoot" };
		gui.blacksoot = new Texture2D(64, 64) { name = "blackSoot" };

		// How to play
		gui.redBackground = Sprite("RedBackground", howTo);
		gui.santaHands = Sprite("SantaHands", howTo);
		gui.santaHead = Sprite("SantaHead", howTo);
		gui.headStartPosition = new Vector3(0f, -400f, 0f);
		gui.headDestination = new Vector3(0f, -150f, 0f);
		// The six instructions stack 100 units apart, from 250 down to -250.
		gui.instruction1 = At(Sprite("Instruction1", howTo), 0f, 250f);
		gui.instruction2 = At(Sprite("Instruction2", howTo), 0f, 150f);
		gui.instruction3 = At(Sprite("Instruction3", howTo), 0f, 50f);
		gui.instruction4 = At(Sprite("Instruction4", howTo), 0f, -50f);
		gui.instruction5 = At(Sprite("Instruction5", howTo), 0f, -150f);
		gui.instruction6 = At(Sprite("Instruction6", howTo), 0f, -250f);
		gui.backButton = Button("Back", howTo, gm, "GotoMainMenu").gameObject;
		GameObject howToFire = Make("HowToPlayFire", howTo);
		GameObject howToSnow = Sprite("HowToPlaySnow", howTo).gameObject;

		// Leaderboard
		GameObject boardFire = Make("LeaderboardFire", board);
		GameObject boardRoot = Make("LeaderboardRoot", board);
		UIPanel listPanel = Add<UIPanel>("List", boardRoot.transform);
		UIList list = listPanel.gameObject.AddComponent<UIList>();
		list.cellPrefab = cell;
		// MyCell is a copy of the cell prefab, hung under the leaderboard screen and left
		// inactive. The userManager gets its LeaderboardCell below.
		GameObject myCell = (GameObject)UnityEngine.Object.Instantiate(cellPrefab);
		myCell.name = "MyCell";
		myCell.transform.parent = board;
		myCell.SetActive(false);
		MethodCallerOnClick login = Button("Login", board, userManager, "LoadUser").GetComponent<MethodCallerOnClick>();
		// Only this button's caller has startingCoroutine set.
		login.startingCoroutine = true;

		// Pop-ups, drawn by their own camera
		UIPanel popUps = Add<UIPanel>("PopUps", popUpCamera.transform);
		GameObject alert = Make("AlertWindow", popUps.transform);
		PopUpManager pm = popUpManager;
		pm.popUpCamera = popUpInput;
		pm.alertWindow = alert;
		pm.windowBackground = Sprite("WindowBackground", alert.transform);
		pm.titleLabel = At(Label("Title", alert.transform, ""), 0f, 100f);
		pm.messageLabel = Label("Message", alert.transform, "");
		// Each pop-up button gets a UILabeledButton next to its caller, then a Background sprite
		// and a Label as children, all held by the PopUpManager.
		pm.button1 = At(Button("Button1", alert.transform, pm, "Button1Clicked"), 0f, -100f).gameObject.AddComponent<UILabeledButton>();
		pm.button1Background = Sprite("Background", pm.button1.transform);
		pm.button1.label = Label("Label", pm.button1.transform, "");
		pm.button2 = At(Button("Button2", alert.transform, pm, "Button2Clicked"), 0f, -100f).gameObject.AddComponent<UILabeledButton>();
		pm.button2Background = Sprite("Background", pm.button2.transform);
		pm.button2.label = Label("Label", pm.button2.transform, "");
		// The alert window starts inactive, and the loading panel starts at alpha 0 and inactive,
		// so neither shows in Show after Build.
		alert.SetActive(false);
		UIPanel loading = Add<UIPanel>("LoadingWindow", popUps.transform);
		loading.alpha = 0f;
		Label("Loading", loading.transform, "LOADING");
		Sprite("Spinner", loading.transform).gameObject.AddComponent<LoadingCircle>();
		pm.loadingWindow = loading.gameObject;
		loading.gameObject.SetActive(false);
		pm.guiCamera = guiCamera;
		pm.viewManager = viewManager;
		pm.gameManager = gm;

		// The managers' references
		gm.levelManager = lm;
		gm.guiManager = gui;
		gm.viewManager = viewManager;
		gm.soundManager = sm;
		gm.userManager = userManager;
		gm.socialManager = socialManager;
		gm.accelerometerPaning = paning;
		gm.clockManager = clockManager;
		gm.player = santa;
		gm.camera = mainCamera;
		gm.introCamera = introCamera;
		gm.level = level;
		// Wind is one more root object, made here rather than with the other objects.
		gm.wind = Add<ParticleSystem>("Wind", null);
		gm.isDebug = debug;
		gm.scoreMultiplier = 4f;
		gm.constantMultiplier = 0.5f;

		gui.soundManager = sm;
		gui.guiCamera = guiCamera;
		gui.userManager = userManager;

		clockManager.gameManager = gm;
		clockManager.soundManager = sm;
		clockManager.multiplier = 8f;
		clockManager.multiplierDuration = 10f;
		// The ClockManager's gears are separate Gear1 to Gear3 sprites, distinct from the Cog1 to
		// Cog3 sprites held by the GuiManager; all of them sit under ClockRoot.
		clockManager.cog1 = Sprite("Gear1", gui.clockRoot.transform).gameObject;
		clockManager.cog2 = Sprite("Gear2", gui.clockRoot.transform).gameObject;
		clockManager.cog3 = Sprite("Gear3", gui.clockRoot.transform).gameObject;

		ViewManager vm = viewManager;
		vm.guiCamera = guiCamera;
		vm.mainMenuScreen = menu;
		vm.inGameScreen = play;
		vm.pauseScreen = pause;
		vm.gameOverScreen = over;
		vm.howToPlay = howTo;
		vm.leaderboard = board;
		vm.loading = loading;
		vm.fire = fire;
		vm.inGameFire = inGameFire;
		vm.leaderboardObj = boardRoot;
		vm.mainScreenFireParent = menuFire;
		vm.howToPlayScreenFireParent = howToFire;
		vm.leaderboardScreenFireParent = boardFire;
		vm.mainMenuSnow = gui.snow;
		vm.howToPlaySnow = howToSnow;
		vm.popupManager = pm;
		// The view manager gets the six screens in the same order as screens.
		vm.panels.AddRange(screens);
		vm.leaderboardList = listPanel;

		userManager.popUpManager = pm;
		userManager.socialManager = socialManager;
		userManager.guiManager = gui;
		userManager.viewManager = vm;
		userManager.gameManager = gm;
		userManager.leaderboard = list;
		userManager.myLeaderboardCell = myCell.GetComponent<LeaderboardCell>();

		socialManager.popUpManager = pm;
		socialManager.userManger = userManager;
		socialManager.gameManager = gm;
		// The SocialManager gets the same UICamera that Click falls back to for every tap outside
		// the pop-ups.
		socialManager.uiCamera = uiCamera;
	}
}
