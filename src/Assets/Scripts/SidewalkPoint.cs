/*
 * Sidewalk node for a walking graph: it holds neighbor links, a layer name and order, a direction
 * flag, a spawn flag and two street points, and exposes the links and layer data through getters.
 * Outside Play mode, with debugPath on, it draws lines to its neighbors and, when selected, small
 * spheres on them; both are green for clockwise and red otherwise.
 */
using UnityEngine;

public class SidewalkPoint : MonoBehaviour {
	public SidewalkPoint[] neighborPoints;
	public string blockLayerName;
	public int orderInLayer;
	public bool clockwise;
	public bool debugPath;
	public bool isSpawnPoint;
	public StreetPoint ambulanceInitialSearchingPoint;
	public StreetPoint ambulanceFinalSearchingPoint;
	
	private void OnDrawGizmosSelected() {
		if(Application.isPlaying)
			return;
		
		if(debugPath && neighborPoints != null){
			foreach(SidewalkPoint point in neighborPoints){
				if(point != null){
					
					if(clockwise)
						Gizmos.color = Color.green;
					else
						Gizmos.color = Color.red;
					
					// A radius of 0.06 world units marks each neighbor.
					Gizmos.DrawWireSphere(point.transform.position, 0.06f);
						
				}
			}
		}
	}
	
	private void OnDrawGizmos() {
		if(Application.isPlaying)
			return;
		
		if(debugPath && neighborPoints != null)
	    {
			foreach(SidewalkPoint point in neighborPoints){
				if(point != null){
					
					if(clockwise)
						Gizmos.color = Color.green;
					else
						Gizmos.color = Color.red;
					
					Gizmos.DrawLine(transform.position, point.transform.position);
						
				}
			}
	    }
	}
	

	
	public string GetBlockLayerName(){
		return blockLayerName;
	}
	
	public int GetOrderInLayer() {
		return orderInLayer;
	}
	
	public SidewalkPoint[] GetNeighborPoints() {
		return neighborPoints;
	}
}
