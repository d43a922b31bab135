/*
 * Lets the player preview and place a health facility on a chosen grid tile. SetGridTileTarget
 * picks the tile and shows a placeholder sprite, SelectedFacility stores the facility index, and
 * PreviewBuilding draws a translucent sprite on one of two renderers. ConfirmBuilding places the
 * facility and charges its price, and for index 3 it sets up ambulances; ClosePreview cancels.
 * Placed tiles are kept so RemoveHealthFacilities can clear them all.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingManager : MonoBehaviour
{
    public Sprite[] healthFacilitiesSprites;
    public Sprite dummyBuilding;
    public List<GridTile> placedFacilities;
    private GridTile m_tileTarget;
    private SpriteRenderer m_targetTileRenderer;
    private SpriteRenderer m_mainTileRenderer;
    /// <summary>
    /// Minus one means no facility has been selected for the current tile.
    /// </summary>
    private int m_healthFacilityIndex = -1;

    /// <summary>
    /// Clears the sprites and tints on the previous target before switching, so only one tile shows
    /// a preview.
    /// </summary>
    public void SetGridTileTarget (GridTile p_tileTarget)
    {
        if(m_tileTarget != null)
        {
            m_targetTileRenderer.color = Color.white;
            m_targetTileRenderer.sprite = null;

            m_mainTileRenderer.color = Color.white;
            m_mainTileRenderer.sprite = null;
        }

        m_tileTarget = p_tileTarget;
        m_tileTarget.CheckAvailability();

        m_targetTileRenderer = m_tileTarget.GetHealthFacilitySpriteRenderer();
        m_targetTileRenderer.sprite = dummyBuilding;

        m_mainTileRenderer = p_tileTarget.GetHorizontalMainSpriteRenderer();
    }

    /// <summary>
    /// A one-tile facility is drawn on the tile's facility renderer and a larger one on its
    /// horizontal renderer, each at about two-thirds opacity. The other renderer is emptied so only
    /// one preview shows, and a red tint marks a larger facility when horizontalTileAvailable is
    /// false.
    /// </summary>
    public void PreviewBuilding(int p_healthFacilityIndex)
    {
        if(m_tileTarget == null)
            return;

        if(GameData.instance.GetBuildingSize(p_healthFacilityIndex) == BuildingSize.OneTile)
        {
            m_mainTileRenderer.sprite = null;
            m_targetTileRenderer.sprite = healthFacilitiesSprites[p_healthFacilityIndex];

            m_targetTileRenderer.color = new Color(1, 1, 1, .666f);
        }
        else
        {
            m_targetTileRenderer.sprite = null;
            m_mainTileRenderer.sprite = healthFacilitiesSprites[p_healthFacilityIndex];

            if(m_tileTarget.horizontalTileAvailable)
                m_mainTileRenderer.color = new Color(1, 1, 1, .666f);
            else
                m_mainTileRenderer.color = new Color(1, 0, 0, .666f);
        }
    }

    /// <summary>
    /// Returns to the selected facility's preview if one is chosen, otherwise to the placeholder.
    /// </summary>
    public void EndPreview()
    {
        if(m_tileTarget == null)
            return;
        if(m_healthFacilityIndex != -1)
        {
            PreviewBuilding(m_healthFacilityIndex);
            return;
        }
        m_mainTileRenderer.color = Color.white;
        m_mainTileRenderer.sprite = null;
        m_targetTileRenderer.color = Color.white;
        m_targetTileRenderer.sprite = dummyBuilding;
    }

    public void ClosePreview()
    {
        if(m_tileTarget == null)
            return;
        m_targetTileRenderer.color = Color.white;
        m_targetTileRenderer.sprite = null;

        m_mainTileRenderer.color = Color.white;
        m_mainTileRenderer.sprite = null;

        m_tileTarget = null;
    }

    public void SelectedFacility(int p_healthFacilityIndex)
    {
        m_healthFacilityIndex = p_healthFacilityIndex;
    }

    public void ConfirmBuilding()
    {
        if(m_tileTarget == null)
            return;

        m_targetTileRenderer.color = Color.white;
        m_mainTileRenderer.color = Color.white;

        // The target renderer still holds a sprite after a one-tile preview or with only the
        // placeholder shown. It is null after a larger preview, which is then placed on
        // horizontalSecondTile.
        if(m_targetTileRenderer.sprite != null)
        {
            m_tileTarget.PlaceHealthFacility(healthFacilitiesSprites[m_healthFacilityIndex],
                GameData.instance.GetBuildingSize(m_healthFacilityIndex), m_healthFacilityIndex);

            HealthFacilityPlacedAt(m_tileTarget);
        }
        else
        {
            m_tileTarget.horizontalSecondTile.PlaceHealthFacility(healthFacilitiesSprites[m_healthFacilityIndex],
                GameData.instance.GetBuildingSize(m_healthFacilityIndex), m_healthFacilityIndex);

            HealthFacilityPlacedAt(m_tileTarget.horizontalSecondTile);
        }

        StageStats.instance.FacilityBuilt(m_healthFacilityIndex, GameData.instance.healthFacilities[m_healthFacilityIndex].price);
        GameController.instance.MoneySpent(GameData.instance.healthFacilities[m_healthFacilityIndex].price);

        if(m_healthFacilityIndex == 3) //Emergency
            AmbulanceController.instance.EmergencyBuiltAt(m_tileTarget);
        
        m_healthFacilityIndex = -1;
        m_targetTileRenderer = null;

        m_tileTarget = null;
    }

    public void HealthFacilityPlacedAt(GridTile p_gridTile)
    {
        placedFacilities.Add(p_gridTile);
    }

    /// <summary>
    /// Clears each placed tile, then empties the list so the same tiles are not cleared again.
    /// </summary>
    public void RemoveHealthFacilities()
    {
        foreach(GridTile gridTile in placedFacilities)
            gridTile.RemoveHealthFacility();

        placedFacilities.Clear();
    }
}
