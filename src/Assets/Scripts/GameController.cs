/*
 * Runs the stage loop of the game. It builds a level from a prefab in LevelGenerators and
 * configures the camera, people spawning and indicators from GameData for the current level, then
 * starts, pauses, ends, repeats or advances stages. Other components call back into it through the
 * static instance: people report cures and deaths, and InputManager forwards grid touches. The
 * counters totalCured and totalDied, the money and points snapshots and m_currentTimeScale are
 * shared across these methods, and each level start resets them. StartTutorial or StartLevel1 must
 * run before StartStage or NextStage, since those two set m_gameData and the current generator.
 */
using UnityEngine;

public class GameController : MonoBehaviour {

  /// <summary>
  /// Cached by the instance getter, which fills it on first access by searching the scene.
  /// </summary>
  private static GameController m_instance;
  public CameraMove cameraMove;
  public InputManager inputManager;
  public GameTimer gameTimer;
  public PeoplePooler peoplePooler;
  public MoneyIndicator moneyIndicator;
  public CuredIndicator curedIndicator;
  public DeathIndicator deathIndicator;
  public PointsIndicator pointsIndicator;
  public StageStartWindow stageStartWindow;
  public StageOverWindow stageOverWindow;
  /// <summary>
  /// Level prefabs indexed by m_currentLevelGeneratorIndex. Index 0 is instantiated for the
  /// tutorial and index 1 for the first real level. Once the last entry is reached,
  /// CheckLevelGenerator keeps it for all further levels.
  /// </summary>
  public Object[] LevelGenerators;
  public Color gridTileSectedColor;
  public GameObject deathAnimation;
  public GameObject curedAnimation;
  public GameObject coinAnimations;

  private BuildingManager m_buildingManager;
  private GridTile m_currentGridTileTouched;
  private LevelGenerator m_currentLevelGenerator;
  /// <summary>
  /// Instantiated copy of the current prefab; it is destroyed on generator switches, on quitting
  /// and when the tutorial is skipped.
  /// </summary>
  private GameObject m_currentLevelGeneratorObject;
  /// <summary>
  /// True from StartStage until the stage is reset. PlayPressed uses it to choose between starting
  /// and unpausing, and StartStage uses it to ignore a second start.
  /// </summary>
  private bool m_isStageActive;
  private bool m_objectiveCompleted;
  private int m_currentLevel;
  private int m_totalPeople;
  /// <summary>
  /// Money and points at the start of the current level; RepeatStage restores the indicators to
  /// these values.
  /// </summary>
  private int m_levelStartTotalMoney;
  private int m_levelStartTotalPoints;
  private int m_currentLevelGeneratorIndex;
  /// <summary>
  /// Number of levels the current generator has served; CheckLevelGenerator swaps to the next
  /// prefab once this reaches 2.
  /// </summary>
  private int m_totalLevelsWithCurrentGenerator;
  private int totalCured;
  private int totalDied;
  /// <summary>
  /// Speed the player chose, 1 or 2. It is kept apart from Time.timeScale so that Unpause can
  /// return from a pause at 0 to the chosen speed.
  /// </summary>
  private float m_currentTimeScale;

  private GameData m_gameData;

  public static GameController instance {
    get {
      if (m_instance == null) {
        m_instance = FindObjectOfType<GameController>();
      }
      return m_instance;
    }
  }

  void Awake() {
    
  }

	// Use this for initialization
	void Start () {
    // BuildingManager is expected on the same GameObject as this controller.
    m_buildingManager = GetComponent<BuildingManager>();
    m_currentTimeScale = 1f;
	}
	
  // -------------------- Tutorial
  public void JumpTutorial() {
    // Tears down the tutorial's people, facilities and level object and resets the timer, then
    // builds level 1 from scratch through StartLevel1.
    peoplePooler.HidePeople();
    m_buildingManager.RemoveHealthFacilities();
    Destroy(m_currentLevelGeneratorObject);

    AudioController.instance.FadeOutPlayingSong();
    

    inputManager.UnlockTouch();
    gameTimer.StopTimer(); 
    gameTimer.Reset();
    StartLevel1();
  }

