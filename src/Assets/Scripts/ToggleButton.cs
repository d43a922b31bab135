/*
 * Each call fires the on or off event in turn, starting with on because the state begins false.
 */
using UnityEngine;
using UnityEngine.Events;

public class ToggleButton : MonoBehaviour {

	public UnityEvent ToggleOnEvent;
	public UnityEvent ToggleOffEvent;
	
	private bool toggleState;
	
	public void PerformToggle(){
		
		if(toggleState)
			ToggleOffEvent.Invoke();
		else
			ToggleOnEvent.Invoke();
		
		toggleState = !toggleState;
		
	}
	
}
