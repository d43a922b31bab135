/*
 * Inspector-only holder for sorting layer ID, name, order and layer names.
 */
using UnityEngine;

public class LayerDebug : MonoBehaviour {

	public int sortingLayerID;
	public string sortingLayerName;
	public int sortingOrder;
	public string[] sortingLayers;
	
}
