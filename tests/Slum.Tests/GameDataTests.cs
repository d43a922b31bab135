using UnityEngine;
using Xunit;

public class GameDataTests
{
	[Fact]
	public void LoadsTheLevelTableAndReadsLevelsPastTenAsTen()
	{
		var gameObject = new GameObject("GameData");
		gameObject.SetActive(false);
		var gameData = gameObject.AddComponent<GameData>();
		gameData.youngDiseaseProbability = new int[4];
		gameData.elderDiseaseProbability = new int[4];
		gameObject.SetActive(true);

		gameData.UpdateLevelData(0);
		Assert.Equal(10, gameData.totalPeople);
		Assert.Equal(0.25f, gameData.gridTilesOccupation);
		Assert.Equal(100, gameData.youngProbability + gameData.elderProbability);

		gameData.UpdateLevelData(14);
		Assert.Equal(30, gameData.totalPeople);
		Assert.Equal(new[] { 20, 20, 30, 30 }, gameData.youngDiseaseProbability);
		Object.Destroy(gameObject);
		PlayerLoop.RunFrame(0.02f);
	}
}
