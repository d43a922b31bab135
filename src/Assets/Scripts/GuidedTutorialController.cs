/*
 * Steps a tutorial through an ordered array of message boxes, showing one at a time and starting
 * again from the first box each time the object is enabled. Every advance goes through
 * NextMessage, either directly or from a coroutine that polls game or UI state every frame until a
 * condition holds. Some steps also pause the game through GameController. m_currentMessageIndex is
 * the shared cursor, and JumpTutorial and ResumeGame hide the box it points at and then disable
 * the whole tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

public class GuidedTutorialController : MonoBehaviour {

  private static GuidedTutorialController m_instance;
  public GameObject darkenedArea;
  public GameObject nextMessageClickDetector;
  public Button playButton;
  public GameObject[] messageBoxes;
  private int m_currentMessageIndex;

  /// <summary>
  /// Finds the scene's controller on first access and caches it. If none exists the field stays
  /// null and the search runs again on the next access.
  /// </summary>
  public static GuidedTutorialController instance {
    get {
      if (m_instance == null) {
        m_instance = FindObjectOfType<GuidedTutorialController>();    
      }
      return m_instance;
    }
  }

  public void OnEnable() {
    m_currentMessageIndex = 0;
    messageBoxes[m_currentMessageIndex].SetActive(true);
  }

  public void NextMessage() {
    messageBoxes[m_currentMessageIndex].SetActive(false);
    // On the last box the index does not move, so later calls only hide that box again and nothing
    // new appears.
    if (messageBoxes.Length - 1 != m_currentMessageIndex) {
      m_currentMessageIndex++;
      messageBoxes[m_currentMessageIndex].SetActive(true);
    }
  }

  public void ToggleClickDetector(bool p_state) {
    nextMessageClickDetector.SetActive(p_state);
  }

  public void AddPlayButtonListener() {
    playButton.onClick.AddListener(PlayButtonClicked);
  }

  /// <summary>
  /// Listeners are cleared first so that a second click during the two-second wait cannot start
  /// another routine.
  /// </summary>
  private void PlayButtonClicked() {
    playButton.onClick.RemoveAllListeners();
    StartCoroutine( PlayButtonClickedRoutine() );
  }

  private IEnumerator PlayButtonClickedRoutine() {
    yield return new WaitForSeconds(2f);
    NextMessage();
    GameController.instance.PausePressed();
  }

  public void JumpTutorial() {
    playButton.onClick.RemoveAllListeners();
    // Stops any running polling routine so it cannot advance messages after the tutorial has been
    // hidden.
    StopAllCoroutines();
    messageBoxes[m_currentMessageIndex].SetActive(false);
    gameObject.SetActive(false);
    GameController.instance.JumpTutorial();
  }

  public void ResumeGame() {
    GameController.instance.PlayPressed();
    messageBoxes[m_currentMessageIndex].SetActive(false);
    gameObject.SetActive(false);
  }

  public void WaitForBuildingMenuToOpen() {
    StartCoroutine( WaitForBuildingMenuToOpenRoutine() );
  }

  private IEnumerator WaitForBuildingMenuToOpenRoutine() {
    while(UIController.instance.IsShowingBuildingMenu() == false) {
      yield return null;
    }
    NextMessage();
    yield return null;
  }

  public void WaitForPlayerToBuildPharmacy() {
    StartCoroutine( WaitForPlayerToBuildPharmacyRoutine() );
  }

  public IEnumerator WaitForPlayerToBuildPharmacyRoutine() {
    // Advances as soon as the total differs from 3000 in either direction.
    while(GameController.instance.moneyIndicator.GetTotalMoney() == 3000) {
      yield return null;
    }
    NextMessage();
    yield return null;
  }

  public void WaitForOperationalDetailsToOpen() {
    StartCoroutine( WaitForOperationalDetailsToOpenRoutine() );
  }

  private IEnumerator WaitForOperationalDetailsToOpenRoutine() {
    while(UIController.instance.IsShowingWindow() == false) {
      yield return null;
    }
    NextMessage();
    yield return null;
  }

  public void WaitForOperationalDetailsToClose() {
    StartCoroutine( WaitForOperationalDetailsToCloseRoutine() );
  }

  private IEnumerator WaitForOperationalDetailsToCloseRoutine() {
    while(UIController.instance.IsShowingWindow() == true) {
      yield return null;
    }
    NextMessage();
    yield return null;
  }
  
  public void WaitForTimer() {
    StartCoroutine( WaitForTimerRoutine() );
  }

  private IEnumerator WaitForTimerRoutine() {
    // Advances once the remaining time reaches 160 or less, then pauses the game.
    while(GameController.instance.gameTimer.remainingTime > 160) {
      yield return null;
    }
    NextMessage();
    GameController.instance.PausePressed();
  }

}
