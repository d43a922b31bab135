/*
 * One cell of a building grid, which can hold a health facility or a generic building on one tile
 * or spread over two. A two-tile building also uses a horizontal or vertical partner tile. Awake
 * caches the SpriteRenderer on child 0, and every placement draws through it, so that child must
 * exist. Most methods read horizontalSecondTile and verticalSecondTile, so both must be assigned.
 * SetStatus changes this tile's status and the partner tiles' availability flags together, and the
 * Remove methods undo the Place methods, also freeing the partner when the building spans two
 * tiles.
 */
using UnityEngine;

public class GridTile : MonoBehaviour {

	private SpriteRenderer m_buildingSpriteRenderer;
	public HealthFacilityManager m_occupantHealthFacility;

	public TileType tileType;

	public TileStatus tileStatus;

	private Color m_color;

	public int buildingFacilityDefaultOrderLayer;

	public bool horizontalMainTile;
	public GridTile horizontalSecondTile;
	public bool horizontalTileAvailable;
	
	public int horizontalTwoTilesLayerOrder;

	public bool verticalMainTile;
	public GridTile verticalSecondTile;
	public bool verticalTileAvailable;

	public int verticalTwoTilesLayerOrder;
	
	public StreetPoint ambulanceSpawnPoint;
	
	private BuildingSize m_buildingSize;

	void Awake()
	{
		m_buildingSpriteRenderer = transform.GetChild(0).GetComponent<SpriteRenderer>();
	}

	void Start () {
	}

	void OnMouseEnter() {
	}

	void OnMouseExit() {
	}
	
	/// <summary>
	/// A partner holding a HealthFacility or Building makes the direction unavailable; any other
	/// status, Unavailable included, counts as available.
	/// </summary>
	public void CheckAvailability(){
		if(horizontalSecondTile.tileStatus == TileStatus.HealthFacility ||
		  horizontalSecondTile.tileStatus == TileStatus.Building)
			horizontalTileAvailable = false;
		else	horizontalTileAvailable = true;
		
		if(verticalSecondTile.tileStatus == TileStatus.HealthFacility ||
		  verticalSecondTile.tileStatus == TileStatus.Building)
			verticalTileAvailable = false;
		else	verticalTileAvailable = true;
	}

	public void PlaceHealthFacility(Sprite p_sprite, 
	BuildingSize p_buildingSize, int p_healthFacilityIndex) {
		
		// The manager is added to child 0, the object the cached renderer belongs to, so the
		// lookup below finds the component just added.
		var healthFacilityGO = m_buildingSpriteRenderer.gameObject;
		healthFacilityGO.AddComponent<HealthFacilityManager>();
		
		m_occupantHealthFacility = transform.GetChild(0).GetComponent<HealthFacilityManager>();
		m_occupantHealthFacility.SetHealthFacilityIndex(p_healthFacilityIndex);
		SetStatus(TileStatus.HealthFacility);
		
		m_buildingSize = p_buildingSize;
		
		switch(m_buildingSize){
		case BuildingSize.OneTile:
			m_buildingSpriteRenderer.sortingOrder = buildingFacilityDefaultOrderLayer;
			if(!horizontalMainTile)
				horizontalSecondTile.horizontalTileAvailable = false;
			if(!verticalMainTile)
				verticalSecondTile.verticalTileAvailable = false;
			break;
		case BuildingSize.TwoTilesHorizontal:
			m_buildingSpriteRenderer.sortingOrder = horizontalTwoTilesLayerOrder;
			// The partner shares the same manager and gets a HealthFacilityTrigger, so both tiles
			// refer to one facility.
			horizontalSecondTile.SetHealthFacility(m_occupantHealthFacility);
			break;
		case BuildingSize.TwoTilesVertical:
			m_buildingSpriteRenderer.sortingOrder = verticalTwoTilesLayerOrder;
			verticalSecondTile.SetHealthFacility(m_occupantHealthFacility);
			break;
		}
		// For index 3, the capacity indicator goes at the horizontal partner's position instead of
		// this tile's.
		if(p_healthFacilityIndex == 3) // index emergency
			UIController.instance.PutCapacityIndicator(horizontalSecondTile.transform.position, m_occupantHealthFacility);
		else
			UIController.instance.PutCapacityIndicator(transform.position, m_occupantHealthFacility);
	}
	
	public void SetHealthFacility(HealthFacilityManager p_healthFacility){
		m_occupantHealthFacility = p_healthFacility;
		
		SetStatus(TileStatus.HealthFacility);
		
		var healthFacilityTrigger = transform.GetChild(0).gameObject.AddComponent<HealthFacilityTrigger>();
		healthFacilityTrigger.SetHealthFacility(p_healthFacility);
	}
	