  // -------------------- In-game
  public void QuitToMenu() {
    m_isStageActive = false;
    // The tutorial generator at index 0 is handed to GuidedTutorialController; any other generator
    // clears its own level before its object is destroyed below.
    if (m_currentLevelGeneratorIndex == 0) {
      GuidedTutorialController.instance.JumpTutorial();
    }
    if (m_currentLevelGeneratorIndex != 0) {
      m_currentLevelGenerator.ClearLevel();
    }
    m_buildingManager.RemoveHealthFacilities();
    peoplePooler.HidePeople();
    // Restores normal speed, since the menu can be reached while the game is paused at 0.
    Time.timeScale = 1f;
    m_currentTimeScale = 1f;
    UIController.instance.PlayButtonAnimation();
    gameTimer.StopTimer();
    gameTimer.Reset();
    Destroy(m_currentLevelGeneratorObject);
  }

  public void StartTutorial() {
    m_currentLevelGeneratorIndex = 0;
    // Every level prefab is placed at x = -80.
    m_currentLevelGeneratorObject = Instantiate( LevelGenerators[m_currentLevelGeneratorIndex], new Vector3(-80f, 0f, 0f), Quaternion.identity) as GameObject;
    m_currentLevelGenerator = m_currentLevelGeneratorObject.GetComponent<LevelGenerator>();
    // Touch stays locked during the tutorial setup until JumpTutorial or NextStage unlocks it.
    inputManager.LockTouch();
    moneyIndicator.SetMoney(0);

    m_levelStartTotalMoney = 60000;
    m_levelStartTotalPoints = 0;
    totalDied = 0;
    totalCured = 0;
    m_currentLevel = 0;
    m_totalLevelsWithCurrentGenerator = 1;
    m_gameData = GameData.instance;
    m_currentLevel = 0;
    m_gameData.UpdateLevelData(m_currentLevel);
    m_totalPeople = m_gameData.totalPeople;

    curedIndicator.SetTotalPerson(m_totalPeople);
    deathIndicator.SetTotalPerson(m_totalPeople);

    cameraMove.SetCameraVariables(
        m_currentLevelGenerator.mapLimits,
        m_currentLevelGenerator.centralCameraPoint,
        m_currentLevelGenerator.maxOrthographicSize
        );
    peoplePooler.SetSpawnPoints(m_currentLevelGenerator.transform);

    stageStartWindow.UpdateData(m_currentLevel);
  }

  public void StartLevel1() {
    Time.timeScale = 1f;
    m_currentTimeScale = 1f;
    m_levelStartTotalMoney = 0;
    // The display is zeroed first and then receives levelMoney below, so it ends at exactly this
    // level's money.
    moneyIndicator.SetMoney(m_levelStartTotalMoney);
    m_levelStartTotalPoints = 0;
    pointsIndicator.SetTotalPoints(m_levelStartTotalPoints);
    totalDied = 0;
    totalCured = 0;
    m_currentLevel = 0;
    m_currentLevelGeneratorIndex = 1;
    m_currentLevelGeneratorObject = Instantiate( LevelGenerators[m_currentLevelGeneratorIndex], new Vector3(-80f, 0f, 0f), Quaternion.identity) as GameObject;
    m_currentLevelGenerator = m_currentLevelGeneratorObject.GetComponent<LevelGenerator>();
    m_totalLevelsWithCurrentGenerator = 1;
    m_gameData = GameData.instance;
    m_currentLevel = 0;
    m_gameData.UpdateLevelData(m_currentLevel);

    moneyIndicator.AddMoney(m_gameData.levelMoney);
    // Snapshot equals the level's money, so RepeatStage restores the same starting amount.
    m_levelStartTotalMoney = m_gameData.levelMoney;
    m_totalPeople = m_gameData.totalPeople;

    curedIndicator.SetTotalPerson(m_totalPeople);
    deathIndicator.SetTotalPerson(m_totalPeople);
    m_isStageActive = false;
    // Unlike StartTutorial, this generates the grid from the level's tile occupation before
    // setting the camera and spawn points.
    SetNewLevelGenerator(m_currentLevelGenerator);
    peoplePooler.SetSpawnPoints(m_currentLevelGenerator.transform);

    stageStartWindow.UpdateData(m_currentLevel);
  }

