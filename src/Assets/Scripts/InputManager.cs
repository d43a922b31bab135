/*
 * Turns screen taps and drags into game actions. Taps are raycast onto grid tiles and passed to
 * GameController, while drags move the camera through CameraMove. GameController gates taps and
 * drags through the lock and unlock methods, and taps are also ignored while the camera moves or a
 * drag is in progress.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputManager : MonoBehaviour {

  public CameraMove cameraMove;
  public LayerMask layerMask;
  private bool m_canTouch;
  private bool m_canDrag;
  private bool m_isDragging;
  private GridTile m_touchedGridTile;
  private Vector3 m_mouseDownPosition;
  /// <summary>
  /// Name of the block (the hit collider's grandparent) whose tile opened the building menu;
  /// ClosingTouch clears it.
  /// </summary>
  private string m_blockTouched;

	// Use this for initialization
	void Start () {
    m_canDrag = true;
    m_isDragging = false;
    m_canTouch = true;
    m_blockTouched = string.Empty;
	}
	
	public void ScreenTouched () {
    if (m_canTouch == false) {
      return;
    }
    if (cameraMove.IsCameraMoving() == true) {
      return;
    }
    if (m_isDragging == true) {
      return;
    }
    // Casts from the touch point along +z for up to 100 units, hitting only colliders in
    // layerMask.
    RaycastHit2D hit = Physics2D.Raycast(  
      Camera.main.ScreenToWorldPoint( Input.mousePosition ), 
      Vector3.forward,
      100,
      layerMask.value
    );

    if (UIController.instance.IsShowingBuildingMenu()) {
      // With the building menu open, only a tile in the same block goes to GridTouched; a miss or
      // a tile in another block closes the menu.
      if (hit.collider != null && m_blockTouched == hit.collider.transform.parent.parent.name) {
        GameController.instance.GridTouched(hit.collider.transform);
      } else {
        ClosingTouch();
        AudioController.instance.TabOpenClose();
      }
    } else if (UIController.instance.IsShowingWindow()) {
      ClosingTouch();
    } else if (hit.collider != null) {
      // Remembers the block so later taps while the menu is open can be matched against it.
      m_blockTouched = hit.collider.transform.parent.parent.name;
      GameController.instance.GridTouched(hit.collider.transform);
    }
	}

  private void ClosingTouch() {
    m_canDrag = true;
    UIController.instance.HideGUI();
    cameraMove.UnlockScroll();
    m_blockTouched = string.Empty;
  }

  public void LockTouch() {
    m_canTouch = false;
  }

  public void UnlockTouch() {
    m_canTouch = true;
  }

  public void LockDrag() {
    m_canDrag = false;
  }

  public void UnlockDrag() {
    m_canDrag = true;
  }

  public void ScreenDrag(BaseEventData p_data) {
    if (m_canDrag == false) {
      return;
    }
    if (cameraMove.IsCameraMoving() == true) {
      return;
    }

    // Stays set until EndDrag, and ScreenTouched ignores taps while it is set.
    m_isDragging = true;
   

    PointerEventData data = p_data as PointerEventData;
    cameraMove.MoveCameraByDrag(data.delta);
  }

  public void EndDrag() {
    if (m_canDrag == false) {
      return;
    }
    if (cameraMove.IsCameraMoving() == true) {
      return;
    }
    m_isDragging = false;
    // Hands the final drag position to CameraMove to settle against its boundaries.
    cameraMove.MoveCameraToBoundaries();
  }
}
