/*
 * Shows how many people died out of the total given to SetTotalPerson, as text such as 2/10, and
 * restarts the count when that total is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeathIndicator : MonoBehaviour
{
	public Text deadText;
	private int totalPerson;
	private int totalDead;

	public void SetTotalPerson(int p_totalPerson)
	{
		totalPerson = p_totalPerson;
		totalDead = 0;
		UpdateIndicator();
	}

	public void PersonDied()
	{
		totalDead++;
		UpdateIndicator();
	}

	private void UpdateIndicator()
	{
		deadText.text = totalDead.ToString() + "/" + totalPerson.ToString();
	}
}
