/*
 * Run from the component's context menu, it stamps blockName onto a block: it renames the object,
 * moves facility sprites onto the matching sorting layer, rewrites the two-character block number
 * inside child tile and sidewalk-point names, and tags sidewalk and street points with the layer
 * name.
 */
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
			string childName = childGridTile.transform.name;
			// Characters 14 and 15 of each tile name become the last two characters of blockName,
			// so Block07 writes 0 and 7; tile names need at least 16 characters.
			childName = childName.Remove(14, 1);
			childName = childName.Insert(14, this.blockName[this.blockName.Length - 2].ToString());
			childName = childName.Remove(15, 1);
			childName = childName.Insert(15, this.blockName[this.blockName.Length - 1].ToString());
			childGridTile.transform.name = childName;
		}
		foreach (SidewalkPoint childSidewalkPoint in this.GetComponentsInChildren<SidewalkPoint>())
		{
			string childName = childSidewalkPoint.transform.name;
			if(childName.Length > 11)
			{
				childName = childName.Remove(15, 1);
				childName = childName.Insert(15, this.blockName[this.blockName.Length - 2].ToString());
				childName = childName.Remove(16, 1);
				childName = childName.Insert(16, this.blockName[this.blockName.Length - 1].ToString());
				childSidewalkPoint.transform.name = childName;
			}
			childSidewalkPoint.blockLayerName = this.blockName;
		}

		foreach (StreetPoint childStreetPoint in this.GetComponentsInChildren<StreetPoint>())
		{
			childStreetPoint.blockLayerName = this.blockName;
		}
	}
}
