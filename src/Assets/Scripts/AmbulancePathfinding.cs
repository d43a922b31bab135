/*
 * Walks a grid of linked StreetPoint nodes from startPoint toward finalPoint, one node per frame,
 * and records each node it enters in m_path for gizmo drawing. Start launches the Pathfindind
 * coroutine when both ends are set. Each step first tries direct moves along the target's row or
 * column, then falls back to scoring one- and two-step neighbours with GetDistanceToFinalPoint and
 * stepping toward the lowest score. The walk stops on reaching finalPoint or on re-entering a node
 * already in m_path. OnValidate uses the two-point overload of the scoring method to log a score
 * between a and b in the editor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AmbulancePathfinding : MonoBehaviour
{
    /// <summary>
    /// Both ends must be assigned for Start to run the walk and for OnDrawGizmos to draw anything.
    /// </summary>
    public StreetPoint startPoint;
    public StreetPoint finalPoint;

    /// <summary>
    /// Rebuilt on each run, starting with startPoint and gaining one node per loop pass, so gizmos
    /// drawn during a run show the partial path.
    /// </summary>
    public List<StreetPoint> m_path;

    /// <summary>
    /// Draws a green straight line between the two ends, then yellow segments from each path entry
    /// to the one before it. A 4-node path gives 3 segments, and a 1-node path gives no yellow
    /// segment.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (startPoint && finalPoint)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawLine(startPoint.transform.position, finalPoint.transform.position);
            
            if (m_path.Count > 0)
            {
                for (int i = m_path.Count - 1; i > 0; i--)
                {
                    Gizmos.color = Color.yellow;
                    Gizmos.DrawLine(m_path[i].transform.position, m_path[i-1].transform.position);
                }
            }
        }
    }

    /// <summary>
    /// Editor probe pair: when both are set, every inspector change logs the two-point score of a
    /// against b.
    /// </summary>
    public StreetPoint a, b;
    private void OnValidate()
    {
        if (a && b)
        {
            Debug.Log(GetDistanceToFinalPoint(a, b));
        }
    }

    void Start()
    {
        if (startPoint && finalPoint)
        {
            // Runs as a coroutine so the walk is spread over frames instead of finishing in one
            // call.
            StartCoroutine(Pathfindind());
        }
    }

    IEnumerator Pathfindind()
    {
        m_path.Clear();
        Debug.Log("pathfinding");
        // The start node is included so the first drawn segment begins at the origin and a later
        // return to the start counts as a revisit.
        m_path.Add(startPoint);

        int finalX = finalPoint.pointX;
        int finalY = finalPoint.pointY;
        
        StreetPoint currentPoint = startPoint;

        bool pathCompleted = false;
        
        // Reused on each fallback pass and holds six scores in the fixed order X, Y, YY, YX, XY,
        // XX. The switch below relies on this order.
        List<float> possibleWays = new List<float>();

        while (!pathCompleted)
        {
            // When only one outgoing link exists, it is taken without any scoring.
            if (!currentPoint.nextPointOnX) //END OF PATH
            {
                Debug.Log("0");
                m_path.Add(currentPoint.nextPointOnY);
                currentPoint = currentPoint.nextPointOnY;
            }
            else if (!currentPoint.nextPointOnY) //END OF PATH
            {
                Debug.Log("1");
                m_path.Add(currentPoint.nextPointOnX);
                currentPoint = currentPoint.nextPointOnX;
            }
            else
            {
                // On the target's row, step along X if that lowers the straight-line distance, for
                // example from 4 to 3. The next branch does the same for the target's column and
                // the Y link.
                if (currentPoint.pointY == finalY && Vector2.Distance(currentPoint.nextPointOnX.transform.position, finalPoint.transform.position) < Vector2.Distance(currentPoint.transform.position, finalPoint.transform.position))
                {
                    Debug.Log("6");
                    m_path.Add(currentPoint.nextPointOnX);
                    currentPoint = currentPoint.nextPointOnX;
                }
                else if (currentPoint.pointX == finalX && Vector2.Distance(currentPoint.nextPointOnY.transform.position, finalPoint.transform.position) < Vector2.Distance(currentPoint.transform.position, finalPoint.transform.position))
                {
                    Debug.Log("7");
                    m_path.Add(currentPoint.nextPointOnY);
                    currentPoint = currentPoint.nextPointOnY;
                }
                
                else if (currentPoint.nextPointOnX.pointX == finalPoint.pointX && currentPoint.nextPointOnX.pointY < finalPoint.pointY && currentPoint.nextPointOnX.takesUp)
                {
                    Debug.Log("2");
                    m_path.Add(currentPoint.nextPointOnX);
                    currentPoint = currentPoint.nextPointOnX;
                }
                else if (currentPoint.nextPointOnX.pointX == finalPoint.pointX && currentPoint.nextPointOnX.pointY > finalPoint.pointY && !currentPoint.nextPointOnX.takesUp)
                {
                    Debug.Log("3");
                    m_path.Add(currentPoint.nextPointOnX);
                    currentPoint = currentPoint.nextPointOnX;
                }
                else if (currentPoint.nextPointOnY.pointY == finalPoint.pointY && currentPoint.nextPointOnY.pointX < finalPoint.pointX && currentPoint.nextPointOnY.takesRight)
                {
                    Debug.Log("4");
                    m_path.Add(currentPoint.nextPointOnY);
                    currentPoint = currentPoint.nextPointOnY;
                }
                else if (currentPoint.nextPointOnY.pointY == finalPoint.pointY && currentPoint.nextPointOnY.pointX > finalPoint.pointX && !currentPoint.nextPointOnY.takesRight)
                {
                    Debug.Log("5");
                    m_path.Add(currentPoint.nextPointOnY);
                    currentPoint = currentPoint.nextPointOnY;
                }

                else
                {
                    Debug.Log("8");
                    // Cleared first so IndexOf below only sees this pass's six scores.
                    possibleWays.Clear();
                    possibleWays.Add(GetDistanceToFinalPoint(currentPoint.nextPointOnX));
                    possibleWays.Add(GetDistanceToFinalPoint(currentPoint.nextPointOnY));
                    // A missing second hop scores 99 instead of a distance, which ranks that slot
                    // behind any nearer candidate.
                    if (currentPoint.nextPointOnY.nextPointOnY)
                    {
                        possibleWays.Add(GetDistanceToFinalPoint(currentPoint.nextPointOnY.nextPointOnY));
                    }
                    else
                    {
                        possibleWays.Add(99);
                    }
                    if (currentPoint.nextPointOnY.nextPointOnX)
                    {
                        possibleWays.Add(GetDistanceToFinalPoint(currentPoint.nextPointOnY.nextPointOnX));
                    }
                    else
                    {
                        possibleWays.Add(99);
                    }
                    if (currentPoint.nextPointOnX.nextPointOnY)
                    {
                        possibleWays.Add(GetDistanceToFinalPoint(currentPoint.nextPointOnX.nextPointOnY));
                    }
                    else
                    {
                        possibleWays.Add(99);
                    }
                    if (currentPoint.nextPointOnX.nextPointOnX)
                    {
                        possibleWays.Add(GetDistanceToFinalPoint(currentPoint.nextPointOnX.nextPointOnX));
                    }
                    else
                    {
                        possibleWays.Add(99);
                    }
                    
                    
                    
                    // Mathf.Min finds the lowest score, and IndexOf returns its first position, so
                    // ties favour earlier slots. Example: [5, 3, 99, 2, 4, 6] gives index 3 (YX),
                    // so the walk moves to nextPointOnY.
                    var chosenWay = possibleWays.IndexOf(Mathf.Min(possibleWays.ToArray()));
                    // Only the first hop is ever taken. Cases 0, 4 and 5 step along X, and cases
                    // 1, 2 and 3 step along Y. The second-hop slots only decide which first hop is
                    // chosen.
                    switch (chosenWay)
                    {
                        case 0:
                            Debug.Log("X");
                            m_path.Add(currentPoint.nextPointOnX);
                            currentPoint = currentPoint.nextPointOnX;
                            break;
                        
                        case 1:
                            Debug.Log("Y");
                            m_path.Add(currentPoint.nextPointOnY);
                            currentPoint = currentPoint.nextPointOnY;
                            break;
                        
                        case 2:
                            Debug.Log("YY");
                            m_path.Add(currentPoint.nextPointOnY);
                            currentPoint = currentPoint.nextPointOnY;
                            break;   
                        
                        case 3:
                            Debug.Log("YX");
                            m_path.Add(currentPoint.nextPointOnY);
                            currentPoint = currentPoint.nextPointOnY;
                            break;  
                        
                        case 4:
                            Debug.Log("XY");
                            m_path.Add(currentPoint.nextPointOnX);
                            currentPoint = currentPoint.nextPointOnX;
                            break;  
                        
                        case 5:
                            Debug.Log("XX");
                            m_path.Add(currentPoint.nextPointOnX);
                            currentPoint = currentPoint.nextPointOnX;
                            break; 
                        
                        
                    }
                }
                
            }

            // Back at a point already passed, the same choices would only go round again.
            if (currentPoint == finalPoint || m_path.IndexOf(currentPoint) < m_path.Count - 1)
            {
                // IndexOf returns the earliest match, which is below the last index only if
                // currentPoint was already in m_path before this step.
                pathCompleted = true;
            }
            // Yields once per pass, so exactly one node is added per frame.
            yield return null;
        }
        
        
        
        yield return null;
    }


    /// <summary>
    /// Scores a node by its straight-line distance to finalPoint. It returns 99 instead when the
    /// node shares the target's row or column, its direction flag disagrees with the target's side,
    /// and it has no link to leave that line. Example: the target is in the same column with a
    /// smaller pointY, the node has takesUp set and no nextPointOnX, so the result is 99.
    /// </summary>
    float GetDistanceToFinalPoint(StreetPoint p_point)
    {
        if (p_point.pointX == finalPoint.pointX)
        {
            if (finalPoint.pointY < p_point.pointY)
            {
                if (p_point.takesUp && !p_point.nextPointOnX)
                {
                    return 99;
                }
            }
            else
            {
                if (!p_point.takesUp && !p_point.nextPointOnX)
                {
                    return 99;
                }
            }    
        }
        
        
        // This check is independent of the column check above, so a node that passes that one can
        // still be scored 99 here on the row rule.
        if (p_point.pointY == finalPoint.pointY)
        {
            if (finalPoint.pointX < p_point.pointX)
            {
                if (p_point.takesRight && !p_point.nextPointOnY)
                {
                    return 99;
                }
            }
            else
            {
                if (!p_point.takesRight && !p_point.nextPointOnY)
                {
                    return 99;
                }
            }
        }

        // Vector2.Distance receives the Vector3 positions through implicit conversion, so only x
        // and y count.
        return Vector2.Distance(p_point.transform.position, finalPoint.transform.position);
    }

    /// <summary>
    /// Applies the same rules as the one-point overload, with p_pointB in place of finalPoint. In
    /// this class it is called only from OnValidate.
    /// </summary>
    float GetDistanceToFinalPoint(StreetPoint p_pointA, StreetPoint p_pointB)
    {
        if (p_pointA.pointX == p_pointB.pointX)
        {
            if (p_pointB.pointY < p_pointA.pointY)
            {
                if (p_pointA.takesUp && !p_pointA.nextPointOnX)
                {
                    return 99;
                }
            }
            else
            {
                if (!p_pointA.takesUp && !p_pointA.nextPointOnX)
                {
                    return 99;
                }
            }    
        }
        
        
        if (p_pointA.pointY == p_pointB.pointY)
        {
            if (p_pointB.pointX < p_pointA.pointX)
            {
                if (p_pointA.takesRight && !p_pointA.nextPointOnY)
                {
                    return 99;
                }
            }
            else
            {
                if (!p_pointA.takesRight && !p_pointA.nextPointOnY)
                {
                    return 99;
                }
            }
        }

        return Vector2.Distance(p_pointA.transform.position, p_pointB.transform.position);
    }

}
