/*
 * Counts down whole seconds, slides a progress bar left by one equal step each second, and calls
 * GameController.TimeOver at zero.
 */
using System.Collections;
using UnityEngine;

public class GameTimer : MonoBehaviour
{
    public int remainingTime;
    public RectTransform progressBar;

    float m_step;
    Vector2 m_tempPosition;

    public void Reset()
    {
        progressBar.anchoredPosition = Vector2.zero;
    }
    public void StartTimer(int p_timeInSeconds)
    {
        remainingTime = p_timeInSeconds;
        // The step is bar width over seconds: a 300-wide bar over 60 seconds moves 5 units per
        // tick.
        m_step = progressBar.rect.width / remainingTime;
        StartCoroutine(TimerRoutine());
    }

    public void StopTimer()
    {
        // Leaves the bar where it stopped; Reset returns it to zero.
        StopAllCoroutines();
    }

    IEnumerator TimerRoutine()
    {
        while(remainingTime > 0)
        {
            yield return new WaitForSeconds(1);
            remainingTime--;
            m_tempPosition = progressBar.anchoredPosition;
            m_tempPosition.x -= m_step;
            progressBar.anchoredPosition = m_tempPosition;
        }
        GameController.instance.TimeOver();
    }
}
