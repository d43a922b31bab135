using UnityEngine;

/// <summary>
/// Class that controls the boundaries of the camera
/// </summary>
public class CameraBoundaries : MonoBehaviour
{
    #region VARIABLES
    /// <summary>
    /// Top boundary
    /// </summary>
    public Transform topLimit;
    /// <summary>
    /// Left boundary
    /// </summary>
    public Transform leftLimit;
    /// <summary>
    /// Right boundary
    /// </summary>
    public Transform rightLimit;
    /// <summary>
    /// Bottom boundary
    /// </summary>
    public Transform bottomLimit;
    #endregion
    
    void OnDrawGizmos()
    {
    	Debug.DrawLine(topLimit.position, leftLimit.position, Color.cyan);
		Debug.DrawLine(leftLimit.position, bottomLimit.position, Color.cyan);
		Debug.DrawLine(bottomLimit.position, rightLimit.position, Color.cyan);
		Debug.DrawLine(rightLimit.position, topLimit.position, Color.cyan);
    }
}
