/*
 * Assembles the game's whole object tree in code, giving every script the fields it would have had
 * from the editor, then lets a text player drive it. Build must run first. It boots the engine,
 * wires everything under a hidden root and shows that root only at its very end. After that,
 * Command feeds taps and clicks in and steps frames. Screen turns what is showing into text and
 * keeps its place in the engine's log between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using Lanroro;

/// <summary>
/// A button that in the Unity scene sent a plain NGUI button message: a click does the same.
/// </summary>
public class Click : MonoBehaviour {
	/// <summary>
	/// Set by Scene.Button and for the kitty; left null, the object stays clickable but a click
	/// does nothing.
	/// </summary>
	public Action action;
	/// <summary>
	/// Only the music toggle sets this, to copy the state it is given into ButtonBGM.
	/// </summary>
	public Action<bool> activate;

	/// <summary>
	/// Reached through the SendMessage("OnClick") that Scene.Command's click command sends.
	/// </summary>
	void OnClick() {
		if (action != null) action();
	}

	void OnActivate(bool state) {
		if (activate != null) activate(state);
	}
}

/// <summary>
/// Builds what the game's Unity scene held, wired as the scripts' fields expect, and runs it by the
/// player's commands.
/// </summary>
public class Scene {
	/// <summary>
	/// The scene root; it stays inactive until Build has wired everything under it.
	/// </summary>
	public GameObject root;
	/// <summary>
	/// Panels that Build's buttons show and hide; Covered checks the ones that lie over the board.
	/// </summary>
	public GameObject menu;
	public GameObject gamePanel;
	public GameObject gameOverPanel;
	public GameObject shop;
	public GameObject clothes;
	public GameObject highScore;
	public GameObject pause;
	public Game game;
	public Board board;
	public HUD hud;

	/// <summary>
	/// Index into Engine.log of the first entry that Screen has not printed yet.
	/// </summary>
	int logShown;

	/// <summary>
	/// Every object in the scene is made here. Components are added in the order given, and a null
	/// parent leaves the object at the top level, which only the root uses.
	/// </summary>
	static GameObject Node(string name, GameObject parent, params Type[] types) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		foreach (Type t in types) go.AddComponent(t);
		return go;
	}

	/// <summary>
	/// Gives back the component just added, for scripts whose fields are filled right away.
	/// </summary>
	static T Add<T>(string name, GameObject parent) where T : Component {
		return Node(name, parent, typeof(T)).GetComponent<T>();
	}

	/// <summary>
	/// Deactivated after its components are added, so the object is in the tree but not showing
	/// until a button or script activates it.
	/// </summary>
	static GameObject Hidden(string name, GameObject parent, params Type[] types) {
		GameObject go = Node(name, parent, types);
		go.SetActive(false);
		return go;
	}

	static UILabel Label(string name, GameObject parent) {
		return Add<UILabel>(name, parent);
	}

	/// <summary>
	/// The format is handed to NumberLabel. The en-US culture that Build sets decides how N0 groups
	/// thousands and how P0 writes a fraction as a percent.
	/// </summary>
	static NumberLabel Number(string name, GameObject parent, string format = "{0:N0}") {
		NumberLabel label = Node(name, parent, typeof(UILabel), typeof(NumberLabel)).GetComponent<NumberLabel>();
		label.format = format;
		return label;
	}

	/// <summary>
	/// The BoxCollider makes Screen list the object under buttons, and Click receives the OnClick
	/// that Command's click sends. A button the player can press needs both.
	/// </summary>
	static GameObject Button(string name, GameObject parent, Action action) {
		GameObject go = Node(name, parent, typeof(BoxCollider), typeof(Click));
		go.GetComponent<Click>().action = action;
		return go;
	}

	/// <summary>
	/// Only a name; Screen reports it as the last sound an AudioSource played.
	/// </summary>
	static AudioClip Clip(string name) {
		return new AudioClip(name);
	}

	public static Scene Build() {
		// The engine is booted before any object is made. The culture is fixed so number labels
		// and int.Parse read the same on every machine.
		Engine.Boot();
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
		Scene s = new Scene();
		// Every later node hangs under this hidden root, which is activated only at the end of
		// Build.
		GameObject root = s.root = Hidden("Scene", null);
		Node("Camera", root, typeof(Camera));

		AM music = Add<AM>("Music", root);
		music.gameObject.AddComponent<AudioSource>().clip = Clip("music");
		music.isMusic = true;
		AM effects = Add<AM>("Effects", root);
		effects.gameObject.AddComponent<AudioSource>();
		effects.buyClip = Clip("buy");

		// Each manager's node takes its targetName. ChartBoostManager.Initialise, for one, looks
		// that name up with GameObject.Find and creates its own object only when none is found.
		Node(StoreManager.targetName, root, typeof(StoreManager));
		Node(GameCenter.targetName, root, typeof(GameCenter));
		Node(AdsManager.targetName, root, typeof(AdsManager));
		Node(ShareManager.targetName, root, typeof(ShareManager));
		Node(FlurryManager.targetName, root, typeof(FlurryManager));
		Node(ChartBoostManager.targetName, root, typeof(ChartBoostManager));
		GameObject revmob = Node("Revmob", root, typeof(RevmobPluginIOS), typeof(RevmobManager));
		revmob.GetComponent<RevmobPluginIOS>().key = "revmob-key";
		// The identifier matches the remove_ads shop button made further down.
		Add<AutoAds>("AutoAds", root).identifiers = new string[] { "remove_ads" };
		Node("AutoChartBoost", root, typeof(AutoChartBoost));
		Node("main", root, typeof(main));
		Add<LanroroPlugin>("Config", root).configName = "common";

		// Prefabs stay out of the scene until they are instantiated.
		GameObject prefabs = Hidden("Prefabs", root);
		// One coin prefab is shared by every block and by the menu's reward.
		GameObject coin = Node("Coin", prefabs, typeof(UISprite));
		Block block = Node("Block", prefabs, typeof(UISprite), typeof(Block)).GetComponent<Block>();
		block.sprite = block.GetComponent<UISprite>();
		block.coinPrefab = coin.transform;
		Cursor cursor = Node("Cursor", prefabs, typeof(BoxCollider), typeof(Cursor)).GetComponent<Cursor>();
		cursor.sprite = Add<UITiledSprite>("Frame", cursor.gameObject);
		// Board.ShowScoreHUD copies this, writes the score into its label and destroys the copy
		// after one second.
		GameObject scoreHud = Node("ScoreHUD", prefabs, typeof(UILabel));
		GameObject levelUpPrefab = Node("LevelUp", prefabs, typeof(UILabel), typeof(AutoDisable));
		levelUpPrefab.GetComponent<UILabel>().text = "Level up!";
		levelUpPrefab.GetComponent<AutoDisable>().delayTime = 1.5f;
		// Prefab for every outfit button; the wardrobe gets it as buttonPrefab further down, and
		// its checkbox component is kept disabled.
		ClothesButton clothesButton = Node("ClothesButton", prefabs, typeof(UICheckbox), typeof(ClothesButton), typeof(Animation), typeof(BoxCollider)).GetComponent<ClothesButton>();
		clothesButton.checkbox = clothesButton.GetComponent<UICheckbox>();
		clothesButton.checkbox.enabled = false;
		clothesButton.background = Add<UISprite>("Background", clothesButton.gameObject);
		clothesButton.lockObject = Node("Lock", clothesButton.gameObject);
		clothesButton.priceNode1 = Node("CoinPrice", clothesButton.gameObject);
		clothesButton.priceLabel1 = Label("Coins", clothesButton.priceNode1);
		clothesButton.priceNode2 = Node("StarPrice", clothesButton.gameObject);
		clothesButton.priceLabel2 = Label("Stars", clothesButton.priceNode2);
		clothesButton.priceBackground = Node("PriceBackground", clothesButton.gameObject);
		clothesButton.t1 = Node("Front", clothesButton.gameObject).transform;
		clothesButton.t2 = Node("Back", clothesButton.gameObject).transform;

		// HUD
		HUD hud = s.hud = Add<HUD>("HUD", root);
		hud.levelInfo = Node("LevelInfo", hud.gameObject);
		hud.levelLabel = Number("Level", hud.levelInfo);
		hud.expLabel = Number("Exp", hud.levelInfo, "{0:P0}");
		hud.expSlider = Add<UISlider>("ExpBar", hud.levelInfo);
		// The Info button opens the hidden popup, whose two buttons show the bonus and close it
		// again.
		Button("Info", hud.levelInfo, () => hud.ShowPopup());
		hud.popup = Hidden("Popup", hud.gameObject, typeof(Animation));
		Button("ScoreBonus", hud.popup, () => hud.ShowEXP());
		Button("ClosePopup", hud.popup, () => hud.HidePopup());
		hud.coinLabel = Number("Coins", hud.gameObject);
		// The same purchase as the DoubleCoins button on the game-over panel.
		hud.coinsButton = Button("CoinsButton", hud.gameObject, () => ItemsModel.instance.BuyCoins());
		hud.starsDock = Node("StarsDock", hud.gameObject);
		hud.starsLabel = Number("Stars", hud.starsDock);
		hud.starsButton = Button("StarsButton", hud.starsDock, () => ItemsModel.instance.BuyStars());

		// ItemsModel and ItemManager share one node. The lambdas read ItemsModel.instance only
		// when clicked, so buttons built before this node still reach it.
		GameObject models = Node("Models", root, typeof(ItemsModel), typeof(ItemManager));

		// main menu
		MainMenu mainMenu = Add<MainMenu>("Menu", root);
		GameObject menu = s.menu = mainMenu.gameObject;
		mainMenu.rankLabel = Number("Rank", menu);
		mainMenu.descLabel = Number("Share", menu, "{0:P0}");
		mainMenu.infoNode = Node("Info", menu).transform;
		mainMenu.awardLabel = Label("Award", mainMenu.infoNode.gameObject);
		mainMenu.awardSprite = Add<UISprite>("AwardSprite", mainMenu.infoNode.gameObject);
		mainMenu.scoreLabel = Number("Best", menu);
		mainMenu.scoreLabel.gameObject.AddComponent<AutoRefreshHighScore>();
		Node("RankLabel", menu, typeof(UILabel), typeof(RankLabel));
		mainMenu.topScore = Hidden("TopScore", menu);
		AutoCreate reward = Hidden("Reward", menu, typeof(AutoCreate)).GetComponent<AutoCreate>();
		mainMenu.reward = reward.gameObject;
		reward.prefab = coin.transform;
		reward.target = reward.transform;
		Button("CloseReward", reward.gameObject, () => reward.gameObject.SetActive(false));
		// The lambda reads s.gamePanel when clicked, not now, so it works although the field is
		// set only further down. The Shop, Clothes, HighScores and PauseButton buttons rely on the
		// same.
		Button("Play", menu, () => { menu.SetActive(false); s.gamePanel.SetActive(true); });
		Button("Shop", menu, () => s.shop.SetActive(true));
		Button("Clothes", menu, () => s.clothes.SetActive(true));
		Button("HighScores", menu, () => s.highScore.SetActive(true));
		Button("Leaderboard", menu, () => GameCenter.ShowLeaderboardUI());
		Button("ShareGame", menu, () => ShareManager.ShareWithURL("Can you beat my best score?"));
		mainMenu.secondShowObjects = new GameObject[] { Button("Rate", menu, () => ShareManager.RateApp()) };
		// Starts checked; Click.activate copies any state it is given into ButtonBGM.state.
		GameObject musicButton = Node("MusicToggle", menu, typeof(BoxCollider), typeof(UICheckbox), typeof(Click), typeof(ButtonBGM));
		musicButton.GetComponent<UICheckbox>().isChecked = true;
		musicButton.GetComponent<Click>().activate = (state) => musicButton.GetComponent<ButtonBGM>().state = state;
		// Its collider alone puts it in Screen's button list.
		Node("DebugCoins", menu, typeof(BoxCollider), typeof(DebugCoins));

		// game
		Game game = s.game = Hidden("Game", root, typeof(Game)).GetComponent<Game>();
		GameObject gamePanel = s.gamePanel = game.gameObject;
		game.scoreLabel = Number("Score", gamePanel);
		game.comboLabel = Number("Target", gamePanel);
		game.levelLabel = Label("Level", gamePanel);
		game.progressSlider = Add<UISlider>("Progress", gamePanel);
		game.reviveCountDown = Add<UIFilledSprite>("ReviveCountDown", gamePanel);
		game.levelUpPrefab = levelUpPrefab.transform;
		game.startClip = Clip("start");
		game.reviveClip = Clip("revive");
		game.gameOverClip = Clip("gameover");
		// Board, BoardController and a collider share one node. Screen leaves this node out of the
		// button list even though it has a collider; the tap command reaches it instead.
		Board board = s.board = Node("Board", gamePanel, typeof(BoxCollider), typeof(Board), typeof(BoardController)).GetComponent<Board>();
		game.board = board;
		// Blocks and score labels are parented here and placed with Board.GetPosition, so the
		// anchor's origin is the grid's centre.
		board.anchor = Node("Anchor", board.gameObject).transform;
		board.blockPrefab = block.transform;
		board.scorePrefab = scoreHud.transform;
		BoardController controller = board.GetComponent<BoardController>();
		controller.board = board;
		controller.cursorPrefab = cursor.transform;
		controller.forkPrefab = Node("Fork", prefabs).transform;
		controller.beePrefab = Node("Bee", prefabs).transform;
		controller.skimmerPrefab = Node("Skimmer", prefabs).transform;
		controller.bombPrefab = Node("Bomb", prefabs, typeof(Animation)).transform;
		controller.bomberPrefab = Node("Bomber", prefabs).transform;
		controller.fishPrefab = Node("Fish", prefabs).transform;
		controller.failClip = Clip("fail");
		controller.popSound = Clip("pop");
		controller.fishSound = Clip("fish");
		controller.brushSound = Clip("brush");
		controller.popSounds = new AudioClip[] { Clip("pop1"), Clip("pop2"), Clip("pop3") };
		controller.amazing = Hidden("Amazing", gamePanel, typeof(UILabel), typeof(AutoDisable));
		controller.exellent = Hidden("Excellent", gamePanel, typeof(UILabel), typeof(AutoDisable));
		controller.fantasic = Hidden("Fantastic", gamePanel, typeof(UILabel), typeof(AutoDisable));
		game.clear = Hidden("Clear", gamePanel, typeof(UILabel), typeof(AutoDisable));
		// Each banner's text is its node name plus an exclamation mark, so the Excellent node
		// shows "Excellent!". Clear stays 2.5 seconds, where the other three stay 1.5.
		foreach (GameObject banner in new GameObject[] { controller.amazing, controller.exellent, controller.fantasic, game.clear }) {
			banner.GetComponent<UILabel>().text = banner.name + "!";
			banner.GetComponent<AutoDisable>().delayTime = banner == game.clear ? 2.5f : 1.5f;
		}
		game.revive = Hidden("ReviveAnim", gamePanel, typeof(Animation));
		game.newheal = Node("NewHeal", game.revive);
		// Revive and GiveUp sit on this hidden node; while it shows, Covered refuses taps on the
		// board.
		game.saveNode = Hidden("Save", gamePanel);
		// Revive is sent as a message to the game panel, where the Game component sits.
		Button("Revive", game.saveNode, () => gamePanel.SendMessage("Revive"));
		Button("GiveUp", game.saveNode, () => game.DoSettleGame());
		// Made into a button in place, since Button would make a new node and this one already
		// carries the sprite.
		game.kitty = Add<UISprite>("Kitty", gamePanel);
		game.kitty.gameObject.AddComponent<BoxCollider>();
		game.kitty.gameObject.AddComponent<Click>().action = () => game.Smile();
		// Each tool goes through SelectTool, so with no stars a tap opens the star purchase
		// instead of changing the mode.
		Button("RowTool", gamePanel, () => SelectTool(controller, BoardMode.DestroyRowMode));
		Button("ColumnTool", gamePanel, () => SelectTool(controller, BoardMode.DestroyColumnMode));
		Button("AreaTool", gamePanel, () => SelectTool(controller, BoardMode.DestroyAreaMode));
		Button("ColorTool", gamePanel, () => SelectTool(controller, BoardMode.DestroyColorMode));
		Button("PauseButton", gamePanel, () => s.pause.SetActive(true));

		// The brush gets five items typed 0 to 4, each with a background and a selected sprite;
		// its own checkbox is disabled like the outfit button's.
		BrushButton brush = Node("Brush", gamePanel, typeof(BoxCollider), typeof(UICheckbox), typeof(BrushButton)).GetComponent<BrushButton>();
		brush.checkbox = brush.GetComponent<UICheckbox>();
		brush.checkbox.enabled = false;
		brush.popupPanel = Hidden("BrushPopup", brush.gameObject, typeof(Animation));
		brush.items = new BrushItem[5];
		for (int i = 0; i < brush.items.Length; i++) {
			BrushItem item = Node("Brush" + i, brush.popupPanel, typeof(BoxCollider), typeof(UICheckbox), typeof(BrushItem)).GetComponent<BrushItem>();
			item.type = i;
			item.bgSprite = Add<UISprite>("Background", item.gameObject);
			item.frontSprite = Add<UISprite>("Selected", item.gameObject);
			brush.items[i] = item;
		}

		// game over
		GameOver gameOver = Hidden("GameOver", root, typeof(GameOver), typeof(AudioSource)).GetComponent<GameOver>();
		// One object serves as the scene's, the game's and this script's game-over panel.
		GameObject gameOverPanel = s.gameOverPanel = game.gameOverPanel = gameOver.gameObject;
		gameOver.game = game;
		gameOver.menu = menu;
		gameOver.finalScoreLabel = Number("FinalScore", gameOverPanel);
		gameOver.scoreLabel = Number("Score", gameOverPanel);
		gameOver.bonusLabel = Label("Bonus", gameOverPanel);
		gameOver.coinsLabel = Label("CoinsBonus", gameOverPanel);
		gameOver.starsLabel = Label("ExpBonus", gameOverPanel);
		gameOver.expSlider = Add<UISlider>("ExpBar", gameOverPanel);
		gameOver.percentLabel = Label("Percent", gameOverPanel);
		gameOver.levelLabel = Label("Level", gameOverPanel);
		gameOver.levelUp = Hidden("LevelUp", gameOverPanel);
		// The HUD's own level node, not a copy.
		gameOver.levelInfo = hud.levelInfo.transform;
		gameOver.totalCoinsLabel = Number("TotalCoins", gameOverPanel);
		gameOver.doubleCoinsButton = Button("DoubleCoins", gameOverPanel, () => ItemsModel.instance.BuyCoins());
		gameOver.highscore = Hidden("NewHighScore", gameOverPanel);
		gameOver.highScoreLabel = Hidden("HighScoreLabel", gameOverPanel);
		gameOver.countClip = Clip("count");
		gameOver.starClip = Clip("star");
		gameOver.highscoreClip = Clip("highscore");
		// Coins and stars fly from these nodes toward the HUD's coin and star labels; three of
		// each are made below.
		gameOver.coinSource = Node("CoinSource", gameOverPanel).transform;
		gameOver.starSource = Node("StarSource", gameOverPanel).transform;
		gameOver.coinTarget = hud.coinLabel.transform;
		gameOver.starTarget = hud.starsLabel.transform;
		gameOver.coins = new GameObject[3];
		gameOver.stars = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			gameOver.coins[i] = Node("FlyingCoin" + i, gameOverPanel, typeof(UISprite));
			gameOver.stars[i] = Node("FlyingStar" + i, gameOverPanel, typeof(UISprite));
		}
		Button("Back", gameOverPanel, () => gameOver.BackAction());
		Button("BonusInfo", gameOverPanel, () => gameOver.ShowEXP());

		// shop
		Shop shopScript = Hidden("ShopPanel", root, typeof(Shop)).GetComponent<Shop>();
		GameObject shop = s.shop = shopScript.gameObject;
		// The model and the brush both open this one shop panel. The brush also gets the game-over
		// panel here and the pause panel further down.
		models.GetComponent<ItemsModel>().shopPanel = shop;
		brush.shopPanel = shop;
		brush.gameoverPanel = gameOverPanel;
		shopScript.failClip = Clip("fail");
		// One buy button per store identifier, each with a Price label, which Screen prints even
		// when empty. The remove_ads one is also kept as the shop's removeAdsButton.
		foreach (string id in new string[] { "coins_pack", "stars_pack", "remove_ads" }) {
			BuyCoinsButton buy = Node(id, shop, typeof(BoxCollider), typeof(BuyCoinsButton)).GetComponent<BuyCoinsButton>();
			buy.identifier = id;
			buy.priceLabel = Add<UISysFontLabel>("Price", buy.gameObject);
			if (id == "remove_ads") shopScript.removeAdsButton = buy.gameObject;
		}
		ShopItemButton shopItem = Node("ShopItem", shop, typeof(BoxCollider), typeof(ShopItemButton)).GetComponent<ShopItemButton>();
		shopItem.label = Label("Label", shopItem.gameObject);
		FillAllButton fillAll = Node("FillAll", shop, typeof(BoxCollider), typeof(FillAllButton)).GetComponent<FillAllButton>();
		fillAll.price = Node("Price", fillAll.gameObject);
		fillAll.priceLabel = Label("Label", fillAll.price);
		fillAll.text = Node("Text", fillAll.gameObject);
		Button("CloseShop", shop, () => shop.SetActive(false));

		// outfits
		ClothesManager wardrobe = Hidden("ClothesPanel", root, typeof(ClothesManager)).GetComponent<ClothesManager>();
		GameObject clothesPanel = s.clothes = wardrobe.gameObject;
		// One row per outfit, coins then stars. Row 0 is free, row 1 costs 500 coins, row 2 costs
		// 5 stars, and so on up to 5000 coins for row 7. The row count sets how many outfits there
		// are.
		int[,] prices = { { 0, 0 }, { 500, 0 }, { 0, 5 }, { 1000, 0 }, { 0, 10 }, { 2000, 0 }, { 0, 20 }, { 5000, 0 } };
		wardrobe.clothes = new Clothes[prices.GetLength(0)];
		for (int i = 0; i < wardrobe.clothes.Length; i++) {
			wardrobe.clothes[i] = new Clothes();
			wardrobe.clothes[i].coins = prices[i, 0];
			wardrobe.clothes[i].stars = prices[i, 1];
		}
		wardrobe.kitty = Add<UISprite>("Outfit", clothesPanel);
		UIViewport viewport = Node("Viewport", clothesPanel, typeof(Camera), typeof(UIViewport)).GetComponent<UIViewport>();
		viewport.topLeft = Node("TopLeft", viewport.gameObject).transform;
		viewport.bottomRight = Node("BottomRight", viewport.gameObject).transform;
		// The outfit buttons are laid out in a grid of 120-unit cells inside the viewport.
		wardrobe.buttonRoot = Add<UIGrid>("Buttons", viewport.gameObject);
		wardrobe.buttonRoot.cellWidth = 120f;
		wardrobe.buttonPrefab = clothesButton;
		// Paging is sent as a message to the panel, where ClothesManager sits.
		wardrobe.leftButton = Button("Left", clothesPanel, () => clothesPanel.SendMessage("LeftPage"));
		wardrobe.rightButton = Button("Right", clothesPanel, () => clothesPanel.SendMessage("RightPage"));
		Button("CloseClothes", clothesPanel, () => clothesPanel.SetActive(false));

		// high scores
		HighScore scores = Hidden("HighScorePanel", root, typeof(HighScore)).GetComponent<HighScore>();
		s.highScore = scores.gameObject;
		// Ten slots, matching the ten scores UserData keeps, each with number, score and level
		// labels.
		scores.scoreSlots = new Transform[10];
		for (int i = 0; i < scores.scoreSlots.Length; i++) {
			GameObject slot = Node("Slot" + i, s.highScore);
			Label("No", slot);
			Label("Score", slot);
			Label("Level", slot);
			scores.scoreSlots[i] = slot.transform;
		}
		scores.coinLabel = Label("Coins", s.highScore);
		scores.bubbleLabel = Label("Bubbles", s.highScore);
		Button("CloseScores", s.highScore, () => s.highScore.SetActive(false));

		// pause
		s.pause = brush.pausePanel = Hidden("PausePanel", root, typeof(AutoDisableHUD));
		Button("Resume", s.pause, () => { s.pause.SetActive(false); game.Load(); });
		// Quit only swaps the panels back to the menu; nothing on the game is called.
		Button("Quit", s.pause, () => { s.pause.SetActive(false); gamePanel.SetActive(false); menu.SetActive(true); });

		// Shown only now, with every field already set.
		root.SetActive(true);
		return s;
	}

	// As the brush button: a tool takes a star, so without one the player is sent to buy stars.
	static void SelectTool(BoardController controller, BoardMode mode) {
		// With zero stars the mode is left as it was.
		if (ItemsModel.instance.GetStars() > 0) {
			controller.mode = mode;
			controller.ClearCursors();
		} else {
			ItemsModel.instance.BuyStars();
		}
	}

	// The panels that cover the board, as their colliders did in the Unity scene.
	bool Covered() {
		// activeInHierarchy counts a panel only when it and all its parents show, so the save node
		// counts only while the game panel does. Any one showing is enough.
		foreach (GameObject panel in new GameObject[] { gameOverPanel, shop, pause, clothes, game.saveNode }) {
			if (panel.activeInHierarchy) return true;
		}
		return false;
	}

	public void Frames(int count) {
		// Stops early once Engine.quit is set; a count of zero or less runs no frame.
		for (int i = 0; i < count && !Engine.quit; i++) Engine.Step();
	}

	/// <summary>
	/// Runs a command of the player: tap X Y, click NAME, wait S or show; then frames until the tools'
	/// animations end, and a second more for what follows them. Returns what went wrong, or null.
	/// </summary>
	public string Command(string line) {
		// Empty entries are dropped, so "tap  3   4" gives the same three words as "tap 3 4".
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Returns at once without stepping a frame.
		if (words.Length == 0 || words[0] == "show") return null;
		if (words[0] == "tap" && words.Length == 3) {
			// Refused before Play and while any covering panel shows.
			if (!board.gameObject.activeInHierarchy || Covered()) return "the board is not showing";
			// Coordinates are cells, not points: on the 8 by 8 board, cell 0 0 sits at -262.5,
			// -262.5 from the anchor. A word that is not an integer makes int.Parse throw instead
			// of returning a message.
			Vector3 cell = board.GetPosition(int.Parse(words[1]), int.Parse(words[2]));
			// The hit point is set to the cell's world position before the press is sent, so
			// whatever handles OnPress on the board node can read it from UICamera.lastHit.
			UICamera.lastHit.point = board.anchor.TransformPoint(cell);
			board.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		} else if (words[0] == "click" && words.Length == 2) {
			// Names repeat in the tree, so when several showing objects share a name, the one Find
			// returns is the one clicked.
			GameObject go = GameObject.Find(words[1]);
			if (go == null) return "no object " + words[1] + " is showing";
			go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		} else if (words[0] == "wait" && words.Length == 2) {
			// Seconds become frames by dividing by the frame time and dropping the fraction, so a
			// wait shorter than one frame runs none. The invariant culture makes "1.5" parse the
			// same anywhere.
			Frames((int)(float.Parse(words[1], CultureInfo.InvariantCulture) / Time.deltaTime));
		} else {
			// Anything else returns this text without stepping, including a known command with the
			// wrong number of words.
			return "commands: tap X Y, click NAME, wait S, show, quit";
		}
		// Steps one frame at a time while the board is locked, for at most 600 frames, so a lock
		// that never clears still lets the command return.
		for (int i = 0; i < 600 && board.locked; i++) Frames(1);
		Frames(30);
		return null;
	}

	/// <summary>
	/// What a person would see: the showing labels, sliders, checkboxes and sprites by name, what the
	/// placeholders were asked to play, the board, and what was logged since the last screen.
	/// </summary>
	public string Screen() {
		StringBuilder sb = new StringBuilder();
		List<string> buttons = new List<string>();
		foreach (GameObject go in Engine.Hierarchy()) {
			// Blocks and score labels under the anchor are left out here; the board is printed as
			// a grid below instead.
			if (go.transform.parent == board.anchor) continue;
			// Any object with a collider counts as a button, except the board node.
			if (go.collider != null && go != board.gameObject) buttons.Add(go.name);
			// The parent's name is prefixed, as in Menu/Rank, so same-named labels such as
			// Game/Score and GameOver/Score stay apart.
			string name = (go.transform.parent != null ? go.transform.parent.name + "/" : "") + go.name;
			UILabel label = go.GetComponent<UILabel>();
			// Empty label text is skipped, but a system-font label is printed even when empty.
			if (label != null && label.text.Length > 0) sb.AppendLine(name + ": " + label.text);
			UISysFontLabel sysLabel = go.GetComponent<UISysFontLabel>();
			if (sysLabel != null) sb.AppendLine(name + ": " + sysLabel.Text);
			UISlider slider = go.GetComponent<UISlider>();
			// Slider values print with two decimals and a point, so 0.5 shows as [0.50].
			if (slider != null) sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0}: [{1:F2}]", name, slider.sliderValue));
			UICheckbox checkbox = go.GetComponent<UICheckbox>();
			if (checkbox != null) sb.AppendLine(name + (checkbox.isChecked ? ": [x]" : ": [ ]"));
			UISprite sprite = go.GetComponent<UISprite>();
			if (sprite != null && sprite.spriteName.Length > 0) sb.AppendLine(name + ": <" + sprite.spriteName + ">");
			AudioSource audio = go.GetComponent<AudioSource>();
			if (audio != null) sb.AppendLine(name + ": " + (audio.isPlaying ? "playing" : "not playing") + (audio.lastShot != null ? ", last sound " + audio.lastShot.name : ""));
			Animation anim = go.GetComponent<Animation>();
			if (anim != null && anim.lastPlayed != null) sb.AppendLine(name + ": animation " + anim.lastPlayed);
		}
		if (board.gameObject.activeInHierarchy) {
			// Rows print from the top, highest y first, so the text matches the board, where y
			// grows upward. Each cell takes three characters: " . " when empty and " 2$" for a
			// type-2 coin block.
			for (int y = board.rows - 1; y >= 0; y--) {
				sb.Append(y).Append(" |");
				for (int x = 0; x < board.columns; x++) {
					Block b = board.blocks[x, y];
					sb.Append(b == null ? " . " : " " + b.Type + (b.IsCoin ? "$" : " "));
				}
				sb.AppendLine();
			}
			// Column numbers in three-character cells, led by three spaces to sit under the "y |"
			// row prefix.
			sb.AppendLine("   " + string.Concat(Enumerable.Range(0, board.columns).Select(x => " " + x + " ")));
		}
		sb.AppendLine("buttons: " + string.Join(" ", buttons));
		// Only log entries added since the previous Screen are printed, and logShown moves past
		// them.
		for (; logShown < Engine.log.Count; logShown++) sb.AppendLine("> " + Engine.log[logShown]);
		return sb.ToString();
	}
}
