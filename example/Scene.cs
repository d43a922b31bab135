/*
 * Builds the game's whole scene in code and returns its root. Build first destroys whatever the
 * last call left. It then creates the camera, game data, HUD, menus, windows, tutorial, input,
 * people pool, ambulances, three map generators and debug tools, and wires their fields and button
 * listeners before activating the root. Small helpers (Make, Point, Group, Rect, MakeText,
 * MakeImage, MakeButton, Blank) create each object under a parent and return the piece to fill in.
 * The maps are built by MakeLevelGenerator, which makes one street ring with MakeStreetRing and
 * then one MakeBlock per block; MakeBlock and MakeSidewalkLoop use Nearest to tie tiles and
 * sidewalk points to ring points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Unity's part: the scene as Unity would load it, built in code. Its objects are made under an
// inactive root, filled in as the inspector sets them, then the root is activated so that Awake,
// OnEnable and Start run as in Unity. Art is blank placeholder sprites. Prefabs sleep under an
// inactive holder.
public static class Scene
{
	/// <summary>
	/// Layer indices for tiles, facility sprites and people. The input manager's mask is built from
	/// TileLayer as 1 &lt;&lt; 8 = 256, so its raycasts see only tiles.
	/// </summary>
	public const int TileLayer = 8;
	public const int FacilityLayer = 9;
	public const int PeopleLayer = 10;
	/// <summary>
	/// Indexed by facility number 0 to 4, in the same order as the prices, capacities and treats
	/// arrays in Build.
	/// </summary>
	public static readonly string[] FacilityNames = { "Posto de Saúde", "Farmácia", "UPA", "Emergência", "Hospital" };

	/// <summary>
	/// The root from the previous Build, kept so the next Build can destroy it; it is null before
	/// the first call.
	/// </summary>
	static GameObject s_root;

	/// <summary>
	/// Can be called again to rebuild; each call wipes every root-level object first, so nothing
	/// from an earlier scene survives.
	/// </summary>
	public static GameObject Build()
	{
		// The truth test on transform skips entries whose objects have already been destroyed
		// earlier in this same loop.
		foreach (Transform transform in UnityEngine.Object.FindObjectsOfType<Transform>())
			if (transform && transform.parent == null) UnityEngine.Object.DestroyImmediate(transform.gameObject);
		// Also destroys the previous root by reference, since FindObjectsOfType does not return
		// inactive objects and so could miss it; on the first call s_root is null.
		UnityEngine.Object.DestroyImmediate(s_root);
		// Resets the time scale so a new scene starts at normal speed, whatever speed the previous
		// scene was left at.
		Time.timeScale = 1f;
		Application.isPlaying = true;

		s_root = new GameObject("Scene");
		// The root stays inactive while everything below is built, so no component wakes up before
		// all its fields are set; it is activated only at the end of Build.
		s_root.SetActive(false);
		Transform root = s_root.transform;
		Transform prefabs = Make("Prefabs", root).transform;
		// The prefab holder stays inactive even after the root is activated, so templates stored
		// under it never run themselves.
		prefabs.gameObject.SetActive(false);

		// Camera
		GameObject cameraObject = Make("MainCamera", root);
		cameraObject.tag = "MainCamera";
		// x = -80 matches the -80 base used by the camera boundaries and by each map's central
		// camera point.
		cameraObject.transform.position = new Vector3(-80f, 0f, -10f);
		cameraObject.AddComponent<Camera>().orthographicSize = 5f;
		var cameraMove = cameraObject.AddComponent<CameraMove>();
		cameraMove.zoomSpeed = 10f;
		cameraMove.minOrthographicSize = 3f;
		cameraMove.maxOrthographicSize = 7f;
		cameraMove.cameraDragSpeed = 0.02f;
		cameraMove.debugBoundaries = true;
		Make("SceneCamera", root).AddComponent<Camera>();

		// Game data: facilities and diseases
		GameObject gameDataObject = Make("GameData", root);
		var gameData = gameDataObject.AddComponent<GameData>();
		// Four zeroed entries each, matching the four disease bars of the stage start window.
		gameData.youngDiseaseProbability = new int[4];
		gameData.elderDiseaseProbability = new int[4];
		gameData.emergencyIndicator = Blank("EmergencyIndicator");
		gameData.terminalIndicator = Blank("TerminalIndicator");
		// Per-facility values, indexed like FacilityNames. Each treats string has one character
		// per disease column t, and '1' means the type is treated: facility 2, "01100", treats
		// types 1 and 2.
		int[] prices = { 1500, 500, 1000, 2000, 3000 };
		int[] capacities = { 4, 3, 3, 4, 6 };
		string[] treats = { "11000", "10000", "01100", "00011", "00110" };
		gameData.healthFacilities = new HealthFacilityDetails[5];
		var facilitySprites = new Sprite[5];
		for (int i = 0; i < 5; i++)
		{
			var details = Make("HealthFacility" + i, gameDataObject.transform).AddComponent<HealthFacilityDetails>();
			details.facilityName = FacilityNames[i];
			details.avatar = Blank("Avatar" + i);
			details.price = prices[i];
			details.capacity = capacities[i];
			// Facilities 1 and 2 take a single tile; the other three take two tiles side by side.
			details.buildingSize = i == 1 || i == 2 ? BuildingSize.OneTile : BuildingSize.TwoTilesHorizontal;
			details.treatedDiseaseTypes = new bool[5];
			for (int t = 0; t < 5; t++) details.treatedDiseaseTypes[t] = treats[i][t] == '1';
			details.treatmentsNames = new[] { "Tratamento " + i + "A", "Tratamento " + i + "B" };
			details.treatmentsSprites = new[] { Blank("Pill" + i + "A"), Blank("Pill" + i + "B") };
			gameData.healthFacilities[i] = details;
			facilitySprites[i] = Blank("Facility" + i);
		}
		// Entry i describes DiseaseType i; decay and cost rise with i, and curedPoints is 10 * i,
		// so type 0 gives 0 points and type 5 gives 50.
		float[] decays = { 0f, 0.5f, 1f, 1.5f, 2.5f, 5f };
		int[] treatmentCosts = { 0, 5, 10, 15, 20, 30 };
		Color[] colors = { Color.white, Color.green, Color.yellow, Color.blue, Color.magenta, Color.red };
		// Six disease entries (types 0 to 5), while each facility's treatedDiseaseTypes has only
		// five columns.
		gameData.diseasesData = new GameData.Diseases[6];
		for (int i = 0; i < 6; i++)
			gameData.diseasesData[i] = new GameData.Diseases { type = (DiseaseType)i, decay = decays[i], treatmentCost = treatmentCosts[i], color = colors[i], curedPoints = 10 * i };

		Make("StageStats", root).AddComponent<StageStats>();
		AudioController audioController = MakeAudio(root);
		Make("EventSystem", root).AddComponent<EventSystem>();

		// UI
		GameObject canvas = Make("Canvas", root);
		canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(960, 540);
		var ui = Make("UIController", canvas.transform).AddComponent<UIController>();
		ui.cameraMove = cameraMove;
		// Group at alpha 0 turns off raycast blocking, so the HUD switches it back on by hand to
		// take touches while invisible.
		CanvasGroup hud = Group("HUD", canvas.transform, 0f);
		hud.blocksRaycasts = true;
		ui.mapBorderAndHud = hud;
		var moneyIndicator = Make("MoneyIndicator", hud.transform).AddComponent<MoneyIndicator>();
		moneyIndicator.moneyText = MakeText("MoneyText", moneyIndicator.transform);
		var pointsIndicator = Make("PointsIndicator", hud.transform).AddComponent<PointsIndicator>();
		pointsIndicator.pointsText = MakeText("PointsText", pointsIndicator.transform);
		var curedIndicator = Make("CuredIndicator", hud.transform).AddComponent<CuredIndicator>();
		curedIndicator.savedText = MakeText("CuredText", curedIndicator.transform);
		var deathIndicator = Make("DeathIndicator", hud.transform).AddComponent<DeathIndicator>();
		deathIndicator.deadText = MakeText("DeadText", deathIndicator.transform);
		var gameTimer = Make("GameTimer", hud.transform).AddComponent<GameTimer>();
		gameTimer.progressBar = Rect("TimerBar", gameTimer.transform, 180f);
		// Width 100 and height 10, shifted 44 units right of its parent.
		ui.playButtonBackground = Rect("PlayButtonBackground", hud.transform, 100f);
		ui.playButtonBackground.localPosition = new Vector3(44f, 0f, 0f);
		CanvasGroup controls = Group("GameControls", hud.transform, 1f);
		// The controls and the stage info are the groups hidden while the tutorial runs.
		ui.hideOnTutorial = new[] { controls, Group("StageInfo", hud.transform, 1f) };

		GameObject controllerObject = Make("GameController", root);
		var gameController = controllerObject.AddComponent<GameController>();
		var buildingManager = controllerObject.AddComponent<BuildingManager>();
		buildingManager.healthFacilitiesSprites = facilitySprites;
		buildingManager.dummyBuilding = Blank("DummyBuilding");
		buildingManager.placedFacilities = new List<GridTile>();
		gameController.cameraMove = cameraMove;
		gameController.gameTimer = gameTimer;
		gameController.moneyIndicator = moneyIndicator;
		gameController.pointsIndicator = pointsIndicator;
		gameController.curedIndicator = curedIndicator;
		gameController.deathIndicator = deathIndicator;
		gameController.gridTileSectedColor = Color.yellow;

		// The play button is kept so the guided tutorial can be given it.
		Button playButton = MakeButton("PlayButton", ui.playButtonBackground, gameController.PlayPressed);
		MakeButton("PauseButton", controls.transform, gameController.PausePressed);
		// Each click calls PerformToggle; the On and Off events carry FastForward and NormalSpeed.
		var speedToggle = Make("SpeedButton", controls.transform).AddComponent<ToggleButton>();
		speedToggle.ToggleOnEvent = new UnityEvent();
		speedToggle.ToggleOnEvent.AddPersistentListener(gameController.FastForward);
		speedToggle.ToggleOffEvent = new UnityEvent();
		speedToggle.ToggleOffEvent.AddPersistentListener(gameController.NormalSpeed);
		speedToggle.gameObject.AddComponent<Button>().onClick.AddPersistentListener(speedToggle.PerformToggle);

		// Building menu, with the facilities' buttons
		var buildingMenu = Make("BuildingMenu", canvas.transform).AddComponent<BuildingMenu>();
		ui.buildingMenu = buildingMenu;
		buildingMenu.leftSide = Group("LeftSide", buildingMenu.transform, 0f);
		buildingMenu.rightSide = Group("RightSide", buildingMenu.transform, 0f);
		Transform right = buildingMenu.rightSide.transform;
		buildingMenu.healthFacilityAvatar = MakeImage("FacilityAvatar", right);
		buildingMenu.firstTreatmentSprite = MakeImage("FirstTreatmentSprite", right);
		buildingMenu.secondTreatmentSprite = MakeImage("SecondTreatmentSprite", right);
		buildingMenu.firstTreatmentName = MakeText("FirstTreatmentName", right);
		buildingMenu.secondTreatmentName = MakeText("SecondTreatmentName", right);
		buildingMenu.priceText = MakeText("PriceText", right);
		buildingMenu.capacityText = MakeText("CapacityText", right);
		buildingMenu.emergencyExtraDetailsText = Group("EmergencyExtraDetails", right, 0f);
		var facilitiesMenu = Make("HealthFacilitiesMenu", buildingMenu.leftSide.transform).AddComponent<HealthFacilitiesMenu>();
		for (int i = 0; i < 5; i++)
		{
			// A fresh copy per pass: the lambdas capture the variable, and the single loop
			// variable i would read 5 in all of them.
			int index = i;
			// Three listeners in order: show the details, select the facility, preview it.
			MakeButton("FacilityButton" + i, facilitiesMenu.transform,
				() => buildingMenu.ShowHealthFacilityDetails(index), () => buildingManager.SelectedFacility(index), () => buildingManager.PreviewBuilding(index));
		}
		// Places the selected facility, then hides the building menu.
		MakeButton("BuildButton", right, gameController.PlaceHealthFacility, ui.HideBuildingMenu);
		// The notices lie over the Build button and take its touch while they show.
		Func<string, string, GameObject> notice = (p_name, p_text) =>
		{
			Text text = MakeText(p_name, right, p_text);
			((RectTransform)text.transform).sizeDelta = new Vector2(200f, 40f);
			return text.gameObject;
		};
		buildingMenu.noSpaceConfirmation = notice("NoSpace", "Não há espaço");
		buildingMenu.noMoneyConfirmation = notice("NoMoney", "Dinheiro insuficiente");
		buildingMenu.notAccessibleConfirmation = notice("NotAccessible", "Não acessível");
		// Only the NotAccessible notice is hidden here; the other two stay active as made.
		buildingMenu.notAccessibleConfirmation.SetActive(false);

		// Starts at alpha 0, so it is invisible and lets touches through until shown.
		var window = Group("OperationalDetailsWindow", canvas.transform, 0f).gameObject.AddComponent<OperationalDetailsWindow>();
		ui.operationalDetailsWindow = window;
		window.title = MakeText("Title", window.transform);
		window.ocupationText = MakeText("Occupation", window.transform);
		window.totalCured = MakeText("TotalCured", window.transform);
		window.treatmentCost = MakeText("TreatmentCost", window.transform);
		window.avatar = MakeImage("Avatar", window.transform);
		window.firstPill = MakeImage("FirstPill", window.transform);
		window.secondPill = MakeImage("SecondPill", window.transform);
		window.capacityBarFrame = Rect("CapacityBarFrame", window.transform, 0f);
		window.giveUpButton = MakeButton("GiveUpButton", window.transform, window.GiveUp).gameObject;

		// Stage start and stage over windows
		CanvasGroup startGroup = Group("StageStartWindow", canvas.transform, 0f);
		ui.stageStartWindow = startGroup;
		var stageStart = startGroup.gameObject.AddComponent<StageStartWindow>();
		gameController.stageStartWindow = stageStart;
		stageStart.stageTitleText = MakeText("StageTitle", startGroup.transform);
		stageStart.totalPeopleText = MakeText("TotalPeople", startGroup.transform);
		stageStart.youngProbability = MakeText("YoungProbability", startGroup.transform);
		stageStart.elderProbability = MakeText("ElderProbability", startGroup.transform);
		stageStart.probabilities = new Image[4];
		// The bars are named DiseaseBar1 to DiseaseBar4, one-based, while the array is zero-based.
		for (int i = 0; i < 4; i++) stageStart.probabilities[i] = MakeImage("DiseaseBar" + (i + 1), startGroup.transform);
		stageStart.curedObjectiveText = MakeText("CuredObjective", startGroup.transform);
		stageStart.deadObjectiveText = MakeText("DeadObjective", startGroup.transform);
		stageStart.moneyText = MakeText("MoneyLabel", startGroup.transform);
		stageStart.moneyAmount = MakeText("MoneyAmount", startGroup.transform);
		MakeButton("StageStartCloseButton", startGroup.transform, ui.ToggleStageStartWindow);

		CanvasGroup overGroup = Group("StageOverWindow", canvas.transform, 0f);
		ui.stageOverWindow = overGroup;
		var stageOver = overGroup.gameObject.AddComponent<StageOverWindow>();
		gameController.stageOverWindow = stageOver;
		stageOver.repeatStage = MakeButton("RepeatStageButton", overGroup.transform, gameController.RepeatStage).transform;
		stageOver.nextStage = MakeButton("NextStageButton", overGroup.transform, gameController.NextStage).transform;
		stageOver.curedFrame = Rect("CuredFrame", overGroup.transform, 0f);
		stageOver.curedObjectiveIndicator = Rect("CuredObjectiveIndicator", overGroup.transform, 0f);
		stageOver.curedObjectiveText = MakeText("CuredObjectiveText", overGroup.transform);
		stageOver.diedFrame = Rect("DiedFrame", overGroup.transform, 0f);
		stageOver.diedObjectiveIndicator = Rect("DiedObjectiveIndicator", overGroup.transform, 0f);
		stageOver.diedObjectiveText = MakeText("DiedObjectiveText", overGroup.transform);
		stageOver.objectiveText = MakeText("ObjectiveText", overGroup.transform);
		stageOver.totalCured = MakeText("TotalCuredText", overGroup.transform);
		stageOver.totalDied = MakeText("TotalDiedText", overGroup.transform);
		stageOver.totalPoints = MakeText("TotalPointsText", overGroup.transform);

		var capacityBars = Make("CapacityBars", canvas.transform).AddComponent<CapacityBarsManager>();
		ui.capacityBarsManager = capacityBars;
		// The bar template gets a RectTransform because the type is passed to Make; it is inactive
		// twice over, on its own and under the prefab holder.
		GameObject bar = Make("CapacityBar", prefabs, typeof(RectTransform));
		bar.SetActive(false);
		bar.AddComponent<CapacityBar>();
		Rect("BarFrame", bar.transform, 0f);
		capacityBars.capacityBar = bar;

		ui.tutorialMessages = Group("TutorialMessages", canvas.transform, 1f);
		ui.mapDarkener = Make("MapDarkener", canvas.transform);
		// Built inactive; the Tutorial button's listener is what turns it on.
		GameObject guided = MakeGuidedTutorial(canvas.transform, playButton, moneyIndicator);

		// Opening screen and tutorial screens
		CanvasGroup opening = Group("OpeningScreen", canvas.transform, 1f);
		var openingScreen = opening.gameObject.AddComponent<OpeningScreen>();
		openingScreen.BlackScreen = Group("BlackScreen", canvas.transform, 0f);
		// Tutorial listeners run in order: fade out the menu, start the tutorial, initialize the
		// UI, hide GUI for the tutorial, show the guided tutorial, fade out the menu song.
		MakeButton("TutorialButton", opening.transform, openingScreen.FadeToGameScreen, gameController.StartTutorial,
			ui.Initialize, ui.HideGUIForTutorial, () => guided.SetActive(true), audioController.FadeOutMenuSong);
		// The Level 1 button follows the same pattern, but starts level 1 and opens the stage
		// start window instead of the tutorial parts.
		MakeButton("Level1Button", opening.transform, openingScreen.FadeToGameScreen, gameController.StartLevel1,
			ui.Initialize, ui.ShowStageStartWindow, audioController.FadeOutMenuSong);
		CanvasGroup tutorial = Group("TutorialScreens", canvas.transform, 1f);
		var tutorialScreens = tutorial.gameObject.AddComponent<TutorialScreens>();
		tutorialScreens.tutorialScreens = new[] { Group("TutorialScreen1", tutorial.transform, 0f), Group("TutorialScreen2", tutorial.transform, 0f), Group("TutorialScreen3", tutorial.transform, 0f) };

		var cursor = Make("PlacingCursor", canvas.transform);
		cursor.AddComponent<SpriteRenderer>();
		var placingCursor = cursor.AddComponent<PlacingCursor>();
		placingCursor.defaultColor = Color.white;
		placingCursor.impossiblePlacement = Color.red;
		placingCursor.possiblePlacement = Color.green;
		// Gets the same sprite array object handed to the building manager, so both index cursor
		// and building sprites by facility number.
		placingCursor.possibleSpriteCursors = facilitySprites;

		CanvasGroup debugData = Group("DebugGameData", canvas.transform, 0f);
		debugData.gameObject.AddComponent<DebugGameData>();
		var walkTest = Make("WalkTestRect", canvas.transform, typeof(RectTransform));
		walkTest.AddComponent<Image>();
		var walkTestRect = walkTest.AddComponent<WalkTestRect>();
		walkTestRect.CurrentPosition = Rect("WalkFrom", canvas.transform, 0f);
		walkTestRect.TargetPosition = Rect("WalkTo", canvas.transform, 0f);
		// Only the target is moved, to (100, 50), so there is a distance to walk; the start stays
		// at the canvas origin.
		walkTestRect.TargetPosition.position = new Vector3(100f, 50f, 0f);
		walkTestRect.Speed = 200f;
		walkTestRect.FrontSprite = Blank("WalkFront");
		walkTestRect.BackSprite = Blank("WalkBack");

		// Input, people, ambulances
		var inputManager = Make("InputManager", root).AddComponent<InputManager>();
		inputManager.cameraMove = cameraMove;
		// 1 << 8 = 256, a mask with only the tile layer bit set.
		inputManager.layerMask = 1 << TileLayer;
		gameController.inputManager = inputManager;

		var pooler = Make("PeoplePooler", root).AddComponent<PeoplePooler>();
		pooler.youngsPool = Make("Youngs", pooler.transform).transform;
		pooler.eldersPool = Make("Elders", pooler.transform).transform;
		pooler.m_notUsedSpawnPoints = new List<SidewalkPoint>();
		// Young prefabs first, then elder, two of each.
		pooler.PeoplePrefabs = new[] { MakePerson("YoungMan", prefabs, true), MakePerson("YoungWoman", prefabs, true), MakePerson("ElderMan", prefabs, false), MakePerson("ElderWoman", prefabs, false) };
		gameController.peoplePooler = pooler;

		var ambulances = Make("AmbulanceController", root).AddComponent<AmbulanceController>();
		GameObject ambulancePrefab = Make("Ambulance", prefabs);
		ambulancePrefab.SetActive(false);
		ambulancePrefab.AddComponent<SpriteRenderer>();
		var ambulance = ambulancePrefab.AddComponent<Ambulance>();
		ambulance.speed = 5f;
		ambulance.NESprite = Blank("AmbulanceNE");
		ambulance.SWSprite = Blank("AmbulanceSW");
		ambulance.m_path = new List<StreetPoint>();
		ambulances.ambulancePrefab = ambulancePrefab;

		GameObject coins = Make("CoinAnimations", prefabs);
		// Three inactive coin children under one holder.
		for (int i = 0; i < 3; i++) Make("Coins" + i, coins.transform).SetActive(false);
		gameController.coinAnimations = coins;
		gameController.curedAnimation = Make("CuredAnimation", prefabs);
		gameController.curedAnimation.AddComponent<SpriteRenderer>().sprite = Blank("Cured");
		gameController.deathAnimation = Make("DeathAnimation", prefabs);
		gameController.deathAnimation.AddComponent<SpriteRenderer>().sprite = Blank("Death");

		var houses = new[] { Blank("House"), Blank("HouseWide"), Blank("HouseTall") };
		// Map 0 has one block; maps 1 and 2 have two blocks each.
		gameController.LevelGenerators = new UnityEngine.Object[] { MakeLevelGenerator(0, 1, prefabs, houses), MakeLevelGenerator(1, 2, prefabs, houses), MakeLevelGenerator(2, 2, prefabs, houses) };

		// Debug tools
		var boundaries = Make("CameraBoundaries", root).AddComponent<CameraBoundaries>();
		// Limits around x = -80: six units left, sixteen right, four up and four down.
		boundaries.topLimit = Point("TopLimit", boundaries.transform, -80f, 4f);
		boundaries.leftLimit = Point("LeftLimit", boundaries.transform, -86f, 0f);
		boundaries.rightLimit = Point("RightLimit", boundaries.transform, -64f, 0f);
		boundaries.bottomLimit = Point("BottomLimit", boundaries.transform, -80f, -4f);
		var pathDebug = Make("PathDebug", root).AddComponent<PathDebug>();
		pathDebug.gizmoTargets = new[] { boundaries.topLimit, boundaries.bottomLimit };
		var grid = Make("CameraGridTest", root).AddComponent<CameraGridTest>();
		grid.gridSize = 3;
		grid.gridLineSpacing = 0.25f;
		grid.showGrid = true;
		Transform siblings = Make("SiblingIndexDebugHolder", root).transform;
		Make("FirstSibling", siblings);
		Make("SecondSibling", siblings).AddComponent<SiblingIndexDebug>();

		// Activation runs the component lifecycle over everything now wired; objects made inactive
		// (prefabs, guided tutorial, hidden notice) stay asleep.
		s_root.SetActive(true);
		// One frame step of 0.02 is run before returning, so the caller gets a scene that has
		// already been through a frame.
		PlayerLoop.RunFrame(0.02f);
		return s_root;
	}

	/// <summary>
	/// Each source gets a blank mono clip at 44100 Hz with length × 44100 samples, so 0.5 s gives
	/// 22050 samples. Only the three music and noise sources loop, and only the menu song plays on
	/// awake.
	/// </summary>
	static AudioController MakeAudio(Transform p_parent)
	{
		GameObject audioObject = Make("AudioController", p_parent);
		var audio = audioObject.AddComponent<AudioController>();
		Func<string, float, bool, AudioSource> source = (p_name, p_length, p_loop) =>
		{
			var audioSource = Make(p_name, audioObject.transform).AddComponent<AudioSource>();
			audioSource.clip = AudioClip.Create(p_name, (int)(p_length * 44100), 1, 44100, false);
			audioSource.loop = p_loop;
			return audioSource;
		};
		audio.menuSong = source("MenuSong", 60f, true);
		audio.menuSong.playOnAwake = true;
		audio.backgroundNoise = source("BackgroundNoise", 30f, true);
		audio.playingSong = source("PlayingSong", 90f, true);
		audio.personDeath = source("PersonDeath", 1f, false);
		audio.treatmentStarted = source("TreatmentStarted", 0.5f, false);
		audio.treatmentFinished = source("TreatmentFinished", 0.5f, false);
		audio.startGame = source("StartGame", 2f, false);
		audio.stageVictory = source("StageVictory", 3f, false);
		audio.stageLoss = source("StageLoss", 3f, false);
		audio.tabOpenClose = source("TabOpenClose", 0.2f, false);
		return audio;
	}

	// The guided tutorial: each message box uses one of the controller's waits.
	static GameObject MakeGuidedTutorial(Transform p_parent, Button p_playButton, MoneyIndicator p_money)
	{
		GameObject guided = Make("GuidedTutorial", p_parent);
		guided.SetActive(false);
		var controller = guided.AddComponent<GuidedTutorialController>();
		controller.playButton = p_playButton;
		controller.darkenedArea = Make("DarkenedArea", guided.transform);
		controller.nextMessageClickDetector = MakeButton("NextMessageClickDetector", guided.transform, controller.NextMessage).gameObject;
		controller.nextMessageClickDetector.SetActive(false);
		var boxes = new List<GameObject>();
		Func<string, bool, UnityAction, TutorialMessageBox> box = (p_text, p_clickDetector, p_event) =>
		{
			// The box is made inactive and filled in; p_clickDetector becomes its
			// toggleClickDetector flag and p_event, if any, its single persistent listener.
			GameObject boxObject = Make("MessageBox" + boxes.Count, guided.transform);
			boxObject.SetActive(false);
			MakeText("Message", boxObject.transform, p_text);
			var messageBox = boxObject.AddComponent<TutorialMessageBox>();
			messageBox.toggleClickDetector = p_clickDetector;
			messageBox.myEvent = new UnityEvent();
			if (p_event != null) messageBox.myEvent.AddPersistentListener(p_event);
			boxes.Add(boxObject);
			return messageBox;
		};
		// The first box's event adds the 3000 money its message mentions.
		box("Bem-vindo! Você tem 3000 para cuidar da comunidade.", true, () => p_money.AddMoney(3000));
		// The second box also unlocks touch so a free tile can be tapped; later boxes unlock drag
		// and name the play button to invoke.
		box("Toque em um terreno livre.", false, controller.WaitForBuildingMenuToOpen).unlockTouch = true;
		box("Construa uma Farmácia.", false, controller.WaitForPlayerToBuildPharmacy);
		box("Toque na Farmácia para ver seus detalhes.", false, controller.WaitForOperationalDetailsToOpen);
		box("Toque fora da janela para fechá-la.", false, controller.WaitForOperationalDetailsToClose);
		box("Aperte o play para começar.", false, controller.AddPlayButtonListener).unlockDrag = true;
		box("Os doentes andam pelas calçadas.", true, null);
		box("Veja o tempo passar.", false, controller.WaitForTimer).buttonToInvoke = p_playButton;
		box("Agora é com você!", true, null);
		box("Bom jogo!", false, controller.ResumeGame);
		controller.messageBoxes = boxes.ToArray();
		return guided;
	}

	/// <summary>
	/// Young and elder prefabs differ only in isYoung and worseningFactor (1 against 1.5). The
	/// animator goes from PersonSpawning to PersonSpawned after 0.5, and the collider starts
	/// disabled.
	/// </summary>
	static GameObject MakePerson(string p_name, Transform p_holder, bool p_young)
	{
		GameObject personObject = Make(p_name, p_holder);
		personObject.SetActive(false);
		personObject.layer = PeopleLayer;
		var person = personObject.AddComponent<Person>();
		person.personRenderer = Make("Body", personObject.transform).AddComponent<SpriteRenderer>();
		person.shirtRenderer = Make("Shirt", personObject.transform).AddComponent<SpriteRenderer>();
		person.spawnBlockRenderer = Make("SpawnBlock", personObject.transform).AddComponent<SpriteRenderer>();
		person.indicatorRenderer = Make("Indicator", personObject.transform).AddComponent<SpriteRenderer>();
		person.isYoung = p_young;
		person.worseningFactor = p_young ? 1f : 1.5f;
		person.healingFactor = 10f;
		person.life = 100f;
		var walk = personObject.AddComponent<PersonWalk>();
		walk.speed = 1f;
		walk.canMove = true;
		walk.personTransform = person.personRenderer.transform;
		walk.shirtTransform = person.shirtRenderer.transform;
		walk.NW_SEShirt = Blank(p_name + "ShirtNW");
		walk.NE_SWShirt = Blank(p_name + "ShirtNE");
		walk.SWSprite = Blank(p_name + "SW");
		walk.NWSprite = Blank(p_name + "NW");
		var animator = personObject.AddComponent<Animator>();
		animator.entryState = "PersonSpawning";
		animator.AddTransition("PersonSpawning", "PersonSpawned", 0.5f);
		var box = personObject.AddComponent<BoxCollider2D>();
		box.size = new Vector2(0.3f, 0.3f);
		box.enabled = false;
		personObject.AddComponent<Rigidbody2D>();
		return personObject;
	}

	// A map: a row of blocks of 8 tiles (two rows of four), each with a clockwise and a
	// counterclockwise sidewalk loop, and one one-way street ring that passes every sidewalk.
	static GameObject MakeLevelGenerator(int p_index, int p_blocks, Transform p_holder, Sprite[] p_houses)
	{
		GameObject generatorObject = Make("LevelGenerator" + p_index, p_holder);
		var generator = generatorObject.AddComponent<LevelGenerator>();
		generator.genericBuildings = new[] {
			new LevelGenerator.GenericBuilding { sprite = p_houses[0], buildingSize = BuildingSize.OneTile },
			new LevelGenerator.GenericBuilding { sprite = p_houses[1], buildingSize = BuildingSize.TwoTilesHorizontal },
			new LevelGenerator.GenericBuilding { sprite = p_houses[2], buildingSize = BuildingSize.TwoTilesVertical } };
		generator.blockList = new List<Block>();
		generator.gridTileList = new List<GridTile>();
		float right = 10f * (p_blocks - 1);
		generator.mapLimits = new[] { Point("UpperLeftLimit", generatorObject.transform, -6f, 4f), Point("UpperRightLimit", generatorObject.transform, right + 6f, 4f),
			Point("BottomLeftLimit", generatorObject.transform, -6f, -4f), Point("BottomRightLimit", generatorObject.transform, right + 6f, -4f) };
		generator.centralCameraPoint = new Vector3(-80f + right / 2f, 0f, -10f);
		generator.maxOrthographicSize = p_blocks == 1 ? 5f : 6.5f;
		generator.cameraBackgroundColor = p_index == 2 ? Color.cyan : Color.green;

		List<StreetPoint> ring = MakeStreetRing(generatorObject.transform, p_blocks);
		var blocks = new Transform[p_blocks];
		for (int k = 0; k < p_blocks; k++) blocks[k] = MakeBlock(generatorObject.transform, k, ring).transform;

		// Only map 0 gets an ambulance pathfinding object, pointed at ring points 0 to 3 with 1
		// and 5 between.
		if (p_index == 0)
		{
			var pathfinding = Make("AmbulancePathfinding", generatorObject.transform).AddComponent<AmbulancePathfinding>();
			pathfinding.m_path = new List<StreetPoint>();
			pathfinding.startPoint = ring[0];
			pathfinding.finalPoint = ring[3];
			pathfinding.a = ring[1];
			pathfinding.b = ring[5];
		}
		// Only map 1 gets a BlockSetter on its second block and the crosswalk objects.
		if (p_index == 1)
		{
			blocks[1].gameObject.AddComponent<BlockSetter>().blockName = "Block02";
			MakeCrosswalks(generatorObject.transform, blocks[0], blocks[1]);
		}
		return generatorObject;
	}

	/// <summary>
	/// Corners run right along the top, down the right side and left along the bottom, then up the
	/// left side. Between neighbouring blocks they detour up to y 2.5 and back down, 0.2 apart. For
	/// one block, the ring is the rectangle ±4.8 by ±2.8: edges of 9.6 and 5.6 give 10 and 6
	/// points, 32 in total.
	/// </summary>
	static List<StreetPoint> MakeStreetRing(Transform p_generator, int p_blocks)
	{
		float right = 10f * (p_blocks - 1) + 4.8f;
		var corners = new List<Vector2> { new Vector2(-4.8f, 2.8f), new Vector2(right, 2.8f), new Vector2(right, -2.8f) };
		for (int k = p_blocks - 2; k >= 0; k--)
		{
			float gap = 10f * k + 5f;
			corners.Add(new Vector2(gap + 0.1f, -2.8f));
			corners.Add(new Vector2(gap + 0.1f, 2.5f));
			corners.Add(new Vector2(gap - 0.1f, 2.5f));
			corners.Add(new Vector2(gap - 0.1f, -2.8f));
		}
		corners.Add(new Vector2(-4.8f, -2.8f));
		Transform holder = Make("StreetPoints", p_generator).transform;
		var ring = new List<StreetPoint>();
		for (int c = 0; c < corners.Count; c++)
		{
			Vector2 from = corners[c], to = corners[(c + 1) % corners.Count];
			// Rounding the length up keeps points at most one unit apart. Each segment stops short
			// of its end corner because the next segment starts there, so no point is doubled.
			int steps = Mathf.CeilToInt(Vector2.Distance(from, to));
			for (int s = 0; s < steps; s++)
			{
				Vector2 at = from + (to - from) * ((float)s / steps);
				var point = Point("StreetPoint_" + ring.Count, holder, at.x, at.y).gameObject.AddComponent<StreetPoint>();
				// Grid coordinates are the position scaled by ten and floored.
				point.pointX = Mathf.FloorToInt(at.x * 10f);
				point.pointY = Mathf.FloorToInt(at.y * 10f);
				// Taken from the segment's direction; on a downward or leftward segment both flags
				// are false.
				point.takesUp = to.y > from.y;
				point.takesRight = to.x > from.x;
				// Points right of x = 5 sort on the second block's layer.
				point.blockLayerName = at.x > 5f ? "Block02" : "Block01";
				ring.Add(point);
			}
		}
		// Each point links to the next, and the last to the first. A successor at the same height
		// within 0.01 becomes nextPointOnX, any other becomes nextPointOnY. The successor's
		// lastPointBefore points back, and both sort orders equal the ring index.
		for (int i = 0; i < ring.Count; i++)
		{
			StreetPoint next = ring[(i + 1) % ring.Count];
			if (Mathf.Abs(next.transform.position.y - ring[i].transform.position.y) < 0.01f) ring[i].nextPointOnX = next;
			else ring[i].nextPointOnY = next;
			ring[i].orderInLayerX = i;
			ring[i].orderInLayerY = i;
			next.lastPointBefore = ring[i];
		}
		return ring;
	}

	/// <summary>
	/// Linear scan by distance. Ties keep the lower index, and an empty list returns 0.
	/// </summary>
	static int Nearest(List<StreetPoint> p_ring, Vector3 p_position)
	{
		int nearest = 0;
		for (int i = 1; i < p_ring.Count; i++)
			if (Vector3.Distance(p_ring[i].transform.position, p_position) < Vector3.Distance(p_ring[nearest].transform.position, p_position)) nearest = i;
		return nearest;
	}

	/// <summary>
	/// Block k sits at local x = 10k with eight tiles. j 0 to 3 form the top row at y 1 and j 4 to
	/// 7 the bottom row at y -1, each at x -3, -1, 1, 3 and covering a 2 by 2 square.
	/// </summary>
	static GameObject MakeBlock(Transform p_generator, int p_index, List<StreetPoint> p_ring)
	{
		string blockName = "Block0" + (p_index + 1);
		GameObject blockObject = Make(blockName, p_generator);
		blockObject.transform.localPosition = new Vector3(10f * p_index, 0f, 0f);
		blockObject.AddComponent<Block>();

		Transform tilesHolder = Make("GridTiles", blockObject.transform).transform;
		var tiles = new GridTile[8];
		for (int j = 0; j < 8; j++)
		{
			bool top = j < 4;
			GameObject tileObject = Make("GridTile_" + blockName + "_T" + j, tilesHolder);
			tileObject.layer = TileLayer;
			tileObject.transform.localPosition = new Vector3(-3f + 2f * (j % 4), top ? 1f : -1f, 0f);
			tileObject.AddComponent<PolygonCollider2D>().points = Square(-1f, -1f, 1f, 1f);
			GameObject facility = Make("BuildingFacility", tileObject.transform);
			facility.layer = FacilityLayer;
			facility.AddComponent<SpriteRenderer>().sortingLayerName = blockName;
			var trigger = facility.AddComponent<PolygonCollider2D>();
			trigger.isTrigger = true;
			// The facility trigger reaches past the tile toward the outside of the block: up to
			// 1.5 for top tiles, down to -1.5 for bottom ones.
			trigger.points = top ? Square(-0.8f, -0.8f, 0.8f, 1.5f) : Square(-0.8f, -1.5f, 0.8f, 0.8f);
			tiles[j] = tileObject.AddComponent<GridTile>();
			tiles[j].buildingFacilityDefaultOrderLayer = 5;
			tiles[j].horizontalTwoTilesLayerOrder = 6;
			tiles[j].verticalTwoTilesLayerOrder = 7;
			// Each tile's ambulance spawn point is the ring point nearest its world position.
			tiles[j].ambulanceSpawnPoint = p_ring[Nearest(p_ring, tileObject.transform.position)];
		}
		// Horizontal pairs are j and j ^ 1 (0-1, 2-3, 4-5, 6-7), with the even tile as main.
		// Vertical pairs are j and (j + 4) % 8 (0-4 up to 3-7), with the top tile as main.
		for (int j = 0; j < 8; j++)
		{
			tiles[j].horizontalMainTile = j % 2 == 0;
			tiles[j].horizontalSecondTile = tiles[j ^ 1];
			tiles[j].verticalMainTile = j < 4;
			tiles[j].verticalSecondTile = tiles[(j + 4) % 8];
		}

		Transform sidewalks = Make("SidewalkPoints", blockObject.transform).transform;
		// The clockwise loop runs slightly inside the counterclockwise one, at half sizes 4.25 by
		// 2.25 against 4.35 by 2.35.
		MakeSidewalkLoop(Make("Clockwise", sidewalks).transform, blockName, 4.25f, 2.25f, true, p_ring);
		MakeSidewalkLoop(Make("CounterClockwise", sidewalks).transform, blockName, 4.35f, 2.35f, false, p_ring);
		return blockObject;
	}

	/// <summary>
	/// Fourteen points around the block: along the top left to right, down the right side, along
	/// the bottom right to left, then the left middle. That order is clockwise with y up, and it is
	/// reversed for the counterclockwise loop. Names take the block's digits, so Block01 gives
	/// SidewalkPoint_B01_C0.
	/// </summary>
	static void MakeSidewalkLoop(Transform p_holder, string p_blockName, float p_halfWidth, float p_halfHeight, bool p_clockwise, List<StreetPoint> p_ring)
	{
		float w = p_halfWidth, h = p_halfHeight;
		var at = new List<Vector2> { new Vector2(-w, h), new Vector2(-3, h), new Vector2(-1, h), new Vector2(1, h), new Vector2(3, h), new Vector2(w, h), new Vector2(w, 0),
			new Vector2(w, -h), new Vector2(3, -h), new Vector2(1, -h), new Vector2(-1, -h), new Vector2(-3, -h), new Vector2(-w, -h), new Vector2(-w, 0) };
		if (!p_clockwise) at.Reverse();
		var loop = new List<SidewalkPoint>();
		for (int i = 0; i < at.Count; i++)
		{
			var point = Point("SidewalkPoint_B" + p_blockName.Substring(5) + (p_clockwise ? "_C" : "_A") + i, p_holder, at[i].x, at[i].y).gameObject.AddComponent<SidewalkPoint>();
			point.blockLayerName = p_blockName;
			point.orderInLayer = i;
			point.clockwise = p_clockwise;
			point.debugPath = true;
			// Only the four corners pass both tests (|x| > 4 and |y| > 2), so each loop has four
			// spawn points.
			point.isSpawnPoint = Mathf.Abs(at[i].x) > 4f && Mathf.Abs(at[i].y) > 2f;
			// The ambulance searches along the street beside the way to the next point.
			int street = Nearest(p_ring, point.transform.position + (Vector3)((at[(i + 1) % at.Count] - at[i]) * 0.5f));
			// The search window is two ring points either side of the nearest one. Adding the ring
			// count before the modulo keeps the index non-negative: street 0 on a 32-point ring
			// starts at 30.
			point.ambulanceInitialSearchingPoint = p_ring[(street + p_ring.Count - 2) % p_ring.Count];
			point.ambulanceFinalSearchingPoint = p_ring[(street + 2) % p_ring.Count];
			loop.Add(point);
		}
		// Each point has one neighbour, the next point of its own loop, with the last wrapping to
		// the first.
		for (int i = 0; i < loop.Count; i++) loop[i].neighborPoints = new[] { loop[(i + 1) % loop.Count] };
	}

	// The level maker's crosswalks between the two blocks of the first map, as the tools index them.
	static void MakeCrosswalks(Transform p_generator, Transform p_lower, Transform p_higher)
	{
		GameObject cross = Make("Cross_00_00", p_generator);
		cross.transform.localPosition = new Vector3(5f, 0f, 0f);
		var setter = cross.AddComponent<CrosswalkSetter>();
		setter.lowerSource = p_lower;
		setter.higherSource = p_higher;
		Transform points = Make("CrosswalkPoints", cross.transform).transform;
		for (int i = 0; i < 8; i++)
		{
			string name = "Cross00_P" + i + "_to";
			// Names are padded with underscores to a fixed width before a final digit. Points 2
			// and 7 pad to 25 and end in 3 or 9, point 3 pads to 26 and ends in 4, and the rest
			// pad to 26 and end in 1.
			name = i == 2 || i == 7 ? name.PadRight(25, '_') + (i == 2 ? "3" : "9") : name.PadRight(26, '_') + (i == 3 ? "4" : "1");
			var point = Point(name, points, -0.5f + i / 7f, 0f).gameObject.AddComponent<SidewalkPoint>();
			point.neighborPoints = new SidewalkPoint[1];
		}
		GameObject named = Make("CrosswalkPointsSet", p_generator);
		var namesSetter = named.AddComponent<CrosswalkPointsSetter>();
		namesSetter.lowerIndexBlock = "Block01";
		namesSetter.higherIndexBlock = "Block02";
		namesSetter.oldLowerIndexBlock = "Block07";
		namesSetter.oldHigherIndexBlock = "Block08";
		// Four named points, all at (5, 0), each with an empty neighbour array.
		foreach (string pointName in new[] { "LowerIndexBlock_P0", "HigherIndexBlock_P1", "Block07_P2", "Block08_P3" })
			Point(pointName, named.transform, 5f, 0f).gameObject.AddComponent<SidewalkPoint>().neighborPoints = new SidewalkPoint[0];
	}

	// ---- Helpers: objects made asleep under their parent, then filled in
	public static GameObject Make(string p_name, Transform p_parent, params Type[] p_components)
	{
		var gameObject = new GameObject(p_name, Array.IndexOf(p_components, typeof(RectTransform)) >= 0 ? new[] { typeof(RectTransform) } : new Type[0]);
		gameObject.transform.SetParent(p_parent);
		gameObject.transform.localPosition = Vector3.zero;
		return gameObject;
	}

	/// <summary>
	/// Like Make, but placed at local (x, y) on the plane z = 0.
	/// </summary>
	static Transform Point(string p_name, Transform p_parent, float p_x, float p_y)
	{
		Transform point = Make(p_name, p_parent).transform;
		point.localPosition = new Vector3(p_x, p_y, 0f);
		return point;
	}

	/// <summary>
	/// Corners in order from the minimum corner, going round counterclockwise.
	/// </summary>
	static Vector2[] Square(float p_minX, float p_minY, float p_maxX, float p_maxY)
	{
		return new[] { new Vector2(p_minX, p_minY), new Vector2(p_maxX, p_minY), new Vector2(p_maxX, p_maxY), new Vector2(p_minX, p_maxY) };
	}

	/// <summary>
	/// A 64 by 64 sprite over a new texture, pivoted at its centre, named for lookup.
	/// </summary>
	static Sprite Blank(string p_name)
	{
		Sprite sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
		sprite.name = p_name;
		return sprite;
	}

	/// <summary>
	/// Touches are blocked only when the group is visible, so alpha 0 also means raycasts pass
	/// through.
	/// </summary>
	static CanvasGroup Group(string p_name, Transform p_parent, float p_alpha)
	{
		var group = Make(p_name, p_parent, typeof(RectTransform)).AddComponent<CanvasGroup>();
		group.alpha = p_alpha;
		group.blocksRaycasts = p_alpha > 0f;
		return group;
	}

	/// <summary>
	/// Only the width varies; the height is always 10.
	/// </summary>
	static RectTransform Rect(string p_name, Transform p_parent, float p_width)
	{
		var rect = (RectTransform)Make(p_name, p_parent, typeof(RectTransform)).transform;
		rect.sizeDelta = new Vector2(p_width, 10f);
		return rect;
	}

	static Text MakeText(string p_name, Transform p_parent, string p_text = "")
	{
		var text = Make(p_name, p_parent, typeof(RectTransform)).AddComponent<Text>();
		text.text = p_text;
		return text;
	}

	static Image MakeImage(string p_name, Transform p_parent)
	{
		return Make(p_name, p_parent, typeof(RectTransform)).AddComponent<Image>();
	}

	/// <summary>
	/// Listeners are added in the order given, which is the order a click invokes them.
	/// </summary>
	static Button MakeButton(string p_name, Transform p_parent, params UnityAction[] p_calls)
	{
		var button = Make(p_name, p_parent, typeof(RectTransform)).AddComponent<Button>();
		foreach (UnityAction call in p_calls) button.onClick.AddPersistentListener(call);
		return button;
	}
}
