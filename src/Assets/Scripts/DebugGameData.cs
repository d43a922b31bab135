/*
 * Shows or hides a canvas group and holds two Person arrays; Start caches the group, so it must
 * run before Show or Hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugGameData : MonoBehaviour {
	private CanvasGroup canvasGroup;
	
	void Start(){
		canvasGroup = GetComponent<CanvasGroup>();
	}
	
	public Person[] elder;
	public Person[] young;
	
	public void Show(){
		canvasGroup.alpha = 1;
		canvasGroup.blocksRaycasts = true;
	}
	
	public void Hide(){
		canvasGroup.alpha = 0;
		canvasGroup.blocksRaycasts = false;
	}
}