  public void PlayPressed() {
    if (m_isStageActive) {
      Unpause();
    } else {
      StartStage();
      UIController.instance.PlayButtonAnimation();
    }
  }

  public void PausePressed() {
    // m_currentTimeScale is left unchanged here, so Unpause can restore 1x or 2x.
    cameraMove.LockScroll();
    Time.timeScale = 0f;
  }

  private void Unpause() {
    cameraMove.UnlockScroll();
    Time.timeScale = m_currentTimeScale;
  }

  public void FastForward() {
    Time.timeScale = 2f;
    m_currentTimeScale = 2f;
  }

  public void NormalSpeed() {
    Time.timeScale = 1f;
    m_currentTimeScale = 1f;
  }

  private void StageOver() {
    gameTimer.StopTimer();
    Time.timeScale = 0f;
    // Stores 1 as the chosen speed so the next stage starts at 1x; Time.timeScale itself stays at
    // 0 until the stage is reset.
    m_currentTimeScale = 1f;

    // Deaths are checked first. For example, with deadObjective 3 and curedObjective 5, 3 deaths
    // and 7 cures still fail. Success needs deaths below the dead objective and cures at least the
    // cured objective.
    if (totalDied >= m_gameData.deadObjective) {
      m_objectiveCompleted = false;
    } else if (totalCured >= m_gameData.curedObjective) {
      m_objectiveCompleted = true;
    } else {
      m_objectiveCompleted = false;
    }

    UIController.instance.ShowStageOverWindow();
    AudioController.instance.StageOver(m_objectiveCompleted);
    stageOverWindow.SetData(totalCured, m_totalPeople, totalDied, m_objectiveCompleted, m_gameData.curedObjective, m_gameData.deadObjective);
    // Scroll, drag and touch stay locked until NextStage or RepeatStage unlocks them.
    cameraMove.LockScroll();
    inputManager.LockDrag();
    inputManager.LockTouch();
  }

  private void CheckLevelGenerator() {
    // Trace from index 1 with count 1: the first call raises the count to 2, and the second
    // destroys the object, resets the count to 1 and moves to index 2. As a result, each generator
    // serves two levels until the last one, which is kept.
    if (m_currentLevelGeneratorIndex == LevelGenerators.Length - 1) {
      return;
    } else if (m_totalLevelsWithCurrentGenerator == 2) {
      Destroy(m_currentLevelGeneratorObject);
      m_totalLevelsWithCurrentGenerator = 1;

      // Index 0 is the tutorial, so moving from it skips index 1 and lands on index 2.
      if (m_currentLevelGeneratorIndex == 0) {
        m_currentLevelGeneratorIndex++;
      }

      m_currentLevelGeneratorIndex++;
      m_currentLevelGeneratorObject = Instantiate( LevelGenerators[m_currentLevelGeneratorIndex], new Vector3(-80f, 0f, 0f), Quaternion.identity) as GameObject;
      m_currentLevelGenerator = m_currentLevelGeneratorObject.GetComponent<LevelGenerator>();
    } else {
      m_totalLevelsWithCurrentGenerator++;
    }
  }

  private void SetNewLevelGenerator(LevelGenerator p_levelGenerator) {
    p_levelGenerator.gameObject.SetActive(true);
    // The grid layout comes from m_gameData, so UpdateLevelData must already have run for the
    // level being built.
    p_levelGenerator.GeneratesLevel(m_gameData.gridTilesOccupation);
      cameraMove.SetCameraVariables(
        p_levelGenerator.mapLimits,
        p_levelGenerator.centralCameraPoint,
        p_levelGenerator.maxOrthographicSize
      );
      peoplePooler.SetSpawnPoints(p_levelGenerator.transform);
  }