	public void RemoveHealthFacility(){
		SetStatus(TileStatus.Available);
		// Destroys the HealthFacilityManager component, not the tile's child object.
		Destroy(GetOccupantFacility());
		m_occupantHealthFacility = null;
		horizontalSecondTile.horizontalTileAvailable = true;
	   	verticalSecondTile.verticalTileAvailable = true;
		
		// Only a two-tile building frees its partner and removes the trigger that
		// SetHealthFacility added there.
		if(m_buildingSize == BuildingSize.TwoTilesHorizontal){		
			horizontalSecondTile.SetStatus(TileStatus.Available);
			Destroy(horizontalSecondTile.transform.GetChild(0).GetComponent<HealthFacilityTrigger>());
		}else if(m_buildingSize == BuildingSize.TwoTilesVertical){
			verticalSecondTile.SetStatus(TileStatus.Available);
			Destroy(verticalSecondTile.transform.GetChild(0).GetComponent<HealthFacilityTrigger>());
		}
		
	}

	/// <summary>
	/// The status is assigned first, so the Available branch can override it.
	/// </summary>
	public void SetStatus(TileStatus p_newStatus) {
		tileStatus = p_newStatus;
		
		if(p_newStatus == TileStatus.Available){ 
			
			// With a default order layer of 12, the tile becomes Unavailable instead of Available,
			// but the partner flags and sprite are still reset.
			if(buildingFacilityDefaultOrderLayer == 12)
				tileStatus = TileStatus.Unavailable;
			
			horizontalSecondTile.horizontalTileAvailable = true;
			verticalSecondTile.verticalTileAvailable = true;
			m_buildingSpriteRenderer.sprite = null;	
	
		}else{
			horizontalSecondTile.horizontalTileAvailable = false;
			verticalSecondTile.verticalTileAvailable = false;
		}
	}
	
	public HealthFacilityManager GetOccupantFacility(){
		return m_occupantHealthFacility;
	}
	
	public SpriteRenderer GetHealthFacilitySpriteRenderer(){
		return m_buildingSpriteRenderer;
	}
	
	/// <summary>
	/// A non-main tile whose horizontal partner is available draws a horizontal building through
	/// the partner's renderer. Otherwise the tile uses its own renderer.
	/// </summary>
	public SpriteRenderer GetHorizontalMainSpriteRenderer(){
		if(horizontalMainTile)
			return m_buildingSpriteRenderer;
		else if(horizontalTileAvailable)
			return horizontalSecondTile.GetHealthFacilitySpriteRenderer();
		else
			return m_buildingSpriteRenderer;
	}

	public SpriteRenderer GetVerticalMainSpriteRenderer(){
		if(verticalMainTile)
			return m_buildingSpriteRenderer;
		else if(verticalTileAvailable)
			return verticalSecondTile.GetHealthFacilitySpriteRenderer();
		else
			return m_buildingSpriteRenderer;
	}
	
	public void PlaceGenericBuilding(Sprite p_buildingSprite, BuildingSize p_buildingSize){
		
		m_buildingSize = p_buildingSize;
		
		switch(m_buildingSize){
		case BuildingSize.OneTile:
			m_buildingSpriteRenderer.sprite = p_buildingSprite;
			m_buildingSpriteRenderer.sortingOrder = buildingFacilityDefaultOrderLayer;
			
			if(!horizontalMainTile)
				horizontalSecondTile.horizontalTileAvailable = false;
			if(!verticalMainTile)
				verticalSecondTile.verticalTileAvailable = false;
			break;
		case BuildingSize.TwoTilesHorizontal:
			// This reads horizontalTileAvailable before the line below clears it, which decides
			// whose renderer gets the sprite.
			SpriteRenderer horizontalMainRenderer = GetHorizontalMainSpriteRenderer();
			horizontalMainRenderer.sprite = p_buildingSprite;
			horizontalMainRenderer.sortingOrder = horizontalTwoTilesLayerOrder;
			
			// SetStatus on the partner clears that partner's own partners' availability flags.
			horizontalSecondTile.SetStatus(TileStatus.Building);
			horizontalTileAvailable = false;
			break;
		case BuildingSize.TwoTilesVertical:
			SpriteRenderer verticalMainRenderer = GetVerticalMainSpriteRenderer();
			verticalMainRenderer.sprite = p_buildingSprite;
			verticalMainRenderer.sortingOrder = verticalTwoTilesLayerOrder;
			
			verticalSecondTile.SetStatus(TileStatus.Building);
			verticalTileAvailable = false;
			break;
		}
		
		// Set directly rather than through SetStatus, so the partner flags chosen above are left
		// as they are.
		tileStatus = TileStatus.Building;
	}
	
	/// <summary>
	/// SetStatus(Available) clears the sprite and partner flags, and then this tile's own flags are
	/// restored too. A partner reset through SetStatus also clears the partner's sprite.
	/// </summary>
	public void RemoveGenericBuilding(){
		SetStatus(TileStatus.Available);
		horizontalTileAvailable = true;
		horizontalSecondTile.horizontalTileAvailable = true;
		verticalTileAvailable = true;
		verticalSecondTile.verticalTileAvailable = true;
			
		if(m_buildingSize == BuildingSize.TwoTilesHorizontal){
			horizontalSecondTile.SetStatus(TileStatus.Available);
		}else if(m_buildingSize == BuildingSize.TwoTilesVertical){
			verticalSecondTile.SetStatus(TileStatus.Available);
		}
	}
}
