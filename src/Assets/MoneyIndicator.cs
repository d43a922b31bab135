/*
 * Holds an integer money total and rewrites a UI text from it after every set, add or decrease,
 * formatting the number through the culture that UIController supplies.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyIndicator : MonoBehaviour
{
	public Text moneyText;
	private int m_totalMoney;

	private void Awake()
	{
		m_totalMoney = 0;

		UpdateMoneyIndicator();
	}
	
	private void Start ()
	{
	}

	public void SetMoney(int p_moneyAmount)
	{
		this.m_totalMoney = p_moneyAmount;
		UpdateMoneyIndicator();
	}
	
	public void AddMoney(int p_moneyAmount)
	{
		this.m_totalMoney += p_moneyAmount;
		
		UpdateMoneyIndicator();
	}
	
	public void DecreaseMoney(int p_moneyAmount)
	{
		this.m_totalMoney -= p_moneyAmount;
		
		UpdateMoneyIndicator();
	}
	
	public int GetTotalMoney()
	{
		return this.m_totalMoney;
	}

	public string GetFormattedTotalMoney()
	{
		return moneyText.text;
	}

	private void UpdateMoneyIndicator()
	{
		// N2 adds digit grouping and two decimals, so under UIController's pt-BR culture a total
		// of 1500 shows as 1.500,00.
		this.moneyText.text = this.m_totalMoney.ToString("N2", UIController.instance.GetCulture());
	}
}
