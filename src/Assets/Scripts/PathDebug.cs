/*
 * Draws blue editor lines from this object to each non-null target transform; a null array draws
 * nothing.
 */
using UnityEngine;

public class PathDebug : MonoBehaviour {
	public Transform[] gizmoTargets;

	void OnDrawGizmos(){
		if(gizmoTargets != null){
		    foreach(Transform target in gizmoTargets){
				if(target != null){
					Gizmos.color = Color.blue;
					Gizmos.DrawLine(transform.position, target.position);
				}
			}
	    }
	}
}
