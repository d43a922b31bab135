/*
 * Per-facility settings set in the inspector, which GameData hands out by index from
 * healthFacilities.
 */
using UnityEngine;

public class HealthFacilityDetails : MonoBehaviour {

	public string facilityName;
	public Sprite avatar;
	public int price;
	public BuildingSize buildingSize;
	public int capacity;

	public bool[] treatedDiseaseTypes;

	public Sprite[] treatmentsSprites;
	public string[] treatmentsNames;
}
