/// <summary>
/// Four tile states, where Available is the default zero value.
/// </summary>
public enum TileStatus {
	Available = 0,
	HealthFacility = 1,
	Unavailable = 2,
	Building = 3
}
