/*
 * Passes each 2D trigger entry on this object to the HealthFacilityManager given to
 * SetHealthFacility, which must be set before any trigger fires.
 */
using UnityEngine;

public class HealthFacilityTrigger : MonoBehaviour {

  private HealthFacilityManager healthFacilityToTrigger;
  
  public void SetHealthFacility(HealthFacilityManager p_healthFacilityToTrigger) {
    healthFacilityToTrigger = p_healthFacilityToTrigger;
  }

  private void OnTriggerEnter2D(Collider2D other) {
    healthFacilityToTrigger.OnTriggerEnter2D(other);
  }
}
