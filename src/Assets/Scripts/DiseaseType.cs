/// <summary>
/// Disease states with explicit values, from Cured at zero to Emergency at five.
/// </summary>
public enum DiseaseType {
	Cured = 0,
	Simple = 1,
	Average = 2,
	Serious = 3,
	VerySerious = 4,
	Emergency = 5
}
