/*
 * Fills the end-of-stage panel from one SetData call. The objective message and the next-stage
 * button depend on p_objectiveCompleted, while the repeat button is always shown. The cured and
 * died bars and their objective markers are sized as shares of p_totalPerson on a 220-unit scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageOverWindow : MonoBehaviour {

	public Transform repeatStage;
	public Transform nextStage;

	public RectTransform curedFrame;
	public RectTransform curedObjectiveIndicator;
	public Text			 curedObjectiveText;

	public RectTransform diedFrame;
	public RectTransform diedObjectiveIndicator;
	public Text			 diedObjectiveText;

	public Text objectiveText;
	public Text totalCured;
	public Text totalDied;
	public Text totalPoints;

	private Vector2 m_tempSize;

	public void SetData (int p_totalCured, int p_totalPerson, int p_totalDied, bool p_objectiveCompleted, int curedObjective, int deadObjective) {

		if (p_objectiveCompleted) {
			objectiveText.text = "O objetivo foi atingido!";
			repeatStage.gameObject.SetActive(true);
			nextStage.gameObject.SetActive(true);
		} else {
			objectiveText.text = "O objetivo não foi atingido!";
			repeatStage.gameObject.SetActive(true);
			nextStage.gameObject.SetActive(false);
		}

		// Example: 3 cured of 10 gives a 66-unit bar.
		m_tempSize = curedFrame.sizeDelta;
		m_tempSize.x = (float)p_totalCured / p_totalPerson * 220f;
		curedFrame.sizeDelta = m_tempSize;

		m_tempSize = curedObjectiveIndicator.anchoredPosition;
		// The marker sits at the objective's share of 220 plus a 15-unit offset, e.g. objective 5
		// of 10 puts it at x 125.
		m_tempSize.x = (float)curedObjective / p_totalPerson * 220f + 15;
		curedObjectiveIndicator.anchoredPosition = m_tempSize;
		curedObjectiveText.text = "Objetivo(" + curedObjective + ")";

		m_tempSize = diedFrame.sizeDelta;
		m_tempSize.x = (float)p_totalDied / p_totalPerson * 220f;
		diedFrame.sizeDelta = m_tempSize;

		m_tempSize = diedObjectiveIndicator.anchoredPosition;
		m_tempSize.x = (float)deadObjective / p_totalPerson * 220f + 15;
		diedObjectiveIndicator.anchoredPosition = m_tempSize;
		diedObjectiveText.text = "Máximo(" + deadObjective + ")";

		// Totals read as "count/total", e.g. "3/10".
		totalCured.text = p_totalCured + "/" + p_totalPerson;
		totalDied.text = p_totalDied + "/" + p_totalPerson;

	}

}
