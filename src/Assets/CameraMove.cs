using UnityEngine;
using System.Collections;

/// <summary>
/// The move of camera allow the player to see the rest of the circuit with
/// limited mobility. The idea is to focus the player while playing but allow
/// him/her to take a really high view of the whole circuit.
/// </summary>
public class CameraMove : MonoBehaviour
{
    #region VARIABLES
    /// <summary>
    /// Camera speed
    /// </summary>
    public Vector3 cameraSpeed;
    /// <summary>
    /// Top left boundary
    /// </summary>
    public Transform upperLeftLimit;
    /// <summary>
    /// Top right boundary
    /// </summary>
    public Transform upperRightLimit;
    /// <summary>
    /// Bottom left boundary
    /// </summary>
    public Transform bottomLeftLimit;
    /// <summary>
    /// Bottom right boundary
    /// </summary>
    public Transform bottomRightLimit;
    /// <summary>
    /// Boolean to check if boundaries are being debugged
    /// </summary>
    public bool debugBoundaries;
    /// <summary>
    /// Speed while zooming
    /// </summary>
    public float zoomSpeed;
    /// <summary>
    /// The minimum orthographic size of the camera
    /// </summary>
    public float minOrthographicSize;
    /// <summary>
    /// The maximum orthographic size of the camera
    /// </summary>
    public float maxOrthographicSize;
    /// <summary>
    /// Desired value for orthographic size
    /// </summary>
    private float m_desiredOrtographicSize;
    /// <summary>
    /// The desired distance to end camera's movement
    /// </summary>
    private float m_desiredDistance;

    public float cameraDragSpeed;
    #region References
    /// <summary>
    /// Current camera reference
    /// </summary>
    private Camera m_mainCamera;
    /// <summary>
    /// Position of camera's transform
    /// </summary>
    private Transform m_cameraTransform;
    #endregion

    #region Positions
    /// <summary>
    /// Stores current camera position
    /// </summary>
    private Vector3 m_cameraCurrentPosition;
    /// <summary>
    /// Stores new camera position
    /// </summary>
    private Vector3 m_cameraDestination;
    /// <summary>
    /// Store the default left position in Vector2 format
    /// </summary>
    private readonly Vector2 k_viewportLeft = new Vector2(0, .5f);
    /// <summary>
    /// Store the default upper position in Vector2 format
    /// </summary>
    private readonly Vector2 k_viewportUpper = new Vector2(.5f,1);
    /// <summary>
    /// Store the default bottom position in Vector2 format
    /// </summary>
    private readonly Vector2 k_viewportBottom = new Vector2(.5f,0);
    /// <summary>
    /// Store the default right position in Vector2 format
    /// </summary>
    private readonly Vector2 k_viewportRight = new Vector2(1,.5f);
    #endregion

    #region Booleans
    /// <summary>
    /// Checks if it is necessary to move in any two direcitons
    /// </summary>
    private bool m_diagonalMove;
    /// <summary>
    /// Checks if player has scrolled
    /// </summary>
    private bool m_hasScrolled;
    /// <summary>
    /// Checks if camera is moving automatically
    /// </summary>
    private bool m_isCameraAutomaticMoving;
    /// <summary>
    /// Checks if the scroll is locked
    /// </summary>
    private bool m_canScroll;
    /// <summary>
    /// Checks if camera is zooming automatically
    /// </summary>
    private bool m_isCameraAutomaticZooming;
    #endregion
    #endregion
    
    #region FUNCTIONS
    /// <summary>
    /// Callback to draw gizmos only if we want to debug the boundaries
    /// </summary>
    void OnDrawGizmos()
	{
		// Drawing reads all four limit transforms, so with debugBoundaries on each of them must be
		// assigned.
		if(debugBoundaries)                    
        {
        	Debug.DrawLine(upperLeftLimit.position, upperRightLimit.position, Color.cyan);
			Debug.DrawLine(upperRightLimit.position, bottomRightLimit.position, Color.cyan);
			Debug.DrawLine(bottomRightLimit.position, bottomLeftLimit.position, Color.cyan);
			Debug.DrawLine(bottomLeftLimit.position, upperLeftLimit.position, Color.cyan);
        }
	}

    /// <summary>
    /// Callback to apply first initialization
    /// </summary>
    private void Start()
    {
        m_mainCamera = Camera.main;
        // The component moves the transform of Camera.main, not its own, so a camera tagged
        // MainCamera must exist when Start runs.
        m_cameraTransform = Camera.main.transform;
        m_hasScrolled = false;
        m_isCameraAutomaticMoving = false;
        m_canScroll = true;
        m_isCameraAutomaticZooming = false;
        // The scroll target starts from the current size, so the first scroll does not jump.
        m_desiredOrtographicSize = m_mainCamera.orthographicSize;
        m_desiredDistance = 0.0f;
    }

