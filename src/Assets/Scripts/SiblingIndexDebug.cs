/*
 * On Start, records the sibling index and moves the object to indexToSet; zero keeps its current
 * place.
 */
using UnityEngine;

public class SiblingIndexDebug : MonoBehaviour {
	public int siblingIndex;
	public int indexToSet;

	void Start () {
		siblingIndex = transform.GetSiblingIndex();
		if(indexToSet == 0)
			indexToSet = siblingIndex;
			
			
			transform.SetSiblingIndex(indexToSet);
	}
}
