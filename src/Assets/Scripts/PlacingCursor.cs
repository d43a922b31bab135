/*
 * Shows a placement cursor sprite that follows the mouse in world space until it snaps to a grid
 * position. Enable picks a sprite and starts following in the impossible-placement color.
 * AttachToGrid stops following, snaps and switches to the possible-placement color. DetachFromGrid
 * resumes following, which restores the impossible color, and Disable hides the cursor.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlacingCursor : MonoBehaviour
{
    private Transform m_transform;
    private Vector3 m_tempPosition;
    private SpriteRenderer m_spriteRenderer;
    private bool m_shouldFollowMouse;
    private float m_canvasReferenceHeight;

    public Color defaultColor;
    public Color impossiblePlacement;
    public Color possiblePlacement;
    public Sprite[] possibleSpriteCursors;

    private void Awake()
    {
        m_spriteRenderer = this.GetComponent<SpriteRenderer>();
        m_transform = this.GetComponent<Transform>();
    }

    private void Start()
    {
        // Uses the reference height of the first CanvasScaler found to offset the cursor below the
        // pointer.
        m_canvasReferenceHeight = FindObjectOfType<CanvasScaler>().referenceResolution.y;
        m_spriteRenderer.color = defaultColor;
        Disable();
    }

    private IEnumerator FollowMouse()
    {
        m_spriteRenderer.color = impossiblePlacement;
        while (m_shouldFollowMouse)
        {
            m_tempPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // The sprite is lowered by its pixel height over the reference height, e.g. 64 over
            // 1080 is about 0.059 world units, with z fixed at 0.
            m_transform.position = new Vector3(m_tempPosition.x, m_tempPosition.y - m_spriteRenderer.sprite.rect.height / m_canvasReferenceHeight, 0);
            yield return null;
        }
    }

    public void Enable(int p_spriteCursor)
    {
        m_spriteRenderer.enabled = true;
        m_shouldFollowMouse = true;
        m_spriteRenderer.sprite = possibleSpriteCursors[p_spriteCursor];
        // Started by name because Unity's string StopCoroutine only stops coroutines started by
        // the same name.
        StartCoroutine("FollowMouse");
    }

    public void Disable()
    {
        m_spriteRenderer.enabled = false;
        m_shouldFollowMouse = false;
        StopCoroutine("FollowMouse");
    }

    public void AttachToGrid(Vector3 p_gridPosition)
    {
        m_shouldFollowMouse = false;
        StopCoroutine("FollowMouse");
        m_spriteRenderer.color = possiblePlacement;
        // Sets local, not world, position, so the grid position is taken relative to the parent.
        m_transform.localPosition = p_gridPosition;
    }

    public void DetachFromGrid()
    {
        m_shouldFollowMouse = true;
        StartCoroutine("FollowMouse");
    }

    public Sprite GetCurrentSpriteCursor()
    {
        return m_spriteRenderer.sprite;
    }
}
