/*
 * Tutorial step that acts when its object is enabled. In order, it sets the tutorial click
 * detector, unlocks touch and drag input if asked, presses the chosen button, then fires its own
 * event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TutorialMessageBox : MonoBehaviour {
	
	public bool highlightToggle;
	public RectTransform highlightTarget;
	public Vector3 highlightPosition;
	public Vector2 highlightSize;
	
	public Button buttonToInvoke;
	public bool unlockTouch;
	public bool unlockDrag;
	
	public bool toggleClickDetector;
	
	public UnityEvent myEvent;
	
	private void OnEnable(){
		GuidedTutorialController.instance.ToggleClickDetector(toggleClickDetector);
		
		if(unlockTouch)
			GameController.instance.inputManager.UnlockTouch();
		
		if(unlockDrag)
			GameController.instance.inputManager.UnlockDrag();
		
		if(buttonToInvoke)
			InvokeButton();
		
		myEvent.Invoke();
	}
	
	public void InvokeButton(){
		
		// With a transition set, a pointer-down event is sent first so the button takes its
		// pressed look. onClick is then invoked directly, since pointer-down alone does not fire
		// it.
		if(buttonToInvoke.transition != Selectable.Transition.None){
			PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
			ExecuteEvents.Execute(buttonToInvoke.gameObject, pointerEventData, ExecuteEvents.pointerDownHandler);
		}
		buttonToInvoke.onClick.Invoke();
	}
	
}
