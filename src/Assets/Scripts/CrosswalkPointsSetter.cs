/*
 * Context-menu tools that rename every transform under this object, including itself, by swapping
 * block identifiers into their names, and then give each matching SidewalkPoint the block it
 * belongs to.
 */
using UnityEngine;

public class CrosswalkPointsSetter : MonoBehaviour {
	public string lowerIndexBlock;
	public string higherIndexBlock;
	public string oldLowerIndexBlock;
	public string oldHigherIndexBlock;
	[ContextMenu("Set Names")]
	private void SetNames()
	{
		foreach (Transform child in GetComponentsInChildren<Transform>()){
			
			child.name = child.name.Replace("LowerIndexBlock", lowerIndexBlock);
			child.name = child.name.Replace("HigherIndexBlock", higherIndexBlock);

			// Names starting with the lower block are checked first; every transform whose name
			// starts with either block must carry a SidewalkPoint, and names matching neither are
			// left untagged.
			if (child.name.StartsWith(lowerIndexBlock)){
				child.GetComponent<SidewalkPoint>().blockLayerName = lowerIndexBlock;
			}
			
			else if (child.name.StartsWith(higherIndexBlock)){
				child.GetComponent<SidewalkPoint>().blockLayerName = higherIndexBlock;
			} 
		}
	}
	
	[ContextMenu("Rewrite Old Names")]
	private void RewriteOldNames()
	{
		foreach (Transform child in GetComponentsInChildren<Transform>()){

			child.name = child.name.Replace(oldLowerIndexBlock, lowerIndexBlock);
			child.name = child.name.Replace(oldHigherIndexBlock, higherIndexBlock);

			if (child.name.StartsWith(lowerIndexBlock)){
				child.GetComponent<SidewalkPoint>().blockLayerName = lowerIndexBlock;
			}
			
			else if (child.name.StartsWith(higherIndexBlock)){
				child.GetComponent<SidewalkPoint>().blockLayerName = higherIndexBlock;
			} 
		}
	}
}
