/*
 * Tests the game's rules through a `Game` harness, which most tests build fresh before driving
 * play with scripted commands such as "click", "wait" and "call". The tests cover level-table
 * loading, disease draws, house generation, stage objectives, the timer, the ambulance call queue,
 * tile status, stage repetition and street paths. The state they check lives in shared instances
 * (`GameData.instance`, `AmbulanceController.instance`, `Game.Controller`). A new `Game` is
 * created before those instances are read, so one test's counts, queue or money do not carry into
 * the next.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests
{
	[Fact]
	public void GameDataLoadsTheLevelTableAndReadsLevelsPastTenAsTen()
	{
		var gameObject = new GameObject("GameData");
		// AddComponent on an inactive GameObject defers Awake until SetActive(true), so both
		// four-entry disease arrays are in place before the component first runs.
		gameObject.SetActive(false);
		var gameData = gameObject.AddComponent<GameData>();
		gameData.youngDiseaseProbability = new int[4];
		gameData.elderDiseaseProbability = new int[4];
		gameObject.SetActive(true);

		// The table's dots are decimal points on a machine whose culture writes a comma.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
		// The finally block puts the culture back even if loading throws, so pt-BR never leaks
		// into later tests.
		try { gameData.UpdateLevelData(0); }
		finally { CultureInfo.CurrentCulture = culture; }
		Assert.Equal(10, gameData.totalPeople);
		Assert.Equal(0.25f, gameData.gridTilesOccupation);
		// The young and elder shares are two halves of one whole and must sum to 100.
		Assert.Equal(100, gameData.youngProbability + gameData.elderProbability);
		// Level 14 is past ten, so it must give the same values as level ten: 30 people and
		// disease weights 20, 20, 30, 30.
		gameData.UpdateLevelData(14);
		Assert.Equal(30, gameData.totalPeople);
		Assert.Equal(new[] { 20, 20, 30, 30 }, gameData.youngDiseaseProbability);
		Object.DestroyImmediate(gameObject);
	}

	[Fact]
	public void DiseaseDrawFollowsTheAgeGroupsProbabilities()
	{
		new Game();
		GameData gameData = GameData.instance;
		// Disease types are one-based: all weight on index 2 must always draw type 3.
		gameData.youngDiseaseProbability = new[] { 0, 0, 100, 0 };
		gameData.elderDiseaseProbability = new[] { 50, 0, 0, 50 };
		Assert.All(Enumerable.Range(0, 50), i => Assert.Equal(3, gameData.GetDiseaseType(true)));
		int[] elder = Enumerable.Range(0, 200).Select(i => gameData.GetDiseaseType(false)).ToArray();
		// With weights 50, 0, 0, 50, 200 draws only ever give types 1 and 4, and both appear.
		Assert.Equal(new[] { 1, 4 }, elder.Distinct().OrderBy(d => d));
		gameData.youngDiseaseProbability = new[] { 0, 0, 0, 0 };
		// When every weight is zero, the draw falls back to type 1.
		Assert.Equal(1, gameData.GetDiseaseType(true));
	}

	[Fact]
	public void GeneratedHousesTakeTheLevelsShareOfEachBlock()
	{
		var game = new Game();
		game.StartLevel1();
		LevelGenerator generator = Game.Controller.GetCurrentLevelGenerator();
		// Clearing must leave no Building tile, so the count below sees only what GeneratesLevel
		// placed.
		generator.ClearLevel();
		Assert.DoesNotContain(Game.Tiles(), t => t.tileStatus == TileStatus.Building);
		generator.GeneratesLevel(0.5f);
		// A share of 0.5 is expected to give exactly four building tiles in every block.
		Assert.All(generator.blockList, b => Assert.Equal(4, b.GetComponentsInChildren<GridTile>().Count(t => t.tileStatus == TileStatus.Building)));
	}

	[Fact]
	public void ObjectiveNeedsTheCuredAndFewerDeadThanTheMaximum()
	{
		new Game().StartLevel1();
		Transform somewhere = Camera.main.transform;
		// Of ten people, 6 cured and 4 dead misses the objective.
		for (int i = 0; i < 6; i++) Game.Controller.PersonCured(somewhere, 10);
		for (int i = 0; i < 4; i++) Game.Controller.PersonDied(somewhere, 10);
		Assert.Equal("O objetivo não foi atingido!", Game.Text("ObjectiveText"));

		// A fresh Game resets the cured and dead counts, so 7 cured and 3 dead reaches the
		// objective and shows "7/10".
		new Game().StartLevel1();
		for (int i = 0; i < 7; i++) Game.Controller.PersonCured(Camera.main.transform, 10);
		for (int i = 0; i < 3; i++) Game.Controller.PersonDied(Camera.main.transform, 10);
		Assert.Equal("O objetivo foi atingido!", Game.Text("ObjectiveText"));
		Assert.NotNull(GameObject.Find("NextStageButton"));
		Assert.Equal("7/10", Game.Text("TotalCuredText"));
	}

	[Fact]
	public void TimeRunningOutEndsTheStage()
	{
		var game = new Game();
		game.StartLevel1();
		// The half-second wait lets play start before the remaining time is cut to one second.
		game.Run("click PlayButton", "wait 0.5");
		Game.Controller.gameTimer.remainingTime = 1;
		game.Run("wait 1");
		Assert.True(Game.Visible("StageOverWindow"));
	}

	[Fact]
	public void CallsWaitInAQueueUntilAnAmbulanceIsFree()
	{
		var game = new Game();
		game.StartLevel1();
		game.Run("click PlayButton", "wait 1.5");
		AmbulanceController ambulances = AmbulanceController.instance;
		// Only people whose starting point has a final searching point are picked, so each one can
		// be sent for.
		Person[] people = Game.People().Where(p => p.personWalk.startingPoint.ambulanceFinalSearchingPoint).Take(3).ToArray();
		foreach (Person person in people) ambulances.PersonNeedAmbulance(person.personWalk.startingPoint, person);
		// The queue keeps calls in arrival order.
		Assert.Equal(people, ambulances.m_peopleNeedingAmbulance);
		ambulances.PersonDied(people[1]);
		// A death removes only that person, and the others keep their order.
		Assert.Equal(new[] { people[0], people[2] }, ambulances.m_peopleNeedingAmbulance);
		// At the start of level one no ambulance is free, so every call waits.
		Assert.Null(ambulances.GetAvailableAmbulance());
		// The three ambulances of a new Emergência serve everyone still waiting.
		game.Build(3);
		Assert.Empty(ambulances.m_peopleNeedingAmbulance);
		Person[] taken = Object.FindObjectsOfType<Ambulance>().Select(a => a.personToTake).ToArray();
		Assert.Equal(2, taken.Length);
		Assert.Contains(people[0], taken);
		Assert.Contains(people[2], taken);
	}

	[Fact]
	public void TileStatusFollowsBuildingsAndFacilities()
	{
		var game = new Game();
		game.StartLevel1();
		GridTile tile = Game.FreeTile(true);
		tile.PlaceGenericBuilding(null, BuildingSize.TwoTilesHorizontal);
		Assert.Equal(TileStatus.Building, tile.tileStatus);
		// A two-tile horizontal building marks its second tile as well, and removing it frees
		// both.
		Assert.Equal(TileStatus.Building, tile.horizontalSecondTile.tileStatus);
		tile.RemoveGenericBuilding();
		Assert.Equal(TileStatus.Available, tile.horizontalSecondTile.tileStatus);
		// Two tiles stacked: the vertical second tile is taken and freed with the building or the facility.
		GridTile top = Game.Tiles().First(t => t.verticalMainTile && t.tileStatus == TileStatus.Available &&
			t.verticalSecondTile.tileStatus == TileStatus.Available && t.horizontalSecondTile.tileStatus == TileStatus.Available);
		top.PlaceGenericBuilding(null, BuildingSize.TwoTilesVertical);
		top.RemoveGenericBuilding();
		Assert.Equal(TileStatus.Available, top.verticalSecondTile.tileStatus);
		top.PlaceHealthFacility(null, BuildingSize.TwoTilesVertical, 0);
		Assert.Equal(TileStatus.HealthFacility, top.verticalSecondTile.tileStatus);
		// A vertical facility takes only the vertical second tile and leaves the horizontal
		// neighbour free.
		Assert.Equal(TileStatus.Available, top.horizontalSecondTile.tileStatus);
		Assert.Equal(7, top.GetHealthFacilitySpriteRenderer().sortingOrder);
		top.RemoveHealthFacility();
		// The removal's effects are checked only after a short wait.
		game.Run("wait 0.1");
		Assert.Equal(TileStatus.Available, top.verticalSecondTile.tileStatus);
		Assert.Null(top.verticalSecondTile.transform.GetChild(0).GetComponent<HealthFacilityTrigger>());
		tile.buildingFacilityDefaultOrderLayer = 12;
		tile.SetStatus(TileStatus.Available);
		// With an order layer of 12, asking for Available yields Unavailable, and touching the
		// tile must not open the building menu.
		Assert.Equal(TileStatus.Unavailable, tile.tileStatus);
		game.Touch(tile.transform.position);
		Assert.False(UIController.instance.IsShowingBuildingMenu());
	}

	[Fact]
	public void RepeatingRestoresTheStagesMoneyAndPoints()
	{
		var game = new Game();
		game.StartLevel1();
		game.Run("call GameController NextStage", "wait 0.1");
		game.Build(1);
		game.Run("call GameController ExtraPoints 40", "call GameController RepeatStage");
		// Repeating the stage undoes both the building's cost and the 40 extra points, restoring
		// 6000 money and zero points.
		Assert.Equal(6000, Game.Controller.GetTotalMoney());
		Assert.Equal(0, Game.Controller.pointsIndicator.GetTotalPoints());
	}

	static StreetPoint Street(float p_x, float p_y, int p_pointX, int p_pointY)
	{
		// Builds a street point with a world position, used for distances, and grid coordinates.
		var point = new GameObject("Street").AddComponent<StreetPoint>();
		point.transform.position = new Vector3(p_x, p_y, 0f);
		point.pointX = p_pointX;
		point.pointY = p_pointY;
		return point;
	}

	static List<StreetPoint> AmbulancePath(StreetPoint p_from, StreetPoint p_to)
	{
		var ambulanceObject = new GameObject("Ambulance");
		// The ambulance stays inactive while its path list and endpoints are set, so its start-up
		// sees them; the half-second wait lets it build the path.
		ambulanceObject.SetActive(false);
		ambulanceObject.AddComponent<SpriteRenderer>();
		var ambulance = ambulanceObject.AddComponent<Ambulance>();
		ambulance.m_path = new List<StreetPoint>();
		ambulance.startingPoint = p_from;
		ambulance.initialSearchingPoint = p_to;
		ambulanceObject.SetActive(true);
		Player.Wait(0.5f);
		return ambulance.m_path;
	}

	[Fact]
	public void StreetPathsEndAtTheFinalPointOrWhereTheyWouldGoRound()
	{
		new Game();
		// The fallback's sixth choice steps onto the final point: the path ends there.
		StreetPoint start = Street(0f, 0f, 0, 0), final = Street(1f, 0f, 1, 1), past = Street(1.5f, 0f, 2, 1);
		// The final point lies 1 unit along X, while the Y neighbour is 5 units away; the point
		// past the final one is never entered.
		start.nextPointOnX = final;
		start.nextPointOnY = Street(0f, 5f, 0, 5);
		final.nextPointOnX = past;
		Assert.Equal(new[] { start, final }, AmbulancePath(start, final));

		// The nearest choices lead round a loop away from the final point: the path stops where it would repeat.
		StreetPoint a = Street(0f, 0f, 0, 0), b = Street(0f, 1f, 1, 1), c = Street(1f, 1f, 2, 2), d = Street(1f, 0f, 3, 3);
		StreetPoint exit = Street(-1f, 0f, 50, 50), far = Street(-5f, 0f, 60, 60), goal = Street(-1f, 5f, 100, 100);
		a.nextPointOnX = exit;
		a.nextPointOnY = b;
		b.nextPointOnX = c;
		c.nextPointOnY = d;
		d.nextPointOnX = a;
		exit.nextPointOnX = far;
		far.nextPointOnY = goal;
		// The path closes at a, the first repeated point, rather than going round again.
		Assert.Equal(new[] { a, b, c, d, a }, AmbulancePath(a, goal));
		// AmbulancePathfinding, given the same street graph, must find the same path as the
		// ambulance.
		var pathfinding = new GameObject("AmbulancePathfinding").AddComponent<AmbulancePathfinding>();
		pathfinding.m_path = new List<StreetPoint>();
		pathfinding.startPoint = a;
		pathfinding.finalPoint = goal;
		Player.Wait(0.5f);
		Assert.Equal(new[] { a, b, c, d, a }, pathfinding.m_path);
	}
}