    /// <summary>
    /// Callback to control camera inputs
    /// </summary>
    private void Update()
    {
        // Manual zoom is skipped while a coroutine drives position or size, so the two never fight
        // over the same values.
        if(m_isCameraAutomaticMoving)
            return;

        if(m_isCameraAutomaticZooming)
            return;

        if(!m_canScroll)
            return;

        var mouseScroll = Input.GetAxis("Mouse ScrollWheel");
        if(mouseScroll != 0)
        {
            m_hasScrolled = true;
            if(mouseScroll < 0)
                m_desiredOrtographicSize += .2f;
            else
            if (mouseScroll > 0)
                m_desiredOrtographicSize -= .2f;

            m_desiredOrtographicSize = Mathf.Clamp (m_desiredOrtographicSize, minOrthographicSize, maxOrthographicSize);
        }

        if(m_hasScrolled)
        {
            // Time.deltaTime is scaled by timeScale, so dividing by it keeps the zoom rate the
            // same when the game is slowed or sped up.
            m_mainCamera.orthographicSize = Mathf.SmoothStep(m_mainCamera.orthographicSize, m_desiredOrtographicSize, Time.deltaTime * (zoomSpeed / Time.timeScale));
            // Once the size is within 0.1 of the target, zooming ends and the camera is pulled
            // back in bounds, since the new size has moved the viewport edges.
            if(Mathf.Abs(m_mainCamera.orthographicSize - m_desiredOrtographicSize) < .1f)
            {
                m_hasScrolled = false;
                MoveCameraToBoundaries();
            }
        }
    }

    /// <summary>
    /// Method that sets camera's limits and position
    /// </summary>
    /// <param name="p_newLimits">Array of new limits</param>
    /// <param name="p_position">New camera position</param>
    public void SetCameraVariables(Transform[] p_newLimits, Vector3 p_position, float newMaxOrthographicSize)
    {
        // p_newLimits must hold at least four transforms in this order: upper left, upper right,
        // bottom left, bottom right.
        upperLeftLimit = p_newLimits[0];
        upperRightLimit = p_newLimits[1];
        bottomLeftLimit = p_newLimits[2];
        bottomRightLimit = p_newLimits[3];
        transform.position = p_position;
        maxOrthographicSize = newMaxOrthographicSize;
        // The camera starts the new limits fully zoomed out, and the state below matches what
        // Start sets.
        m_mainCamera.orthographicSize = maxOrthographicSize;
        m_hasScrolled = false;
        m_isCameraAutomaticMoving = false;
        m_canScroll = true;
        m_isCameraAutomaticZooming = false;
        m_desiredOrtographicSize = m_mainCamera.orthographicSize;
        m_desiredDistance = 0.0f;
    }

    /// <summary>
    /// Locks camera to current position
    /// </summary>
    public void LockScroll()
    {
        m_canScroll = false;
    }

    /// <summary>
    /// Unlocks camera so it is possible to move it
    /// </summary>
    public void UnlockScroll()
    {
        m_canScroll = true;
    }

    /// <summary>
    /// Method that stops camera from moving to a point
    /// </summary>
    public void StopMoving()
    {
        // This stops both the move and the zoom coroutines, so their closing lines never run and
        // the flags must be cleared here.
        StopAllCoroutines();
        m_isCameraAutomaticMoving = false;
        m_isCameraAutomaticZooming = false;
    }

    /// <summary>
    /// Method that answer if camera is moving
    /// </summary>
    /// <returns>Boolean that stores if began to move</returns>
    public bool IsCameraMoving()
    {
        return m_isCameraAutomaticMoving;
    }

    /// <summary>
    /// Method that moves camera to specific point
    /// </summary>
    /// <param name="p_specificPosition">Position of the end of the move</param>
    public void MoveCameraTo(Vector3 p_specificPosition)
    {
        m_cameraDestination = p_specificPosition;
        // A zero stop distance means the move ends only on exact arrival; MoveTowards never
        // overshoots, so it gets there.
        m_desiredDistance = 0.0f;
        StartCoroutine(AutomaticCameraMove());
    }

    public void MoveCameraByDrag(Vector2 p_dragDelta)
    {
        var newCameraPosition = m_cameraTransform.position;
        // Horizontal drag is allowed while the left edge is inside the left limit or the drag
        // moves away from it; the inner check does the same for the right edge.
        if(m_mainCamera.ViewportToWorldPoint(k_viewportLeft).x > upperLeftLimit.position.x || p_dragDelta.x < 0)
        {
            if(m_mainCamera.ViewportToWorldPoint(k_viewportRight).x < upperRightLimit.position.x || p_dragDelta.x > 0)
                newCameraPosition.x -= p_dragDelta.x * cameraDragSpeed;
        }
        if(m_mainCamera.ViewportToWorldPoint(k_viewportBottom).y > bottomLeftLimit.position.y || p_dragDelta.y < 0)
        {
            if(m_mainCamera.ViewportToWorldPoint(k_viewportUpper).y < upperRightLimit.position.y || p_dragDelta.y > 0)
                newCameraPosition.y -= p_dragDelta.y * cameraDragSpeed;
        }
        m_cameraTransform.position = newCameraPosition;
    }

