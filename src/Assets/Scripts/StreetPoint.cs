/*
 * Street node data: links to the next point along X and along Y, each with a sorting order, plus
 * grid coordinates, direction flags, a layer name and a preceding point, exposed through getters.
 * Its editor hooks do nothing.
 */
using UnityEngine;

public class StreetPoint : MonoBehaviour {
	
	public StreetPoint nextPointOnX;
	public int orderInLayerX;
	public StreetPoint nextPointOnY;
	public int orderInLayerY;
	public int pointX;
	public int pointY;
	public bool takesUp;
	public bool takesRight;
	
	public string blockLayerName;
	
	public StreetPoint lastPointBefore;
	
	GUIStyle guiStyle;

	private void OnValidate() {
	}
	
	private void OnDrawGizmos() {
	}
	
	private void OnDrawGizmosSelected() {
	
	}
	
	public string GetBlockLayerName(){
		
		return blockLayerName;
		
	}
	
	public int GetOrderInLayerX() {
		
		return orderInLayerX;
		
	}
	
	public int GetOrderInLayerY() {
	
		return orderInLayerY;
	}
}
