/*
 * Spawns pedestrians one every tenth of a second from two pools of reusable children, young and
 * elder, picking the kind by GameData's young probability. Each person is placed on a random
 * unused spawn point, given a disease with its decay and cure points, activated and counted in
 * StageStats. SetSpawnPoints has to run before spawning so the point list and the level root are
 * set. HidePeople stops any spawn still running and deactivates every person the last run used,
 * leaving them in their pools for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PeoplePooler : MonoBehaviour 
{
	public GameObject[] PeoplePrefabs;
	public Transform youngsPool;
	public Transform eldersPool;
	public List<SidewalkPoint> m_notUsedSpawnPoints;

	public int totalPeopleToSpawn;

	private GameData m_gameData;

	private bool m_hasSpawned;
	private int totalYoungs;
	private int totalElders;

	private Transform m_levelGenerator;

	void Start () 
	{
		m_gameData = GameData.instance;
		totalYoungs = 0;
		totalElders = 0;
	}

	public void SpawnPeople(int p_totalPeopleToSpawn)
	{
		StartCoroutine (SpawnPeopleRoutine(p_totalPeopleToSpawn));
	}

	private IEnumerator SpawnPeopleRoutine (int p_totalPeopleToSpawn)
	{
		// The counters restart each run, so pooled children are reused from index 0; they also
		// tell HidePeople how many children of each pool were used.
		totalYoungs = 0;
		totalElders = 0;
		for (int i = 0; i < p_totalPeopleToSpawn; i++)
		{
			GameObject newPerson;
			bool isYoung;
			if (Random.Range (0, 100) < m_gameData.youngProbability) 
			{
				// While the pool has more children than this run has used, the next child is
				// reused. Otherwise two prefabs are instantiated into the pool: the first becomes
				// the child at index totalYoungs and is used now, and the second sits at the next
				// index for a later request.
				if (youngsPool.childCount != totalYoungs)
				{
					newPerson = youngsPool.GetChild (totalYoungs).gameObject;
				}
				else
				{
					newPerson = Instantiate (PeoplePrefabs [0]) as GameObject;
					newPerson.transform.parent = youngsPool;
		
					GameObject anotherPerson = Instantiate (PeoplePrefabs [1]) as GameObject;
					anotherPerson.transform.parent = youngsPool;
				}

				totalYoungs++;
				isYoung = true;
			} 
			else 
			{
				if (eldersPool.childCount != totalElders)
				{
					newPerson = eldersPool.GetChild (totalElders).gameObject;
				}
				else
				{
					newPerson = Instantiate (PeoplePrefabs [2]) as GameObject;
					newPerson.transform.parent = eldersPool;
	
					GameObject anotherPerson = Instantiate (PeoplePrefabs [3]) as GameObject;
					anotherPerson.transform.parent = eldersPool;
				}

				totalElders++;
				isYoung = false;
			}
			// Once every point has been taken, the list is refilled from the level's spawn points,
			// so a point repeats only after all the others have been used.
			if (this.m_notUsedSpawnPoints.Count == 0)
			{
				foreach (SidewalkPoint sidewalkPoint in this.m_levelGenerator.GetComponentsInChildren< SidewalkPoint >())
				{
					if (sidewalkPoint.isSpawnPoint)
					{
						this.m_notUsedSpawnPoints.Add(sidewalkPoint);
					}
				}
			}
			int spawnPointIndex = UnityEngine.Random.Range(0, this.m_notUsedSpawnPoints.Count);
			newPerson.GetComponent<PersonWalk>().startingPoint = this.m_notUsedSpawnPoints[spawnPointIndex];
			// Removing the chosen point keeps two people in the same cycle from starting at the
			// same place.
			this.m_notUsedSpawnPoints.RemoveAt(spawnPointIndex);
			int diseaseType = m_gameData.GetDiseaseType (isYoung);
			newPerson.GetComponent<Person>().SetDisease (diseaseType, m_gameData.GetDiseaseDecay(diseaseType), m_gameData.GetCuredPoints(diseaseType));
			newPerson.SetActive(true);

			// for stats
			if (isYoung)
			{
				StageStats.instance.NewYoung (diseaseType);
			} 
			else 
			{
				StageStats.instance.NewElder (diseaseType);
			}

			yield return new WaitForSeconds (0.1f);
		}

		this.totalPeopleToSpawn = p_totalPeopleToSpawn;
	}

	public void HidePeople()
	{
		StopAllCoroutines ();

		for (int i = 0; i < totalYoungs; i++) 
		{
			Transform child = youngsPool.GetChild (i);
			child.gameObject.SetActive (false);
			// The Animator is enabled again while the person is hidden, so a reused person
			// animates when it is next activated.
			child.GetComponent<Animator>().enabled = true;
		}
		for (int i = 0; i < totalElders; i++) 
		{
			Transform child = eldersPool.GetChild (i);
			child.gameObject.SetActive (false);
			child.GetComponent<Animator>().enabled = true;
		}
	}

	public void SetSpawnPoints(Transform p_levelGenerator)
	{
		// Clears the previous level's leftover points before collecting this level's spawn points.
		this.m_notUsedSpawnPoints.Clear ();
		m_levelGenerator = p_levelGenerator;
		foreach (SidewalkPoint sidewalkPoint in m_levelGenerator.GetComponentsInChildren< SidewalkPoint >())
		{
			if (sidewalkPoint.isSpawnPoint)
			{
				this.m_notUsedSpawnPoints.Add(sidewalkPoint);
			}
		}
	}
}
