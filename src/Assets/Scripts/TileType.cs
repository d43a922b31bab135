/// <summary>
/// Separates ground tiles from street tiles, with Ground as the default zero value.
/// </summary>
public enum TileType {
	Ground = 0,
	Street = 1
}
