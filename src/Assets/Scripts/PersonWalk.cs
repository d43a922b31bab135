/*
 * Moves a person along a graph of sidewalk points. The person walks in a straight line from
 * startingPoint to destinationPoint, with a sprite facing chosen from the direction. It then picks
 * a random neighbor of the reached point, other than the one it came from, and repeats. Sorting
 * layers for body, shirt and indicator are copied from the current starting point each leg.
 * OnEnable places the person and picks the first destination, StartMove begins the loop and
 * StopMove halts it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PersonWalk : MonoBehaviour
{    
    public SidewalkPoint startingPoint;
    [HideInInspector]
    public SidewalkPoint destinationPoint;
    public Sprite NW_SEShirt;
    public Sprite NE_SWShirt;
    public Sprite SWSprite;
    public Sprite NWSprite;
    public Sprite SESprite;
    public Sprite NESprite;
    public float speed;
    public bool canMove;
    public Transform personTransform;
    public Transform shirtTransform;

    Person m_person;
    
    SpriteRenderer m_personSpriteRenderer;
    SpriteRenderer m_shirtSpriteRenderer;
    SpriteRenderer m_indicatorSpriteRenderer;
    /// <summary>
    /// Neighbors of the last point reached; reused on every leg.
    /// </summary>
    SidewalkPoint[] m_possibleDestinations;
    Transform m_transform;
    Vector3 m_currentPosition;

    void OnDrawGizmos()
    {
        // Draws the placement marker only while not playing.
        if (Application.isPlaying)
        {
            return;
        }

        Gizmos.color = new Color(1f, 0, 0, 0.5f);
        Gizmos.DrawSphere(transform.position, 0.025f);
    }

    void OnEnable()
    {
        // Without a starting point the person is left unplaced, and StartMove also does nothing.
        if ( startingPoint == null )
        {
            return;
        }

        m_transform = transform;
        m_transform.position = startingPoint.transform.position;
        m_person = GetComponent<Person>();
        m_personSpriteRenderer = m_person.personRenderer;
        m_shirtSpriteRenderer = m_person.shirtRenderer;
        m_indicatorSpriteRenderer = m_person.indicatorRenderer;

        m_shirtSpriteRenderer.sortingLayerName = startingPoint.GetBlockLayerName();
        m_shirtSpriteRenderer.sortingOrder = startingPoint.GetOrderInLayer();
        m_personSpriteRenderer.sortingLayerName = m_shirtSpriteRenderer.sortingLayerName;
        m_personSpriteRenderer.sortingOrder = m_shirtSpriteRenderer.sortingOrder;

        m_person.spawnBlockRenderer.sortingLayerName = m_shirtSpriteRenderer.sortingLayerName;
        m_person.spawnBlockRenderer.sortingOrder = m_shirtSpriteRenderer.sortingOrder;

        m_possibleDestinations = startingPoint.GetNeighborPoints();
        // The first destination is any neighbor of the starting point, chosen uniformly.
        destinationPoint = m_possibleDestinations[Random.Range(0, m_possibleDestinations.Length)];
    }

    public void StartMove()
    {
        if(startingPoint == null)
        {
            return;
        }
        // Depth comes from the sibling index: index 3 puts the body at z -0.006 and the shirt at
        // -0.007, so the shirt sits just in front and no two people share a depth.
        float zOffset = transform.GetSiblingIndex() * -0.002f;
        Vector3 offsetPosition = new Vector3(0, 0, zOffset);
        personTransform.localPosition = offsetPosition;

        zOffset -= 0.001f;
        offsetPosition = new Vector3(0, 0, zOffset);
        shirtTransform.localPosition = offsetPosition;
        StartCoroutine(Move());
    }

    public void StopMove()
    {
        StopAllCoroutines();
    }

    IEnumerator Move()
    {
        // Layers are refreshed from the point just left at the start of every leg, so the drawing
        // order follows the block being walked.
        m_personSpriteRenderer.sortingLayerName = startingPoint.GetBlockLayerName();
        m_personSpriteRenderer.sortingOrder = startingPoint.GetOrderInLayer();
        m_shirtSpriteRenderer.sortingLayerName = m_personSpriteRenderer.sortingLayerName;
        m_shirtSpriteRenderer.sortingOrder = m_personSpriteRenderer.sortingOrder;

        m_indicatorSpriteRenderer.sortingLayerName = m_personSpriteRenderer.sortingLayerName;
        m_indicatorSpriteRenderer.sortingOrder = m_personSpriteRenderer.sortingOrder;

        m_currentPosition = m_transform.position;

        // Moving down faces SW, or SE when also moving right; moving up or level faces NW, or NE
        // when moving right. A missing SE or NE sprite falls back to NW or SW, and the shirt has
        // one sprite per opposite pair.
        if (m_currentPosition.y > destinationPoint.transform.position.y)
        {
            m_personSpriteRenderer.sprite = SWSprite;
            m_shirtSpriteRenderer.sprite = NE_SWShirt;
            if (m_currentPosition.x < destinationPoint.transform.position.x)
            {
                if (SESprite != null)
                {
                    m_personSpriteRenderer.sprite = SESprite;
                }
                else
                {
                    m_personSpriteRenderer.sprite = NWSprite;
                }
                m_shirtSpriteRenderer.sprite = NW_SEShirt;
            }
        }
        else
        {
            m_personSpriteRenderer.sprite = NWSprite;
            m_shirtSpriteRenderer.sprite = NW_SEShirt;
            if (m_currentPosition.x < destinationPoint.transform.position.x)
            {
                if (NESprite != null)
                {
                    m_personSpriteRenderer.sprite = NESprite;
                }
                else
                {
                    m_personSpriteRenderer.sprite = SWSprite;
                }
                m_shirtSpriteRenderer.sprite = NE_SWShirt;
            }
        }

        // Moves speed units per second until within 0.005; assigning the Vector2 result sets z to
        // 0, so depth comes only from the child offsets set in StartMove.
        while (Vector2.Distance(m_transform.position, destinationPoint.transform.position) > 0.005f)
        {
            m_transform.position = Vector2.MoveTowards(m_transform.position, destinationPoint.transform.position, speed * Time.deltaTime);
            yield return null;
        }

        GetDestinationPoint();
    }

    void GetDestinationPoint()
    {
        // Ends the finished Move routine before the next one starts.
        StopAllCoroutines();
        // Collects the neighbors of the reached point except the one just left, in a buffer with
        // room for two.
        SidewalkPoint[] possiblePoints = new SidewalkPoint[2];
        int index = 0;
        m_possibleDestinations = destinationPoint.GetNeighborPoints();
        foreach (SidewalkPoint point in m_possibleDestinations)
        {
            if (startingPoint == point)
            {
                continue;
            }
            possiblePoints[index] = point;
            index += 1;
        }
        // The reached point becomes the new start and a random candidate the next destination, so
        // the person does not turn straight back.
        startingPoint = destinationPoint;
        destinationPoint = possiblePoints[Random.Range(0, index)];
        StartCoroutine(Move());
    }
    
    public int GetSpriteLayerID()
    {
        return m_personSpriteRenderer.sortingLayerID;
    }
}
