/*
 * Spawns a capacity bar under this object and hands its CapacityBar to the facility manager that
 * updates it.
 */
using UnityEngine;

public class CapacityBarsManager : MonoBehaviour
{
    public GameObject capacityBar;

    public void PutNewBarAt(Vector3 p_position, HealthFacilityManager p_healthFacilityManager)
    {
        GameObject newBar = Instantiate(capacityBar, Vector3.zero, Quaternion.identity) as GameObject;
        newBar.transform.SetParent(transform);
        // Positioned before activation so that CapacityBar.OnEnable caches this spot as its
        // anchor.
        newBar.transform.position = p_position;
        newBar.SetActive(true);

        p_healthFacilityManager.SetCapacityBar(newBar.GetComponent<CapacityBar>());
    }
}
