/*
 * Dispatches ambulances to people who need one and queues those it cannot serve yet. Each
 * emergency build binds three ambulance children of this object to that facility. Sending an
 * ambulance lowers m_totalAvailableAmbulances and raises m_ambulancesOut. A return lowers the out
 * count, then either serves the head of the queue or adds the ambulance back to the available
 * count. An ambulance is eligible only when it is not out and its facility's capacity minus the
 * out count across all ambulances is above zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class AmbulanceController : MonoBehaviour
{
	private static AmbulanceController m_instance;

	public GameObject ambulancePrefab;

	public int m_totalAvailableAmbulances;

	private int m_ambulancesOut;

	public List<Ambulance> m_ambulances;

	public List<Person> m_peopleNeedingAmbulance;

	public static AmbulanceController instance
    {
    	get
    	{
    		if(m_instance == null)
    			m_instance = FindObjectOfType<AmbulanceController>();
    		return m_instance;
    	}
    }

	void Start ()
	{
		m_peopleNeedingAmbulance = new List<Person>();
		m_ambulances = new List<Ambulance>();
		m_ambulancesOut = 0; 
	}

	/// <summary>
	/// Ambulance objects stay as children of this object after the list is cleared, so a later
	/// EmergencyBuiltAt reuses them instead of instantiating new ones.
	/// </summary>
	public void Reset()
	{
		m_peopleNeedingAmbulance.Clear();
		foreach(Ambulance ambulance in m_ambulances)
		{
			ambulance.StopMove();
			ambulance.gameObject.SetActive(false);
		}
		m_ambulances.Clear();
		m_totalAvailableAmbulances = 0;
		m_ambulancesOut = 0;
	}

	/// <summary>
	/// Gives the ambulance the person and the search points stored on their sidewalk point, then
	/// activates it; the eligibility checks read the counters changed here.
	/// </summary>
	private void SendAmbulance(Ambulance ambulance, SidewalkPoint p_personPoint, Person p_person)
	{
		ambulance.enabled = true;
		ambulance.initialSearchingPoint = p_personPoint.ambulanceInitialSearchingPoint;
		ambulance.finalSearchingPoint = p_personPoint.ambulanceFinalSearchingPoint;
		ambulance.finalPoint = p_personPoint.ambulanceInitialSearchingPoint;
		ambulance.personToTake = p_person;
		ambulance.gameObject.SetActive(true);
		m_totalAvailableAmbulances--;
		m_ambulancesOut++;
	}

	/// <summary>
	/// Serves at most the first queued person per call; if no ambulance is eligible, that person
	/// stays at the head of the queue.
	/// </summary>
	public void CheckAmbulanceCalls()
	{
		if(m_peopleNeedingAmbulance.Count == 0)
			return;

		Person person = m_peopleNeedingAmbulance[0];
		SidewalkPoint personPoint = person.personWalk.startingPoint;

		foreach(Ambulance ambulance in m_ambulances)
		{	
			if(m_peopleNeedingAmbulance.Count == 0)
				return;
			
			if(ambulance.isOut)
				continue;

			if(ambulance.emergencyServing.transform.parent.GetComponent<GridTile>().GetOccupantFacility().GetCapacity() - m_ambulancesOut <= 0)
				continue;

			SendAmbulance(ambulance, personPoint, person);
			m_peopleNeedingAmbulance.RemoveAt(0);
			return;
		}
	}

	/// <summary>
	/// The delivery point is the centre of the tile's collider bounds, and the treatment point is
	/// the first SidewalkPoint under the tile's grandparent within 1.5 units of it, or null if none
	/// is that close.
	/// </summary>
	public void EmergencyBuiltAt(GridTile p_emergencyGridTile)
	{
		var tilePos = p_emergencyGridTile.transform.GetComponent<PolygonCollider2D>().bounds.center;
		SidewalkPoint treatmentPoint = null;

		foreach(SidewalkPoint point in p_emergencyGridTile.transform.parent.parent.gameObject.GetComponentsInChildren<SidewalkPoint>())
		{
			if(Vector3.Distance(point.transform.position, tilePos) < 1.5f)
			{
				treatmentPoint = point;
				break;
			}
		}

		// New ambulances are made only when every child is already in the list; after Reset, with
		// six children and an empty list, children 0 to 2 are reused.
		if(m_ambulances.Count == transform.childCount)
		{
			var newAmbulance = Instantiate(ambulancePrefab, Vector3.zero, Quaternion.identity) as GameObject;
			newAmbulance.transform.SetParent(transform);

			newAmbulance = Instantiate(ambulancePrefab, Vector3.zero, Quaternion.identity) as GameObject;
			newAmbulance.transform.SetParent(transform);
	
			newAmbulance = Instantiate(ambulancePrefab, Vector3.zero, Quaternion.identity) as GameObject;
			newAmbulance.transform.SetParent(transform);
		}

		int startIndex = m_ambulances.Count;
		for(int i = startIndex; i < startIndex + 3; i++)
		{
			m_ambulances.Add(transform.GetChild(i).GetComponent<Ambulance>());
			m_ambulances[i].pointToDeliverPerson = tilePos;
			m_ambulances[i].personExitPoint = treatmentPoint;
			m_ambulances[i].startingPoint = p_emergencyGridTile.ambulanceSpawnPoint;
			m_ambulances[i].emergencyServing = p_emergencyGridTile.transform.GetChild(0).transform;
		}

		m_totalAvailableAmbulances += 3;

		// One call per new ambulance, since each call dispatches at most one.
		for(int i = 0; i < 3; i++)
			CheckAmbulanceCalls();
	}

	/// <summary>
	/// Sends the first eligible ambulance at once, or queues the person when there are no
	/// ambulances, the available count is zero, or none is eligible.
	/// </summary>
	public void PersonNeedAmbulance(SidewalkPoint p_personPoint, Person p_person)
	{
		if(m_ambulances.Count == 0 || m_totalAvailableAmbulances == 0)
		{
			m_peopleNeedingAmbulance.Add(p_person);
			return;	
		}

		foreach(Ambulance ambulance in m_ambulances)
		{
			if(ambulance.isOut)
				continue;

			if(ambulance.emergencyServing.transform.parent.GetComponent<GridTile>().GetOccupantFacility().GetCapacity() - m_ambulancesOut <= 0)
				continue;					

			SendAmbulance(ambulance, p_personPoint, p_person);
			return;
		}
		m_peopleNeedingAmbulance.Add(p_person);
	}

	public void PersonWaitingAmbulance(Ambulance p_ambulance, SidewalkPoint p_personPoint, Person p_person)
	{
		SendAmbulance(p_ambulance, p_personPoint, p_person);
	}

	public void AmbulanceReturned(Ambulance p_ambulance)
	{
		p_ambulance.gameObject.SetActive(false);
		m_ambulancesOut--;

		// The facility is billed the carried person's treatment cost, and the person is cleared so
		// a later return does not bill again.
		if(p_ambulance.personToTake)
		{
			p_ambulance.emergencyServing.parent.GetComponent<GridTile>().GetOccupantFacility().NormalTreatment(p_ambulance.personToTake.GetTreatmentCost());
			p_ambulance.personToTake = null;
		}

		// With nobody waiting, or no capacity left at this ambulance's facility, the ambulance
		// goes back to the available count; otherwise it is sent straight to the head of the
		// queue.
		if(m_peopleNeedingAmbulance.Count == 0)
		{
			m_totalAvailableAmbulances++;
			return;
		}

		if(p_ambulance.emergencyServing.transform.parent.GetComponent<GridTile>().GetOccupantFacility().GetCapacity() - m_ambulancesOut <= 0)
		{
			m_totalAvailableAmbulances++;
			return;
		}

		Person person = m_peopleNeedingAmbulance[0];
		SidewalkPoint personPoint = person.personWalk.startingPoint;
		SendAmbulance(p_ambulance, personPoint, person);
		m_peopleNeedingAmbulance.RemoveAt(0);
	}

	/// <summary>
	/// Reserves the first eligible ambulance by setting isOut without changing the counters, and
	/// returns null when none qualifies.
	/// </summary>
	public Ambulance GetAvailableAmbulance()
	{
		if(m_ambulances.Count == 0 || m_totalAvailableAmbulances == 0)
			return null;	

		foreach(Ambulance ambulance in m_ambulances)
		{
			if(ambulance.isOut)
				continue;					

			if(ambulance.emergencyServing.transform.parent.GetComponent<GridTile>().GetOccupantFacility().GetCapacity() - m_ambulancesOut <= 0)
				continue;					
			
			ambulance.isOut = true;
			return ambulance;
		}
		return null;
	}

	/// <summary>
	/// Does nothing if the person was not queued.
	/// </summary>
	public void PersonDied(Person p_person)
	{	
		m_peopleNeedingAmbulance.Remove(p_person);
	}
}
