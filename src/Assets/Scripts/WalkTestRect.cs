/*
 * Walks a UI image from a start rect toward a target rect at Speed units per second. It picks the
 * front or back sprite and a horizontal flip from the direction, then steps each frame until
 * within 0.005 of the target.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class WalkTestRect : MonoBehaviour {
	
	public RectTransform CurrentPosition;
	public RectTransform TargetPosition;
	public float Speed;
	public Sprite FrontSprite;
	public Sprite BackSprite;
	
	private RectTransform m_rectTransform;
	private Image m_image;
	
	void Start () {
		m_rectTransform = GetComponent<RectTransform>();
		m_rectTransform.position = CurrentPosition.position;
		m_image = GetComponent<Image>();
		StartCoroutine(Move());
	}
	
	void Update () {
	}
	
	IEnumerator Move (){
		// CurrentPosition now points at this image's own rect, so each step starts from where the
		// image is; Start has already copied the original start position.
		CurrentPosition = m_rectTransform;
		
		int newScaleX;
		
		// A target below picks the front sprite and a target above or level picks the back one.
		// The flip is mirrored between the two: moving down-left keeps scale 1, while moving
		// up-left uses -1.
		if(CurrentPosition.position.y > TargetPosition.position.y){
			m_image.sprite = FrontSprite;
			
			if(CurrentPosition.position.x > TargetPosition.position.x){
				newScaleX = 1;
			} else {
				newScaleX = -1;
			}
			
		} else {
			m_image.sprite = BackSprite;
			
			if(CurrentPosition.position.x > TargetPosition.position.x){
				newScaleX = -1;
			} else {
				newScaleX = 1;
			}
		}
		
		m_rectTransform.localScale = new Vector3(newScaleX, 1, 1);
		
		
		while(Vector2.Distance(m_rectTransform.position, TargetPosition.position) > 0.005f){
			
			
			m_rectTransform.position = Vector3.MoveTowards(CurrentPosition.position, TargetPosition.position, Speed * Time.deltaTime);
			yield return null;
		}
			
	}
	
}
