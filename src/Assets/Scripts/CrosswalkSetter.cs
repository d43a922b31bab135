/*
 * Keeps a crosswalk object's name and points in step with the two blocks it joins. OnValidate
 * copies characters 5 and 6 of each source's name into positions 6–7 (lower) and 9–10 (higher) of
 * this object's own name, and turns on gizmos for its child points. The "Set Crosswalk" context
 * menu action reads those positions back to tag and rename the child points. It then links four
 * end points to sidewalk points in the two sources, so the sources must be assigned and the name
 * updated before it runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrosswalkSetter : MonoBehaviour {
	public Transform lowerSource;
	public Transform higherSource;
	
	private void OnValidate(){
		if(lowerSource != null && higherSource != null){
			
			// Each source name needs at least 7 characters; for a source named "Block34" these are
			// '3' and '4'.
			string lowerBlock1 = lowerSource.transform.name[5].ToString();
			string lowerBlock2 = lowerSource.transform.name[6].ToString();
			
			string higherBlock1 = higherSource.transform.name[5].ToString();
			string higherBlock2 = higherSource.transform.name[6].ToString();
			
			//crosswalk name
			transform.name = transform.name.Remove(6,1);
			transform.name = transform.name.Insert(6, lowerBlock1);
			transform.name = transform.name.Remove(7,1);
			transform.name = transform.name.Insert(7, lowerBlock2);
			//returning name
			transform.name = transform.name.Remove(9,1).Insert(9, higherBlock1)
							.Remove(10,1).Insert(10, higherBlock2);
			
			var pointList = GetComponentsInChildren<SidewalkPoint>();

			//enables gizmos for crosswalk points
			foreach(SidewalkPoint point in pointList){
				point.debugPath = true;
			}
			
		}
	}
	
	[ContextMenu("Set Crosswalk")]
	private void SetCrosswalk(){
		
		// Rebuilds "Block" layer names from the digits OnValidate wrote, so they match the
		// sources' naming.
		string crosswalkBlockLayer1 = "Block" + transform.name[6] + transform.name[7];
		string crosswalkBlockLayer2 = "Block" + transform.name[9] + transform.name[10];
		
		Transform localCrosswalkTransform = transform.FindChild("CrosswalkPoints");
		
		// Children 0, 1, 6 and 7 get the lower block's layer and every other child gets the higher
		// one. CrosswalkPoints needs at least 8 children, since child 7 is linked below.
		for(int i=0;i<localCrosswalkTransform.childCount;i++){
			if(i==0 || i==1 || i==6 || i==7)
				localCrosswalkTransform.GetChild(i).GetComponent<SidewalkPoint>().blockLayerName = crosswalkBlockLayer1;
			else
				localCrosswalkTransform.GetChild(i).GetComponent<SidewalkPoint>().blockLayerName = crosswalkBlockLayer2;
		}
		
		// This covers every SidewalkPoint under this object, not only those under CrosswalkPoints,
		// so each must already have a blockLayerName of at least 7 characters.
		var newPointSet = GetComponentsInChildren<SidewalkPoint>();
		
		foreach(SidewalkPoint point in newPointSet){
			string higher = point.blockLayerName[5].ToString();
			string lower = point.blockLayerName[6].ToString();
		
			
			// Copies the two characters after "Block" into positions 5 and 6 of the point's own
			// name.
			point.transform.name = point.transform.name.Remove(5,1).Insert(5, higher);
			point.transform.name = point.transform.name.Remove(6,1).Insert(6, lower);
		}
		
		
		// The neighbor index is one character of the point's name, at position 25 or 26, so only
		// indices 0–9 can be expressed. The assignment overwrites neighborPoints[0].
		Transform higherClockwisePoints = higherSource.FindChild("SidewalkPoints").FindChild("Clockwise");
		
		localCrosswalkTransform.GetChild(2).GetComponent<SidewalkPoint>().neighborPoints[0] = ( 
			higherClockwisePoints.GetChild(int.Parse(localCrosswalkTransform.GetChild(2).name[25].ToString()))
			.GetComponent<SidewalkPoint>());
		
		Transform higherCounterClockwisePoints = higherSource.FindChild("SidewalkPoints").FindChild("CounterClockwise");
		
		localCrosswalkTransform.GetChild(3).GetComponent<SidewalkPoint>().neighborPoints[0] = ( 
			higherCounterClockwisePoints.GetChild(int.Parse(localCrosswalkTransform.GetChild(3).name[26].ToString()))
			.GetComponent<SidewalkPoint>());
		
		// Children 6 and 7 are linked into the lower block in the same way.
		Transform lowerCounterClockwisePoints = lowerSource.FindChild("SidewalkPoints").FindChild("CounterClockwise");
		
		localCrosswalkTransform.GetChild(6).GetComponent<SidewalkPoint>().neighborPoints[0] = ( 
			lowerCounterClockwisePoints.GetChild(int.Parse(localCrosswalkTransform.GetChild(6).name[26].ToString()))
			.GetComponent<SidewalkPoint>());
		
		Transform lowerClockwisePoints = lowerSource.FindChild("SidewalkPoints").FindChild("Clockwise");
		
		localCrosswalkTransform.GetChild(7).GetComponent<SidewalkPoint>().neighborPoints[0] = ( 
			lowerClockwisePoints.GetChild(int.Parse(localCrosswalkTransform.GetChild(7).name[25].ToString()))
			.GetComponent<SidewalkPoint>());
		
	}
	
}