  public void StartStage() {
    if (m_isStageActive) {
      return;
    }
    peoplePooler.SpawnPeople(m_totalPeople);
    gameTimer.StartTimer(180);
    // Set after spawning, so a repeated PlayPressed unpauses instead of spawning people again.
    m_isStageActive = true;
    cameraMove.UnlockScroll();
    inputManager.UnlockDrag();
  }

  public void NextStage() {
    m_currentLevel++;
    // Level data is updated before the generator check and the grid build, so SetNewLevelGenerator
    // below uses the new level's tile occupation.
    m_gameData.UpdateLevelData(m_currentLevel);
    CheckLevelGenerator();
    m_isStageActive = false;
    AmbulanceController.instance.Reset();
    // Clears the level of whichever generator CheckLevelGenerator left current, which may be a
    // freshly instantiated one.
    m_currentLevelGenerator.ClearLevel();
    m_buildingManager.RemoveHealthFacilities();
    peoplePooler.HidePeople();
    // Money carries over and the level's money is added on top. For example, 500 left plus a
    // levelMoney of 1000 shows 1500, and the snapshot also becomes 1500.
    m_levelStartTotalMoney = moneyIndicator.GetTotalMoney();
    moneyIndicator.AddMoney(m_gameData.levelMoney);
    m_levelStartTotalMoney += m_gameData.levelMoney;
    // Points carry over unchanged; the snapshot is what RepeatStage restores.
    m_levelStartTotalPoints = pointsIndicator.GetTotalPoints();
    m_totalPeople = m_gameData.totalPeople;
    gameTimer.Reset();
    totalDied = 0;
    totalCured = 0;
    curedIndicator.SetTotalPerson(m_totalPeople);
    deathIndicator.SetTotalPerson(m_totalPeople);
    Time.timeScale = 1f;
    m_currentTimeScale = 1f;

    SetNewLevelGenerator(m_currentLevelGenerator);
    peoplePooler.SetSpawnPoints(m_currentLevelGenerator.transform);

    UIController.instance.HideStageOverWindow();
    inputManager.UnlockTouch();

    stageStartWindow.UpdateData(m_currentLevel);
    UIController.instance.ShowStageStartWindow();
  }

  public void RepeatStage() {
    // Keeps the same level data and generator and does not clear the level, so the same grid is
    // reused; only facilities, people, timer and counters are reset.
    m_isStageActive = false;
    UIController.instance.HideStageOverWindow();
    UIController.instance.ShowStageStartWindow();
    peoplePooler.HidePeople();
    cameraMove.UnlockScroll();
    inputManager.UnlockDrag();
    inputManager.UnlockTouch();
    Time.timeScale = 1f;
    m_currentTimeScale = 1f;
    gameTimer.Reset();
    moneyIndicator.SetMoney(m_levelStartTotalMoney);
    pointsIndicator.SetTotalPoints(m_levelStartTotalPoints);
    totalDied = 0;
    totalCured = 0;
    curedIndicator.SetTotalPerson(m_totalPeople);
    deathIndicator.SetTotalPerson(m_totalPeople);
    AmbulanceController.instance.Reset();
    m_buildingManager.RemoveHealthFacilities();
  }

  public void JumpStage() {
    // On the tutorial's first level, skipping also asks the UI to jump the tutorial before
    // advancing.
    if (m_currentLevelGeneratorIndex == 0 && m_currentLevel == 0) {
      UIController.instance.JumpTutorial();
    } 
    if (m_isStageActive) {
      UIController.instance.PlayButtonAnimation();
    }
    gameTimer.StopTimer();
    NextStage();
  }

  public void PlaceHealthFacility() {
    m_buildingManager.ConfirmBuilding();
  }

  public void GiveUpOnFacility(HealthFacilityManager p_facilityManager, int p_price) {
    // The facility is expected to be a child of its GridTile; the price is refunded in full.
    p_facilityManager.transform.parent.GetComponent<GridTile>().RemoveHealthFacility();
    moneyIndicator.AddMoney(p_price);
    UIController.instance.HideOperationalDetailsModal();
  }

