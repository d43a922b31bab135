/*
 * Tracks one health facility's free treatment slots, the costs of treatments under way and its
 * count of cures, mirrors the capacity on a CapacityBar and reports events to StageStats.
 * SetHealthFacilityIndex loads capacity, treated diseases and name from GameData. It must run
 * before SetCapacityBar, which reads the current capacity as the total. Patients arriving through
 * the trigger, or through NormalTreatment, take a slot and add their cost, and TreatmentCompleted
 * gives both back. While any slot is taken, Update keeps replaying a coin animation that is chosen
 * by the share of slots still free.
 */
using UnityEngine;
using System.Collections;

public class HealthFacilityManager : MonoBehaviour {

  public PolygonCollider2D m_collider;
  public bool[] treatedDiseaseTypes;
  public int capacity;

  private int m_healthFacilityIndex;
  private int m_currentTreatmentCost;
  private int m_totalCapacity;
  private string m_healthFacilityName;
  private CapacityBar m_capacityBar;
  public int totalCuredHere;
  private bool m_isShowingCoins;
  private GameObject coinAnimations;

  private void Start() {
    m_collider = GetComponent<PolygonCollider2D>();
    totalCuredHere = 0;
    m_currentTreatmentCost = 0;

    coinAnimations = Instantiate(
      GameController.instance.coinAnimations,
      transform.position,
      Quaternion.identity
    ) as GameObject;

    // Reads the index set by SetHealthFacilityIndex. For index 3 the coins are placed on the first
    // child of the neighbouring horizontal tile instead of on this object.
    if (m_healthFacilityIndex == 3) {
      coinAnimations.transform.parent = transform.parent.GetComponent<GridTile>().horizontalSecondTile.transform.GetChild(0);
      coinAnimations.transform.localPosition = Vector3.zero;
    } else {
      coinAnimations.transform.parent = transform;
    }
  }

  private void Update() {
    // Example: a total of 6 with a capacity of 3 gives 0.5, which is below 1, so coins play. At
    // full capacity the ratio is 1 and nothing plays.
    float resultFromDivision = (float) capacity / m_totalCapacity;
    if (resultFromDivision < 1f && m_isShowingCoins == false) {
      StartCoroutine( ShowCoins( resultFromDivision ) );
    }
  }

  private void OnDestroy() {
    if (m_capacityBar != null) {
      Destroy(m_capacityBar.gameObject);
    }
    Destroy(coinAnimations);
  }

  private IEnumerator ShowCoins(float p_ratio) {
    m_isShowingCoins = true;
    int animationToPlay;
    // The share of free slots picks the child: 0.8 gives child 0, 0.5 gives child 1, and 0.2 gives
    // child 2.
    if (p_ratio >= 0.666f) {
      animationToPlay = 0;
    } else if (p_ratio >= 0.333f) {
      animationToPlay = 1;
    } else {
      animationToPlay = 2;
    }
    coinAnimations.transform.GetChild(animationToPlay).gameObject.SetActive(true);
    yield return new WaitForSeconds(1f);
    coinAnimations.transform.GetChild(animationToPlay).gameObject.SetActive(false);
    // The flag clears one frame after the animation is hidden, so Update can restart it using the
    // ratio at that time.
    yield return null;
    m_isShowingCoins = false;
  }

  public void OnTriggerEnter2D(Collider2D other) {
    Person person = other.GetComponent<Person>();
    if (capacity == 0) {
      // Disease types index the array starting from 1, hence the minus one. A full facility only
      // records a refusal for diseases it treats.
      if (treatedDiseaseTypes[ (int) person.diseaseType - 1 ]) {
        StageStats.instance.NoCapacityAt(m_healthFacilityName);
      }
      return;
    }
    if (treatedDiseaseTypes[ (int) person.diseaseType - 1 ]) {
      // If this object has no PolygonCollider2D, the patient is sent to the first child of the
      // neighbouring horizontal tile instead.
      if (GetComponent<PolygonCollider2D>() != null) {
        person.TreatmentFound(transform);  
      } else {
        person.TreatmentFound(transform.parent.GetComponent<GridTile>().horizontalSecondTile.transform.GetChild(0).transform);
      }
      capacity--;
      // m_capacityBar must already be assigned through SetCapacityBar before any patient arrives
      // or a treatment completes.
      m_capacityBar.UpdateCapacity(capacity);
      m_currentTreatmentCost += person.GetTreatmentCost();
      StageStats.instance.PersonTreatingAt(m_healthFacilityName);
    }
  }

  public void SetHealthFacilityIndex(int p_index) {
    m_healthFacilityIndex = p_index;
    HealthFacilityDetails healthFacilityDetails = GameData.instance.healthFacilities[p_index];
    capacity = healthFacilityDetails.capacity;
    treatedDiseaseTypes = healthFacilityDetails.treatedDiseaseTypes;
    m_healthFacilityName = healthFacilityDetails.facilityName;
    m_totalCapacity = capacity;
  }

  public void TreatmentCompleted(bool p_isEmergencyTreatment, int p_treatmentCost) {
    m_currentTreatmentCost -= p_treatmentCost;
    capacity++;
    // Freeing a slot can let a waiting ambulance call go ahead, so the calls are rechecked before
    // the bar is updated.
    AmbulanceController.instance.CheckAmbulanceCalls();
    m_capacityBar.UpdateCapacity(capacity);
    totalCuredHere++;
    if (p_isEmergencyTreatment) {
      StageStats.instance.EmergencyCured();
    } else {
      StageStats.instance.PersonCuredAt(m_healthFacilityName);
    }
  }

  public void NormalTreatment(int p_treatmentCost) {
    capacity--;
    m_currentTreatmentCost += p_treatmentCost;
    m_capacityBar.UpdateCapacity(capacity);
  }

  public void UpdateCapacity() {
    m_capacityBar.UpdateCapacity(capacity);
  }

  public int GetCapacity() {
    return capacity;
  }

  public int GetIndex() {
    return m_healthFacilityIndex;
  }

  public int GetTotalCured() {
    return totalCuredHere;
  }

  public int GetCurrentTreatmentCost() {
    return m_currentTreatmentCost;
  }

  public string GetName() {
    return m_healthFacilityName;
  }

  public void SetCapacityBar(CapacityBar p_capacityBar) {
    m_capacityBar = p_capacityBar;
    m_capacityBar.SetTotalCapacity(capacity);
    m_capacityBar.UpdateCapacity(capacity);
  }
}
