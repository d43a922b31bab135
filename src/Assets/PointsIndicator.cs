/*
 * Keeps an integer point total and writes its plain number to the UI text on every set, add or
 * decrease; Awake resets the total to zero without touching the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointsIndicator : MonoBehaviour {

	public Text pointsText;
	private int m_totalPoints;

	void Awake () 
	{
		m_totalPoints = 0;
	}
	
	public void SetTotalPoints(int p_points)
	{
		this.m_totalPoints = p_points;
		pointsText.text = m_totalPoints.ToString();
	}
	
	public void AddPoints(int p_points)
	{
		this.m_totalPoints += p_points;
		pointsText.text = m_totalPoints.ToString();
	}
	
	public void DecreasePoints(int p_points)
	{
		this.m_totalPoints -= p_points;
		pointsText.text = m_totalPoints.ToString();
	}
	
	public int GetTotalPoints()
	{
		return this.m_totalPoints;
	}
}