  public void GridTouched(Transform p_gridTileTransform) {
    // The touched collider is expected to sit on a GridTile.
    m_currentGridTileTouched = p_gridTileTransform.GetComponent<GridTile>();
    switch (m_currentGridTileTouched.tileStatus) {
      case TileStatus.Available:
        // The camera is centred at a fixed offset from the grid's grandparent transform at z = -5,
        // and scroll and drag are locked while the building menu is open.
        Vector3 gridPosition = m_currentGridTileTouched.transform.parent.parent.position;
        cameraMove.LockScroll();
        cameraMove.MoveCameraTo( new Vector3(gridPosition.x + 9.15f, gridPosition.y + 2.85f, -5f) );
        m_buildingManager.SetGridTileTarget(m_currentGridTileTouched);
        UIController.instance.ShowBuildingMenu();
        inputManager.LockDrag();
        break;
      case TileStatus.Unavailable:
        break;
      case TileStatus.HealthFacility:
        // A touch on a facility tile is ignored while the building menu is open.
        if (UIController.instance.IsShowingBuildingMenu()) { return; }
        Vector3 facilityPosition = m_currentGridTileTouched.GetOccupantFacility().transform.position;
        UIController.instance.ShowOperationalDetailsModal(m_currentGridTileTouched.GetOccupantFacility(), facilityPosition);
        inputManager.UnlockDrag();
        break;
      case TileStatus.Building:
        break;
    }
  }

  public void ClosingTouch() {
    inputManager.UnlockDrag();
    cameraMove.UnlockScroll();
    m_buildingManager.ClosePreview();
    // Clears the selected tile so GetCurrentGridTileTouched returns null until the next touch.
    m_currentGridTileTouched = null;
  }

  public GridTile GetCurrentGridTileTouched() {
    return m_currentGridTileTouched;
  }

  public void MoneySpent(int p_moneyAmount) {
    moneyIndicator.DecreaseMoney(p_moneyAmount);
  }

  public int GetTotalMoney() {
    return moneyIndicator.GetTotalMoney();
  }

  public string GetFormattedTotalMoney() {
    return moneyIndicator.GetFormattedTotalMoney();
  }

  public void PersonCured(Transform p_personTransform, int p_curedPoints) {
    // Spawned 0.78 units above the person and parented to it so it follows the person; it is
    // removed after 2 seconds.
    GameObject cured = Instantiate(curedAnimation, p_personTransform.position + new Vector3(0, 0.78f, 0), Quaternion.identity) as GameObject;
    cured.transform.SetParent(p_personTransform);
    Destroy(cured, 2);

    pointsIndicator.AddPoints(p_curedPoints);
    curedIndicator.PersonCured();
    totalCured++;
    // The stage ends once every person is either cured or dead. For example, with 10 people, 6
    // cures and 4 deaths trigger StageOver.
    if (totalCured + totalDied == m_totalPeople) {
      StageOver();
    }
  }

  public void PersonDied(Transform p_personTransform, int p_curedPoints) {
    // Unlike the cured animation, this one is not parented and stays where the person died.
    GameObject dead = Instantiate(deathAnimation, p_personTransform.position + new Vector3(0, 0.78f, 0), Quaternion.identity) as GameObject;
    Destroy(dead, 2);

    deathIndicator.PersonDied();
    totalDied++;
    if (totalCured + totalDied == m_totalPeople) {
      StageOver();
    }
    // A death costs twice the points a cure would have given. The deduction happens after
    // StageOver has already run.
    pointsIndicator.DecreasePoints(2 * p_curedPoints);
  }

  public void ExtraPoints(int p_points) {
    pointsIndicator.AddPoints(p_points);
  }

  public void TimeOver() {
    StageOver();
  }

  public LevelGenerator GetCurrentLevelGenerator() {
    return m_currentLevelGenerator;
  }
}
