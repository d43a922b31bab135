/// <summary>
/// Building footprints: one tile, two tiles horizontally or vertically, or three horizontally.
/// </summary>
public enum BuildingSize {
	OneTile = 0,
	TwoTilesHorizontal = 1,
	TwoTilesVertical = 2,
	ThreeTilesHorizontal = 3
}
