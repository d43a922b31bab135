/*
 * Each test builds a fresh Game with the default seed, drives the scene through command strings
 * and the Game helpers, then asserts on what the scene shows: text by object name, canvas-group
 * alpha, audio state, time scale and counts of components. Some tests set fields such as life,
 * capacity or money directly to force a case quickly. Expected strings are the game's own
 * Portuguese texts, and numbers use a dot for thousands and a comma for decimals, so a change of
 * wording or formatting breaks them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job of shared/jobs.md, through the example's scene and commands.
public class JobTests
{
	[Fact]
	public void OpeningScreenFadesToTheGameAndBack()
	{
		var game = new Game();
		Assert.True(Game.Visible("OpeningScreen"));
		game.Run("call AudioController FadeOutMenuSong", "call OpeningScreen FadeToGameScreen", "wait 2.5");
		// Hidden means alpha exactly zero; a fade left partway still counts as visible.
		Assert.False(Game.Visible("OpeningScreen"));
		// Playing follows AudioSource.isPlaying, which needs the source active, a clip, and either
		// looping or less than the clip's length of unscaled time since Play.
		Assert.True(Game.Playing("BackgroundNoise"));
		Assert.False(Game.Playing("MenuSong"));
		game.Run("call UIController ShowStageStartWindow", "call OpeningScreen FadeToOpeningScreen", "wait 2.5");
		Assert.True(Game.Visible("OpeningScreen"));
		Assert.False(Game.Visible("StageStartWindow"));
		Assert.True(Game.Playing("MenuSong"));
	}

	/// <summary>
	/// The tutorial's current message text.
	/// </summary>
	static string Message() { return Game.Text("Message"); }

	[Fact]
	public void GuidedTutorialWaitsForEachStep()
	{
		var game = new Game();
		game.Run("click TutorialButton", "wait 2");
		Assert.NotNull(GameObject.Find("LevelGenerator0(Clone)"));
		Assert.False(Game.Visible("GameControls"));
		Assert.StartsWith("Bem-vindo", Message());
		GridTile tile = Game.FreeTile(false);
		// Touched before the first message is dismissed, the tile must not open the building menu;
		// after the next-message click the same touch does.
		game.Touch(tile.transform.position);
		Assert.False(UIController.instance.IsShowingBuildingMenu());

		game.Run("click NextMessageClickDetector");
		game.Touch(tile.transform.position);
		game.Run("wait 2");
		// The tutorial then asks for a Farmácia, built here with facility button 1 on the one-tile
		// spot.
		Assert.Equal("Construa uma Farmácia.", Message());
		game.Run("click FacilityButton1", "click BuildButton", "wait 2");
		Assert.Equal("Toque na Farmácia para ver seus detalhes.", Message());
		game.Touch(tile.transform.position);
		game.Run("wait 0.5");
		Assert.Equal("Toque fora da janela para fechá-la.", Message());
		game.Run("touch 5 5", "wait 0.5");
		Assert.Equal("Aperte o play para começar.", Message());
		game.Run("click PlayButton", "wait 2.5");
		// The tutorial holds the game at a zero time scale while a message waits, and the
		// next-message click restores it to one.
		Assert.Equal(0f, Time.timeScale);
		game.Run("click NextMessageClickDetector", "wait 1");
		Assert.Equal(1f, Time.timeScale);
		// Polls up to 30 seconds of frames for the next pause; the game timer then stands at 160.
		Assert.True(Game.WaitUntil(() => Time.timeScale == 0f, 30f));
		Assert.Equal(160, Game.Controller.gameTimer.remainingTime);
		// The short wait lets the frame finish, including PlayerLoop's pending destroys, before
		// GuidedTutorial is looked for.
		game.Run("click NextMessageClickDetector", "wait 0.1");
		Assert.Null(GameObject.Find("GuidedTutorial"));
		Assert.Equal(1f, Time.timeScale);
		// Any Debug.LogError or LogException during the run would have put an entry here.
		Assert.Empty(game.errors);
	}

	[Fact]
	public void JumpingTheTutorialStartsLevel1()
	{
		var game = new Game();
		// Jumping swaps the tutorial's level generator (index 0) for level 1's and shows the stage
		// start window with the game controls.
		game.Run("click TutorialButton", "wait 2", "call UIController JumpTutorial", "wait 0.5");
		Assert.Null(GameObject.Find("LevelGenerator0(Clone)"));
		Assert.NotNull(GameObject.Find("LevelGenerator1(Clone)"));
		Assert.Null(GameObject.Find("GuidedTutorial"));
		Assert.True(Game.Visible("StageStartWindow"));
		Assert.True(Game.Visible("GameControls"));
		game.Run("click StageStartCloseButton");
		// With the window closed, touching a one-tile free spot opens the building menu at once.
		game.Touch(Game.FreeTile(false).transform.position);
		Assert.True(UIController.instance.IsShowingBuildingMenu());
	}

	[Fact]
	public void TutorialScreensPageForwardAndBack()
	{
		var game = new Game();
		CanvasGroup[] screens = Game.Find<TutorialScreens>("TutorialScreens").tutorialScreens;
		// Three NextScreen calls on three screens; the expected alphas show paging stops at the
		// last screen rather than passing it.
		game.Run("call TutorialScreens ShowTutorial", "call TutorialScreens NextScreen", "call TutorialScreens NextScreen", "call TutorialScreens NextScreen");
		Assert.True(Game.Visible("TutorialScreens"));
		// No waits are run, so each alpha is expected to change at once, not by a fade.
		Assert.Equal(new[] { 0f, 0f, 1f }, screens.Select(s => s.alpha));
		game.Run("call TutorialScreens PreviousScreen");
		Assert.Equal(new[] { 0f, 1f, 0f }, screens.Select(s => s.alpha));
		game.Run("call TutorialScreens HideTutorial");
		Assert.False(Game.Visible("TutorialScreens"));
		Assert.All(screens, s => Assert.Equal(0f, s.alpha));
	}

	[Fact]
	public void Level1StartsFromTheLevelTable()
	{
		var game = new Game();
		game.Run("click Level1Button", "wait 1.5");
		// The stage start window is filled from level 1's entry: people, young share, cure goal
		// and starting money.
		Assert.Equal("Fase 1", Game.Text("StageTitle"));
		Assert.Equal("10", Game.Text("TotalPeople"));
		Assert.Equal("70%", Game.Text("YoungProbability"));
		Assert.Equal("6", Game.Text("CuredObjective"));
		// Money reads with a dot for thousands and a comma for decimals.
		Assert.Equal("3.000,00", Game.Text("MoneyAmount"));
		// Compared to three decimal places, since a fill of 0.6 may not be exact in float.
		Assert.Equal(0.6f, Game.Find<Image>("DiseaseBar1").fillAmount, 3);
		Assert.True(Game.Visible("StageStartWindow"));
		LevelGenerator generator = Game.Controller.GetCurrentLevelGenerator();
		// Every block of level 1 starts with exactly two tiles already holding buildings.
		Assert.All(generator.blockList, block => Assert.Equal(2, block.GetComponentsInChildren<GridTile>().Count(t => t.tileStatus == TileStatus.Building)));
		// Same object, not just an equal position: the camera limit is the generator's first map
		// limit Transform.
		Assert.Same(generator.mapLimits[0], Game.Controller.cameraMove.upperLeftLimit);
		game.Run("call UIController ToggleStageStartWindow");
		Assert.False(Game.Visible("StageStartWindow"));
	}

	[Fact]
	public void PlayPauseAndSpeed()
	{
		var game = new Game();
		game.StartLevel1();
		// After 1.2 seconds all 10 people exist and one whole second has come off the timer.
		game.Run("click PlayButton", "wait 1.2");
		Assert.Equal(10, Game.People().Length);
		Assert.Equal(179, Game.Controller.gameTimer.remainingTime);
		Assert.True(UIController.instance.playButtonBackground.localPosition.x <= -66f);
		game.Run("click PauseButton", "wait 2");
		// A zero time scale makes deltaTime zero in RunFrame, so scaled time stands still and the
		// timer stays at 179 through the 2-second wait.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(179, Game.Controller.gameTimer.remainingTime);
		game.Run("click PlayButton");
		Assert.Equal(1f, Time.timeScale);
		// The speed button toggles between 2 and 1.
		game.Run("click SpeedButton");
		Assert.Equal(2f, Time.timeScale);
		game.Run("click SpeedButton");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void PeopleWalkSickenAndDie()
	{
		var game = new Game();
		game.StartLevel1();
		game.Run("click PlayButton", "wait 1.5");
		Person person = Game.People()[0];
		// Values 1 to 4 are the four disease types that StageStats counts.
		Assert.InRange((int)person.diseaseType, 1, 4);
		Assert.Equal(GameData.instance.GetDiseaseColor(person.diseaseType), person.shirtRenderer.color);
		Vector3 from = person.transform.position;
		float life = person.life;
		game.Run("wait 2");
		Assert.NotEqual(from, person.transform.position);
		Assert.True(person.life < life);
		// Life is set directly to skip the disease's own pace; at 19.5 the person shows the
		// terminal indicator a second later.
		person.life = 19.5f;
		game.Run("wait 1");
		Assert.Same(GameData.instance.terminalIndicator, person.indicatorRenderer.sprite);
		int points = Game.Controller.pointsIndicator.GetTotalPoints();
		person.life = 0.1f;
		game.Run("wait 1");
		// A death costs twice the cured points of the person's disease; for example, 10 cured
		// points would take 20 off the total.
		Assert.Equal("1/10", Game.Text("DeadText"));
		Assert.Equal(points - 2 * GameData.instance.GetCuredPoints((int)person.diseaseType), Game.Controller.pointsIndicator.GetTotalPoints());
		Assert.NotNull(GameObject.Find("DeathAnimation(Clone)"));
		Assert.True(Game.Playing("PersonDeath"));
		game.Run("wait 2.5");
		// After 2.5 more seconds the dead person is deactivated, not destroyed.
		Assert.False(person.gameObject.activeSelf);
	}

	[Fact]
	public void TouchOpensMenusAndClosesThem()
	{
		var game = new Game();
		game.StartLevel1();
		// A wide tile, so the later Build(0), which asks FreeTile for a wide tile again, picks
		// this same tile while it stays the first match.
		GridTile tile = Game.FreeTile(true);
		game.Touch(tile.transform.position);
		game.Run("wait 2");
		Assert.True(Game.Visible("LeftSide"));
		Vector3 block = tile.transform.parent.parent.position;
		// The camera moves to the block's x plus 9.15, the block being the tile's grandparent;
		// compared to two decimals.
		Assert.Equal(block.x + 9.15f, Camera.main.transform.position.x, 2);
		// A touch near the screen's corner, outside any window, closes the open panel.
		game.Run("touch 5 5");
		Assert.False(Game.Visible("LeftSide"));
		game.Run("wait 2");
		game.Build(0);
		game.Touch(tile.transform.position);
		Assert.True(Game.Visible("OperationalDetailsWindow"));
		game.Run("touch 5 5");
		Assert.False(Game.Visible("OperationalDetailsWindow"));
		// While touch is locked, touching a free tile opens nothing.
		game.Run("call InputManager LockTouch");
		game.Touch(Game.FreeTile(false).transform.position);
		Assert.False(UIController.instance.IsShowingBuildingMenu());
	}

	[Fact]
	public void BuildingAFacility()
	{
		var game = new Game();
		game.StartLevel1();
		GridTile tile = Game.FreeTile(true);
		game.Touch(tile.transform.position);
		game.Run("wait 2", "call BuildingMenu ShowHealthFacilityDetails 4");
		Assert.Equal("3.000,00", Game.Text("PriceText"));
		Assert.Equal("6 pacientes", Game.Text("CapacityText"));
		// With 3000 to spend and a wide tile, neither the no-money nor the no-space warning is
		// shown.
		Assert.Null(GameObject.Find("NoMoney"));
		Assert.Null(GameObject.Find("NoSpace"));
		SpriteRenderer renderer = tile.GetHealthFacilitySpriteRenderer();
		// A preview draws the facility's sprite at about two-thirds alpha; ending it restores the
		// dummy building that was there.
		game.Run("call GameController PreviewBuilding 1");
		Assert.Equal("Facility1", renderer.sprite.name);
		Assert.Equal(0.666f, renderer.color.a, 3);
		game.Run("call GameController EndPreview");
		Assert.Equal("DummyBuilding", renderer.sprite.name);
		// Once facility 0 is selected, ending a preview shows the selected facility instead of the
		// dummy.
		game.Run("call GameController SelectedFacility 0", "call GameController EndPreview");
		Assert.Equal("Facility0", renderer.sprite.name);
		game.Run("call MoneyIndicator SetMoney 1000", "call BuildingMenu ShowHealthFacilityDetails 0");
		Assert.NotNull(GameObject.Find("NoMoney"));
		// With 1000, facility 0 cannot be paid for, so the build click leaves the tile and the
		// money unchanged.
		game.Run("click BuildButton", "wait 0.5");
		Assert.Equal(TileStatus.Available, tile.tileStatus);
		Assert.Equal(1000, Game.Controller.GetTotalMoney());
		game.Run("call MoneyIndicator SetMoney 3000", "call BuildingMenu ShowHealthFacilityDetails 0", "click BuildButton", "wait 0.5");
		Assert.Equal(TileStatus.HealthFacility, tile.tileStatus);
		Assert.Equal(TileStatus.HealthFacility, tile.horizontalSecondTile.tileStatus);
		Assert.Equal("Posto de Saúde", tile.GetOccupantFacility().GetName());
		// Facility 0 costs 1500: 3000 minus 1500 leaves 1500, and it fills both tiles of the wide
		// spot.
		Assert.Equal(1500, Game.Controller.GetTotalMoney());
		Assert.Equal(1500, StageStats.instance.healthCenterMoney);
		Assert.Single(Game.Find<CapacityBarsManager>("CapacityBars").GetComponentsInChildren<CapacityBar>());
		Assert.False(Game.Visible("LeftSide"));

		var button = Game.Find<Button>("FacilityButton1");
		// Pressing the button selects it; DeselectButton must clear that.
		button.OnPointerDown(null);
		game.Run("call HealthFacilitiesMenu DeselectButton 1");
		Assert.False(button.hasSelection);
	}

	[Fact]
	public void PlacingCursorFollowsTheMouseOrTheGrid()
	{
		var game = new Game();
		var cursor = Game.Find<SpriteRenderer>("PlacingCursor");
		game.Run("call PlacingCursor Enable 2");
		Assert.True(cursor.enabled);
		Assert.Equal("Facility2", cursor.sprite.name);
		// The vector argument is written as comma-separated numbers.
		game.Run("call PlacingCursor AttachToGrid 1,2,0", "wait 0.2");
		Assert.Equal(new Vector3(1, 2, 0), cursor.transform.localPosition);
		Assert.Equal(Color.green, cursor.color);
		// 480 by 270 is the middle of the default 960 by 540 screen, so the detached cursor should
		// sit at the camera's x.
		Input.mousePosition = new Vector3(480, 270, 0);
		game.Run("call PlacingCursor DetachFromGrid", "wait 0.1");
		Assert.Equal(Camera.main.transform.position.x, cursor.transform.position.x, 3);
		game.Run("call PlacingCursor Disable");
		Assert.False(cursor.enabled);
	}

	[Fact]
	public void SickPeopleAreTreatedAndCured()
	{
		var game = new Game();
		game.StartLevel1();
		HealthFacilityManager facility = game.Build(0).GetOccupantFacility();
		game.Run("click PlayButton");
		// Facility 0 shows 4 places while empty, so capacity falling below 4 is taken as a first
		// admission.
		Assert.True(Game.WaitUntil(() => facility.capacity < 4, 60f));
		// GetComponentsInChildren includes the object's own Transform, so more than one means at
		// least one coin animation was spawned.
		Assert.True(Game.WaitUntil(() => GameObject.Find("CoinAnimations(Clone)").GetComponentsInChildren<Transform>().Length > 1, 1f));
		Assert.True(Game.WaitUntil(() => facility.GetTotalCured() > 0, 30f));
		Person cured = Game.People().First(p => p.diseaseType == DiseaseType.Cured);
		Assert.Equal(GameData.instance.GetCuredColor(), cured.shirtRenderer.color);
		Assert.StartsWith(facility.GetTotalCured() + "/", Game.Text("CuredText"));
		Assert.Equal(facility.GetTotalCured(), StageStats.instance.healthCenterCured);
		// The build left 1500; treatment costs then draw on it.
		Assert.True(Game.Controller.GetTotalMoney() < 1500);
		// With no capacity left, a sick person who reaches the center is turned away, which the
		// stats count.
		facility.capacity = 0;
		Assert.True(Game.WaitUntil(() => StageStats.instance.noCapacityHealthCenter > 0, 60f));
	}

	[Fact]
	public void OperationalDetailsAndGivingUp()
	{
		var game = new Game();
		game.StartLevel1();
		GridTile tile = game.Build(0);
		// The window takes no click before it first shows.
		game.Run("click GiveUpButton");
		Assert.Equal(TileStatus.HealthFacility, tile.tileStatus);
		Assert.Empty(game.errors);
		game.Touch(tile.transform.position);
		Assert.Equal("Posto de Saúde", Game.Text("Title"));
		game.Run("wait 0.1");
		// The short wait lets the window fill its occupation and cost texts.
		Assert.Equal("0 de 4", Game.Text("Occupation"));
		Assert.Equal("0,00/s", Game.Text("TreatmentCost"));
		// Admitting one patient at 5 per second shows as 1 of 4 and 5,00/s.
		tile.GetOccupantFacility().NormalTreatment(5);
		game.Run("wait 0.1");
		Assert.Equal("1 de 4", Game.Text("Occupation"));
		Assert.Equal("5,00/s", Game.Text("TreatmentCost"));
		game.Run("call OperationalDetailsWindow DisableGiveUp");
		// GameObject.Find skips inactive objects, so a disabled give-up button is not found.
		Assert.Null(GameObject.Find("GiveUpButton"));
		game.Run("call OperationalDetailsWindow EnableGiveUp", "click GiveUpButton", "wait 0.1");
		Assert.Equal(TileStatus.Available, tile.tileStatus);
		// Giving up returns the whole 1500 paid, bringing money back to 3000.
		Assert.Equal(3000, Game.Controller.GetTotalMoney());
		Assert.False(Game.Visible("OperationalDetailsWindow"));
	}

	[Fact]
	public void AmbulancesFetchEmergencies()
	{
		var game = new Game();
		game.StartLevel1();
		GridTile emergency = game.Build(3);
		// One Emergência brings three ambulances, parented to the AmbulanceController.
		Assert.Equal(3, AmbulanceController.instance.transform.childCount);
		game.Run("click PlayButton", "wait 1.5");
		Person person = Game.People().First(p => p.isYoung && p.diseaseType == DiseaseType.Simple);
		// Setting life to 19.9 is expected to bring out an ambulance within 2 seconds.
		person.life = 19.9f;
		Assert.True(Game.WaitUntil(() => Object.FindObjectsOfType<Ambulance>().Length > 0, 2f));
		// A second Emergência, built while an ambulance is out, gets three ambulances of its own.
		game.Run("call MoneyIndicator SetMoney 2000");
		GridTile second = game.Build(3);
		List<Ambulance> ambulances = AmbulanceController.instance.m_ambulances;
		// Six in all, three serving each Emergência through the parent of emergencyServing.
		Assert.Equal(6, ambulances.Count);
		Assert.Equal(3, ambulances.Count(a => a.emergencyServing.parent == emergency.transform));
		Assert.Equal(3, ambulances.Count(a => a.emergencyServing.parent == second.transform));
		Assert.True(Game.WaitUntil(() => person.isTreating, 90f));
		// The fetched person ends at the centre of the first Emergência's collider bounds.
		Assert.Equal(emergency.GetComponent<PolygonCollider2D>().bounds.center, person.transform.position);
		Assert.Empty(game.errors);
	}

	[Fact]
	public void StageOverWhenEveryoneIsResolved()
	{
		var game = new Game();
		game.StartLevel1();
		game.Run("click PlayButton", "wait 1.5");
		// Killing everyone resolves the stage, which then ends as lost.
		foreach (Person person in Game.People()) person.life = 0.1f;
		game.Run("wait 1.5");
		Assert.True(Game.Visible("StageOverWindow"));
		Assert.Equal("O objetivo não foi atingido!", Game.Text("ObjectiveText"));
		Assert.Equal("10/10", Game.Text("TotalDiedText"));
		Assert.Null(GameObject.Find("NextStageButton"));
		Assert.NotNull(GameObject.Find("RepeatStageButton"));
		Assert.True(Game.Playing("StageLoss"));
		// The stage over screen leaves the game paused.
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void NextRepeatJumpAndQuit()
	{
		var game = new Game();
		// Everyone dies in a stage; the pooled people spawn again alive in the stage after it.
		System.Action<int> playAfterDeaths = p_total =>
		{
			// Each round closes the start window and plays 4 seconds, then checks the count and
			// that everyone has more than 50 life.
			game.Run("click StageStartCloseButton", "click PlayButton", "wait 4");
			Assert.Equal(p_total, Game.People().Length);
			Assert.All(Game.People(), p => Assert.True(p.life > 50f));
			foreach (Person person in Game.People()) person.life = 0.1f;
			game.Run("wait 1.5");
		};
		game.StartLevel1();
		game.Build(1);
		game.Run("click PlayButton", "wait 1.5");
		foreach (Person person in Game.People()) person.life = 0.1f;
		game.Run("wait 1.5", "click RepeatStageButton");
		// Repeating restores the starting 3000 and clears the built facility and all people.
		Assert.Equal(3000, Game.Controller.GetTotalMoney());
		Assert.All(Game.Tiles(), t => Assert.NotEqual(TileStatus.HealthFacility, t.tileStatus));
		Assert.Empty(Game.People());
		playAfterDeaths(10);
		game.Run("call GameController NextStage", "wait 0.1");
		// Moving on adds 3000 to the 3000 held.
		Assert.Equal(3000 + 3000, Game.Controller.GetTotalMoney());
		Assert.Equal("Fase 2", Game.Text("StageTitle"));
		// The cured counter is out of 12, the number of people playAfterDeaths then expects.
		Assert.Equal("0/12", Game.Text("CuredText"));
		playAfterDeaths(12);
		game.Run("call GameController JumpStage", "wait 0.1");
		// Jumping replaces LevelGenerator1's clone with LevelGenerator2's.
		Assert.NotNull(GameObject.Find("LevelGenerator2(Clone)"));
		Assert.Null(GameObject.Find("LevelGenerator1(Clone)"));
		Assert.Equal("Fase 3", Game.Text("StageTitle"));
		game.Run("call GameController QuitToMenu", "wait 0.1");
		Assert.Null(GameObject.Find("LevelGenerator2(Clone)"));
	}

	[Fact]
	public void CameraZoomsDragsAndMoves()
	{
		var game = new Game();
		game.StartLevel1();
		Camera camera = Camera.main;
		// Twenty scroll steps with waits zoom the camera in to a size of about 3.
		for (int i = 0; i < 20; i++) game.Run("scroll 1", "wait 0.5");
		Assert.Equal(3f, camera.orthographicSize, 1);
		Vector3 before = camera.transform.position;
		game.Run("drag 50 0");
		// At that zoom a 50-pixel drag along x moves the camera 1 unit the other way.
		Assert.Equal(before.x - 1f, camera.transform.position.x, 3);
		// Dragged past the left edge, the camera can still be dragged back.
		CameraMove cameraMove = Game.Controller.cameraMove;
		// A 600-pixel drag goes past the edge; the 50-pixel drag back is expected to move it the
		// same 1 unit as before.
		cameraMove.MoveCameraByDrag(new Vector2(600, 0));
		before = camera.transform.position;
		cameraMove.MoveCameraByDrag(new Vector2(-50, 0));
		Assert.Equal(before.x + 1f, camera.transform.position.x, 3);
		// A move stopped halfway leaves the camera free to drag.
		game.Run("call MainCamera MoveCameraBack", "wait 3", "call MainCamera MoveCameraTo -78,1,-10", "wait 0.1", "call MainCamera StopMoving");
		before = camera.transform.position;
		game.Run("drag 50 0");
		Assert.Equal(before.x - 1f, camera.transform.position.x, 3);
		game.Run("wait 3", "call MainCamera MoveCameraTo -78,1,-10", "wait 3");
		// Left to finish, a move ends exactly on its target.
		Assert.Equal(new Vector3(-78, 1, -10), camera.transform.position);
		game.Run("call MainCamera CentralizeCameraOnMap", "wait 3");
		Assert.Equal(Game.Controller.GetCurrentLevelGenerator().centralCameraPoint, camera.transform.position);
		// Centralizing also sets the zoom to 6.5.
		Assert.Equal(6.5f, camera.orthographicSize, 2);
		// A tile touched while paused: the camera waits, and moves there once play resumes.
		GridTile tile = Game.FreeTile(false);
		game.Run("click PlayButton", "click PauseButton", "wait 1");
		game.Touch(tile.transform.position);
		game.Run("wait 1", "click PlayButton", "wait 3");
		Vector3 block = tile.transform.parent.parent.position;
		// The camera frames the touched tile at the block's position plus 9.15 and 2.85, at depth
		// -5.
		Assert.Equal(new Vector3(block.x + 9.15f, block.y + 2.85f, -5f), camera.transform.position);
		// Past a left and a bottom limit that lie at positive coordinates, the camera goes back inside them.
		foreach (Transform limit in Game.Controller.GetCurrentLevelGenerator().mapLimits) limit.position += new Vector3(200f, 200f, 0f);
		// The viewport's left and bottom edges, at viewport 0, are compared with the limits' world
		// positions.
		game.Run("call MainCamera MoveCameraTo 110,195,-10", "wait 3", "call MainCamera MoveCameraBack", "wait 3");
		Assert.True(camera.ViewportToWorldPoint(new Vector2(0f, 0.5f)).x > cameraMove.upperLeftLimit.position.x);
		Assert.True(camera.ViewportToWorldPoint(new Vector2(0.5f, 0f)).y > cameraMove.bottomLeftLimit.position.y);
	}

	[Fact]
	public void HudShowsMoneyPointsCountsAndTime()
	{
		var game = new Game();
		game.StartLevel1();
		Assert.Equal("3.000,00", Game.Text("MoneyText"));
		Assert.Equal("0", Game.Text("PointsText"));
		Assert.Equal("0/10", Game.Text("CuredText"));
		game.Run("click PlayButton", "wait 2.2");
		// After 2.2 seconds of play the timer's bar has moved to -2 on x.
		Assert.Equal(-2f, Game.Controller.gameTimer.progressBar.anchoredPosition.x, 3);
		game.Run("call GameController ExtraPoints 25");
		Assert.Equal("25", Game.Text("PointsText"));
	}

	[Fact]
	public void AudioMutesFadesAndPlaysItsSongs()
	{
		var game = new Game();
		game.Run("call AudioController MuteAudio");
		// Muting covers every AudioSource in the scene.
		Assert.All(Object.FindObjectsOfType<AudioSource>(), a => Assert.True(a.mute));
		game.Run("call AudioController UnmuteAudio", "call AudioController PauseVolume");
		Assert.False(Game.Find<AudioSource>("MenuSong").mute);
		// PauseVolume lowers the playing song to 0.2.
		Assert.Equal(0.2f, Game.Find<AudioSource>("PlayingSong").volume);
		game.Run("call AudioController NormalVolume", "call AudioController StartGameRunningAudios", "wait 1");
		Assert.True(Game.Playing("StartGame"));
		// The start sound plays first; the song follows only after it, between 1 and 2.5 seconds
		// after the call.
		Assert.False(Game.Playing("PlayingSong"));
		game.Run("wait 1.5");
		Assert.True(Game.Playing("PlayingSong"));
		game.Run("call AudioController StopGameRunningAudios", "wait 1.5");
		// Stopping takes effect within 1.5 seconds.
		Assert.False(Game.Playing("PlayingSong"));
		game.Run("call AudioController StageOver True");
		Assert.True(Game.Playing("StageVictory"));
	}

	[Fact]
	public void StageStatisticsCountWhatHappens()
	{
		var game = new Game();
		game.StartLevel1();
		game.Build(0);
		game.Run("click PlayButton", "wait 1.5");
		StageStats stats = StageStats.instance;
		// The four disease counters together cover all 10 people.
		Assert.Equal(10, stats.diseaseType1 + stats.diseaseType2 + stats.diseaseType3 + stats.diseaseType4);
		// youngType1 counts young people with the simple disease.
		Assert.Equal(Game.People().Count(p => p.isYoung && p.diseaseType == DiseaseType.Simple), stats.youngType1);
		Assert.True(Game.WaitUntil(() => stats.healthCenterCured > 0, 60f));
		Assert.True(stats.type1Cured + stats.type2Cured > 0);
		Assert.True(stats.type1TreatingCost + stats.type2TreatingCost > 0);
	}

	[Fact]
	public void LevelMakerToolsNameAndLinkThePoints()
	{
		var game = new Game();
		game.StartLevel1();
		// Edit mode runs the level-maker tools as the editor would outside play mode.
		game.Run("editmode on", "call Cross_00_00 OnValidate");
		Transform cross = GameObject.Find("Cross_01_02").transform;
		game.Run("call Cross_01_02 SetCrosswalk");
		SidewalkPoint linked = cross.Find("CrosswalkPoints").GetChild(2).GetComponent<SidewalkPoint>();
		// SetCrosswalk links the third crosswalk point to Block02's fourth clockwise sidewalk
		// point.
		Assert.Same(GameObject.Find("Block02").transform.Find("SidewalkPoints").Find("Clockwise").GetChild(3).GetComponent<SidewalkPoint>(), linked.neighborPoints[0]);
		Assert.Equal("Block01", cross.Find("CrosswalkPoints").GetChild(0).GetComponent<SidewalkPoint>().blockLayerName);
		game.Run("call CrosswalkPointsSet SetNames", "call CrosswalkPointsSet RewriteOldNames");
		Assert.Equal("Block02", Game.Find<SidewalkPoint>("Block02_P1").blockLayerName);
		Assert.Equal("Block01", Game.Find<SidewalkPoint>("Block01_P2").blockLayerName);
		Block block = Game.Controller.GetCurrentLevelGenerator().blockList[1];
		// Renaming the block and running SetBlock renames its tiles, its points and their sorting
		// layer.
		block.GetComponent<BlockSetter>().blockName = "Block05";
		game.Run("call Block02 SetBlock");
		Assert.NotNull(GameObject.Find("GridTile_Block05_T0"));
		Assert.NotNull(GameObject.Find("SidewalkPoint_B05_C0"));
		Assert.Equal("Block05", GameObject.Find("GridTile_Block05_T0").transform.GetChild(0).GetComponent<SpriteRenderer>().sortingLayerName);
		Assert.Empty(game.errors);
	}

	[Fact]
	public void DebugToolsLogAndDraw()
	{
		var game = new Game();
		game.Run("click TutorialButton", "wait 1");
		var pathfinding = Object.FindObjectOfType<AmbulancePathfinding>();
		Assert.Contains("pathfinding", game.log);
		Assert.Same(pathfinding.finalPoint, pathfinding.m_path.Last());
		game.log.Clear();
		game.Run("call AmbulancePathfinding OnDrawGizmos", "call PathDebug OnDrawGizmos", "call CameraBoundaries OnDrawGizmos",
			"call MainCamera OnDrawGizmos", "call CameraGridTest OnDrawGizmos", "call CameraGridTest OnDrawGizmos", "call AmbulancePathfinding OnValidate");
		// Debug.DrawLine logs its own line, so both prefixes are counted; 14 lines are expected
		// from these calls.
		Assert.Equal(1 + 3 + 2 + 4 + 4, game.log.Count(l => l.StartsWith("Gizmos.DrawLine") || l.StartsWith("Debug.DrawLine")));
		// 16 GL.Vertex lines are expected from the same calls.
		Assert.Equal(16, game.log.Count(l => l.StartsWith("GL.Vertex")));
		game.log.Clear();
		game.Run("editmode on", "call SidewalkPoint_B01_C0 OnDrawGizmos", "call SidewalkPoint_B01_C0 OnDrawGizmosSelected", "editmode off");
		// The two gizmo calls are expected to log 2 lines between them.
		Assert.Equal(2, game.log.Count);
		Assert.Equal(1, GameObject.Find("SecondSibling").GetComponent<SiblingIndexDebug>().siblingIndex);
		Assert.Equal(Game.Find<RectTransform>("WalkTo").position, Game.Find<RectTransform>("WalkTestRect").position);
		game.Run("call DebugGameData Show");
		Assert.True(Game.Visible("DebugGameData"));
		game.Run("call DebugGameData Hide");
		Assert.False(Game.Visible("DebugGameData"));
	}

	[Fact]
	public void UIControllerShowsTheHudAndAGroup()
	{
		var game = new Game();
		// The HUD stays hidden until Initialize.
		Assert.False(Game.Visible("HUD"));
		game.Run("call UIController Initialize", "call UIController ShowCanvasGroup DebugGameData");
		Assert.True(Game.Visible("HUD"));
		// Showing a canvas group also makes it take raycasts.
		Assert.True(Game.Find<CanvasGroup>("DebugGameData").blocksRaycasts);
	}
}
