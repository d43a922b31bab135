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

		int[] m_tilesAvailable;
		m_tilesAvailable = new int[this.blockList.Count];

		this.m_indexesList.Clear();

		for (int w = 0; w < this.blockList.Count; w++)
		{
			this.m_indexesList.Add(w);
			m_tilesAvailable[w] = 0;
		}

		int m_tilesToOccupy = Mathf.FloorToInt(this.blockList.Count * 8 * p_occupationPercentage);
		int m_maxTilesPerBlock = Mathf.CeilToInt(p_occupationPercentage * 8);

		for (int i = 0; i < m_tilesToOccupy; i++)
		{
			int m_blockIndex = Random.Range(0, this.m_indexesList.Count);
			int m_blockToPickUp = this.m_indexesList [m_blockIndex];

			this.gridTileList.Clear ();
			foreach (GridTile gridTile in this.blockList[m_blockToPickUp].GetComponentsInChildren<GridTile>())
			{
				this.gridTileList.Add(gridTile);
			}

			this.m_housePlaced = false;
			while (!this.m_housePlaced)
			{
				int m_tileIndex = Random.Range(0, this.gridTileList.Count);
				if (this.gridTileList[m_tileIndex].tileStatus == TileStatus.Available)
				{
					int m_houseIndex = Random.Range(0, this.genericBuildings.Length);
					this.gridTileList[m_tileIndex].CheckAvailability();
					switch (this.genericBuildings[m_houseIndex].buildingSize)
					{
					case BuildingSize.OneTile:
						this.gridTileList[m_tileIndex].PlaceGenericBuilding(this.genericBuildings[m_houseIndex].sprite, this.genericBuildings[m_houseIndex].buildingSize);
						this.m_housePlaced = true;
						m_tilesAvailable[this.m_indexesList[m_blockIndex]]++;
						break;
						
					case BuildingSize.TwoTilesHorizontal:
						if (this.gridTileList[m_tileIndex].horizontalTileAvailable && m_tilesAvailable[this.m_indexesList[m_blockIndex]] + 2 <= m_maxTilesPerBlock)
						{
							this.gridTileList[m_tileIndex].PlaceGenericBuilding(this.genericBuildings[m_houseIndex].sprite, this.genericBuildings[m_houseIndex].buildingSize);
							this.m_housePlaced = true;
							m_tilesAvailable[this.m_indexesList[m_blockIndex]] += 2;
							i++;
						}
						else
						{
							this.m_housePlaced = false;
						}
						break;
						
					case BuildingSize.TwoTilesVertical:
						if (this.gridTileList[m_tileIndex].verticalTileAvailable && m_tilesAvailable[this.m_indexesList[m_blockIndex]] + 2 <= m_maxTilesPerBlock)
						{
							this.gridTileList[m_tileIndex].PlaceGenericBuilding(this.genericBuildings[m_houseIndex].sprite, this.genericBuildings[m_houseIndex].buildingSize);
							this.m_housePlaced = true;
							m_tilesAvailable[this.m_indexesList[m_blockIndex]] += 2;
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
					this.gridTileList.RemoveAt(m_tileIndex);
				}
			}

			if(m_tilesAvailable[this.m_indexesList[m_blockIndex]] >= m_maxTilesPerBlock)
			{
				this.m_indexesList.RemoveAt(m_blockIndex);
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
