/*
 * Component that holds a GUI style and draws no gizmos.
 */
using UnityEngine;

public class Block : MonoBehaviour {
	
	GUIStyle guiStyle;
	
	private void OnDrawGizmos() {
	}
	
}
