using UnityEngine;

public class BlockSetter : MonoBehaviour 
{
	public string blockName;


	[ContextMenu ("Set Block")]
	private void SetBlock ()
	{
		this.transform.name = this.blockName;
		foreach (SpriteRenderer child in this.GetComponentsInChildren<SpriteRenderer>())
		{
			if(child.transform.name == "BuildingFacility")
			{
				child.sortingLayerName = this.blockName;
			}
		}

		foreach (GridTile childGridTile in this.GetComponentsInChildren<GridTile>())
		{
			string m_name = childGridTile.transform.name;
			m_name = m_name.Remove(14, 1);
			m_name = m_name.Insert(14, this.blockName[this.blockName.Length - 2].ToString());
			m_name = m_name.Remove(15, 1);
			m_name = m_name.Insert(15, this.blockName[this.blockName.Length - 1].ToString());
			childGridTile.transform.name = m_name;
		}
		foreach (SidewalkPoint childSidewalkPoint in this.GetComponentsInChildren<SidewalkPoint>())
		{
			string m_name = childSidewalkPoint.transform.name;
			if(m_name.Length > 11)
			{
				m_name = m_name.Remove(15, 1);
				m_name = m_name.Insert(15, this.blockName[this.blockName.Length - 2].ToString());
				m_name = m_name.Remove(16, 1);
				m_name = m_name.Insert(16, this.blockName[this.blockName.Length - 1].ToString());
				childSidewalkPoint.transform.name = m_name;
			}
			childSidewalkPoint.blockLayerName = this.blockName;
		}

		foreach (StreetPoint childStreetPoint in this.GetComponentsInChildren<StreetPoint>())
		{
			childStreetPoint.blockLayerName = this.blockName;
		}
	}
}
