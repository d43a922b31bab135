/*
 * Steps through a fixed array of tutorial pages inside one CanvasGroup, with only the current page
 * at alpha 1. Start hides everything. Next and Previous stop at the array's ends.
 */
using UnityEngine;

public class TutorialScreens : MonoBehaviour {

	public CanvasGroup[] tutorialScreens;

	private CanvasGroup m_canvasGroup;

	private int m_currentScreen;

	private void Awake () {

		m_canvasGroup = GetComponent<CanvasGroup>();

	}

	private void Start () {
		m_currentScreen = 0;
		HideTutorial();
	}

	public void ShowTutorial () {
		m_canvasGroup.alpha = 1f;
		m_canvasGroup.interactable = true;
		m_canvasGroup.blocksRaycasts = true;
		// Restarts at the first page each time; HideTutorial clears whichever page was current, so
		// no other page stays visible.
		m_currentScreen = 0;
		tutorialScreens[0].alpha = 1f;
	}

	public void HideTutorial () {
		m_canvasGroup.alpha = 0f;
		m_canvasGroup.interactable = false;
		m_canvasGroup.blocksRaycasts = false;
		tutorialScreens[m_currentScreen].alpha = 0;
	}

	public void NextScreen () {
		if (m_currentScreen < tutorialScreens.Length - 1) {
			tutorialScreens[m_currentScreen].alpha = 0f;
			m_currentScreen++;
			tutorialScreens[m_currentScreen].alpha = 1f;
		}
	}

	public void PreviousScreen () {
		if (m_currentScreen > 0) {
			tutorialScreens[m_currentScreen].alpha = 0f;
			m_currentScreen--;
			tutorialScreens[m_currentScreen].alpha = 1f;
		}
	}

}