    /// <summary>
    /// Method that automatically moves camera back to boundaries
    /// </summary>
    public void MoveCameraToBoundaries()
    {
        //X Position
        var newCameraPositionX = m_cameraTransform.position.x;

        if(m_mainCamera.ViewportToWorldPoint(k_viewportLeft).x < upperLeftLimit.position.x)
        {
            // Adds a margin of size / max world units past the limit, from 0 to 1; size 5 with max
            // 10 gives 0.5.
            float zoomWeigh = m_mainCamera.orthographicSize / maxOrthographicSize;
            newCameraPositionX += (upperLeftLimit.position.x - m_mainCamera.ViewportToWorldPoint(k_viewportLeft).x) + (zoomWeigh);
        }
        else if(m_mainCamera.ViewportToWorldPoint(k_viewportRight).x > upperRightLimit.position.x)
        {
            float zoomWeigh = m_mainCamera.orthographicSize / maxOrthographicSize;
            newCameraPositionX -= Mathf.Abs(Mathf.Abs(upperRightLimit.position.x) - (Mathf.Abs(m_mainCamera.ViewportToWorldPoint(k_viewportRight).x))) + (zoomWeigh);
        }

        //Y Position
        var newCameraPositionY = m_cameraTransform.position.y;

        if(m_mainCamera.ViewportToWorldPoint(k_viewportBottom).y < bottomLeftLimit.position.y)
        {
            float zoomWeigh = m_mainCamera.orthographicSize / maxOrthographicSize;
            newCameraPositionY += (bottomLeftLimit.position.y - m_mainCamera.ViewportToWorldPoint(k_viewportBottom).y) + zoomWeigh;
        }
        else if(m_mainCamera.ViewportToWorldPoint(k_viewportUpper).y > upperRightLimit.position.y)
        {
            float zoomWeigh = m_mainCamera.orthographicSize / maxOrthographicSize;
            newCameraPositionY -= Mathf.Abs(Mathf.Abs(upperLeftLimit.position.y) - (Mathf.Abs(m_mainCamera.ViewportToWorldPoint(k_viewportUpper).y))) + zoomWeigh;
        }

        //Set camera destination point
        m_cameraDestination = new Vector3(newCameraPositionX, newCameraPositionY, m_cameraTransform.localPosition.z);
        //Initializes desired distance to end camera move
        m_desiredDistance = .001f;
        //Start moving camera
        StartCoroutine(AutomaticCameraMove());
    }

    /// <summary>
    /// Moves camera back to boundaries set
    /// </summary>
    public void MoveCameraBack()
    {
        MoveCameraToBoundaries();
    }

    /// <summary>
    /// Method that moves camera to center with no zoom
    /// </summary>
    public void CentralizeCameraOnMap()
    {
        m_cameraDestination = GameController.instance.GetCurrentLevelGenerator().centralCameraPoint;
        StartCoroutine(AutomaticCameraMove());
        // Both coroutines run together; Update stays blocked until both have finished.
        StartCoroutine(AutomaticZoom(maxOrthographicSize));
    }

    /// <summary>
    /// Method to control camera's position. Moves camera to desired position with a decreasing smooth
    /// till camera reaches the desired destination
    /// </summary>
    public IEnumerator AutomaticCameraMove()
    {
        m_isCameraAutomaticMoving = true;
        // The loop ends only once the camera is within m_desiredDistance of the destination.
        while(Vector3.Distance(m_cameraTransform.position, m_cameraDestination) > m_desiredDistance)
        {
            var newDistance = Vector3.Distance(m_cameraTransform.position, m_cameraDestination);
            // The step is (remaining − stop distance + 3) × deltaTime × 3 / timeScale. With
            // distance 10, stop 0, deltaTime 0.02 and timeScale 1, it is 13 × 0.02 × 3 = 0.78. The
            // +3 keeps the step from shrinking toward zero near the end.
            m_cameraTransform.position = Vector3.MoveTowards(m_cameraTransform.position, m_cameraDestination, (newDistance - m_desiredDistance + 3f) * Time.deltaTime * (3f / Time.timeScale));
            yield return null;
        }
        m_isCameraAutomaticMoving = false;
    }

    /// <summary>
    /// Method that automatically zooms in to desired orthographic size
    /// </summary>
    /// <param name="p_zoomValue">Value to desired zoom</param>
    public IEnumerator AutomaticZoom(float p_zoomValue)
    {
        m_isCameraAutomaticZooming = true;
        // Each frame closes 20% of the remaining gap (a gap of 10 becomes 8, then 6.4) until the
        // sizes are approximately equal.
        while(!Mathf.Approximately(m_mainCamera.orthographicSize, p_zoomValue))
        {
            m_mainCamera.orthographicSize = Mathf.Lerp(m_mainCamera.orthographicSize, p_zoomValue, .2f);
            m_mainCamera.orthographicSize = Mathf.Clamp(m_mainCamera.orthographicSize, minOrthographicSize, maxOrthographicSize);
            yield return null;
        }
        m_isCameraAutomaticZooming = false;
        // Later scroll zoom resumes from maxOrthographicSize.
        m_desiredOrtographicSize = maxOrthographicSize;
    }
    #endregion
}
