/*
 * Shows or hides the opening screen through its CanvasGroup, and switches between it and the game
 * behind a black overlay. Each fade raises the overlay alpha by frame time until it is opaque,
 * swaps screens and music while covered, then lowers it again. Input is blocked throughout, and
 * each direction takes about one second.
 */
using System.Collections;
using UnityEngine;

public class OpeningScreen : MonoBehaviour
{
    public CanvasGroup BlackScreen;
    CanvasGroup m_canvasGroup;

    void Awake()
    {
        m_canvasGroup = GetComponent<CanvasGroup>();
    }

    void Start()
    {
        // The game starts on this screen.
        Show();
    }

    IEnumerator FadeToGameScreenRoutine()
    {
        BlackScreen.blocksRaycasts = true;
        while (BlackScreen.alpha < 1.0f)
        {
            BlackScreen.alpha += Time.deltaTime;
            yield return null;
        }
        // The swap happens only once the overlay is fully opaque, so it is never seen.
        Hide();
        AudioController.instance.FadeInBackgroundNoise();
        while (BlackScreen.alpha > 0.0f)
        {
            BlackScreen.alpha -= Time.deltaTime;
            yield return null;
        }
        BlackScreen.blocksRaycasts = false;
        yield return null;
    }

    IEnumerator FadeToOpeningScreenRoutine()
    {
        BlackScreen.blocksRaycasts = true;
        while (BlackScreen.alpha < 1.0f)
        {
            BlackScreen.alpha += Time.deltaTime;
            yield return null;
        }
        Show();
        // Returning to the opening screen also hides the in-game GUI.
        UIController.instance.HideGUI();
        AudioController.instance.FadeInMenuSong();
        while (BlackScreen.alpha > 0.0f)
        {
            BlackScreen.alpha -= Time.deltaTime;
            yield return null;
        }
        BlackScreen.blocksRaycasts = false;
        yield return null;
    }

    void Show()
    {
        m_canvasGroup.alpha = 1;
        m_canvasGroup.interactable = true;
        m_canvasGroup.blocksRaycasts = true;
    }

    void Hide()
    {
        m_canvasGroup.alpha = 0;
        m_canvasGroup.interactable = false;
        m_canvasGroup.blocksRaycasts = false;
    }

    public void FadeToOpeningScreen()
    {
        StartCoroutine(FadeToOpeningScreenRoutine());
    }

    public void FadeToGameScreen()
    {
        StartCoroutine(FadeToGameScreenRoutine());
    }
}
