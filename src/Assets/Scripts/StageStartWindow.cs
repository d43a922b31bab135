/*
 * Fills the stage intro window from GameData and GameController's formatted money. Start sets the
 * money label and amount once. UpdateData refreshes every field for a level, including the money.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageStartWindow : MonoBehaviour {

	public Text stageTitleText;

	public Text totalPeopleText;

	public Text youngProbability;

	public Text elderProbability;

	public Image[] probabilities;

	public Text curedObjectiveText;

	public Text deadObjectiveText;

	public Text moneyText;

	public Text moneyAmount;

	private void Start () {
		moneyText.text = "Seu caixa inicial é:";
		moneyAmount.text = GameController.instance.GetFormattedTotalMoney();
	}

	public void UpdateData (int p_currentLevel) {

		GameData gameData = GameData.instance;

		// Level index is zero-based, so level 0 displays as "Fase 1".
		stageTitleText.text = "Fase " + (p_currentLevel + 1);

		totalPeopleText.text = gameData.totalPeople.ToString();

		youngProbability.text = gameData.youngProbability + "%";
		elderProbability.text = gameData.elderProbability + "%";

		// Multiplying by 0.005 averages the young and elder percentages and turns them into a 0–1
		// fill; example: 30 and 10 give 40 * 0.005 = 0.2. The first three bars stack on each
		// other's fill; the fourth stands alone.
		probabilities[0].fillAmount = (gameData.youngDiseaseProbability[0] + gameData.elderDiseaseProbability[0]) * 0.005f;
		probabilities[1].fillAmount = probabilities[0].fillAmount + (gameData.youngDiseaseProbability[1] + gameData.elderDiseaseProbability[1]) * 0.005f;
		probabilities[2].fillAmount = probabilities[1].fillAmount + (gameData.youngDiseaseProbability[2] + gameData.elderDiseaseProbability[2]) * 0.005f;
		probabilities[3].fillAmount = (gameData.youngDiseaseProbability[3] + gameData.elderDiseaseProbability[3]) * 0.005f;

		curedObjectiveText.text = gameData.curedObjective.ToString();

		deadObjectiveText.text = gameData.deadObjective.ToString();

		moneyAmount.text = GameController.instance.GetFormattedTotalMoney();

	}

}
