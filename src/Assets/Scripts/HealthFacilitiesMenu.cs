/*
 * Clears the selected look of the child button at the given index.
 */
using UnityEngine;

public class HealthFacilitiesMenu : MonoBehaviour
{
    public void DeselectButton(int p_buttonIndex)
    {
        transform.GetChild(p_buttonIndex).GetComponent<UnityEngine.UI.Button>().OnDeselect(null);
    }
}
