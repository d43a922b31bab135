/*
 * Scatters randomly chosen generic buildings over the tiles of the Block components under this
 * object, and can remove them again. Awake gathers the blocks once. GeneratesLevel then repeatedly
 * draws a block from the pool of those still under their cap, draws tiles inside it until one
 * takes a random building, and counts placements per block in a local array. gridTileList is
 * scratch storage that is refilled for each draw and cleared at the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelGenerator : MonoBehaviour 
{
	[System.Serializable]
	public class GenericBuilding
	{
		public Sprite sprite;
		public BuildingSize buildingSize;
	}

	public GenericBuilding[] genericBuildings;
	public List<Block> blockList;
	public List<GridTile> gridTileList;
	public Transform[] mapLimits;
	public Vector3 centralCameraPoint;
	public float maxOrthographicSize;
	public Color cameraBackgroundColor;

	private bool m_housePlaced = false;
	private List<int> m_indexesList;

	private void Awake()
	{
		foreach (Block block in base.GetComponentsInChildren<Block>())
		{
			this.blockList.Add(block);
		}
		this.m_indexesList = new List<int>();
	}
	
	public void GeneratesLevel(float p_occupationPercentage)
	{
		Camera.main.backgroundColor = cameraBackgroundColor;

		int[] tilesOccupied;
		tilesOccupied = new int[this.blockList.Count];

		this.m_indexesList.Clear();

		for (int w = 0; w < this.blockList.Count; w++)
		{
			this.m_indexesList.Add(w);
			tilesOccupied[w] = 0;
		}

		// The total tile target and the per-block cap both scale with the occupation fraction; for
		// example, 3 blocks at 0.5 give floor(3*8*0.5)=12 tiles in total and ceil(0.5*8)=4 per
		// block.
		int tilesToOccupy = Mathf.FloorToInt(this.blockList.Count * 8 * p_occupationPercentage);
		int maxTilesPerBlock = Mathf.CeilToInt(p_occupationPercentage * 8);

		for (int i = 0; i < tilesToOccupy; i++)
		{
			int blockIndex = Random.Range(0, this.m_indexesList.Count);
			int blockToPickUp = this.m_indexesList [blockIndex];

			this.gridTileList.Clear ();
			foreach (GridTile gridTile in this.blockList[blockToPickUp].GetComponentsInChildren<GridTile>())
			{
				this.gridTileList.Add(gridTile);
			}

			this.m_housePlaced = false;
			// Redraws within the chosen block until something is placed; tiles that are not
			// Available are removed from the candidates, while a two-tile building that does not
			// fit keeps the tile and just redraws.
			while (!this.m_housePlaced)
			{
				int tileIndex = Random.Range(0, this.gridTileList.Count);
				if (this.gridTileList[tileIndex].tileStatus == TileStatus.Available)
				{
					int houseIndex = Random.Range(0, this.genericBuildings.Length);
					this.gridTileList[tileIndex].CheckAvailability();
					switch (this.genericBuildings[houseIndex].buildingSize)
					{
					case BuildingSize.OneTile:
						this.gridTileList[tileIndex].PlaceGenericBuilding(this.genericBuildings[houseIndex].sprite, this.genericBuildings[houseIndex].buildingSize);
						this.m_housePlaced = true;
						tilesOccupied[this.m_indexesList[blockIndex]]++;
						break;
						
					case BuildingSize.TwoTilesHorizontal:
						if (this.gridTileList[tileIndex].horizontalTileAvailable && tilesOccupied[this.m_indexesList[blockIndex]] + 2 <= maxTilesPerBlock)
						{
							this.gridTileList[tileIndex].PlaceGenericBuilding(this.genericBuildings[houseIndex].sprite, this.genericBuildings[houseIndex].buildingSize);
							this.m_housePlaced = true;
							tilesOccupied[this.m_indexesList[blockIndex]] += 2;
							// A two-tile building advances the loop counter once more, so it
							// counts as two of tilesToOccupy.
							i++;
						}
						else
						{
							this.m_housePlaced = false;
						}
						break;
						
					case BuildingSize.TwoTilesVertical:
						if (this.gridTileList[tileIndex].verticalTileAvailable && tilesOccupied[this.m_indexesList[blockIndex]] + 2 <= maxTilesPerBlock)
						{
							this.gridTileList[tileIndex].PlaceGenericBuilding(this.genericBuildings[houseIndex].sprite, this.genericBuildings[houseIndex].buildingSize);
							this.m_housePlaced = true;
							tilesOccupied[this.m_indexesList[blockIndex]] += 2;
							i++;
						}
						else
						{
							this.m_housePlaced = false;
						}
						break;
					}
				}
				else
				{
					this.gridTileList.RemoveAt(tileIndex);
				}
			}

			// Once a block reaches the cap it leaves the pool, so later draws only pick blocks
			// with room left.
			if(tilesOccupied[this.m_indexesList[blockIndex]] >= maxTilesPerBlock)
			{
				this.m_indexesList.RemoveAt(blockIndex);
			}
		}

		this.gridTileList.Clear ();
	}

	public void ClearLevel()
	{
		for (int i = 0; i < this.blockList.Count; i++)
		{
			foreach(GridTile gridTile in this.blockList[i].GetComponentsInChildren<GridTile>())
			{
				if(gridTile.tileStatus == TileStatus.Building)
				{
					gridTile.RemoveGenericBuilding();
				}
			}
		}
	}
}
