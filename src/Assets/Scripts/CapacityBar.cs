/*
 * Keeps a bar pinned on screen above a world point and sizes its first child to show capacity.
 * OnEnable caches the anchor, Update reprojects and rescales the bar each frame, and
 * SetTotalCapacity must be called before UpdateCapacity.
 */
using UnityEngine;

public class CapacityBar : MonoBehaviour
{
    Vector3 m_anchor;
    Vector3 m_rectScale;
    RectTransform m_rectTransform;
    RectTransform m_barFrame;
    int m_totalCapacity;

    void OnEnable()
    {
        m_anchor = transform.position;
        // The anchor sits 2.8 world units above where the bar was enabled.
        m_anchor.y += 2.8f;
        m_rectTransform = GetComponent<RectTransform>();
        m_rectScale = m_rectTransform.localScale;
        m_barFrame = transform.GetChild(0).GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = Camera.main.WorldToScreenPoint(m_anchor);

        // Orthographic size 5 gives scale 1 and size 10 gives 0.5, so the bar shrinks as the
        // camera zooms out.
        float tempScale = 5.0f / Camera.main.orthographicSize;
        m_rectScale.Set(tempScale, tempScale, 0);
        m_rectTransform.localScale = m_rectScale;
    }

    public void UpdateCapacity(int p_currentCapacity)
    {
        Vector2 tempScale = m_barFrame.sizeDelta;
        if(p_currentCapacity == m_totalCapacity)
        {
            m_barFrame.gameObject.SetActive(false);
        }
        else
        {
            m_barFrame.gameObject.SetActive(true);
            // Width is (total - current) / total * 111, so total 10 and current 4 gives 66.6; when
            // current equals total the frame is hidden and keeps its old width.
            tempScale.x = (float)(m_totalCapacity - p_currentCapacity) / m_totalCapacity * 111.0f;
        }
        m_barFrame.sizeDelta = tempScale;
    }
    
    public void SetTotalCapacity(int p_totalCapacity)
    {
        m_totalCapacity = p_totalCapacity;
    }
}
