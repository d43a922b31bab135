/*
 * Shows how many people were cured out of the total given to SetTotalPerson, as text such as 3/10,
 * and restarts the count when that total is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class CuredIndicator : MonoBehaviour
{
	public Text savedText;
	private int totalPerson;
	private int totalCured;

	public void SetTotalPerson(int p_totalPerson)
	{
		totalPerson = p_totalPerson;
		totalCured = 0;
		UpdateIndicator();
	}

	public void PersonCured()
	{
		totalCured++;
		UpdateIndicator();
	}

	private void UpdateIndicator()
	{
		savedText.text = totalCured.ToString() + "/" + totalPerson.ToString();
	}
}
