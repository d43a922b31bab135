/*
 * Central store of level balance data and of disease, facility and indicator settings, reached
 * through a lazily found singleton. Awake parses the gameData text resource into a key-to-values
 * table, UpdateLevelData copies one level's values into public fields, and the getters serve those
 * fields and the inspector-set arrays. GetDiseaseType draws a disease from the per-age percentage
 * tables loaded for the current level.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameData : MonoBehaviour
{
	private static GameData m_instance;
	public static GameData instance
	{
		get
		{
			if(m_instance == null)
			{
				// Looks the component up on first access and caches it; it stays null if none
				// exists in the scene.
				m_instance = GameObject.FindObjectOfType<GameData>();
			}
			return m_instance;
		}
	}
	
	public HealthFacilityDetails[] healthFacilities;

	[System.Serializable]
	public class Diseases
	{
		public DiseaseType type;
		public float decay;
		public int treatmentCost;
		public Color color;
		public int curedPoints;
	}

	public Diseases[] diseasesData;

	public Sprite emergencyIndicator;
	public Sprite terminalIndicator;

	public Dictionary<string, string[]> gameData = new Dictionary<string, string[]>();
	private TextAsset gameDataText;
	public float gridTilesOccupation;
	public int totalPeople;
	public int levelMoney;
	public int youngProbability;
	public int elderProbability;
	public int[] youngDiseaseProbability;
	public int[] elderDiseaseProbability;
	
	public int curedObjective;
	public int deadObjective;
	
	void Awake()
	{
		gameDataText = Resources.Load("gameData") as TextAsset;
		string[] rows = gameDataText.text.Split('\n');
		for (int i = 0; i < rows.Length; i++)
		{
			// Each row is a key followed by one value per level, so a value's index equals its
			// level number; Dictionary.Add throws on a repeated key.
			string[] valuesSplit = rows[i].Split(',');
			string key = valuesSplit[0];
			string[] values = new string[valuesSplit.Length - 1];
			for (int j = 0; j < valuesSplit.Length - 1; j++)
			{
				values[j] = valuesSplit[j + 1];
			}
			gameData.Add(key, values);
		}
	}

	public T GetValue<T>(string p_key, int p_level)
	{
		string[] levelValues;
		gameData.TryGetValue (p_key, out levelValues);
		// Values are parsed with the invariant culture, so decimal points read the same regardless
		// of system locale; a key missing from the table leaves levelValues null.
		return (T) System.Convert.ChangeType(levelValues[p_level], typeof(T), System.Globalization.CultureInfo.InvariantCulture);
	}

	public void UpdateLevelData(int p_level)
	{
		// Levels above 10 reuse level 10's values, so every row needs at least 11 values (indexes
		// 0 to 10).
		if(p_level > 10)
		{
			p_level = 10;
		}
		this.gridTilesOccupation = this.GetValue<float>("occupation", p_level);
		this.totalPeople = this.GetValue<int>("totalPeople", p_level);
		this.levelMoney = this.GetValue<int>("levelMoney", p_level);
		this.youngProbability = this.GetValue<int>("youngProbability", p_level);
		this.elderProbability = this.GetValue<int>("elderProbability", p_level);

		// Both probability arrays must already hold at least four elements, because only their
		// contents are assigned here.
		this.youngDiseaseProbability[0] = this.GetValue<int>("youngDisease1", p_level);
		this.youngDiseaseProbability[1] = this.GetValue<int>("youngDisease2", p_level);
		this.youngDiseaseProbability[2] = this.GetValue<int>("youngDisease3", p_level);
		this.youngDiseaseProbability[3] = this.GetValue<int>("youngDisease4", p_level);

		this.elderDiseaseProbability[0] = this.GetValue<int>("elderDisease1", p_level);
		this.elderDiseaseProbability[1] = this.GetValue<int>("elderDisease2", p_level);
		this.elderDiseaseProbability[2] = this.GetValue<int>("elderDisease3", p_level);
		this.elderDiseaseProbability[3] = this.GetValue<int>("elderDisease4", p_level);

		this.curedObjective = this.GetValue<int>("curedObjective", p_level);
		this.deadObjective = this.GetValue<int>("deadObjective", p_level);
	}

	public HealthFacilityDetails GetHealthFacilityDetails(int p_healthFacilityIndex) {
		return this.healthFacilities [p_healthFacilityIndex];
	}

	public BuildingSize GetBuildingSize(int p_healthFacilityIndex) {
		return this.healthFacilities [p_healthFacilityIndex].buildingSize;
	}

	public Color GetDiseaseColor(DiseaseType p_diseaseType)
	{
		return this.diseasesData[(int)p_diseaseType].color;
	}

	/// <summary>
	/// Entry 0 of diseasesData is the cured state; GetDiseaseType returns 1 to 4, so the disease
	/// entries follow it.
	/// </summary>
	public Color GetCuredColor()
	{
		return this.diseasesData[0].color;
	}

	public float GetDiseaseDecay(int p_diseaseType)
	{
		return this.diseasesData[p_diseaseType].decay;
	}

	public int GetDiseaseType(bool p_isYoung)
	{
		int[] diseaseProbability;
		if (p_isYoung)
		{
			diseaseProbability = this.youngDiseaseProbability;
		}
		else
		{
			diseaseProbability = this.elderDiseaseProbability;
		}

		// Walks the four percentages cumulatively: with 50, 30, 15, 5 and a roll of 85, 85-50=35,
		// 35-30=5, and 5<15 returns 3; a roll beyond their total falls back to 1.
		int rand = Random.Range(0, 100);
		int index = 0;
		if (rand < diseaseProbability[index])
		{
			return index + 1;
		}
		else
		{
			rand -= diseaseProbability[index];
			index += 1;
			if (rand < diseaseProbability[index])
			{
				return index + 1;
			}
			else
			{
				rand -= diseaseProbability[index];
				index += 1;
				if (rand < diseaseProbability[index])
				{
					return index + 1;
				}
				else
				{
					rand -= diseaseProbability[index];
					index += 1;
					if (rand < diseaseProbability[index])
					{
						return index + 1;
					}
				}
			}
		}

		return 1;
	}

	public int GetDiseaseTreatmentCost(int p_diseaseType)
	{
		return this.diseasesData[p_diseaseType].treatmentCost;
	}

	public int GetCuredPoints(int p_diseaseType)
	{
		return this.diseasesData[p_diseaseType].curedPoints;
	}
}
